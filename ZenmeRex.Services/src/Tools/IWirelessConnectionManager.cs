using ZenmeRex.ModelEntities;
using System.Collections.Generic;

namespace ZenmeRex.Services.Tools
{
    /// <summary>
    /// Defines a wirelless connection manager capable of connecting with wi-fi devices
    /// </summary>
    public interface IWirelessConnectionManager
    {
        /// <summary>
        /// Gets the current device connected to the application
        /// </summary>
        /// <returns>A WirelessDevice representing the device connected to the wi-fi network</returns>
        IWirelessDevice GetCurrentConnectedDevice();

        /// <summary>
        /// Gets the devices that are in range
        /// </summary>
        /// <returns>An enumeration of the wireless devices in range</returns>
        IEnumerable<IWirelessDevice> GetDevicesInRange();

        /// <summary>
        /// Connects to a given device
        /// </summary>
        /// <param name="device">Device ot be connect</param>
        /// <param name="defaultToWizard">The default information is filled with either static or wizard NET information</param>
        void Connect(IWirelessDevice device, bool defaultToWizard);

        /// <summary>
        /// Disconnects from a given device
        /// </summary>
        /// <param name="device">Target device to disconnect from</param>
        void Disconnect(IWirelessDevice device);
    }
}
