/*
 * Backs the dialog that picks a folder, optional file name and export format before a thermal
 * report is downloaded. The constructor shows the file-name input only when a name is passed, and
 * it seeds the destination folder from FileUtils. Continue is enabled only by
 * CanExecuteContinueCommand, which also writes the error text shown to the user. Both buttons
 * close the dialog; callers read IsProcessDownload, FilePath and SelectedFileFormat afterwards to
 * tell a confirmed download from a cancel.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Input;
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Utils;
using Directory = System.IO.Directory;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportPreviewDownloadViewModel : ZenmeRexCatelViewModelBase
    {
        private string _destinationPath;
        private ReportExportOptions _selectedFileFormat;
        private IReportAccessController<IReport> _reportAccessController;
        private IApplicationAuthenticationProvider _authenticationProvider;
        private string _fileName;

        /// <summary>
        /// Passing null hides the file name field; in that case FileName stays null and validation
        /// only checks the folder.
        /// </summary>
        public ThermalReportPreviewDownloadViewModel(string fileName = null) : base(null)
        {
            ContinueCommand = new RelayCommand(OnContinueCommandExecute, CanExecuteContinueCommand);
            CancelCommand = new RelayCommand(OnCancelCommandExecute);
            OpenDialogCommand = new RelayCommand(OnOpenDialogButton);
            // Both services come from the Catel ServiceLocator when the dialog is built.
            _reportAccessController = ServiceLocator.ResolveType<IReportAccessController<IReport>>();
            _authenticationProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            if (fileName == null)
            {
                ShowFileName = false;
            }
            else
            {
                ShowFileName = true;
                FileName = fileName;
            }
            PrepareDownloadPath();
        }

        /// <summary>
        /// Setting IsProcessDownload before closing is what marks the dialog as confirmed; Cancel
        /// closes without it.
        /// </summary>
        private void OnContinueCommandExecute(object obj)
        {
            IsProcessDownload = true;
            CloseViewModel(true);
        }

        private void OnCancelCommandExecute(object obj)
        {
            CloseViewModel(true);
        }

        /// <summary>
        /// Runs whenever the command asks whether it can execute, and also updates ErrorMessage as
        /// a side effect. An empty name or invalid file-name characters block Continue. An existing
        /// target file only shows an overwrite warning and does not block. Finally, the destination
        /// folder must be non-empty.
        /// </summary>
        private bool CanExecuteContinueCommand(object obj)
        {
            if (ShowFileName)
            {
                if (string.IsNullOrEmpty(_fileName))
                {
                    this.ErrorMessage = Language.LanguageLookup.GetString("PATH_INVALAID");
                    return false;
                }
                else
                {
                    if (_fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        this.ErrorMessage = Language.LanguageLookup.GetString("RENAME_MEASUREMENT_VALIDATION_MESSAGE");
                        return false;
                    }
                    else if (File.Exists(FilePath))
                    {
                        this.ErrorMessage = Language.LanguageLookup.GetString("FILE_ALREADY_EXISTS_OVERWRITE");
                    }
                    else
                    {
                        this.ErrorMessage = string.Empty;
                    }
                }



            }

            if (!String.IsNullOrEmpty(_destinationPath))
                return true;
            return false;
        }

        private bool _isReportFormatSelectionEnabled = true;

        public bool IsReportFormatSelectionEnabled
        {
            get { return _isReportFormatSelectionEnabled; }
            set
            {
                _isReportFormatSelectionEnabled = value;
                RaisePropertyChanged("IsReportFormatSelectionEnabled");
            }
        }
        public string DestinationPath
        {
            get { return _destinationPath; }
            set
            {
                _destinationPath = value;
                RaisePropertyChanged("DestinationPath");
            }
        }
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
                RaisePropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Builds folder plus name plus extension for PDF or DOCX, for example Path.Combine("out",
        /// "r1" + ".pdf") gives out\r1.pdf. Any other format yields an empty string.
        /// </summary>
        public string FilePath
        {
            get
            {
                string filePath = string.Empty;
                if (_selectedFileFormat == ReportExportOptions.PDF)
                {
                    filePath = Path.Combine(DestinationPath, FileName + ".pdf");
                }
                if (_selectedFileFormat == ReportExportOptions.DOCX)
                {
                    filePath = Path.Combine(DestinationPath, FileName + ".docx");
                }
                return filePath;
            }

        }
        public bool ShowFileName { get; set; }
        public bool IsProcessDownload { get; set; }
        public ICommand ContinueCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand OpenDialogCommand { get; set; }

        public ReportExportOptions SelectedFileFormat
        {
            get => _selectedFileFormat;
            set
            {
                _selectedFileFormat = value;
                RaisePropertyChanged(nameof(SelectedFileFormat));
            }
        }

        /// <summary>
        /// The browser opens at the current folder, and only an OK result replaces DestinationPath.
        /// </summary>
        private void OnOpenDialogButton(object obj)
        {
            FolderBrowserDialog browser = new FolderBrowserDialog();
            browser.SelectedPath = DestinationPath;
            if (browser.ShowDialog() == DialogResult.OK)
            {
                DestinationPath = browser.SelectedPath;
            }
        }
        private void PrepareDownloadPath()
        {
            // Writes the field directly, so no property change is raised; this runs in the
            // constructor, before any binding reads it.
            _destinationPath = FileUtils.GetDocumentSavePath(string.Empty);
        }
    }
}
