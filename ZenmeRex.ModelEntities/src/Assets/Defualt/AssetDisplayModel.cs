namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetDisplayModel"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetDisplayModel" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetDisplayModel" />
    public class AssetDisplayModel:IAssetDisplayModel
    {
        /// <summary>
        /// Gets or sets the asset identifier.
        /// </summary>
        /// <value>The asset identifier.</value>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets or sets the asset number.
        /// </summary>
        /// <value>The asset number.</value>
        public long? AssetNumber{ get; set; }
        
        /// <summary>
        /// Gets or sets the asset severity color identifier.
        /// </summary>
        /// <value>The asset severity color identifier.</value>
        public string AssetSeverityColorId { get; set; }

        /// <summary>
        /// Gets or sets the asset type identifier.
        /// </summary>
        /// <value>The asset type identifier.</value>
        public string AssetTypeId { get; set; }

        /// <summary>
        /// Gets or sets the default composite view identifier.
        /// </summary>
        /// <value>The default composite view identifier.</value>
        public string DefaultCompositeViewId { get; set; }

        /// <summary>
        /// Gets or sets the asset description.
        /// </summary>
        /// <value>The asset description.</value>
        public string AssetDescription { get; set; }

        /// <summary>
        /// Gets or sets the asset serial number.
        /// </summary>
        /// <value>The asset serial number.</value>
        public string AssetSerialNumber { get; set; }
    }
}
