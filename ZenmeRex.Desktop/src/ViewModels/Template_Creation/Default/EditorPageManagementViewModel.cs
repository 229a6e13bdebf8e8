/*
 * Keeps an observable list of menu entries for the editor's pages and edits it by page id. It
 * adds, removes, renames and selects entries, and enables or disables the entry whose id is
 * "AddPageId". Every lookup takes the first entry with a matching Id, and AddPageMenu refuses
 * duplicates, so ids act as unique keys. New pages go just before the "AddPageId" entry when it
 * exists, so it stays after them; otherwise they are appended. SelectedIndex is a position in that
 * list, and -1 means nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using GalaSoft.MvvmLight;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Template_Creation;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class EditorPageManagementViewModel : ZenmeRexViewModelBase , IPageSettings, ITemplateModuleBase<string> 
    {
        private int _selectedIndex = -1;
        private ObservableCollection<ICommandableWidgetControl> _viewModels;

        public EditorPageManagementViewModel(string id, string title, IEnumerable<ICommandableWidgetControl> listOfMenu)
        {
            Id = id;
            Title = title;
            // A null menu list yields an empty collection, so ViewModels is never null after
            // construction.
            ViewModels = listOfMenu != null ? new ObservableCollection<ICommandableWidgetControl>(listOfMenu) : new ObservableCollection<ICommandableWidgetControl>();
        }

        public ObservableCollection<ICommandableWidgetControl> ViewModels { get => _viewModels; private set => _viewModels = value; }
        public int SelectedIndex
        {
            set
            {
                // Notification is raised only on a real change, so re-selecting the current entry
                // does not notify the view.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged(nameof(SelectedIndex));
                }
            }
            get => _selectedIndex;
        }
        public string Id { get; set; }
        public bool IsVisible { get; }

        /// <summary>
        /// Returns the new entry, or null when pageId is null or empty or an entry with that id
        /// already exists; a null result means nothing was added.
        /// </summary>
        public ICommandableWidgetControl AddPageMenu(string pageId, string name)
        {
            ReportMenuViewModel vm = null;
            if (!string.IsNullOrEmpty(pageId) && ViewModels != null)
            {
                var addPageMenu = ViewModels?.Where(item => item.Id.Equals("AddPageId"))?.FirstOrDefault();

                if (addPageMenu != null)
                {
                    // Inserting at the add entry's own index pushes it down one place: with [P1,
                    // Add], a new P2 lands at index 1, giving [P1, P2, Add].
                    int index = ViewModels.IndexOf(addPageMenu);
                    if (index != -1)
                    {
                        var pageMenu = ViewModels?.Where(item => item.Id.Equals(pageId))?.FirstOrDefault();

                        if (pageMenu == null)
                        {
                            vm = new ReportMenuViewModel(pageId, name) { IsVisible = true };
                            ViewModels.Insert(index, vm);
                        }
                    }
                }
                else
                {
                    var pageMenu = ViewModels?.Where(item => item.Id.Equals(pageId))?.FirstOrDefault();

                    if (pageMenu == null)
                    {
                        vm = new ReportMenuViewModel(pageId, name) {IsVisible = true};
                        ViewModels.Add(vm);
                    }
                }
            }

            return vm;
        }

        /// <summary>
        /// Returns the removed entry, or null when no entry has this id, in which case the
        /// collection is unchanged.
        /// </summary>
        public ICommandableWidgetControl DeletePage(string pageId)
        {
            ICommandableWidgetControl pageRemoved = null;
            if (!string.IsNullOrEmpty(pageId))
            {
                var pageMenu = ViewModels?.Where(item => item.Id.Equals(pageId))?.FirstOrDefault();
                pageRemoved = pageMenu;
                if (pageMenu != null)
                {
                    ViewModels.Remove(pageMenu);
                }
            }
            return pageRemoved;
        }

        public void UpdatePageName(string pageId, string pageName)
        {
            if (!string.IsNullOrEmpty(pageId))
            {
                var pageMenu = ViewModels?.Where(item => item.Id.Equals(pageId))?.FirstOrDefault();

                if (pageMenu != null)
                {
                    // Only pageId is checked; pageName is passed to ChangeTitle as given, even if
                    // null or empty.
                    pageMenu.ChangeTitle(pageName);
                }
            }
        }

        /// <summary>
        /// Disables the add entry only while the given page is present; EnableAddIfPageRemoved
        /// reverses this once that page is gone.
        /// </summary>
        public void DisableAddIfExists(string pageId)
        {
            if (!string.IsNullOrEmpty(pageId))
            {
                var pageMenu = ViewModels?.Where(item => item.Id.Equals(pageId))?.FirstOrDefault();

                if (pageMenu != null)
                {
                    var addPageMenu = ViewModels?.Where(item => item.Id.Equals("AddPageId"))?.FirstOrDefault();

                    if (addPageMenu != null)
                    {
                        addPageMenu.Disable();
                    }
                }
            }
        }

        /// <summary>
        /// Meant to follow DeletePage: the add entry is re-enabled only if no entry with pageId
        /// remains.
        /// </summary>
        public void EnableAddIfPageRemoved(string pageId)
        {
            if (!string.IsNullOrEmpty(pageId))
            {
                var pageMenu = ViewModels?.Where(item => item.Id.Equals(pageId))?.FirstOrDefault();

                if (pageMenu == null)
                {
                    var addPageMenu = ViewModels?.Where(item => item.Id.Equals("AddPageId"))?.FirstOrDefault();

                    if (addPageMenu != null)
                    {
                        addPageMenu.Enable();
                    }
                }
            }
        }

        public void SelectMenu(string pageId)
        {
            if (!string.IsNullOrEmpty(pageId))
            {
                var pageMenu = ViewModels?.Where(item => item.Id.Equals(pageId))?.FirstOrDefault();

                // When no entry matches, IndexOf receives null and returns -1, which clears the
                // selection instead of keeping the old one.
                this.SelectedIndex = ViewModels.IndexOf(pageMenu);
            }
        }

        public void Notify(object sender, string data)
        {
        }
    }

}
