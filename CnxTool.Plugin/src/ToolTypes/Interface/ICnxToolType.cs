/*
 * A tool type that can also fetch live data for a tool and be disposed.
 */
using System;
using ZenmeRex.Services.Tools;

namespace CnxTool.Plugin.ToolTypes.Interface
{
    public interface ICnxToolType : IToolType, IDisposable
    {
        string GetCnxLiveDataFromTool(ITool tool, System.Threading.CancellationTokenSource cancellationToken);
    }
}
