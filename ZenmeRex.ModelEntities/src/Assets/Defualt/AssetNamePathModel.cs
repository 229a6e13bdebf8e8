namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetNamePathModel"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetNamePathModel" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetNamePathModel" />
    public class AssetNamePathModel : IAssetNamePathModel
    {
        /// <summary>
        /// Gets or sets the name of the asset.
        /// </summary>
        /// <value>
        /// The name of the asset.
        /// </value>
        public string AssetName { get; set; }

        /// <summary>
        /// Gets or sets the asset image path.
        /// </summary>
        /// <value>
        /// The asset image path.
        /// </value>
        public string AssetImagePath { get; set; }

        /// <summary>
        /// Gets or sets the composite view identifier.
        /// </summary>
        /// <Desc>may be null always saving the default value</Desc>
        /// <value>
        /// The composite view identifier.
        /// </value>
        public string CompositeViewId { get; set; }

        /// <summary>
        /// Gets or sets the asset identifier.
        /// </summary>
        /// <Desc>may be null always saving the default value</Desc>
        /// <value>
        /// The asset identifier.
        /// </value>
        public string AssetId { get; set; }
    }
}
