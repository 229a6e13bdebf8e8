/*
 * Builds a report template editor and saves what the user designs as an advanced thermal template.
 * The editor starts either from a default layout of four report pages plus an add-page item, or
 * from a stored template whose UTF-32 bytes are decoded to XML and deserialized into an
 * AdvanceReportBasic. The editor's save and reset events come back here: save turns the template
 * string into a ReportTemplate entity and inserts it once, then updates it afterwards; reset
 * disposes the editor and sample data and rebuilds both. The _shouldUpdate flag and _templateId
 * are shared across saves, and each constructor must resolve services before setting up sample
 * data.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Catel;
using Catel.Collections;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.ViewModels.Template_Creation;
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.DataAccess.Default;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.SoftwareUpdate;
using TemplateCreationLibrary;
using ZenmeRex.Logger;
using System.Collections;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ReportTemplateCreatorViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly IMembershipService _membershipService;
        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        /// <summary>
        /// Event name written into each LogTrack built by GetLogTrack.
        /// </summary>
        private const string CRETAE_TEMPLATE = "Create Template";
        /// <summary>
        /// Chooses between Insert and Update on save; it stays false until the first insert reports
        /// a row, and the editing constructor sets it true because the record already exists.
        /// </summary>
        private bool _shouldUpdate = false;

        private ITemplateEditorViewModel _homeViewModel;
        private ISampleDataService _sampleData;
        private ITemplateAccessController<ITemplate> _dataController;
        private IEnumMappingService _enumMappingService;
        private IApplicationMessageService _appMessageService;
        private IEditorPreviewViewModel<IGraphicBase> _previewViewModel;
        private IApplicationAuthenticationProvider _authenticationService;

        /// <summary>
        /// A new GUID in the default constructor, or the caller's id when editing; every save
        /// reuses it as the entity Id, so later updates target the same record.
        /// </summary>
        private string _templateId;
        /// <summary>
        /// Set only by the editing constructor so a reset can rebuild from the stored version; when
        /// null, a reset rebuilds the default layout instead.
        /// </summary>
        private ITemplate _template;
        private IEnumerable<ICommandableWidgetControl> _pageMenus;
        /// <summary>
        /// Id of the first visible page item, handed to the settings view model as the page shown
        /// at start.
        /// </summary>
        private string _shownPageWidgetId;
        private IPreviewToolbarControl _previewToolbar;
        /// <summary>
        /// Returns null for a null or empty template string, so the save handler then does nothing.
        /// Otherwise it stamps the entity with the current user's email, the local time, the
        /// ADVANCED_THERMAL type and the Original object status plus its mapped id.
        /// </summary>
        private ITemplate CreateModel(string templateStr, string templateName)
        {
            if (!String.IsNullOrEmpty(templateStr))
            {
                // UTF-32 uses four bytes per character, so a 10-character template string becomes
                // 40 bytes; GetTemplateData must decode with the same encoding.
                byte[] myBytes =Encoding.UTF32.GetBytes(templateStr) ;
                return new ModelEntities.ReportGeneration.Default.ReportTemplate
                {
                    Id = _templateId,
                    Title = templateName,
                    SubTitle = "Sub Title",
                    LastModified = DateTime.Now,
                    Type = TemplateType.ADVANCED_THERMAL,
                    Content = myBytes,
                    LastModifiedBy = _authenticationService.CurrentUser.Email,
                    SyncStatus = 0,
                    ObjectStatus = ObjectStatus.Original,
                    ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Original)
                };
            }

            return null;
        }

        /// <summary>
        /// Runs when the editor raises OnSuccessfulSaveEvent, with the template name and its
        /// serialized content.
        /// </summary>
        private void Preview_OnSuccessfulSave(string name, string templateStr)
        {
            try
            {
                ITemplate template = CreateModel(templateStr, name);
                if (template != null)
                {
                    if (!_shouldUpdate )
                    {
                        // Only a positive row count counts as success, and only then does
                        // _shouldUpdate flip; after a failed insert the next save tries Insert
                        // again. The create action is logged only here, on the first insert.
                        if (_dataController.Insert(template) > 0)
                        {
                            _appMessageService.ShowInformation(LanguageLookup.GetString("YOUR_TEMPLATE_HAS_BEEN_SAVED"),
                                LanguageLookup.GetString("SAVE"));
                            _shouldUpdate = true;
                            LogCreateTemplateActions();
                        }
                    }
                    else
                    {
                        // An update that reports zero rows shows no message at all.
                        if (_dataController.Update(template) > 0)
                        {
                            _appMessageService.ShowInformation(LanguageLookup.GetString("YOUR_TEMPLATE_HAS_BEEN_UPDATED"),
                                LanguageLookup.GetString("UPDATE"));
                        }
                    }

                }

            }
            catch (Exception)
            {
                // Any exception from building the entity, inserting, updating or showing the
                // message ends here. It leaves _shouldUpdate as it was, so the next save repeats
                // the same path.
                _appMessageService.ShowError(LanguageLookup.GetString("ERROR_CREATING_TEMPLATE"),
                    LanguageLookup.GetString("STR_ERROR"));
            }

        }


        /// <summary>
        /// Fills the fields used by SetUpSampleData, CreateModel and the save handler; both
        /// constructors call it first for that reason.
        /// </summary>
        private void ResolveDependencies()
        {
            _dataController = base.ServiceLocator.ResolveType<ITemplateAccessController<ITemplate>>();
            _enumMappingService = base.ServiceLocator.ResolveType<IEnumMappingService>();
            _appMessageService = base.ServiceLocator.ResolveType<IApplicationMessageService>();
            _sampleData = base.ServiceLocator.ResolveType<ISampleDataService>();
            _authenticationService = base.ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();

        }

        private void SetUpSampleData()
        {
            // Seeds the sample data service with the image info list under the "ImageInfo" key,
            // then has it load its resources; reset disposes the service and calls this again.
            _sampleData.SetInitialValues("ImageInfo", TemplateConstants.IMAGE_INFO_LIST);
            _sampleData.SetUpResources();
        }

        /// <summary>
        /// The count covers visible items other than AddPageId, while the returned id is the first
        /// visible item of any kind. For example, with the cover hidden, the other three pages
        /// visible and the always-visible add item, totalPages is 3 and the id is "TocPageId". With
        /// every page hidden the count is 0 and the id is "AddPageId". A null list gives 0 and an
        /// empty string.
        /// </summary>
        private string GetFirstVisiblePage(IEnumerable<ICommandableWidgetControl> pageMenus,
            out int totalPages)
        {
            totalPages = 0;
            string firstMenuId = String.Empty;
            if (pageMenus != null)
            {
                totalPages = pageMenus.Where(item => item.IsVisible && !item.Id.Equals("AddPageId"))
                                                    .Count();

                var firstMenu = pageMenus.Where(item => item.IsVisible).FirstOrDefault();
                if (firstMenu != null)
                {
                    firstMenuId = firstMenu.Id;
                }
            }


            return firstMenuId;

        }
        /// <summary>
        /// Does nothing when the template or its content is null or empty, which leaves
        /// _homeViewModel unchanged, and null in the editing constructor. Otherwise it decodes the
        /// bytes, deserializes the report, derives the page menu and start page, and builds the
        /// preview and editor around that report.
        /// </summary>
        private void CreateViewModelFromTemplate(ITemplate template)
        {
            if (template != null && template.Content != null && template.Content.Length > 0)
            {
                int totalCount;
                string data = GetTemplateData(template.Content);
                AdvanceReportBasic report = CreateReportMode(data);
                _pageMenus = GetPageControlItems(report);
                _shownPageWidgetId = GetFirstVisiblePage(_pageMenus, out totalCount);
                // The toolbar's page count comes from the visible pages, not from the fixed four
                // used for the default layout.
                var _previewToolbar = GetPreviewToolbar(totalCount);
                _previewViewModel = new TemplateEditorPreviewViewModel("Preview",
                                                                       "Preview",
                                                                       _templateId,
                                                                       _previewToolbar,
                                                                       report);

                _homeViewModel = new TemplateEditorViewModel(new EditorToolbarViewModel(TemplateConstants.TOOL_BAR_ID,
                                                                                        TemplateConstants.TOOL_BAR_TITLE,
                                                                                        template.Title),
                                                            new TemplateEditorSettingsViewModel("SettingsModule", LanguageLookup.GetString("REPORT_PAGES"), _pageMenus, _shownPageWidgetId),
                                                            _previewViewModel,
                                                            new TemplateEditorInfoViewModel("Company Logo",
                                                                                            "Company Logo",
                                                                                            TemplateConstants.BASIC_INFO_LIST,
                                                                                            TemplateConstants.IMAGE_INFO_LIST,
                                                                                            TemplateConstants.MARKER_INFO_PROPERTY_LIST));
                // Both handlers must be attached to each new editor; reset and OnClosing detach
                // them before disposing it.
                _homeViewModel.OnSuccessfulSaveEvent += Preview_OnSuccessfulSave;
                _homeViewModel.OnResetDefaultEvent += HomeViewModel_OnResetDefaultEvent;


            }
        }


        /// <summary>
        /// Detaches the handlers before disposing the old editor so it can no longer call back into
        /// this view model, then recreates the sample data before rebuilding the editor that uses
        /// it.
        /// </summary>
        private void HomeViewModel_OnResetDefaultEvent(object sender, EventArgs e)
        {
            if (_homeViewModel != null)
            {
                _homeViewModel.OnSuccessfulSaveEvent -= Preview_OnSuccessfulSave;
                _homeViewModel.OnResetDefaultEvent -= HomeViewModel_OnResetDefaultEvent;
                _homeViewModel.Dispose();
            }

            _sampleData?.Dispose();
            SetUpSampleData();

            // Only the editing constructor sets _template, so a view model started from scratch
            // always resets to the default page layout.
            if (_template != null)
            {
                CreateViewModelFromTemplate(_template);
            }
            else
            {


                // Same default layout as the first constructor, but it keeps the existing
                // _templateId, so saves after a reset still target the same record.
                _pageMenus = GetPageControlItems();
                _previewToolbar = GetPreviewToolbar();
                _previewViewModel = new TemplateEditorPreviewViewModel("Preview", "Preview", _templateId, _previewToolbar);
                _homeViewModel = new TemplateEditorViewModel(new EditorToolbarViewModel(TemplateConstants.TOOL_BAR_ID, TemplateConstants.TOOL_BAR_TITLE, ""),
                                                             new TemplateEditorSettingsViewModel("SettingsModule", LanguageLookup.GetString("REPORT_PAGES"), _pageMenus, "CoverPageId"),
                                                             _previewViewModel,
                                                             new TemplateEditorInfoViewModel("Company Logo",
                                                              "Company Logo",
                                                              TemplateConstants.BASIC_INFO_LIST,
                                                              TemplateConstants.IMAGE_INFO_LIST,
                                                              TemplateConstants.MARKER_INFO_PROPERTY_LIST));
                _homeViewModel.OnSuccessfulSaveEvent += Preview_OnSuccessfulSave;
                _homeViewModel.OnResetDefaultEvent += HomeViewModel_OnResetDefaultEvent;
            }

            // The view binds to HomeViewModel, and the instance has just been replaced, so the
            // change has to be announced.
            RaisePropertyChanged(nameof(HomeViewModel));
        }


        /// <summary>
        /// Returns null for null or empty data. The reader prohibits DTDs and has no resolver, so
        /// the XML cannot pull in external content. XmlSerializer throws on malformed XML, and
        /// nothing here catches it, so the error reaches the constructor or the reset handler.
        /// </summary>
        private AdvanceReportBasic CreateReportMode(string data)
        {
            AdvanceReportBasic basic = null;
            if (!String.IsNullOrEmpty(data))
            {
                using (StringReader sreader = new StringReader(data))
                {
                    using (XmlReader reader = new XmlTextReader(sreader) { Normalization = false, DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(AdvanceReportBasic));
                        basic = (AdvanceReportBasic)serializer.Deserialize(reader);
                    }
                }

            }

            return basic;
        }

        private string GetTemplateData(byte[] content)
        {
            // Inverse of the UTF-32 encoding in CreateModel; the byte count must be a multiple of
            // four to round-trip cleanly.
            return System.Text.Encoding.UTF32.GetString(content);

        }

        /// <summary>
        /// Starts a new, unsaved template with the default page layout and a fresh id;
        /// _shouldUpdate stays false, so the first save inserts.
        /// </summary>
        public ReportTemplateCreatorViewModel():base(null)
        {
            ResolveDependencies();
            SetUpSampleData();

            _templateId = Guid.NewGuid().ToString();
            _pageMenus = GetPageControlItems();
            _previewToolbar = GetPreviewToolbar();
            _previewViewModel = new TemplateEditorPreviewViewModel("Preview", "Preview", _templateId, _previewToolbar);
            _homeViewModel = new TemplateEditorViewModel(new EditorToolbarViewModel(TemplateConstants.TOOL_BAR_ID, TemplateConstants.TOOL_BAR_TITLE,""),
                                                         new TemplateEditorSettingsViewModel("SettingsModule",LanguageLookup.GetString("REPORT_PAGES"),_pageMenus, "CoverPageId"),
                                                         _previewViewModel,
                                                         new TemplateEditorInfoViewModel("Company Logo", 
                                                          "Company Logo",
                                                          TemplateConstants.BASIC_INFO_LIST, 
                                                          TemplateConstants.IMAGE_INFO_LIST, 
                                                          TemplateConstants.MARKER_INFO_PROPERTY_LIST));
            _homeViewModel.OnSuccessfulSaveEvent += Preview_OnSuccessfulSave;
            _homeViewModel.OnResetDefaultEvent += HomeViewModel_OnResetDefaultEvent;

            // These services are resolved only here; GetLogTrack and LogCreateTemplateActions rely
            // on _mixPanelService and _analyticsService.
            _softwareUpdateManager = (ISoftwareUpdateManager)(this.ServiceLocator.ResolveType(typeof(ISoftwareUpdateManager)));
            _membershipService = (IMembershipService)(this.ServiceLocator.ResolveType(typeof(IMembershipService)));
            _analyticsService = (IMixPanelAnalytics)(this.ServiceLocator.ResolveType(typeof(IMixPanelAnalytics)));
            _authenticationProvider = (IApplicationAuthenticationProvider)(this.ServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider)));

            IFcServicesFactory _servicesFactory = (IFcServicesFactory)(this.ServiceLocator.ResolveType(typeof(IFcServicesFactory)));
            // Taken from the services factory rather than resolved directly; it supplies both
            // property sets merged into each log track.
            _mixPanelService = _servicesFactory.GetFcService<IMixPanelAnalyticsService>();
        }
        /// <summary>
        /// Opens an existing template for editing, so every save updates it. If the template has no
        /// content, no editor is built and HomeViewModel stays null.
        /// </summary>
        public ReportTemplateCreatorViewModel(string id, ITemplate template):base(null)
        {
            ResolveDependencies();

            SetUpSampleData();
            _templateId = id;
            _shouldUpdate = true;
            _template = template; //for reset
            CreateViewModelFromTemplate(template);

        }
        /// <summary>
        /// The instance is replaced on every reset, so bindings should rely on the property change
        /// raised then.
        /// </summary>
        public ITemplateEditorViewModel HomeViewModel
        {
            get
            {
                return _homeViewModel;
            }
        }

        /// <summary>
        /// Four report pages and the add-page item, all visible; the four pages match the count of
        /// 4 passed in GetPreviewToolbar().
        /// </summary>
        private IEnumerable<ICommandableWidgetControl> GetPageControlItems()
        {
            return new List<DynamicRenderControlViewModel>
            {
                new ReportMenuViewModel("CoverPageId", LanguageLookup.GetString("COVER_PAGE")){IsVisible = true},
                new ReportMenuViewModel("TocPageId", LanguageLookup.GetString("TABLE_OF_CONTENTS")){IsVisible = true},
                new ReportMenuViewModel("SummaryPageID", LanguageLookup.GetString("REPORT_SUMMARY")){IsVisible = true},
                new ReportMenuViewModel("MeasurementPageId", LanguageLookup.GetString("MEASUREMENTS")){IsVisible = true},
                new ReportAddItemViewModel("AddPageId", LanguageLookup.GetString("ADD_PAGE")){IsVisible = true}
            };
        }

        /// <summary>
        /// Page visibility comes from the deserialized report, so CoverPage, TableOfContents,
        /// Summary and Measurments must all be present. The add-page item is always appended last
        /// and is always visible.
        /// </summary>
        private IEnumerable<ICommandableWidgetControl> GetPageControlItems(AdvanceReportBasic report)
        {
            List<DynamicRenderControlViewModel> pageMenus = new List<DynamicRenderControlViewModel>();

            pageMenus.Add(new ReportMenuViewModel("CoverPageId", LanguageLookup.GetString("COVER_PAGE"))
            {
                IsVisible = report.CoverPage.IsVisible
            });

            pageMenus.Add(new ReportMenuViewModel("TocPageId", LanguageLookup.GetString("TABLE_OF_CONTENTS"))
            {
                IsVisible = report.TableOfContents.IsVisible
            });
            pageMenus.Add(new ReportMenuViewModel("SummaryPageID", LanguageLookup.GetString("REPORT_SUMMARY"))
            {
                IsVisible = report.Summary.IsVisible
            });

            pageMenus.Add(new ReportMenuViewModel("MeasurementPageId", LanguageLookup.GetString("MEASUREMENTS"))
            {
                IsVisible = report.Measurments.IsVisible
            });

            // A single Appendix takes precedence over the AppendixPages list. For example, with
            // Appendix null and two appendix pages, the menu holds 4 + 2 + 1 = 7 items.
            if(report.Appendix != null)
            {
                pageMenus.Add(new ReportMenuViewModel(report.Appendix.Tag, report.Appendix.Title)
                {
                    IsVisible = report.Appendix.IsVisible
                });

            }else if(report.AppendixPages?.Count > 0)
            {
                foreach (var page in report.AppendixPages)
                {
                    pageMenus.Add(new ReportMenuViewModel(page.Tag, page.Title)
                    {
                        IsVisible = page.IsVisible
                    });
                }
            }



            pageMenus.Add(new ReportAddItemViewModel("AddPageId", LanguageLookup.GetString("ADD_PAGE")){IsVisible = true});
            return pageMenus;
        }

        /// <summary>
        /// Fixed total of 4 pages, matching the default menu, with position 1 announced to the
        /// toolbar.
        /// </summary>
        private IPreviewToolbarControl GetPreviewToolbar()
        {
            IPreviewToolbarControl toolBar = new EditorPreviewToolbar("PreviewToolbar",
                                                                      TemplateConstants.PREVIEW_TOOLBAR_TITLE);
            toolBar.SetTotalPageCount(this, 4);
            toolBar.Notify(this, 1);
            return toolBar;
        }

        private IPreviewToolbarControl GetPreviewToolbar(int totalPages)
        {
            IPreviewToolbarControl toolBar = new EditorPreviewToolbar("PreviewToolbar",
                                                                      TemplateConstants.PREVIEW_TOOLBAR_TITLE);
            toolBar.SetTotalPageCount(this, totalPages);
            // When there are pages, position 0 is announced; when none are visible, -1 is passed
            // instead. For example, totalPages 3 gives 0 and totalPages 0 gives -1.
            toolBar.Notify(this, totalPages > 0 ? 0 : -1);
            return toolBar;
        }
        /// <summary>
        /// Performs the same teardown as a reset without rebuilding: handlers are detached, the
        /// editor is disposed, then the sample data is disposed.
        /// </summary>
        protected override void OnClosing()
        {
            base.OnClosing();
            if (_homeViewModel != null)
            {
                _homeViewModel.OnSuccessfulSaveEvent -= Preview_OnSuccessfulSave;
                _homeViewModel.OnResetDefaultEvent -= HomeViewModel_OnResetDefaultEvent;
                _homeViewModel.Dispose();
            }
            _sampleData?.Dispose();
        }

        /// <summary>
        /// Waits on task.Result until the user answers the yes/no prompt. A null task, or any
        /// answer other than Yes, sets args.Cancel so the view stays open.
        /// </summary>
        public void TemplateViewClosing(object sender, CancelEventArgs args)
        {
            MessageImage image = MessageImage.None;
            Task<MessageResult> task = _appMessageService.Show(LanguageLookup.GetString("VIEW_CLOSING_TEMPLATE"), LanguageLookup.GetString("CLOSE_TEMPLATE"), MessageButton.YesNo, image);

            // Closing goes on only when yes is pressed
            bool cancel = task == null || task.Result != MessageResult.Yes;
            if (cancel)
            {
                args.Cancel = true;
                return;
            }
        }


        /// <summary>
        /// Exceptions thrown while building the track or calling LogAsync are logged and not
        /// rethrown, so the save confirmation already shown stands.
        /// </summary>
        private void LogCreateTemplateActions()
        {
            try
            {
                LogTrack track = GetLogTrack();
                _analyticsService.LogAsync(LogTypes.CREATE_TEMPLATE, track);
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("LogCreateTemplateActions", ex);
            }

        }
        /// <summary>
        /// Builds the analytics track under the create-template event name, with one property
        /// dictionary filled first from the super-set information and then from the product
        /// information of _mixPanelService.
        /// </summary>
        private LogTrack GetLogTrack()
        {
            LogTrack track = new LogTrack
            {
                Event = CRETAE_TEMPLATE,
            };

            Dictionary<string, object> settings = new Dictionary<string, object>();
            settings.AddRange(_mixPanelService.GetSuperSetInformation(), true);
            settings.AddRange(_mixPanelService.GetProductInformation(), true);

            track.Properties = settings;

            return track;
        }
    }
}
