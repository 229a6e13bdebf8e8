namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Radio Connections DTO
    /// </summary>
    public class RadioConnectionsDto
    {
        /// <summary>
        /// wifi
        /// </summary>
        public bool wifi { get; set; }

        /// <summary>
        /// ble
        /// </summary>
        public bool ble { get; set; }

        /// <summary>
        /// cnxWireless
        /// </summary>
        public bool cnxWireless { get; set; }

        /// <summary>
        /// btc
        /// </summary>
        public bool btc { get; set; }
    }

    /// <summary>
    /// Active Radio Dto
    /// </summary>
    public class ActiveRadioDto : ResponseDto
    {
        /// <summary>
        /// ti list
        /// </summary>
        public System.Collections.Generic.List<ActiveRadioData> ti { get; set; }
    }

    /// <summary>
    /// Active Radio Data
    /// </summary>
    public class ActiveRadioData
    {
        /// <summary>
        /// countryCode
        /// </summary>
        public string countryCode { get; set; }

        /// <summary>
        /// countryDescription
        /// </summary>
        public string countryDescription { get; set; }

        /// <summary>
        /// modelId
        /// </summary>
        public string modelId { get; set; }

        /// <summary>
        /// modelName
        /// </summary>
        public string modelName { get; set; }

        /// <summary>
        /// tiConnections
        /// </summary>
        public RadioConnectionsDto tiConnections { get; set; }
    }
}
