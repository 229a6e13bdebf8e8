/*
 * WebException carrying a fixed message for a disconnected device.
 */
using System.Net;
namespace BriviFen.CustomException
{
    public class SelmetraDeviceDisConnectedException : WebException
    {
        public SelmetraDeviceDisConnectedException() : base("Device dis connected, Please reconnect and try again") { }
    }
}
