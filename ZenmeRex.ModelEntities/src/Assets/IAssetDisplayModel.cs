namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This represents an asset.
    /// </summary>
    public interface IAssetDisplayModel
    {
        /// <summary>
        /// ID of the asset.
        /// </summary>
        string AssetId { get; set; }

        /// <summary>
        /// Description of the asset.
        /// </summary>
        string AssetDescription { get; set; }

        /// <summary>
        /// Nullable, unlike AssetNum on IAsset.
        /// </summary>
        long? AssetNumber { get; set; }

        /// <summary>
        /// Id of the severity color
        /// </summary>
        string AssetSeverityColorId { get; set; }

        /// <summary>
        /// Asset type ID.
        /// </summary>
        string AssetTypeId { get; set; }

        /// <summary>
        /// Composite view used for the tile of the asset.
        /// </summary>
        string DefaultCompositeViewId { get; set; }

        /// <summary>
        /// Serial number of the asset.
        /// </summary>
        string AssetSerialNumber { get; set; }
    }
}
