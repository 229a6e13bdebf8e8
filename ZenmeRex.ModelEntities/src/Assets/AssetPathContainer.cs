namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// Default implementation for <see cref="IAssetPathContainer"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetPathContainer" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetPathContainer" />
    public class AssetPathContainer : IAssetPathContainer
    {
        /// <summary>
        /// Gets or sets the name of the asset.
        /// </summary>
        /// <value>
        /// The name of the asset.
        /// </value>
        public string AssetName { get; set; }

        /// <summary>
        /// Gets or sets the asset identifier.
        /// </summary>
        /// <value>
        /// The asset identifier.
        /// </value>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        /// <value>
        /// The name of the group.
        /// </value>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the group identifier.
        /// </summary>
        /// <value>
        /// The group identifier.
        /// </value>
        public string GroupId { get; set; }

        /// <summary>
        /// Gets or sets the assigned asset identifier.
        /// </summary>
        /// <value>
        /// The assigned asset identifier.
        /// </value>
        public string AssignedAssetId { get; set; }

        /// <summary>
        /// Gets or sets the name of the assigned asset.
        /// </summary>
        /// <value>
        /// The name of the assigned asset.
        /// </value>
        public string AssignedAssetName { get; set; }

        /// <summary>
        /// Gets or sets the compelte path.
        /// </summary>
        /// <value>
        /// The compelte path.
        /// </value>
        public string CompeltePath { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the type of the asset.
        /// </summary>
        /// <value>The type of the asset.</value>
        public string AssetType { get; set; }
    }
}
