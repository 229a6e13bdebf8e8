/*
 * Signature of the event raised when a tool is found connected.
 */
using ZenmeRex.Services.Tools;

namespace CnxTool.Plugin.Delegates
{
    public delegate void ToolConnect(ITool tool);
}
