// Stand-in for Catel's UI visualizer and message contracts (not served by the registry): the
// forms of showing a view model's window, and of a message box, that the desktop calls. The
// program's own services (and Catel.MVVM's UIVisualizerService) implement them.
using System;
using System.Threading.Tasks;

namespace Catel.Services
{
    public partial class UICompletedEventArgs : EventArgs
    {
    }

    public partial interface IUIVisualizerService
    {
        /// <summary>Removes the registration made under the view model type's full name.</summary>
        bool Unregister(string name);

        bool? ShowDialog(object viewModel, EventHandler<UICompletedEventArgs> completedProc);

        Task<bool?> ShowDialogAsync(object viewModel, EventHandler<UICompletedEventArgs> completedProc = null);
    }

    public static partial class UIVisualizerServiceExtensions
    {
        public static void Register<TViewModel, TView>(this IUIVisualizerService uiVisualizerService, bool throwExceptionIfExists = true)
        {
            uiVisualizerService.Register(typeof(TViewModel), typeof(TView), throwExceptionIfExists);
        }
    }

    public partial interface IMessageService
    {
        Task<MessageResult> ShowInformation(string message, string caption = "");

        Task<MessageResult> ShowWarning(string message, string caption = "");

        Task<MessageResult> ShowError(string message, string caption = "");

        Task<MessageResult> ShowError(Exception exception);
    }

    /// <summary>Runs actions on the thread of the user interface.</summary>
    public partial interface IDispatcherService
    {
        void Invoke(Action action, bool onlyInvokeWhenNoAccess = false);

        void BeginInvoke(Action action, bool onlyBeginInvokeWhenNoAccess = false);
    }

    /// <summary>
    /// Base of a message service: the information, warning and error forms all go through Show.
    /// This stand-in draws no box itself; the program's message service overrides Show with its window.
    /// </summary>
    public partial class MessageService : IMessageService
    {
        public MessageService(IDispatcherService dispatcherService)
        {
        }

        public virtual Task<MessageResult> Show(string message, string caption = "", MessageButton button = MessageButton.OK, MessageImage icon = MessageImage.None)
        {
            return Task.FromResult(MessageResult.None);
        }

        public virtual Task<MessageResult> ShowInformation(string message, string caption = "")
        {
            return Show(message, caption, MessageButton.OK, MessageImage.Information);
        }

        public virtual Task<MessageResult> ShowWarning(string message, string caption = "")
        {
            return Show(message, caption, MessageButton.OK, MessageImage.Warning);
        }

        public virtual Task<MessageResult> ShowError(string message, string caption = "")
        {
            return Show(message, caption, MessageButton.OK, MessageImage.Error);
        }

        public virtual Task<MessageResult> ShowError(Exception exception)
        {
            return ShowError(exception.Message);
        }
    }
}
