/*
 * Lists the current serial port names and builds a device for one port.
 */
using System.Collections.Generic;
using ZenmeRex.Services.Tools;

namespace CnxTool.Plugin.Interface
{
    public interface ISerialPortProvider
    {
        List<string> RetrieveAvailablePorts();
        ICnxDevice CreateDevice(string port, IToolType toolType);
    }
}
