using System;

namespace ZenmeRex.Desktop.ViewModels.FolderView
{
    /// <summary>
    /// Which parts of the folder view are shown; the flags combine.
    /// </summary>
    [Flags]
    public enum ViewState
    {
        None = 0,
        Explorer = 1,
        TreeReports = 2
    }
}
