namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    /// Asset feed API response
    /// </summary>
    public class AssetFeedListAPIResponse : ResponseDto
    {
        /// <summary>
        /// Gets or sets assetFeeds
        /// </summary>
        public List<AssetFeedDto> assetFeeds { get; set; }

        /// <summary>
        /// Gets or sets the count
        /// </summary>
        public int count { get; set; }
    }
}
