/*
 * Coordinates four child view models, the toolbar, page settings, preview and selection info
 * panel, by subscribing to their events in the constructor and routing each to calls on the
 * others. Selecting a graphic in the preview updates the info panel and hands the toolbar the text
 * decorator of a text graphic. A page chosen in the settings menu or in the preview is selected in
 * the preview, and its footer flag and title are pushed to the info panel. Toolbar actions start a
 * save, which is refused while the preview reports overlaps, or a confirmed reset. The constructor
 * ends by selecting "CoverPageId", and disposal disposes the preview, info and settings children
 * and unsubscribes from them.
 */
using System;
using System.Collections.Generic;
using Catel.Data;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.ReportGeneration.Template;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class TemplateEditorViewModel : ZenmeRexViewModelBase, ITemplateEditorViewModel
    {
        private IApplicationMessageService _appMessageService;
        /// <summary>
        /// Set only while a page selection coming from the preview is replayed, so that an
        /// "AddPageId" id then is not taken as a request to add a page.
        /// </summary>
        private bool _isCallBack = false;

        /// <summary>
        /// Ids starting with "OtherPageId" are the pages created by the add-page path below; for
        /// them e is the new name, which renames both the menu entry and the preview title. Any
        /// other sender passes e to the preview unchanged.
        /// </summary>
        private void InfoViewModel_OnUpdateRequested(object sender, object e)
        {
            var id = sender as string;
            if (!string.IsNullOrEmpty(id) && id.StartsWith("OtherPageId"))
            {
                  SettingsViewModel?.UpdatePageName(id, e as string);
                  PreviewViewModel.ChangeTitle(id, e as string);
                  return;
            }
            PreviewViewModel.Update(e);
        }
        
        private void InfoViewModel_OnMeasurementUpdateRequested(object sender, object e)
        {
            // e must be a boxed bool; any other value makes the cast throw.
            PreviewViewModel.Update(sender as string, (bool)e);
        }

        private void InfoViewModel_OnDeleteRequested(object sender, object e)
        {
            PreviewViewModel.Delete(e);
        }

        /// <summary>
        /// Any exception from the info or toolbar update is logged and swallowed, so a failing
        /// selection never reaches the preview's event.
        /// </summary>
        private void PreviewViewModel_OnItemSelected(object sender, IGraphicBase e)
        {
            try
            {
                InfoViewModel?.SetSelection(e as ITemplateGraphic);
                var selectionMetaData = GetSelectionDictionary(e as ITemplateGraphic);

                ToolBarViewModel?.Notify(this, selectionMetaData);
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("Template EditorViewModel: Casting null", exception);
            }
        }

        /// <summary>
        /// Returns the decorator only for a text graphic; a null graphic or any other type gives
        /// null, which the toolbar then receives.
        /// </summary>
        private ITextDecorator GetSelectionDictionary(ITemplateGraphic graphic)
        {
            ITextDecorator decorator = null;
            if (graphic != null && graphic.Type == GraphiType.text)
            {
                decorator = graphic.GraphicDecorator;
            }

            return decorator;
        }

        /// <summary>
        /// The save action stays enabled only while at least one page is visible; hiding the last
        /// visible page gives a count of 0 and disables "SaveWidget".
        /// </summary>
        private void SettingsViewModel_OnItemVisibilityChanged(object sender, bool e)
        {
            PreviewViewModel?.UpdatePageVisibility(sender as string, e);
            var count = PreviewViewModel.GetVisiblePageCount();
            ToolBarViewModel?.NotifyStatus("SaveWidget", count != 0);
        }

        private void SettingsViewModel_OnItemSelectionChanged(object sender, string id)
        {
            // "AddPageId" is the add-page entry: a new id such as "OtherPageId" followed by a
            // fresh GUID is added to the menu and as an appendix page in the preview, and the
            // method returns without selecting anything.
            if (!string.IsNullOrEmpty(id) && id.Equals("AddPageId") && !_isCallBack)
            {
                string pageId = "OtherPageId" + Guid.NewGuid();
                SettingsViewModel?.AddPageMenu(pageId, LanguageLookup.GetString("NEW_PAGE"));
                PreviewViewModel.AddAppendix(pageId);
                return;
            }

            PreviewViewModel.SelectPageById(id);

            bool shouldShowFooter = PreviewViewModel.HasFooter(id);
            string pageTitle = PreviewViewModel.GetTitle(id);
            // The footer flag is stored under the page id itself and the title under PAGE_TITLE,
            // so the info panel gets both in one call.
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add(id, shouldShowFooter);
            properties.Add(TemplateConstants.PAGE_TITLE, pageTitle);
            InfoViewModel.SetPropertiesStatus(id, properties);
        }

        /// <summary>
        /// The sender carries the page id and the int is passed on to Notify; the selection handler
        /// is then replayed under the flag so the info panel matches the preview.
        /// </summary>
        private void PreviewViewModel_OnPageSelectionChanged(object sender, int e)
        {
            SettingsViewModel.Notify(e, sender as string);
            _isCallBack = true;
            SettingsViewModel_OnItemSelectionChanged(this, sender as string);
            _isCallBack = false;
        }

        /// <summary>
        /// Null metadata is ignored, so only a real style change reaches the preview.
        /// </summary>
        private void ToolBarViewModel_OnStatusChanged(object sender, ITextMetaData metaData)
        {
            if (metaData != null)
            {
                PreviewViewModel.UpdateStyle(metaData);
            }
        }

        /// <summary>
        /// A null or empty error string counts as no overlaps: the serialized items and the
        /// template name are then raised through OnSuccessfulSaveEvent; otherwise only the overlap
        /// message is shown and nothing is saved.
        /// </summary>
        private void ExecuteSave()
        {
            if (string.IsNullOrEmpty(PreviewViewModel?.GetErrorString()))
            {
                var json = PreviewViewModel?.SaveItems();
                var name = ToolBarViewModel?.GetTemplateName();
                OnSuccessfulSaveEvent?.Invoke(name, json);
                return;
            }
            _appMessageService.ShowInformation(LanguageLookup.GetString("PLEASE_CLEAR_THR_OVERLAPS_BEFORE_SAVING"), LanguageLookup.GetString("OVERLAP"));
        }

        /// <summary>
        /// Any answer but Yes, including a null result when no message service exists, cancels the
        /// reset. After clearing, the cover page is reselected so the info panel reflects the empty
        /// template before OnResetDefaultEvent is raised with null arguments.
        /// </summary>
        private void ExecuteDelete()
        {
            try
            {
                MessageResult? result = _appMessageService?.ShowOpenFolderOrOpenReportMessage(
                    SaveCancelMessageButton.OkCancel, string.Empty, LanguageLookup.GetString("RESET_TEMPLATE"));
                if (result != MessageResult.Yes)
                {
                    return;
                }
                PreviewViewModel?.DeleteItems();
                SettingsViewModel_OnItemSelectionChanged(this,"CoverPageId");
                _appMessageService.ShowInformation(LanguageLookup.GetString("ALL_PAGES_ARE_CLEARED"), LanguageLookup.GetString("RESET_DEFAULT"));
                OnResetDefaultEvent?.Invoke(this, null);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only "Save" and "Delete" do anything; null, empty or other action names are ignored.
        /// </summary>
        private void ToolBarViewModel_OnActionRequested(object sender, string e)
        {
            if (!string.IsNullOrEmpty(e))
            {
                switch (e)
                {
                    case "Save":
                        ExecuteSave();
                        break;
                    case "Delete":
                        ExecuteDelete();
                        break;
                }
            }
        }

        private void PreviewViewModel_OnItemAdded(object sender, IGraphicBase e)
        {
            // A new item that is not an ITemplateGraphic reaches the info panel as null.
            InfoViewModel.NotifyItemAdded(e as ITemplateGraphic);
        }

        /// <summary>
        /// Each child is disposed and then has this class's handlers removed, so no later event
        /// reaches this instance.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (PreviewViewModel != null)
            {
                PreviewViewModel.Dispose();
                PreviewViewModel.OnItemSelected -= PreviewViewModel_OnItemSelected;
                PreviewViewModel.OnItemAdded -= PreviewViewModel_OnItemAdded;
                PreviewViewModel.OnPageSelectionChanged -= PreviewViewModel_OnPageSelectionChanged;
            }

            if (InfoViewModel != null)
            {
                InfoViewModel.Dispose();
                InfoViewModel.OnUpdateRequested -= InfoViewModel_OnUpdateRequested;
                InfoViewModel.OnDeleteRequested -= InfoViewModel_OnDeleteRequested;
                InfoViewModel.OnMeasurementUpdateRequested -= InfoViewModel_OnMeasurementUpdateRequested;
                InfoViewModel.OnFooterIncludeRequestedEvent -= InfoViewModel_OnFooterIncludeRequestedEvent;
                InfoViewModel.OnDeletePageRequested -= InfoViewModel_OnDeletePageRequested;
            }

            if(SettingsViewModel != null)
            {
                SettingsViewModel.Dispose();
                SettingsViewModel.OnItemVisibilityChanged -= SettingsViewModel_OnItemVisibilityChanged;
                SettingsViewModel.OnItemSelectionChanged -= SettingsViewModel_OnItemSelectionChanged;
            }

            base.OnDispose(disposing);
        }

        public TemplateEditorViewModel()
        {
            // Resolved through the Catel service locator; the other constructor chains here, so
            // the service is set before any event can call it.
            _appMessageService = this.CatelServiceLocator.ResolveType<IApplicationMessageService>(null);
        }
        /// <summary>
        /// All four arguments must be non-null, since their events are subscribed without null
        /// checks. The final call selects the cover page so the info panel shows its properties
        /// from the start.
        /// </summary>
        public TemplateEditorViewModel(IToolbarControl toolBarViewModel,
            IEditorSettingViewModel editorSettingsViewModel,
            IEditorPreviewViewModel<IGraphicBase> previewViewModel, ISelectionInfo infoViewModel)
            : this()
        {
            ToolBarViewModel = toolBarViewModel;
            SettingsViewModel = editorSettingsViewModel;
            PreviewViewModel = previewViewModel;
            InfoViewModel = infoViewModel;

            this.ToolBarViewModel.OnStatusChanged += ToolBarViewModel_OnStatusChanged;
            this.ToolBarViewModel.OnActionRequested += ToolBarViewModel_OnActionRequested;

            this.PreviewViewModel.OnItemSelected += PreviewViewModel_OnItemSelected;
            this.PreviewViewModel.OnItemAdded += PreviewViewModel_OnItemAdded;
            this.PreviewViewModel.OnPageSelectionChanged += PreviewViewModel_OnPageSelectionChanged;

            this.InfoViewModel.OnUpdateRequested += InfoViewModel_OnUpdateRequested;
            this.InfoViewModel.OnMeasurementUpdateRequested += InfoViewModel_OnMeasurementUpdateRequested;
            this.InfoViewModel.OnFooterIncludeRequestedEvent += InfoViewModel_OnFooterIncludeRequestedEvent;
            this.InfoViewModel.OnDeleteRequested += InfoViewModel_OnDeleteRequested;
            this.InfoViewModel.OnDeletePageRequested += InfoViewModel_OnDeletePageRequested;

            this.SettingsViewModel.OnItemVisibilityChanged += SettingsViewModel_OnItemVisibilityChanged;
            this.SettingsViewModel.OnItemSelectionChanged += SettingsViewModel_OnItemSelectionChanged;
            SettingsViewModel_OnItemSelectionChanged(this, "CoverPageId");
        }

        /// <summary>
        /// The page is removed from the preview first and then from the settings menu.
        /// </summary>
        private void InfoViewModel_OnDeletePageRequested(object sender, string e)
        {
            PreviewViewModel?.DeletePage(e);
            SettingsViewModel?.DeletePage(e);
        }

        /// <summary>
        /// After the footer is toggled, the selection handler is rerun for the same page so the
        /// info panel shows the new footer state.
        /// </summary>
        private void InfoViewModel_OnFooterIncludeRequestedEvent(string id, bool shouldInclude)
        {
            PreviewViewModel?.IncludeOrExcludeFooter(id,shouldInclude);
            SettingsViewModel_OnItemSelectionChanged(this, id);
        }

        public IToolbarControl ToolBarViewModel { get; set; }
        public IEditorSettingViewModel SettingsViewModel { get; set; }
        public IEditorPreviewViewModel<IGraphicBase> PreviewViewModel { get; set; }
        public ISelectionInfo InfoViewModel { get; set; }
        /// <summary>
        /// Raised with the template name and the serialized items of a successful save.
        /// </summary>
        public event OnSaveSuccessDelegate OnSuccessfulSaveEvent;
        public event EventHandler OnResetDefaultEvent;
    }
}
