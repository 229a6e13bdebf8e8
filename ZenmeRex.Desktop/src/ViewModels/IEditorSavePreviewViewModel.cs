/*
 * Declares the save preview: report page info, a footer query and toggle that take no page id, and
 * a toast request event carrying text.
 */
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using System;
namespace ZenmeRex.Desktop.ViewModels
{
    public interface IEditorSavePreviewViewModel<T> : IEditorPreviewUpdateViewModel<T>
    {
        event EventHandler<string> OnShowToastRequest;
        ReportPageBase GetReportInfo();
        bool HasFooter();
        void IncludeOrExcludeFooter(bool shouldInclude);
    }
}
