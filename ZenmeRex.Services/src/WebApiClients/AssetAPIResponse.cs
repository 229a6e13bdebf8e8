namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Asset API Response
    /// </summary>
    public class AssetAPIResponse : ResponseDto
    {
        /// <summary>
        /// Asset object
        /// </summary>
        public AssetDto asset { get; set; }
    }
}
