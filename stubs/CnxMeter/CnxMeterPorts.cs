// Stand-in for the machine's serial ports with Cnx meters on them (devices, not to be had here):
// the ports listed are those with a meter plugged in, and a device is built on the meter's port
// as SerialPortProvider builds it on a COM port.
using System.Collections.Generic;
using System.Linq;
using CnxTool.Plugin.Default;
using CnxTool.Plugin.Interface;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.Utils;

namespace CnxMeter
{
    public class CnxMeterPorts : ISerialPortProvider
    {
        /// <summary>The meters by port name, e.g. "COM3".</summary>
        public IDictionary<string, CnxMeterPort> Meters { get; } = new Dictionary<string, CnxMeterPort>();

        public List<string> RetrieveAvailablePorts()
        {
            lock (Meters)
            {
                return Meters.Where(x => x.Value.IsPlugged).Select(x => x.Key).ToList();
            }
        }

        public ICnxDevice CreateDevice(string port, IToolType toolType)
        {
            CnxMeterPort meter;
            lock (Meters)
            {
                meter = Meters[port];
            }
            return new CnxDevice(port, toolType, meter, AsyncUtilsSingleton.Instance, new BasicWebClient());
        }
    }
}
