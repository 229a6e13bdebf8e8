using BriviFen.Base;
using System.Threading.Tasks;

namespace BriviFen.Scanner
{
    /// <summary>
    /// IsStarted can be set from outside, so it reflects whatever the last writer stored, not only
    /// calls to Start.
    /// </summary>
    public interface IConnect : IBaseLocator
    {
        /// <summary>
        /// Start the execution.
        /// </summary>
        /// <returns></returns>
        Task Start();

        /// <summary>
        /// Synchronously Stop the Execution.
        /// </summary>
        void Stop();
       

        /// <summary>
        /// Gets/Sets if the Start method has been already executed or not.
        /// </summary>
        bool IsStarted { get; set; }
    }
}
