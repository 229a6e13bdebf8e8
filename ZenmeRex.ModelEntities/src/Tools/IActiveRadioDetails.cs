namespace ZenmeRex.ModelEntities.Tools
{
    /// <summary>
    /// Radio settings for one instrument in one country. StatusCode records how getting those
    /// settings turned out.
    /// </summary>
    public interface IActiveRadioDetails
    {
        /// <summary>
        /// Gets or sets the country code.
        /// </summary>
        /// <value>The country code.</value>
        string CountryCode { get; set; }

        /// <summary>
        /// Gets or sets the country description.
        /// </summary>
        /// <value>The country description.</value>
        string CountryDescription { get; set; }

        /// <summary>
        /// Gets or sets the model identifier.
        /// </summary>
        /// <value>The model identifier.</value>
        string ModelId { get; set; }

        /// <summary>
        /// Gets or sets the model name.
        /// </summary>
        /// <value>The model name.</value>
        string ModelName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Wi-Fi is enabled.
        /// </summary>
        /// <value><c>true</c> if Wi-Fi is enabled.</value>
        bool WifiEnable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether BLE is enabled.
        /// </summary>
        /// <value><c>true</c> if BLE is enabled.</value>
        bool BleEnable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the CNX wireless radio is enabled.
        /// </summary>
        /// <value><c>true</c> if the CNX wireless radio is enabled.</value>
        bool CnxWirelessEnable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether BTC is enabled.
        /// </summary>
        /// <value><c>true</c> if BTC is enabled.</value>
        bool BtcEnable { get; set; }

        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        /// <value>The status code.</value>
        StatusCode StatusCode { get; set; }
    }

    /// <summary>
    /// SUCCESS is the first member, so a default StatusCode reads as success. Set it explicitly on
    /// failure paths.
    /// </summary>
    public enum StatusCode
    {
        SUCCESS,
        ERROR,
        MODELID_ERROR,
        LOCATION_UNAVAILABLE,
        /// <summary>
        /// The "COUNTYCODE" spelling is part of the member name.
        /// </summary>
        COUNTYCODE_ERROR,
    }
}
