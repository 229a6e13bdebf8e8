/*
 * Supplies the widget controls of one page's widget group, fetched from a template widget service
 * resolved through the Catel service locator. SetWidgetGroup disposes the current controls before
 * loading the group for a page, and the property change lets bound views redraw. A localized "no
 * widgets" text is exposed as well, and disposal disposes the current controls.
 */
using Catel.IoC;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.ViewModel.Template_Creation.Default;
using ZenmeRex.Language;
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class TemplateEditorWidgetsViewModel : EditorWidgetsViewModelBase
    {
        private ITemplateGroupWidgetService _widgetService;
        private IEnumerable<ICommandableWidgetControl> _viewModels;
        /// <summary>
        /// Looked up once when the instance is created, so later text comes only through the
        /// setter.
        /// </summary>
        private string _widgetsNotAvailable = LanguageLookup.GetString("NO_WIDGETS_AVAILABLE");

        /// <summary>
        /// Disposes each current control but keeps the reference; a null list is skipped.
        /// </summary>
        private void CleanUp()
        {
            if (ViewModels != null)
            {
                foreach (var item in ViewModels)
                {
                    item.Dispose();
                }
            }
        }

        protected override void OnDispose(bool disposing)
        {
            CleanUp();
        }

        public TemplateEditorWidgetsViewModel(string id, string title) : base(id)
        {
            _widgetService = this.CatelServiceLocator.ResolveType<ITemplateGroupWidgetService>(null);
            Title = title;
        }

        public IEnumerable<ICommandableWidgetControl> ViewModels
        {
            get => _viewModels;
            set
            {
                _viewModels = value;
                // Raised on every assignment, even of the same list, so bound views reload the
                // controls.
                RaisePropertyChanged(nameof(ViewModels));
            }
        }

        public string WidgetsNotAvailable
        {
            get => _widgetsNotAvailable;
            set
            {
                _widgetsNotAvailable = value;
                RaisePropertyChanged(nameof(WidgetsNotAvailable));
            }
        }

        /// <summary>
        /// The old controls are disposed before the swap, so moving from one page to another never
        /// leaves the previous page's controls alive in this list.
        /// </summary>
        public override void SetWidgetGroup(string pageId)
        {
            CleanUp();
            ViewModels = _widgetService.GetGroupWidgets(pageId);
        }
    }
}
