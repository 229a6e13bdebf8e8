using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetAlarm"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetAlarm" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetAlarm" />
    public class AssetAlarm : IAssetAlarm
    {
        /// <summary>
        /// Gets or sets the administration desc.
        /// </summary>
        /// <value>The administration desc.</value>
        public string AdminDesc { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [administration notified].
        /// </summary>
        /// <value><c>true</c> if [administration notified]; otherwise, <c>false</c>.</value>
        public bool? AdminNotified { get; set; }

        /// <summary>
        /// Gets or sets the alarm identifier.
        /// </summary>
        /// <value>The alarm identifier.</value>
        public string AlarmId { get; set; }

        /// <summary>
        /// Gets or sets the type of the alarm.
        /// </summary>
        /// <value>The type of the alarm.</value>
        public long? AlarmType { get; set; }

        /// <summary>
        /// Gets or sets the alarm type identifier.
        /// </summary>
        /// <value>The alarm type identifier.</value>
        public string AlarmTypeId { get; set; }

        /// <summary>
        /// Gets or sets the alert desc.
        /// </summary>
        /// <value>The alert desc.</value>
        public string AlertDesc { get; set; }

        /// <summary>
        /// Gets or sets the type of the alert.
        /// </summary>
        /// <value>The type of the alert.</value>
        public long? AlertType { get; set; }

        /// <summary>
        /// Gets or sets the asset ids.
        /// </summary>
        /// <value>The asset ids.</value>
        public List<string> AssetIds { get; set; }

        /// <summary>
        /// Gets or sets the channel identifier.
        /// </summary>
        /// <value>The channel identifier.</value>
        public List<string> ChannelId { get; set; }

        /// <summary>
        /// Gets or sets the crested date.
        /// </summary>
        /// <value>The crested date.</value>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the high.
        /// </summary>
        /// <value>The high.</value>
        public double? High { get; set; }

        /// <summary>
        /// Gets or sets the low.
        /// </summary>
        /// <value>The low.</value>
        public double? Low { get; set; }

        /// <summary>
        /// Gets or sets the meas unit identifier.
        /// </summary>
        /// <value>The meas unit identifier.</value>
        public string MeasUnitId { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the notifications.
        /// </summary>
        /// <value>The notifications.</value>
        public List<IAlarmNotification> Notifications { get; set; }

        /// <summary>
        /// Gets or sets the object status.
        /// </summary>
        /// <value>The object status.</value>
        public ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Gets or sets the object status id.
        /// </summary>
        /// <value>The object status id.</value>
        public string ObjectStatusId { get; set; }

        /// <summary>
        /// Gets or sets the parent asset identifier.
        /// </summary>
        /// <value>The parent asset identifier.</value>
        public string ParentAssetId { get; set; }

        /// <summary>
        /// Gets or sets the requestor identifier.
        /// </summary>
        /// <value>The requestor identifier.</value>
        public string RequestorId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [requestor notified].
        /// </summary>
        /// <value><c>true</c> if [requestor notified]; otherwise, <c>false</c>.</value>
        public bool? RequestorNotified { get; set; }

        /// <summary>
        /// Gets or sets the team member user ids.
        /// </summary>
        /// <value>The team member user ids.</value>
        public List<string> TeamMemberUserIds { get; set; }

        /// <summary>
        /// Gets or sets the triggered date.
        /// </summary>
        /// <value>The triggered date.</value>
        public DateTime? TriggeredDate { get; set; }

        /// <summary>
        /// Gets or sets the triggered value.
        /// </summary>
        /// <value>The triggered value.</value>
        public double? TriggeredValue { get; set; }
    }
}
