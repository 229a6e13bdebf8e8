using System.Diagnostics;

namespace ZenmeRex.Services.ProcessExecutor.Interface
{
    /// <summary>
    /// The process executor.
    /// </summary>
    public interface IProcessExecutor
    {
        /// <summary>
        /// The start process.
        /// </summary>
        /// <param name="processStartInfo">
        /// The process start info.
        /// </param>
        void StartProcess(ProcessStartInfo processStartInfo);
    }
}
