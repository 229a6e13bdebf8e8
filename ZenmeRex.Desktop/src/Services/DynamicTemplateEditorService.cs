
/*
 * Relays a page id to OnItemStatusChangedEvent subscribers and does nothing when none are
 * attached.
 */
namespace ZenmeRex.Desktop.Services
{
    public class DynamicTemplateEditorService : IDynamicTemplateEditorService
    {
        public event OnItemStatusChanged OnItemStatusChangedEvent;
        public void OnStatusChanged(string pageId)
        {
            OnItemStatusChangedEvent?.Invoke(pageId);
        }
    }
}
