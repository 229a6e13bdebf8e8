namespace ZenmeRex.Desktop.ViewModels.Trial_Notification
{
    /// <summary>
    /// Interface for trial notification control view model
    /// </summary>
    public interface ITrialNotificationControlViewModel
    {
        /// <summary>
        /// Text shown in the trial notice.
        /// </summary>
        string NotificationMessage { get; set; }
        bool IsTrailNotificationVisible { get; set; }
    }
}
