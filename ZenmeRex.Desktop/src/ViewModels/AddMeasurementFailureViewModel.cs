/*
 * Builds a dialog that lists files that failed to download or import. The constructor maps the
 * failure reason to localized title and header strings, keeps the file names for the view to bind,
 * and wires an OK command that closes the dialog.
 */
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using System.Collections.Generic;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Lists the files that failed to download or import, under a title and header chosen by the
    /// failure reason.
    /// </summary>
    public class AddMeasurementFailureViewModel : ZenmeRexCatelViewModelBase
    {
        public ICommand OkCommand { get; set; }
        /// <summary>
        /// Holds the sequence exactly as passed to the constructor; null is not rejected here.
        /// </summary>
        public IEnumerable<string> FileNames { get; private set; }
        public string HeaderText { get; private set; }

        #region Constructor
        public AddMeasurementFailureViewModel(AddMeasurementFailureReason failureReason, IEnumerable<string> fileNames)
            : base(null)
        {
            FileNames = fileNames;
            // A reason not listed here leaves Title and HeaderText unset.
            switch (failureReason)
            {
                // Download failures are the only case with their own title; all import reasons
                // below share one.
                case AddMeasurementFailureReason.DownloadFailed:
                    Title = LanguageLookup.GetString("DOWNLOAD_FAILED");
                    HeaderText = LanguageLookup.GetString("DOWNLOAD_FAILED_LIST_FILES");
                    break;
                // Each import reason uses the IMPORT_FAILED_SUMMARY title, so only the header key
                // tells them apart.
                case AddMeasurementFailureReason.ImportWiFi:
                    Title = LanguageLookup.GetString("IMPORT_FAILED_SUMMARY");
                    HeaderText = LanguageLookup.GetString("IMPORT_FAILED_LIST_FILES");
                    break;
                // This reason has its own header for IRB-to-IS2 conversion failures.
                case AddMeasurementFailureReason.ImportFailedIrbToIs2Convertion:
                    Title = LanguageLookup.GetString("IMPORT_FAILED_SUMMARY");
                    HeaderText = LanguageLookup.GetString("IMPORT_FAILED_CONVERSION_IRB_IS2_LIST_FILES");
                    break;
                case AddMeasurementFailureReason.ImportFailedFileDoesNotExist:
                    Title = LanguageLookup.GetString("IMPORT_FAILED_SUMMARY");
                    HeaderText = LanguageLookup.GetString("IMPORT_FAILED_FILES_DO_NOT_EXIST_LIST_FILES");
                    break;
                case AddMeasurementFailureReason.ImportFailedFileCorrupted:
                    Title = LanguageLookup.GetString("IMPORT_FAILED_SUMMARY");
                    HeaderText = LanguageLookup.GetString("IMPORT_FAILED_FILES_CORRUPTED");
                    break;
            }
            // The command is created for every reason, including unlisted ones, so OK always
            // works.
            OkCommand = new RelayCommand(param => OnOkExecute());
        }
        #endregion

        #region Methods
        /// <summary>
        /// Closes with a true result whatever the reason, since the dialog has no other outcome. As
        /// async void, any exception from closing is not seen by the caller.
        /// </summary>
        private async void OnOkExecute()
        {
            await CloseViewModel(true);
        }
        #endregion
    }
}
