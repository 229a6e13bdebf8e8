/*
 * Signature of the disconnect event, identifying the tool by serial number.
 */
namespace CnxTool.Plugin.Delegates
{
    public delegate void ToolDisconnect(string toolSerialNumber);
}
