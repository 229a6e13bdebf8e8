namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This represents an asset.
    /// </summary>
    public interface IAssetNamePathModel
    {
        /// <summary>
        /// Description of the asset.
        /// </summary>
        string AssetName { get; set; }

        /// <summary>
        /// Image and composite view used for the asset in path views.
        /// </summary>
        string AssetImagePath { get; set; }

        string CompositeViewId { get; set; }

        string AssetId { get; set; }
    }
}
