using System;

namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This is aggregate class of Asset Feed
    /// </summary>
    public interface IAssetFeed
    {
        /// <summary>
        /// One entry in the activity log of an asset. Its changes link back to it by
        /// AssetActivityLogId.
        /// </summary>
        string AssetActivityLogId { get; set; }

        string AssetId { get; set; }

        /// <summary>
        /// Kind of operation and event, held as strings.
        /// </summary>
        string OperationType { get; set; }

        string EventType { get; set; }

        string OrganizationId { get; set; }

        /// <summary>
        /// When and by whom the event was recorded.
        /// </summary>
        DateTime EventCreatedDate { get; set; }

        string EventCreatedBy { get; set; }
    }
}
