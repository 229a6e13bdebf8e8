namespace ZenmeRex.Services.Tools.Default
{
    using ZenmeRex.ModelEntities;

    /// <summary>
    /// Represents a simple class used to describe a wireless device.
    /// </summary>
    public class WirelessDevice : IWirelessDevice
    {
        #region IWirelessDevice Members

        /// <summary>
        /// Gets or sets the unique id of the device.
        /// </summary>
        /// <remarks>
        /// The wireless connection manager uses the name of the tool as the id.
        /// </remarks>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <remarks>
        /// The wireless connection manager uses the ssid of network name as the name of the tool.
        /// Make sure that names are unique on the network.
        /// </remarks>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the communication channel associated with the device.
        /// </summary>
        public CommunicationChannel Channel { get; set; }

        #endregion
    }
}
