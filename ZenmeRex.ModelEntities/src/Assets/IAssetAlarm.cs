/*
 * Alarm set on assets: type codes, descriptions, high and low limits with a measurement unit, the
 * triggered value and date, status, and the channels, assets, requestor and team members it
 * concerns, plus its notification history.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This class stores information about asset alarms
    /// </summary>
    public interface IAssetAlarm
    {
        string AlarmTypeId { get; set; }
        string AlarmId { get; set; }
        /// <summary>
        /// AlarmType and AlertType are nullable longs, kept apart from the string AlarmTypeId.
        /// </summary>
        long? AlarmType { get; set; }
        long? AlertType { get; set; }
        string AdminDesc { get; set; }
        string AlertDesc { get; set; }
        string ParentAssetId { get; set; }
        DateTime? TriggeredDate { get; set; }
        string MeasUnitId { get; set; }
        /// <summary>
        /// Either limit can be null.
        /// </summary>
        double? High { get; set; }
        double? Low { get; set; }
        double? TriggeredValue { get; set; }
        string ObjectStatusId { get; set; }
        ObjectStatus ObjectStatus { get; set; }
        List<string> ChannelId { get; set; }
        List<string> AssetIds { get; set; }
        string RequestorId { get; set; }
        bool? RequestorNotified { get; set; }
        bool? AdminNotified { get; set; }
        List<string> TeamMemberUserIds { get; set; }
        DateTime CreatedDate { get; set; }
        DateTime ModifiedDate { get; set; }

        
        List<IAlarmNotification> Notifications { get; set; }
    }
}
