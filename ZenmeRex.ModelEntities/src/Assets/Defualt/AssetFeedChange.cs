namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetFeedChange"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetFeedChange" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetFeedChange" />
    public class AssetFeedChange : IAssetFeedChange
    {
        /// <summary>
        /// Gets or sets the alarm desc.
        /// </summary>
        /// <value>The alarm desc.</value>
        public string AlarmDesc { get; set; }

        /// <summary>
        /// Gets or sets the type of the alarm.
        /// </summary>
        /// <value>The type of the alarm.</value>
        public int AlarmType { get; set; }

        /// <summary>
        /// Gets or sets the asset activity log identifier.
        /// </summary>
        /// <value>The asset activity log identifier.</value>
        public string AssetActivityLogId { get; set; }

        /// <summary>
        /// Gets or sets the asset identifier.
        /// </summary>
        /// <value>The asset identifier.</value>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets or sets the attribute.
        /// </summary>
        /// <value>The attribute.</value>
        public string Attribute { get; set; }

        /// <summary>
        /// Gets or sets the high.
        /// </summary>
        /// <value>The high.</value>
        public double High { get; set; }

        /// <summary>
        /// Gets or sets the low.
        /// </summary>
        /// <value>The low.</value>
        public double Low { get; set; }

        /// <summary>
        /// Gets or sets the meas unit identifier.
        /// </summary>
        /// <value>The meas unit identifier.</value>
        public string MeasUnitId { get; set; }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public string NewValue { get; set; }

        /// <summary>
        /// Gets or sets the old value.
        /// </summary>
        /// <value>The old value.</value>
        public string OldValue { get; set; }
    }
}
