namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetFeedModel"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetFeedModel" />
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetFeed" />
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetFeedChange" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetFeedModel" />
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetFeed" />
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetFeedChange" />
    public class AssetFeedModel : IAssetFeedModel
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
        /// Gets or sets the event created by.
        /// </summary>
        /// <value>The event created by.</value>
        public string EventCreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the event created date.
        /// </summary>
        /// <value>The event created date.</value>
        public System.DateTime EventCreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the type of the event.
        /// </summary>
        /// <value>The type of the event.</value>
        public string EventType { get; set; }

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

        /// <summary>
        /// Gets or sets the type of the operation.
        /// </summary>
        /// <value>The type of the operation.</value>
        public string OperationType { get; set; }

        /// <summary>
        /// Gets or sets the organization identifier.
        /// </summary>
        /// <value>The organization identifier.</value>
        public string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the full name of user.
        /// </summary>
        /// <value>The full name of the user.</value>
        public string FullName { get; set; }
    }
}
