namespace ZenmeRex.Desktop.ViewModels.FolderView
{
    /// <summary>
    /// The explorer's operations on files; their names are the group action names checked by
    /// GroupActionsViewModel.
    /// </summary>
    public enum AnalyticsOperationType
    {
        EDIT,
        EXPORT,
        EMAIL,
        REPORT,
        CLOUD_SYNC,
        DELETE
    }
}
