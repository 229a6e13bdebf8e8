using ZenmeRex.Utils.Delegates;
using System;

namespace ZenmeRex.Utils.Interface
{
    /// <summary>
    /// Represents the background worker singleton for performing asynchronous operations.
    /// </summary>
    public interface IBackgroundWorkerUtil : IDisposable
    {
        /// <summary>
        /// OnDoWork Event
        /// </summary>
        event DoWorkEventArgsDelegate OnDoWork;

        /// <summary>
        /// The complete event.
        /// </summary>
        event RunWorkerCompletedEventArgsDelegate OnRunWorkerCompleted;

        /// <summary>
        /// Either start the asynchronous operation.
        /// </summary>
        void RunWorkerAsync();
    }
}
