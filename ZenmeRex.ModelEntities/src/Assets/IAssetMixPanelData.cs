namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This represents an asset.
    /// </summary>
    public interface IAssetMixPanelData
    {
        /// <summary>
        /// Id of the asset.
        /// </summary>
        string AssetId { get; set; }
        /// <summary>
        /// Asset type ID.
        /// </summary>
        AssetType AssetType { get; set; }

        /// <summary>
        /// Description of this asset.
        /// </summary>
        string AdminDesc { get; set; }

        /// <summary>
        /// Serial number shown with the asset.
        /// </summary>
        string SerialNumber { get; set; }
    }
}
