namespace ZenmeRex.Services.WebApiClients
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Asset feed details
    /// </summary>
    public class AssetFeedDto
    {
        /// <summary>
        /// Gets or sets AssetActivityLogId
        /// </summary>
        public string AssetActivityLogId { get; set; }

        /// <summary>
        /// Gets or sets AssetId
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets or sets OrganizationId
        /// </summary>
        public string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets EventType
        /// </summary>
        public string EventType { get; set; }

        /// <summary>
        /// Gets or sets OperationType
        /// </summary>
        public string OperationType { get; set; }

        /// <summary>
        /// Gets or sets EventCreatedDate
        /// </summary>
        public long EventCreatedDate { get; set; }

        /// <summary>
        /// Gets or sets EventCreatedBy
        /// </summary>
        public string EventCreatedBy { get; set; }

        /// <summary>
        /// Gets or sets AssetModifiedDetails
        /// </summary>
        public List<AssetFeedChangeDto> AssetModifiedDetails { get; set; }
    }

    /// <summary>
    /// Changes in asset or alarm
    /// </summary>
    public class AssetFeedChangeDto
    {
        /// <summary>
        /// Gets or sets Attribute
        /// </summary>
        public string Attribute { get; set; }

        /// <summary>
        /// Gets or sets NewValue
        /// </summary>
        public string NewValue { get; set; }

        /// <summary>
        /// Gets or sets OldValue
        /// </summary>
        public string OldValue { get; set; }

        /// <summary>
        /// Gets or sets AlarmDesc
        /// </summary>
        public string AlarmDesc { get; set; }

        /// <summary>
        /// Gets or sets AlarmType
        /// </summary>
        public int AlarmType { get; set; }

        /// <summary>
        /// Gets or sets High
        /// </summary>
        public double High { get; set; }

        /// <summary>
        /// Gets or sets Low
        /// </summary>
        public double Low { get; set; }

        /// <summary>
        /// Gets or sets MeasUnitId
        /// </summary>
        public string MeasUnitId { get; set; }
    }
}
