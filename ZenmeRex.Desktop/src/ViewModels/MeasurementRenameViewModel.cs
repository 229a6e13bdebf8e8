/*
 * Backs a rename dialog for a measurement file. It splits the path into an editable name and a
 * lower-cased extension, checks each edited name against a pattern of forbidden file-name
 * characters, and keeps the last valid name. Rename then builds the new path in the same folder,
 * refuses to overwrite an existing file, renames it and updates the caller's measurement view
 * model. Both commands close the dialog with the result true.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using Catel.Data;
using Catel.IoC;
using Catel.Services;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MeasurementRenameViewModel : ZenmeRexCatelViewModelBase
    {
        #region Constants

        /// <summary>
        /// Despite the field name, this pattern matches a whole string only when it contains none
        /// of / \ : * ? &lt; &gt; | or ", so a successful match means the name is allowed.
        /// </summary>
        readonly string _invalidChars = "^[^/\\\\:*?<>\\|\\\"]*$";
        #endregion

        #region Members

        private string _measurementName;
        private readonly string _measurementExtension;
        private string _renamedMeasurementName;
        private bool _isNotValidMeasurementName;
        private readonly IApplicationMessageService _messageService;
        private readonly BaseMeasurementViewModel _baseMeasurementViewModel;
        private string _filePath;
        private IFileUtilInstance _fileUtilInstance;
        #endregion

        #region Constructor
        public MeasurementRenameViewModel(string filePath, BaseMeasurementViewModel baseMeasurementViewModel, IFileUtilInstance fileUtilInstance)
        {
            _filePath = filePath;
            _baseMeasurementViewModel = baseMeasurementViewModel;
            _fileUtilInstance = fileUtilInstance;
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _measurementName = _fileUtilInstance.GetFileNameWithoutExtension(_filePath);
            // The extension is stored lower-cased and is not editable, so a rename of "run1.CSV"
            // always produces a ".csv" file name.
            _measurementExtension = _fileUtilInstance.GetFileExtension(_filePath).ToLower();

            CancelCommand = new RelayCommand(OnCancelCommand);
            RenameCommand = new RelayCommand(param => OnRenameCommand(), param => CanRenameMeasurement());
        }
        #endregion

        #region Commands and Methods

        /// <summary>
        /// On Cancel Command method
        /// </summary>
        /// <param name="obj">Object</param>
        private void OnCancelCommand(object obj)
        {
            base.CloseViewModel(true);
        }

        /// <summary>
        /// Method to decide the rename button state
        /// </summary>
        /// <returns>returns true or false</returns>
        private bool CanRenameMeasurement()
        {
            // Checks the stored name, which the MeasurementName setter only ever replaces with a
            // valid value, so the button stays enabled on the last valid name while the field
            // shows an invalid one.
            if (string.IsNullOrWhiteSpace(_measurementName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// OnRenameCommand method, called when the rename command executed
        /// </summary>
        private void OnRenameCommand()
        {
            _renamedMeasurementName = _measurementName + _measurementExtension;
            // Keeps everything up to and including the last backslash. For example,
            // "C:\Data\run1.CSV" renamed to "run2" gives "C:\Data\run2.csv"; a path with no
            // backslash gives -1 + 1 = 0, so the result is only the new file name.
            var renamedMeasurementFilePath = _filePath.Substring(0, _filePath.LastIndexOf("\\", StringComparison.Ordinal) + 1) + _renamedMeasurementName;

            if (RenameMeasFile(_filePath, renamedMeasurementFilePath) == true)
            {
                // Discrete measurements take the name without its extension; every other category
                // takes the full file name with the lower-cased extension.
                if (_baseMeasurementViewModel.MeasurementCategory == MeasurementCategory.DiscreteMeasurement)
                {
                    _baseMeasurementViewModel.FileName = _measurementName;
                }
                else
                {
                    _baseMeasurementViewModel.FileName = _renamedMeasurementName;
                }
               
                // Shows a wait cursor while the calling thread sleeps for two seconds, then
                // restores the default cursor and closes the dialog.
                Mouse.OverrideCursor = Cursors.Wait;
                System.Threading.Thread.Sleep(2000);
                Mouse.OverrideCursor = null;
                base.CloseViewModel(true);
            }
        }

        private bool RenameMeasFile(string filePath, string renamedMeasurementFilePath)
        {
            // An existing file at the target path stops the rename with an error message, and the
            // dialog stays open.
            if (_fileUtilInstance.FileExists(renamedMeasurementFilePath))
            {
                _messageService.ShowError(LanguageLookup.GetString("MEASUREMENT_WITH_SAME_NAME_EXSITS_MESSAGE"), LanguageLookup.GetString("MEASUREMENT_WITH_SAME_NAME_EXSITS_TITLE"));
                return false;
            }

            _fileUtilInstance.RenameFile(filePath, renamedMeasurementFilePath);
            return true;
        } 
        #endregion

        private bool IsValidMeasurementName(string measurementName)
        {
            if (string.IsNullOrWhiteSpace(measurementName))
            {
                return false;
            }
            System.Text.RegularExpressions.Match match = Regex.Match(measurementName, _invalidChars);
            return match.Success;
        }

        #region Bindings

        /// <summary>
        /// Gets the CancelCommand command.
        /// Command to cancel the rename
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Gets the RenameCommand command.
        /// Command to rename
        /// </summary>
        public ICommand RenameCommand { get; private set; }

        public string MeasurementName
        {
            get => _measurementName;
            set
            {
                // An invalid value, including an empty or whitespace one, sets the error flag but
                // is not stored and raises no change for MeasurementName; a later valid value
                // clears the flag and replaces the name.
                IsMeasurementNameInvalid = (IsValidMeasurementName(value) == false);
                if (IsMeasurementNameInvalid == false)
                {
                    _measurementName = value;
                    RaisePropertyChanged(nameof(MeasurementName));
                }
            }
        }

        public bool IsMeasurementNameInvalid
        {
            get => _isNotValidMeasurementName;
            set
            {
                _isNotValidMeasurementName = value;
                RaisePropertyChanged(nameof(IsMeasurementNameInvalid));
            }
        }
        #endregion
    }
}
