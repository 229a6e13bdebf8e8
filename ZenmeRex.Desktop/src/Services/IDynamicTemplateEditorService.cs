/*
 * Exposes an item status event and a status-change method that takes a page id.
 */
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;

namespace ZenmeRex.Desktop.Services
{

    public interface IDynamicTemplateEditorService
    {
        event OnItemStatusChanged OnItemStatusChangedEvent;

        void OnStatusChanged(string pageId);
    }
}
