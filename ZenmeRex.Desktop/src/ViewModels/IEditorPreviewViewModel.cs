/*
 * Declares the multi-page editor preview, which combines the editable preview with page control.
 * It adds a preview toolbar and an int page-selection event. Footer inclusion, titles, appendix
 * adding and page deletion are keyed by page id, and there is a template id setter and a visible
 * page count.
 */
using ZenmeRex.Desktop.ViewModels.Template_Creation;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using System;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.ViewModels
{
    public interface IEditorPreviewViewModel<T> : IEditorPreviewUpdateViewModel<T>, IPageControl
    {
        void Update(object data);
        IPreviewToolbarControl PreviewToolbar { get; }
        event EventHandler<int> OnPageSelectionChanged;
        void IncludeOrExcludeFooter(string id, bool shouldInclude);
        void SetNewTempleId(string id);
        int GetVisiblePageCount();
        void AddAppendix(string pageId);
        void ChangeTitle(string id, string name);
        string GetTitle(string id);
        void DeletePage(string pageId);
    }
}
