namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IMappedAssetDetail"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IMappedAssetDetail" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IMappedAssetDetail" />
    public class MappedAssetDetail : IMappedAssetDetail
    {

        /// <summary>
        /// Gets or sets the description of the asset container.
        /// </summary>
        /// <value>The asset container description.</value>
        public string AssetContainerDescription { get; set; }

        /// <summary>
        /// Gets or sets the description of the asset.
        /// </summary>
        /// <value>The asset description.</value>
        public string AssetDescription { get; set; }

        /// <summary>
        /// Gets or sets the asset identifier.
        /// </summary>
        /// <value>The asset identifier.</value>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets or sets the measurement hedaer identifier.
        /// </summary>
        /// <value>The measurement hedaer identifier.</value>
        public string MeasurementHedaerId { get; set; }
    }
}
