namespace ZenmeRex.Desktop.ViewModels.FolderView
{
    /// <summary>
    /// The group actions of the folder view. Each value is the action's name, which is also its
    /// language key and the name the explorer passes (nameof(AnalyticsOperationType.X)).
    /// </summary>
    public static class GroupActionConstants
    {
        public const string COMPARE = "COMPARE";
        public const string BATCH_EDIT = "BATCH_EDIT";
        public const string EXPORT = "EXPORT";
        public const string EMAIL = "EMAIL";
        public const string GROUP_ASSIGN_ASSET = "GROUP_ASSIGN_ASSET";
        public const string DELETE = "DELETE";
        public const string REPORT = "REPORT";
        public const string CLOUD_SYNC = "CLOUD_SYNC";
        public const string EDIT = "EDIT";
    }
}
