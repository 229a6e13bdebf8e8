using System;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.Utils.Interface
{
    /// <summary>
    /// Class with asynchronous utilities specifcally for Service classes.
    /// </summary>
    /// <tags>ExcludeFromCodeCoverage</tags>
    public interface IAsyncUtilsSingleton
    {
        /// <summary>
        /// Executes the asynchronous.
        /// </summary>
        /// <param name="asyncTask">The asynchronous task.</param>
        /// <returns>Task</returns>
        Task ExecuteAsync(Action asyncTask);

        /// <summary>
        /// Executes the on UI thread.
        /// </summary>
        /// <param name="task">The task.</param>
        void ExecuteOnUIThread(Action task);

        /// <summary>
        /// Executes the asynchronous.
        /// </summary>
        /// <typeparam name="TResult">The type of the t result.</typeparam>
        /// <param name="asyncTask">The asynchronous task.</param>
        /// <returns>Task</returns>
        Task<TResult> ExecuteAsync<TResult>(Func<TResult> asyncTask);

        /// <summary>
        /// Executes the on UI thread.
        /// </summary>
        /// <typeparam name="T">Type of task result.</typeparam>
        /// <param name="task">The task.</param>
        /// <param name="val">Value to set for WaitCursor flag.</param>
        /// <returns>Result of the task.</returns>
        T ExecuteOnUIThread<T>(Func<T> task, bool val);

        /// <summary>
        /// Executes the on UI thread in async mode.
        /// </summary>
        /// <param name="task">Task to be executed.</param>
        void ExecuteAsyncOnUIThread(Action task);

        /// <summary>
        /// Executes the on UI thread in async mode over a specified priority.
        /// </summary>
        /// <param name="task">Task to be executed.</param>
        /// <param name="priority">Dispatcher priority</param>
        void ExecuteAsyncOnUIThread(Action task, DispatcherPriority priority);

        /// <summary>
        /// Handle Waitcursor.
        /// </summary>
        /// <param name="isShowWaitProgress">is Show WaitProgress</param>
        void HandleMouseWait(bool isShowWaitProgress);

        /// <summary>
        /// Executes the action on async UI thread on context idle.
        /// </summary>
        /// <param name="task">Task to be executed.</param>
        void ExecuteOnAsyncUIThreadOnContextIdle(Action task);
    }
}
