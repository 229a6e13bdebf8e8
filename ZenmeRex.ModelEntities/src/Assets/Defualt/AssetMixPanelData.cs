namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetMixPanelData"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetMixPanelData" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetMixPanelData" />
    public class AssetMixPanelData : IAssetMixPanelData
    {
        /// <summary>
        /// the administration desc such as Asset Name and description
        /// </summary>
        /// <value>The administration desc.</value>
        public string AdminDesc { get; set; }

        /// <summary>
        /// Gets or sets the asset id.
        /// </summary>
        /// <value>The asset id.</value>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets or sets the the type of asset.
        /// </summary>
        /// <value>The type.</value>
        public AssetType AssetType { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber { get; set; }
    }
}
