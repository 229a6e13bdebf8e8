using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.Tools
{
    /// <summary>
    /// Defines a wireless device in ZenmeRex
    /// </summary>
    public interface IWirelessDevice
    {
        /// <summary>
        /// Wi-Fi station Guid related to the tool
        /// </summary>
        string Id { get; set; }
        /// <summary>
        /// SSID (Name of the Device - Camera)
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Communication channel type
        /// </summary>
        CommunicationChannel Channel { get; set; }
    }
}
