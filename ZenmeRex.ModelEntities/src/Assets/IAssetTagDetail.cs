namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// Flat set of strings that tie one measurement to an asset and device by id and name. Every
    /// member is optional text, so readers must allow for null.
    /// </summary>
    public interface IAssetTagDetail
    {
        /// <summary>
        /// Gets or sets the MeasurementId
        /// </summary>
        string MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the ModelName
        /// </summary>
        string ModelName { get; set; }

        /// <summary>
        /// Gets or sets the SerialNumber
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the AssetType
        /// </summary>
        string AssetType { get; set; }

        /// <summary>
        /// Gets or sets the AssetName
        /// </summary>
        string AssetName { get; set; }
    }
}
