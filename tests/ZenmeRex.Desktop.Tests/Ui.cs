/*
 * Answers every message and dialog of the program in place of a person. Each message text is
 * recorded in Messages and answered with Answer; each dialog's view model goes to OnDialog, whose
 * return is the dialog result; file and folder pickers give null, and wait, cursor and progress
 * calls do nothing. Tests set OnDialog and Answer on Current before running the command that shows
 * the dialog, and use Until to wait for work the program finishes in the background.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Catel.Services;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.Tests
{
    /// <summary>
    /// The user at the screen: the program's message boxes and dialogs (WPF windows) are answered
    /// here. Internal, so that test discovery does not load SetCursor's WPF type (see DesktopFixture).
    /// </summary>
    internal class Ui : IApplicationMessageService, IUIVisualizerService
    {
        /// <summary>
        /// Static, so handlers set by one test remain until another test changes them.
        /// </summary>
        public static Ui Current { get; set; }

        /// <summary>
        /// Show adds under a lock on this list, as messages can arrive from background work.
        /// </summary>
        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// One answer serves every message until changed; with No, a delete confirmation is
        /// refused.
        /// </summary>
        public MessageResult Answer { get; set; } = MessageResult.OK;

        /// <summary>Acts on a dialog's view model as the user would, and gives the dialog's result.</summary>
        public Func<object, bool?> OnDialog { get; set; } = vm => true;

        /// <summary>
        /// Checks up to 200 times, 50 ms apart, about ten seconds in all; it returns quietly on
        /// timeout, leaving the failure to the assertion that follows.
        /// </summary>
        public static void Until(Func<bool> done)
        {
            for (var i = 0; i < 200 && !done(); i++)
                Thread.Sleep(50);
        }

        /// <summary>
        /// Caption, buttons and icon are ignored; the result is an already completed task.
        /// </summary>
        public Task<MessageResult> Show(string message, string caption = "", MessageButton button = MessageButton.OK, MessageImage icon = MessageImage.None)
        {
            lock (Messages)
                Messages.Add(message);
            return Task.FromResult(Answer);
        }

        public Task<MessageResult> ShowInformation(string message, string caption = "") => Show(message);
        public Task<MessageResult> ShowWarning(string message, string caption = "") => Show(message);
        public Task<MessageResult> ShowError(string message, string caption = "") => Show(message);
        public Task<MessageResult> ShowError(Exception exception) => Show(exception.Message);
        /// <summary>
        /// These synchronous forms block on a task that is already complete; the next three record
        /// showMessage, so a call without it records null.
        /// </summary>
        public MessageResult ShowContinueCancelMessage(SaveCancelMessageButton message, string folderpath = "") => Show(message.ToString()).Result;
        public MessageResult ShowContinueOpenFolderMessage(SaveCancelMessageButton message, string folderPath = "", string showMessage = null) => Show(showMessage).Result;
        public MessageResult ShowContinueOverWrite(SaveCancelMessageButton message, string folderPath = "", string showMessage = null) => Show(showMessage).Result;
        public MessageResult ShowOpenFolderOrOpenReportMessage(SaveCancelMessageButton message, string folderPath = "", string showMessage = null) => Show(showMessage).Result;
        public Task<MessageResult> ShowCloseDialog(string message, string caption, MessageButton messageButtons, MessageImage icon) => Show(message);
        public Task<MessageResult> ShowDeleteConfirmationMessage(SaveCancelMessageButton message, int numberOfFilesToDelete, string location) => Show(message.ToString());
        /// <summary>
        /// Do nothing here; WaitUi hides these to track the overlay.
        /// </summary>
        public void ShowPleaseWaitHelper(string message = "") { }
        public void HidePleaseWaitHelper() { }
        /// <summary>
        /// Runs the action at once on the calling thread.
        /// </summary>
        public void RunWithRenderPriority(Action action) => action();
        public void SetCursor(Cursor cursor) { }
        public bool IsCloseButtonEnabled { get; set; }
        /// <summary>
        /// Every picker returns null, so no path is chosen.
        /// </summary>
        public string GetBrowseFilePath(string title, string filter) => null;
        public string OpenFolderBrowserDialog(string path) => null;
        public string ShowSaveFileDialog(string exportPath, string extensionFilter, string fileName) => null;
        public string OpenFileDialog(string filter) => null;
        public string[] ShowFileDialog(string initialDirectory, string filter, string title) => null;
        /// <summary>
        /// Never raised.
        /// </summary>
        public event EventHandler DownloadCancelled;
        public void ShowDownloadProgressViewModel() { }
        public void UpdateDownloadProgress(int progress) { }
        public void DownloadComplete() { }
        public void UpdateDownloadInformation(string information) { }

        /// <summary>
        /// completedProc is never called; the result comes only from OnDialog.
        /// </summary>
        public bool? ShowDialog(object viewModel) => OnDialog(viewModel);
        public bool? ShowDialog(object viewModel, EventHandler<UICompletedEventArgs> completedProc) => OnDialog(viewModel);
        public Task<bool?> ShowDialogAsync(object viewModel, EventHandler<UICompletedEventArgs> completedProc = null) => Task.FromResult(OnDialog(viewModel));
        /// <summary>
        /// Registrations are ignored and every view model type counts as registered.
        /// </summary>
        public void Register(Type viewModelType, Type windowType, bool throwExceptionIfExists = true) { }
        public bool Unregister(Type viewModelType) => true;
        public bool Unregister(string name) => true;
        public bool IsRegistered(Type viewModelType) => true;
    }
}
