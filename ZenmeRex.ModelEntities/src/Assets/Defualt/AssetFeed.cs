using System;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetFeed"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetFeed" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetFeed" />
    public class AssetFeed : IAssetFeed
    {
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
        /// Gets or sets the event created by.
        /// </summary>
        /// <value>The event created by.</value>
        public string EventCreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the event created date.
        /// </summary>
        /// <value>The event created date.</value>
        public DateTime EventCreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the type of the event.
        /// </summary>
        /// <value>The type of the event.</value>
        public string EventType { get; set; }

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

    }
}
