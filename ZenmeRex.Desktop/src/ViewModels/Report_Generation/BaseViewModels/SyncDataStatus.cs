namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels
{
    /// <summary>
    /// Cloud sync state stored with a report template (ReportTemplate.SyncStatus); a template saved
    /// on this machine starts as not synced.
    /// </summary>
    public enum SyncDataStatus
    {
        None = 0
    }
}
