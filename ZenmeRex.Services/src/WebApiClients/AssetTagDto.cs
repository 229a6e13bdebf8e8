namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Asset Tag
    /// </summary>
    public class AssetTagDto
    {
        /// <summary>
        ///  serial Number
        /// </summary>
        public string serialNum { get; set; }

        /// <summary>
        /// model name
        /// </summary>
        public string modelName { get; set; }
    }    
}
