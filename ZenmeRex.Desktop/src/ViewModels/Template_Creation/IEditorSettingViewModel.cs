/*
 * Declares the template editor settings panel. It adds, deletes and renames page menus by page id,
 * and raises events for item selection, visibility and selection changes.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation
{
    public interface IEditorSettingViewModel : ITemplateModuleBase<string>, IDisposable
    {
         event EventHandler OnItemSelected;
         event EventHandler<bool> OnItemVisibilityChanged;
         event EventHandler<string> OnItemSelectionChanged;

        void AddPageMenu(string pageId, string name);

        void DeletePage(string pageId);

        void UpdatePageName(string pageId, string pageName);

    }
}
