using Catel.Services;
using ZenmeRex.Utils;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZenmeRex.Services.Messages
{
    /// <summary>
    /// Extends the Catel message service with dialogs, a wait indicator, file pickers and download
    /// progress.
    /// </summary>
    public interface IApplicationMessageService : IMessageService
    {
        /// <summary>
        /// Message used while file import and export
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        MessageResult ShowContinueCancelMessage(SaveCancelMessageButton message, string folderpath = "");

        /// <summary>
        /// Message with options to open report folder or continue report generation
        /// </summary>
        /// <param name="message"></param>
        /// <param name="folderPath"></param>
        /// <param name="showMessage"></param>
        /// <returns></returns>
        MessageResult ShowContinueOpenFolderMessage(SaveCancelMessageButton message, string folderPath = "", string showMessage = null);

        /// <summary>
        /// Message shown on overwrite existing file
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        MessageResult ShowContinueOverWrite(SaveCancelMessageButton message, string folderPath = "", string showMessage = null);

        /// <summary>
        /// Message used while generating report
        /// </summary>
        /// <param name="message"></param>
        /// <param name="folderPath"></param>
        /// <param name="showMessage"></param>
        /// <returns></returns>
        MessageResult ShowOpenFolderOrOpenReportMessage(SaveCancelMessageButton message, string folderPath = "", string showMessage = null);

        /// <summary>
        /// Shows the dialog asynchronously; await the result before acting on the user's choice.
        /// </summary>
        Task<MessageResult> ShowCloseDialog(string message, string caption, MessageButton messageButtons, MessageImage icon);

        /// <summary>
        /// Show "Please wait" window with a circular animation and custom message
        /// </summary>
        /// <param name="message"></param>
        void ShowPleaseWaitHelper(string message = "");

        /// <summary>
        /// Hide "Please wait" window
        /// </summary>
        void HidePleaseWaitHelper();

        /// <summary>
        /// Runs the action at render priority on the UI dispatcher.
        /// </summary>
        void RunWithRenderPriority(System.Action action);

        /// <summary>
        /// Sets the cursor for the main window
        /// </summary>
        /// <param name="cursor"></param>
        void SetCursor(Cursor cursor);

        /// <summary>
        /// Controls whether the close button on the wait or progress window is enabled.
        /// </summary>
        bool IsCloseButtonEnabled { get; set; }

        string GetBrowseFilePath(string title, string filter);

        string OpenFolderBrowserDialog(string path);

        string ShowSaveFileDialog(string exportPath, string extensionFilter, string fileName);

        string OpenFileDialog(string filter);

        /// <summary>
        /// Returns an array, so more than one file can be selected.
        /// </summary>
        string[] ShowFileDialog(string initialDirectory, string filter, string title);

        /// <summary>
        /// Show message when delete measurement
        /// </summary>
        /// <param name="message"></param>
        /// <param name="numberOfFilesToDelete"></param>
        /// <returns></returns>
        Task<MessageResult> ShowDeleteConfirmationMessage(SaveCancelMessageButton message, int numberOfFilesToDelete, string location);

        /// <summary>
        /// Raised when the user cancels the download shown by ShowDownloadProgressViewModel.
        /// </summary>
        event System.EventHandler DownloadCancelled;

        /// <summary>
        /// Call this first, then UpdateDownloadProgress, and finally DownloadComplete.
        /// </summary>
        void ShowDownloadProgressViewModel();

        void UpdateDownloadProgress(int progress);

        void DownloadComplete();

        void UpdateDownloadInformation(string information);
    }
}
