namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This class is for AssetActivityLogChange entity in schema
    /// </summary>
    public interface IAssetFeedChange
    {
        /// <summary>
        /// One changed attribute, with its new and old values kept as strings.
        /// </summary>
        string AssetId { get; set; }

        string AssetActivityLogId { get; set; }

        string Attribute { get; set; }

        string NewValue { get; set; }

        string OldValue { get; set; }

        //Alarms
        string AlarmDesc { get; set; }

        /// <summary>
        /// Alarm values are not nullable here, unlike on IAssetAlarm.
        /// </summary>
        int AlarmType { get; set; }

        double High { get; set; }

        double Low { get; set; }

        string MeasUnitId { get; set; }
    }
}
