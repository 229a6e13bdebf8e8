/*
 * Manages page menus by page id. Adding or deleting a page returns a widget control, and the other
 * methods rename a page, select one, and disable or enable the add option.
 */
namespace ZenmeRex.Desktop.ViewModels.Template_Creation
{
    public interface IPageSettings : ITemplateModuleBase<string>
    {
        ICommandableWidgetControl AddPageMenu(string pageId, string name);

        ICommandableWidgetControl DeletePage(string pageId);

        void UpdatePageName(string pageId, string pageName);

        void DisableAddIfExists(string pageId);

         void EnableAddIfPageRemoved(string pageId);

        void SelectMenu(string pageId);
    }
}
