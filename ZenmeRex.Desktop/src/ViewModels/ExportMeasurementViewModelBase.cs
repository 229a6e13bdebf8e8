/*
 * Base view model for a measurement export dialog: it holds the destination folder, the selected
 * format and the file-name prefix, and it builds the dialog commands. Derived classes supply the
 * format list through GetExportOptions and do the export in OkCommandExecute. They then pass a
 * result string to ShowExportResult. A string that parses as an integer is shown as a count of
 * exported measurements, and any other string is shown as error text. Choosing a folder updates
 * both the export location and its displayed copy, and changing the prefix rebuilds the hint text.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Catel;
using Catel.IoC;
using Catel.MVVM;
using ZenmeRex.Base.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;
using ZenmeRex.Desktop.Views;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Derived classes must implement GetExportOptions, OkCommandExecute and Dispose; the shared
    /// user-facing messages and command wiring live here.
    /// </summary>
    public abstract class ExportMeasurementViewModelBase : ZenmeRexCatelViewModelBase, IDisposable
    {
        #region Constants
        protected const string IMAGE_PREFIX_NUMBER = "_001";
        protected const string RIGHT_BRACE = @")";
        protected const string PERCENTAGE1 = "%1";
        protected const char CARRIAGE_RETURN = '\n';
        protected const char LINE_FEED = '\r';

        #endregion

        #region Fields
        protected IApplicationMessageService _messageService;
        protected string _temperatureFormatSelectedItem;
        protected readonly IMeasurementService _measurementService;
        protected bool _windowEnabled = true;
        /// <summary>
        /// Field initializers run before the constructor body, so this default folder is what
        /// OkCommand's can-execute check sees until the user picks another.
        /// </summary>
        protected string _measurementExportLocation = FileUtils.GetDocumentSavePath(string.Empty);
        protected string _difaultExportLocation = LanguageLookup.GetString("DOWNLOADS");
        protected string _measurementImagePrefix;
        protected string _imageHint;
        #endregion

        /// <summary>
        /// Commands and services are set up here, before any derived constructor body runs, so
        /// derived code can use _messageService from the start.
        /// </summary>
        protected ExportMeasurementViewModelBase(IZenmeRexModel model)
            : base(model)
        {
            this.OpenDialog = new RelayCommand(param => OnOpenDialogButton());
            // OK can execute only while the export location is neither null nor empty.
            this.OkCommand = new RelayCommand(param => this.OkCommandExecute(),
                param => !string.IsNullOrEmpty(this._measurementExportLocation));
            this.CancelExport = new AsyncRelayCommand(param => OnCancelExecute());
            _measurementService = ServiceLocator.ResolveType<IMeasurementService>();
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
        }

        #region Properties

        public ICommand OkCommand { get; set; }
        public ICommand CancelExport { get; set; }
        /// <summary>
        /// Read through GetExportOptions on every access rather than cached, so options a derived
        /// class adds after construction appear on the next read.
        /// </summary>
        public ICollection<string> TemperatureFormatItemSource => this.GetExportOptions();

        #region Bindings

        public string MeasurementExportLocation
        {
            get { return _measurementExportLocation; }
            set
            {
                // Trims before storing, so the can-execute check and the folder dialog receive the
                // trimmed path.
                _measurementExportLocation = value.Trim();
                RaisePropertyChanged(() => MeasurementExportLocation);
            }
        }

        public string TemperatureFormatSelectedItem
        {
            get { return _temperatureFormatSelectedItem; }
            set
            {
                _temperatureFormatSelectedItem = value; RaisePropertyChanged(() => TemperatureFormatSelectedItem);
            }
        }

        public string DefaultDisplayExportLocation
        {
            get { return _difaultExportLocation; }
            set { _difaultExportLocation = value.Trim(); RaisePropertyChanged(() => DefaultDisplayExportLocation); }
        }

        public bool WindowEnabled
        {
            get { return _windowEnabled; }
            set { _windowEnabled = value; RaisePropertyChanged(() => WindowEnabled); }
        }

        public string MeasurementImagePrefix
        {
            get => _measurementImagePrefix;
            set
            {
                _measurementImagePrefix = value;
                // This setter raises no notification itself; the view is updated because the
                // ImageHint setter raises one.
                this.ImageHint = PrepareMeasurementHint();
            }
        }

        public string ImageHint
        {
            get => _imageHint;
            set
            {
                _imageHint = value;
                RaisePropertyChanged(() => ImageHint);
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Gets or sets the open dialog command.
        /// </summary>
        /// <value>
        /// The open command dialog.
        /// </value>
        public ICommand OpenDialog { get; set; }
        #endregion
        #endregion
        #region Methods

        #region private methods

        /// <summary>
        /// Prepares the measurement hint.
        /// </summary>
        /// <returns>
        /// The prepared measurement hint, when reading the images that will be appended to the exported file. 
        /// </returns>
        protected string PrepareMeasurementHint()
        {
            // With prefix "CSV_Data", the result is the localized hint followed by
            // "CSV_Data_001)".
            StringBuilder imageHintStringBuilder = new StringBuilder(LanguageLookup.GetString("IMAGES_WILL_BE_APPENDED_WITH_LEADING_NUMBERS"));
            imageHintStringBuilder.Append(_measurementImagePrefix);
            imageHintStringBuilder.Append(IMAGE_PREFIX_NUMBER).Append(RIGHT_BRACE);
            return imageHintStringBuilder.ToString();
        }
        /// <summary>
        /// Called when [open dialog].
        /// </summary>
        private void OnOpenDialogButton()
        {
            string currentMeasurementExportLocation = _messageService.OpenFolderBrowserDialog(_measurementExportLocation);
            if (!string.IsNullOrEmpty(currentMeasurementExportLocation))
            {
                // The chained assignment sets both properties to the chosen folder, and both
                // setters trim it; an empty or null dialog result leaves both unchanged.
                MeasurementExportLocation = DefaultDisplayExportLocation = currentMeasurementExportLocation;
            }
        }

        /// <summary>
        /// Shows the export result.
        /// </summary>
        /// <param name="result">The result.</param>
        protected void ShowExportResult(string result)
        {

            // For example, "12" shows the success message with 12, while a non-numeric string such
            // as a localized error message goes to the warning path.
            if (int.TryParse(result, out int exportCount))
            {
                ShowSuccessMessage(exportCount);
            }
            else
            {
                ShowErrorMessage(result);
            }
        }
        /// <summary>
        /// Shows the success message.
        /// </summary>
        /// <param name="exportCount">The export count.</param>
        private void ShowSuccessMessage(int exportCount)
        {
            // The "%1" placeholder in the localized text is replaced by the count, formatted for
            // the current culture.
            StringBuilder successMsg = new StringBuilder(LanguageLookup.GetString("NUMBER_OF_MEASUREMENTS_S_EXPORTED")
                .Replace(PERCENTAGE1, exportCount.ToString(CultureInfo.CurrentCulture)));
            _messageService.ShowContinueOpenFolderMessage(SaveCancelMessageButton.CancelOpenFolder,
                _measurementExportLocation, successMsg.ToString());
        }

        /// <summary>
        /// Shows the error message.
        /// </summary>
        /// <param name="filesList">The files list.</param>
        private void ShowErrorMessage(string filesList)
        {
            // Strips any mix of trailing '\n' and '\r' characters, so the list is followed by
            // exactly the two line breaks appended below.
            filesList = filesList.TrimEnd(CARRIAGE_RETURN, LINE_FEED);
            StringBuilder errorMessage = new StringBuilder(LanguageLookup.GetString(
                "MESSAGE_THE_FOLLOWING_FILES_COULD_NOT_BE_EXPORTED"));
            errorMessage.Append(Environment.NewLine);
            errorMessage.Append(Environment.NewLine);
            errorMessage.Append(filesList);
            errorMessage.Append(Environment.NewLine);
            errorMessage.Append(Environment.NewLine);
            errorMessage.Append(LanguageLookup.GetString(
                "MESSAGE_THE_FILES_MAY_BE_WRITE_PROTECTED_OR_IN_USE_OR_THE_FOLDER_MAY_NOT_EXIST"));
            _messageService.ShowWarning(errorMessage.ToString(), LanguageLookup.GetString("APPLICATION"));
        }
        /// <summary>
        /// Called when [cancel execute].
        /// </summary>
        private async Task OnCancelExecute()
        {
            // Closes with false; the OK flow in the derived view model closes with true, so
            // callers can tell the two outcomes apart.
            await this.CloseViewModel(false);
        }
        #endregion

        #endregion

        #region Virtual Methods
        /// <summary>
        /// Gets the export options.
        /// </summary>
        protected abstract ICollection<string> GetExportOptions();
        #endregion

        #region Abstract Methods

        /// <summary>
        /// Executed when [ok command execute].
        /// </summary>
        protected abstract void OkCommandExecute();
        #endregion

        #region IDisposable

        /// <summary>
        /// Releases all class resources
        /// </summary>
        public abstract void Dispose();
        #endregion
    }
}
