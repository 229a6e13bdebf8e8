using System;
using ZenmeRex.Utils.Delegates;

namespace ZenmeRex.Utils.Interface
{
    /// <summary>
    /// Wraps a timer that can be started and disposed.
    /// This interface is used to call the starttimer and dispose methods whenever required throughout the application
    /// </summary>
    public interface ITimerWrapper : IDisposable
    {
        /// <summary>
        /// Raised when the timeout has occurred
        /// </summary>
        event TimerElapse TimerElapsed;

        /// <summary>
        /// This method is used to start the timer
        /// </summary>
        void StartTimer();
    }
}
