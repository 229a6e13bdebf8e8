namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    /// Asset List API Response
    /// </summary>
    public class AssetListAPIResponse : ResponseDto
    {
        /// <summary>
        /// Asset List
        /// </summary>
        public List<AssetDto> Asset { get; set; }

        /// <summary>
        /// Modified Since
        /// </summary>
        public long? LastModified { get; set; }

        /// <summary>
        /// Count
        /// </summary>
        public int? Count { get; set; }
    }
}
