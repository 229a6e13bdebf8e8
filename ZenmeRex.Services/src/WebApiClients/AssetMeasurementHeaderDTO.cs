namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Struct for creating json object.
    /// <param name="measHeaderId">mesurement header id</param>
    /// <param name="assetId">asset id</param>
    /// <param name="assetHierarchyDesc">asset hierarchy description</param>
    /// <param name="containerHierarchyDesc">container hierarchy description</param>
    /// </summary>
    public class AssetMeasurementHeaderDTO
    {
        /// <summary>
        /// measurement header id
        /// </summary>
        public string measHeaderId { get; set; }

        /// <summary>
        /// asset id
        /// </summary>
        public string assetId { get; set; }

        /// <summary>
        /// asset hierarchy description
        /// </summary>
        public string assetHierarchyDesc { get; set; }

        /// <summary>
        /// container hierarchy description
        /// </summary>
        public string containerHierarchyDesc { get; set; }
    }
}
