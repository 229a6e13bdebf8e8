namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This class stores Alarm History of Asset to which Subscribers are subscribed to
    /// </summary>
    public interface IAlarmNotification
    {
        /// <summary>
        /// Read stays null when the read state is not known.
        /// </summary>
        string AlarmId { get; set; }
        string SessionId { get; set; }
        string UserAccountId { get; set; }
        string AssetId { get; set; }
        string FullName { get; set; }
        bool? Read { get; set; }
    }
}
