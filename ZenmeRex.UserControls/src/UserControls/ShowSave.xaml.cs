/*
 * Shows a modal confirmation or notice dialog whose title, message and button labels are chosen
 * from a SaveCancelMessageButton value, and reports the choice through MessageResult and
 * DialogResult. The constructor fills the bound properties and sets DataContext to the window
 * itself. The second constructor runs the first, then overrides the text for a bulk-download
 * prompt. For the export and report cases, flags set in the constructor turn the buttons into
 * actions. The cancel button then opens the stored folder, and for DeleteReport the continue
 * button opens the report file; both go through ProcessUserActtion.
 */
using ZenmeRex.Language;
using ZenmeRex.Services.ProcessExecutor.Default;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.UserControls.CustomControls;
using ZenmeRex.Utils;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.UserControls.UserControls
{
    /// <summary>
    /// Interaction logic for SaveContinueMessageBox.xaml
    /// </summary>
    public partial class ShowSave
    {
        /// <summary>
        /// Path handed to the process executor; when it is empty, ProcessUserActtion only closes
        /// the window.
        /// </summary>
        private string _folderPath = string.Empty;
        /// <summary>
        /// When set, the cancel button opens _folderPath instead of returning No.
        /// </summary>
        private bool _isOpenFolder;
        /// <summary>
        /// Set only for DeleteReport; it makes the continue button open _openReport.
        /// </summary>
        private bool _isOpenPdf;
        private string _openReport = string.Empty;

        public ShowSave(SaveCancelMessageButton message, string openFolderPath = "", string showMessage = null)
        {
            InitializeComponent();

            // A window cannot own itself, so the owner is set only when this dialog is not the
            // main window.
            if (this != Application.Current.MainWindow)
            {
                Owner = Application.Current.MainWindow;
            }

            if (message == SaveCancelMessageButton.BatchEditUserConfirmation)
            {
                Message = LanguageLookup.GetString("BATCHEDIT_ALERT");
                YesButtonContent = LanguageLookup.GetString("SAVE_CHANGES");
                NoButtonContent = LanguageLookup.GetString("CANCEL");
                Title = LanguageLookup.GetString("BATCH_EDITING_MULTIPLE_IMAGES");
            }
            else if (message == SaveCancelMessageButton.ReportEditUserConfirmation)
            {
                Message = LanguageLookup.GetString("BATCH_EDITING_CLOSE_WINDOW");
                YesButtonContent = LanguageLookup.GetString("YES");
                NoButtonContent = LanguageLookup.GetString("NO");
                Title = LanguageLookup.GetString("BATCH_EDITING_MULTIPLE_IMAGES");
            }
            else if (message == SaveCancelMessageButton.IS2ImageSave)
            {
                UI_Batch_Edit_UserConfirmation_Yes.Width = 92;

                Message = LanguageLookup.GetString("CAPTURE_IS2_IMAGE_MESSAGE");
                YesButtonContent = LanguageLookup.GetString("SAVE");
                NoButtonContent = LanguageLookup.GetString("CANCEL");
                Title = LanguageLookup.GetString("CAPTURE_IS2_IMAGE_TITLE");
            }
            else if (message == SaveCancelMessageButton.IS3VideoSave)
            {
                UI_Batch_Edit_UserConfirmation_Yes.Width = 92;

                Message = LanguageLookup.GetString("CAPTURE_IS3_VIDEO_MESSAGE");
                YesButtonContent = LanguageLookup.GetString("SAVE");
                NoButtonContent = LanguageLookup.GetString("CANCEL");
                Title = LanguageLookup.GetString("CAPTURE_IS3_VIDEO_TITLE");
            }
            else if (message == SaveCancelMessageButton.ExportMessageSuccess)
            {
                Title = LanguageLookup.GetString("DATATABLE_EXPORT_MEASUREMENT_EXPORTED");
                SetWidthHeightForExportFunctionality();
                Message = LanguageLookup.GetString("DATATABLE_EXPORT_SUCCESS_MESSAGE");
                YesButtonContent = LanguageLookup.GetString("CONTINUE");
                NoButtonContent = LanguageLookup.GetString("OPEN_FOLDER");
                // An empty path leaves _folderPath empty, so the open-folder button just closes
                // the dialog.
                if (openFolderPath != string.Empty)
                    _folderPath = openFolderPath;
                _isOpenFolder = true;
            }
            else if (message == SaveCancelMessageButton.ExportMessageFailure)
            {
                Title = LanguageLookup.GetString("DATATABLE_EXPORT_MEASUREMENT_EXPORTED");
                SetWidthHeightForExportFunctionality();
                Message = LanguageLookup.GetString("DATATABLE_EXPORT_FAILURE_MESSAGE");
                YesButtonContent = LanguageLookup.GetString("OK");
                // Only the continue button remains, labelled OK; _isOpenFolder stays false, so
                // there is no folder action.
                UI_Batch_Edit_UserConfirmation_No.Visibility = Visibility.Collapsed;
            }
            else if (message == SaveCancelMessageButton.ExportLogMessageSuccess)
            {
                Title = LanguageLookup.GetString("DATATABLE_EXPORT_MEASUREMENT_EXPORTED");
                SetWidthHeightForExportFunctionality();
                // A caller-supplied message replaces the default success text.
                if (showMessage == null)
                    Message = LanguageLookup.GetString("DATATABLE_EXPORT_SUCCESS_MESSAGE");
                else
                    Message = showMessage;
                YesButtonContent = LanguageLookup.GetString("CONTINUE");
                NoButtonContent = LanguageLookup.GetString("OPEN_FOLDER");
                if (openFolderPath != string.Empty)
                    _folderPath = openFolderPath;
                _isOpenFolder = true;
            }
            else if (message == SaveCancelMessageButton.Delete)
            {
                // The message is whatever the caller passed; without showMessage it stays null.
                Message = showMessage;
                YesButtonContent = LanguageLookup.GetString("OK");
                NoButtonContent = LanguageLookup.GetString("CANCEL");
                Title = LanguageLookup.GetString("APPLICATION");
            }
            else if (message == SaveCancelMessageButton.DeleteReport)
            {
                // Makes the window named ThermalImageReportSettingNewView the owner; if no such
                // window is open, Owner ends up null.
                Window Currentwindow = null;
                foreach (Window window in System.Windows.Application.Current.Windows)
                {
                    if (window.Name.Equals("ThermalImageReportSettingNewView"))
                    {
                        Currentwindow = window; break;
                    }
                }
                Owner = Currentwindow;
                Title = "Your report downloaded successfully!";
                SetWidthHeightForExportFunctionality();
                Message = showMessage;
                YesButtonContent = "Open Report";
                NoButtonContent = LanguageLookup.GetString("OPEN_FOLDER");
                // openFolderPath is the full report path: it is kept in _openReport and cut at the
                // last backslash to give the folder. Example: C:\Reports\a.pdf gives the folder
                // C:\Reports. The path must contain a backslash; otherwise LastIndexOf returns -1
                // and Substring throws ArgumentOutOfRangeException.
                if (openFolderPath != string.Empty)
                {
                    _folderPath = openFolderPath;
                    _openReport = _folderPath;
                    _folderPath = _folderPath.Substring(0, _folderPath.LastIndexOf('\\'));
                }
                _isOpenFolder = true;
                _isOpenPdf = true;
            }
            else if (message == SaveCancelMessageButton.IS2LiveStreamImageSave)
            {
                Width = 520;
                UI_SAVE_MESSAGE.MaxWidth = 500;
                UI_Batch_Edit_UserConfirmation_Yes.Width = 92;

                // The live-stream variant widens the dialog and caps the message width, then
                // appends a fixed Documents-relative location to the message.
                Message = LanguageLookup.GetString("CAPTURE_IS2_IMAGE_MESSAGE") + "\n" + LanguageLookup.GetString("LIVE_STREAM_CAPTURE_IMAGE") + @"Documents\THERMOVIEW\OnlineImages";
                YesButtonContent = LanguageLookup.GetString("SAVE");
                NoButtonContent = LanguageLookup.GetString("CANCEL");
                Title = LanguageLookup.GetString("CAPTURE_IS2_IMAGE_TITLE");
            }    
            else if (message == SaveCancelMessageButton.ResetImage)
            {
                UI_Batch_Edit_UserConfirmation_Yes.Width = 92;
                Message = LanguageLookup.GetString("RESET_DEFAULT_TEMPLATE_MESSAGE");
                YesButtonContent = LanguageLookup.GetString("RESET");
                NoButtonContent = LanguageLookup.GetString("CANCEL");
                Title = LanguageLookup.GetString("RESET_TEMPLATE");
            }
            // Makes this window's own properties the binding source for its XAML.
            DataContext = this;
        }

        /// <summary>
        /// Runs the first constructor with location as the folder path. BulkDownloadSuccess matches
        /// none of its branches, so only Owner and DataContext are set there before the text below
        /// is filled in. IsDeleteMessageVisible is set for any message passed here. Example: 5
        /// files gives a message that starts with "5 ".
        /// </summary>
        public ShowSave(SaveCancelMessageButton message, int numberOfFilesToDelete, string location) : this(message, location, null)
        {
            IsDeleteMessageVisible = true;
            if (message == SaveCancelMessageButton.BulkDownloadSuccess)
            {
                Message = numberOfFilesToDelete.ToString() + " " + LanguageLookup.GetString("MEASUREMENTS_DOWNLOADED_SUCCESSFULLY");
                Location = location;
                YesButtonContent = LanguageLookup.GetString("DELETE");
                NoButtonContent = LanguageLookup.GetString("CANCEL");
                Title = LanguageLookup.GetString("MEASUREMENTS_DOWNLOADED");
            }
        }

        public string Message { get; set; }

        public string Location { get; set; }

        public bool IsDeleteMessageVisible { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// Yes after continue; No after cancel when no folder is to be opened; left unset when
        /// cancel opens a folder.
        /// </summary>
        public Catel.Services.MessageResult MessageResult { get; set; }

        public string YesButtonContent { get; set; }

        public string NoButtonContent { get; set; }

        /// <summary>
        /// Shared button sizing for ExportMessageSuccess, ExportMessageFailure,
        /// ExportLogMessageSuccess and DeleteReport.
        /// </summary>
        private void SetWidthHeightForExportFunctionality()
        {
            UI_Batch_Edit_UserConfirmation_Yes.Width = 111;
            UI_Batch_Edit_UserConfirmation_Yes.Height = 34;
            UI_Batch_Edit_UserConfirmation_No.Height = 34;
            UI_Batch_Edit_UserConfirmation_No.Width = 135;
        }

        /// <summary>
        /// Method called on clicking continue
        /// </summary>
        private void ContinueClick(object sender, RoutedEventArgs e)
        {
            // Both buttons set DialogResult to true, so callers tell the choice apart by
            // MessageResult. In WPF, setting DialogResult requires the window to have been shown
            // with ShowDialog.
            MessageResult = Catel.Services.MessageResult.Yes;

            DialogResult = true;

            // Copies the report file path into _folderPath so that ProcessUserActtion opens the
            // report rather than its folder; _folderPath keeps this value afterwards.
            if (_isOpenPdf)
            {
                _folderPath = _openReport;
                ProcessUserActtion();
            }
            Close();
        }

        /// <summary>
        /// Method called on clicking cancel
        /// </summary>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            // In open-folder mode the folder is started and the dialog closes without setting
            // MessageResult or DialogResult.
            if (_isOpenFolder)
                ProcessUserActtion();
            else
            {
                MessageResult = Catel.Services.MessageResult.No;

                DialogResult = true;
            }

            Close();
        }

        /// <summary>
        /// Method for performing what user wants to do
        /// </summary>
        private void ProcessUserActtion()
        {
            // Closes the window whether or not a process is started. On failure it closes first
            // and rethrows, so the exception leaves the click handler before that handler's own
            // Close call is reached.
            try
            {
                if (_folderPath != string.Empty)
                {
                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    processStartInfo.FileName = _folderPath;
                    IProcessExecutor processExecutor = new ProcessExecutor();
                    processExecutor.StartProcess(processStartInfo);
                }
                Close();
            }
            catch (Exception)
            {
                Close();
                throw;
            }
        }
    }
}
