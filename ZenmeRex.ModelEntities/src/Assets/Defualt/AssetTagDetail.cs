namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetTagDetail"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetTagDetail" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetTagDetail" />
    public class AssetTagDetail : IAssetTagDetail
    {
        /// <summary>
        /// Gets or sets the measurement identifier.
        /// </summary>
        /// <value>The measurement identifier.</value>
        public string MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the name of the model.
        /// </summary>
        /// <value>The name of the model.</value>
        public string ModelName { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the type of the asset.
        /// </summary>
        /// <value>The type of the asset.</value>
        public string AssetType { get; set; }

        /// <summary>
        /// Gets or sets the name of the asset.
        /// </summary>
        /// <value>The name of the asset.</value>
        public string AssetName { get; set; }
    }
}
