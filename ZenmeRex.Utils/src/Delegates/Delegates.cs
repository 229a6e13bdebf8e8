using System.ComponentModel;

namespace ZenmeRex.Utils.Delegates
{
    /// <summary>
    /// Delegate raised when background work starts.
    /// </summary>
    /// <param name="doWorkEventArgs">Work event arguments.</param>
    public delegate void DoWorkEventArgsDelegate(DoWorkEventArgs doWorkEventArgs);

    /// <summary>
    /// Delegate raised when background work is completed.
    /// </summary>
    /// <param name="doWorkEventArgs">Completion event arguments.</param>
    public delegate void RunWorkerCompletedEventArgsDelegate(RunWorkerCompletedEventArgs doWorkEventArgs);

    /// <summary>
    /// Delegate raised when a timer elapses.
    /// </summary>
    public delegate void TimerElapse();
}
