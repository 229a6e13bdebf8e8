/*
 * Starts an external process from a caller-supplied ProcessStartInfo and returns at once, without
 * waiting for it or keeping the Process object.
 */
using ZenmeRex.Services.ProcessExecutor.Interface;
using System.Diagnostics;
using Veracode.Attributes;

namespace ZenmeRex.Services.ProcessExecutor.Default
{
    public class ProcessExecutor : IProcessExecutor
    {
        [FilePathCleanserAttribute]
        public void StartProcess(ProcessStartInfo processStartInfo)
        {
        Process process = new Process();
        process.StartInfo = processStartInfo;

       
            process.Start();
        }
    }
}
