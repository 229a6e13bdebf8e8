using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.Tools.Default
{
    /// <summary>
    /// Model entity class
    /// </summary>
    public class ActiveRadioDetails: IActiveRadioDetails
    {
        /// <summary>
        /// Gets or sets CountryCode
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// Gets or sets CountryDescription
        /// </summary>
        public string CountryDescription { get; set; }

        /// <summary>
        /// Gets or sets ModelId
        /// </summary>
        public string ModelId { get; set; }

        /// <summary>
        /// Gets or sets ModelName
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether WifiEnable
        /// </summary>
        public bool WifiEnable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether BleEnable
        /// </summary>
        public bool BleEnable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether CnxWirelessEnable
        /// </summary>
        public bool CnxWirelessEnable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether BtcEnable
        /// </summary>
        public bool BtcEnable { get; set; }

        /// <summary>
        /// Gets or sets Status code
        /// </summary>
        public StatusCode StatusCode { get; set; }
    }
}
