/*
 * Declares delegates for collection add, delete and move notices, measurement selection, view
 * model selection per page, and toolbar actions.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels
{
    public delegate void OnCollectionItemsAdded();
    public delegate void OnCollectionItemsDeleted(string measurementId, int index);
    public delegate void OnCollectionItemsMoved(int movedIndex);
    public delegate void OnMeasurementSelected(string measurementDetailId);
    public delegate void SelectedViewModelDelegate(object viewModel, string pageId);
    /// <summary>
    /// exportOption falls back to default(ReportExportOptions) when an invoker omits it.
    /// </summary>
    public delegate void ToolBarItemProcessed(string action, string data, ReportExportOptions exportOption = default(ReportExportOptions));
}
