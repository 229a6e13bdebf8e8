namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Asset Severity API Response
    /// </summary>
    public class AssetSeverityAPIResponse : ResponseDto
    {
        /// <summary>
        /// Asset severity object
        /// </summary>
        public AssetSeverityDto severity { get; set; }
    }
}
