/*
 * Abstract base for editor widget view models that keeps a string Id given at construction and
 * makes subclasses implement SetWidgetGroup for a page id.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Template_Creation;

namespace ZenmeRex.Desktop.ViewModel.Template_Creation.Default
{
    public abstract class EditorWidgetsViewModelBase : ZenmeRexViewModelBase, IWidgetGroupManger
    {
        public string Id { get; set; }

        public EditorWidgetsViewModelBase(string id)
        {
            Id = id;
        }

        public abstract void SetWidgetGroup(string pageId);
    }
}
