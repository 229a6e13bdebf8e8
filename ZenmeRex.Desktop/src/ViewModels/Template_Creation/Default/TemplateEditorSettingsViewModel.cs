/*
 * Holds the settings side of the template editor: a page management child built from the menu
 * items and a widget child set to a starting widget group. The visibility and selection events of
 * each menu item are relayed through this class's own events, so the parent only subscribes here.
 * Adding, deleting and renaming pages are passed to the page child, and the item that comes back
 * is wired up or detached. Notify moves both children to one page.
 */
using Catel.Collections;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class TemplateEditorSettingsViewModel : EditorSettingControlViewModelBase
    {
        private IEnumerable<ICommandableWidgetControl> _listOfMenu;

        private IPageSettings _pageSettingsViewModel;
        private IWidgetGroupManger _widgetSettingsViewModel;

        private void Item_OnVisibilityChanged(object sender, bool e)
        {
            OnItemVisibilityChanged?.Invoke(sender, e);
        }

        private void Item_OnItemSelectionChanged(object sender, bool e)
        {
            // The sender is used as the page id, so a sender that is not a string gives a null id;
            // the bool argument is dropped.
            OnItemSelectionChanged?.Invoke(sender, sender as string);
        }

        private void OnPageSelected(object obj)
        {
        }

        /// <summary>
        /// Detaches the relay handlers from every item of the list given to the constructor before
        /// base disposal.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            _listOfMenu?.ForEach(item =>
            {
                item.OnVisibilityChanged -= Item_OnVisibilityChanged;
                item.OnItemSelectionChanged -= Item_OnItemSelectionChanged;
            });
            base.OnDispose(disposing);
        }

        public TemplateEditorSettingsViewModel(string id,
            string title,
            IEnumerable<ICommandableWidgetControl> listOfMenu,
            string widgetGroupId
        ) : base(null, id)
        {
            Title = title;
            PageCommand = new RelayCommand(OnPageSelected);

            _listOfMenu = listOfMenu;

            _pageSettingsViewModel = new EditorPageManagementViewModel("PageModule", LanguageLookup.GetString("REPORT_PAGES"),
                listOfMenu);
            _widgetSettingsViewModel = new TemplateEditorWidgetsViewModel("WidgetsModule",
                LanguageLookup.GetString("REPORT_WIDGETS"));
            // The widget child starts on the group passed in, before any page is selected.
            _widgetSettingsViewModel.SetWidgetGroup(widgetGroupId);

            // A null list is skipped; otherwise every item's events are relayed from here on.
            _listOfMenu?.ForEach(item =>
            {
                item.OnVisibilityChanged += Item_OnVisibilityChanged;
                item.OnItemSelectionChanged += Item_OnItemSelectionChanged;
            });
        }

        public System.Windows.Input.ICommand PageCommand { get; set; }
        public IPageSettings PageSettingsViewModel => _pageSettingsViewModel;
        public IWidgetGroupManger WidgetSettingsViewModel => _widgetSettingsViewModel;
        public override event EventHandler<bool> OnItemVisibilityChanged;
        public override event EventHandler<string> OnItemSelectionChanged;

        /// <summary>
        /// The sender is ignored; a null or empty page id changes nothing, otherwise the widget
        /// group and the selected menu entry both switch to that page.
        /// </summary>
        public override void Notify(object sender, string pageId)
        {
            if (!string.IsNullOrEmpty(pageId))
            {
                WidgetSettingsViewModel?.SetWidgetGroup(pageId);
                PageSettingsViewModel?.SelectMenu(pageId);
            }
        }

        public override void AddPageMenu(string pageId, string name)
        {
            // Only a non-null item returned by the page child gets handlers, so events from the
            // new menu entry reach the parent.
            var item = _pageSettingsViewModel?.AddPageMenu(pageId, name);
            if (item != null)
            {
                item.OnVisibilityChanged += Item_OnVisibilityChanged;
                item.OnItemSelectionChanged += Item_OnItemSelectionChanged;
            }
        }

        public override void DeletePage(string pageId)
        {
            // The removed item is detached so it no longer raises events through this class.
            var item =_pageSettingsViewModel?.DeletePage(pageId);
            if (item != null)
            {
                item.OnVisibilityChanged -= Item_OnVisibilityChanged;
                item.OnItemSelectionChanged -= Item_OnItemSelectionChanged;
            }
        }

        public override void UpdatePageName(string pageId, string pageName)
        {
            _pageSettingsViewModel?.UpdatePageName(pageId, pageName);
        }
    }

}
