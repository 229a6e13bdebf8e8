/*
 * Builds the editable preview of a thermal report from an AdvanceReportBasic template and keeps
 * the left settings pane, the middle preview pane and the right details pane in step. Loading
 * deserializes the template XML, then prepares the cover page, table of contents, summary,
 * measurements and appendix pages in a fixed order, because later steps read state that earlier
 * ones leave behind: the table-of-contents grid, the running TOC page number and the page-info
 * counter. Table-of-contents rows are split so that the first TOC page keeps fifteen rows and the
 * overflow moves to extra TOC pages, which are placed before the summary page. When measurements
 * are added, deleted or moved in the settings pane, the TOC rows and extra TOC pages are rebuilt
 * and pushed back into the middle pane. Selection changes decide which details view the right pane
 * shows.
 */
using Catel.Data;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;
using DevExpress.XtraPrinting;

using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels;
using ZenmeRex.Desktop.ViewModels.Report_Generation.Default;
using ZenmeRex.Desktop.ViewModels.Template_Creation;
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportPreviewViewModel : BaseReportPreviewViewModel
    {
        #region Private Members

        /// <summary>
        /// Right-pane details view for the cover page. It is created only when the cover page is
        /// visible, and the cover selection handler uses it.
        /// </summary>
        private CoverPageViewModel _coverPageViewModel;
        /// <summary>
        /// Right-pane view for appendix pages. It stays null until a page whose id starts with
        /// OtherPageId is selected, and each such selection replaces it with a fresh instance.
        /// </summary>
        private NewPageViewModel _newPageViewModel;
        /// <summary>
        /// Cover page preview. Its widget selection is cleared whenever the cover page is picked
        /// again from the menu.
        /// </summary>
        private ThermalReportCoverPagePreviewViewModel _thermalReportCoverPagePreviewViewModel;
        private ThermalReportSummaryPreviewViewModel _thermalReportSummaryPreviewViewModel;
        /// <summary>
        /// Right-pane details for the summary page. It receives the selected summary widget and
        /// raises deletions back to this class.
        /// </summary>
        private ThermalReportSummaryDetailsViewModel _thermalReportSummaryDetailsViewModel;
        /// <summary>
        /// Right-pane view for the table of contents. Its ExcludeFooter is copied from the
        /// template's TableOfContents.HasFooter.
        /// </summary>
        private ThermalReportTableOfContentsViewModel _thermalReportTableOfContentsViewModel;
        /// <summary>
        /// Number of rows kept on the first table-of-contents page. Overflow rows move to extra TOC
        /// pages in PrepareAdditionalTocPages.
        /// </summary>
        private const int NOOFLINEPERTOC = 15;
        /// <summary>
        /// A single instance is shared by the right pane, under the Measurements key, and by the
        /// middle pane's MeasurementOptions, so option edits reach both.
        /// </summary>
        private ThermalReportMeasurementOptionsViewModel _thermalReportMeasurementOptionsViewModel = new ThermalReportMeasurementOptionsViewModel();
        /// <summary>
        /// Set from the template's Measurments.IsVisible. It gates every measurement event handler
        /// and decides where appendix pages are stored.
        /// </summary>
        private bool _isMeasurementPageVisible;
        private StringBuilder _tableOfContentsData = new StringBuilder();
        /// <summary>
        /// Grid holding the rows of the first TOC page. It is non-null only when the TOC is visible
        /// and has a Table of Content Options tag, and every step that writes TOC rows checks it
        /// first.
        /// </summary>
        private ReportGridViewModel _reportGridViewModel;
        /// <summary>
        /// These three flags stay false when the template omits the section. ShowRightPanelDetails
        /// checks them in cover, TOC, summary order.
        /// </summary>
        private bool _isCoverPageVisible;
        private bool _isTocPageVisible;
        private bool _isSummaryPageVisible;
        /// <summary>
        /// Next page number to write into a TOC row. It starts at 1 and is reset to 1 before each
        /// TOC rebuild. The summary row takes page 1, so measurement rows start at 2 when the
        /// summary is shown.
        /// </summary>
        private int _pageNumber = 1;
        /// <summary>
        /// Maps the position of each recorded preview page, counted from 1, to its section name.
        /// The dictionary itself is handed to the middle pane, so entries added later also show up
        /// there.
        /// </summary>
        private Dictionary<int, string> _pageInfo = new Dictionary<int, string>();
        /// <summary>
        /// Last key used in _pageInfo. Each visible cover, TOC, summary or appendix page takes the
        /// next value. With all three fixed sections visible they get 1, 2 and 3, and the first
        /// appendix page gets 4.
        /// </summary>
        private int _pageNumberForInfo;

        /// <summary>
        /// TOC rows for appendix pages. They are kept outside the grid so that UpdateToCData can
        /// renumber them and add them again after clearing the grid.
        /// </summary>
        private readonly List<ThermalReportTocData> _thermalReportNewPagesTocData = new List<ThermalReportTocData>();

        private IApplicationMessageService _messageService;
        private ThermalReportTocData _thermalReportNewPageTocData;
        /// <summary>
        /// Appendix pages built while the measurement section is hidden.
        /// </summary>
        List<ThermalReportPreviewContentBaseViewModel> _newPageData = new List<ThermalReportPreviewContentBaseViewModel>();

        private void PreviewViewModel_ResetRightPaneDetails(object sender, EventArgs e)
        {
            // Raised by the middle pane. After this runs, the right pane stays empty until the
            // next selection sets a view.
            _infoViewModel.ViewModel = null;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalReportPreviewViewModel"/> class.
        /// </summary>
        public ThermalReportPreviewViewModel(
                ThermalReportToolBarViewModel toolBarViewModel,
                ThermalReportSettingsLeftPaneViewModel editorSettingsViewModel,
                ThermalReportSettingMiddlePaneViewModel previewViewModel,
                ThermalReportSettingsRightPaneViewModel infoViewModel,                
                string templateSelected,
                bool isForTestProcess)
            : base(toolBarViewModel, previewViewModel, editorSettingsViewModel)
        {
            // Copies the panes into the fields used by the base class and the handlers. This
            // constructor also listens to the settings pane for measurement add, delete and move
            // events.
            _toolBarViewModel = toolBarViewModel;
            _editorSettingsViewModel = editorSettingsViewModel;
            _previewViewModel = previewViewModel;
            (_editorSettingsViewModel.ViewModel as ThermalReportSettingsViewModel).OnCollectionItemsAddedEvent += OnAddNewMeasurements;
            (_editorSettingsViewModel.ViewModel as ThermalReportSettingsViewModel).OnItemDeleted += OnDeleteMeasurement;
            (_editorSettingsViewModel.ViewModel as ThermalReportSettingsViewModel).OnCollectionItemsMovedEvent += OnMeasurementsMoved;
            _infoViewModel = infoViewModel;
            _isForTestProcess = isForTestProcess;

            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).OnPreviewStatusChanged += ThermalReportPreviewViewModel_OnPreviewStatusChanged;
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();

            // The test-process path loads synchronously on the calling thread; otherwise the
            // template is handed to BGProcess. The false passed here marks the string as a stored
            // template's name rather than XML content.
            if (_isForTestProcess)
            {
                IntializeData(templateSelected, false);
            }
            else
            {
                BGProcess(templateSelected, false);
            }

            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).ResetRightPaneDetails += PreviewViewModel_ResetRightPaneDetails;
        }

        /// <summary>
        /// Once the base class has handled the toolbar action, the right pane goes back to the
        /// details of the first visible section.
        /// </summary>
        protected override void OnReportPreviewToolBarItemSelected(string action, string data, ReportExportOptions exportOption = ReportExportOptions.None)
        {
            base.OnReportPreviewToolBarItemSelected(action, data, exportOption);
            ShowRightPanelDetails();

        }

        private void ThermalReportPreviewViewModel_OnPreviewStatusChanged(object sender, string option)
        {
            // Detaching first keeps GetMeasurmentOptions, which attaches this same handler, from
            // stacking a second subscription. When the saved options are null,
            // GetMeasurmentOptions returns early and the handler stays detached.
            _thermalReportMeasurementOptionsViewModel.RaiseMeasurementOptionsChangedEvent -= _thermalReportMeasurementOptionsViewModel_RaiseMeasurementOptionsChangedEvent;
            // Clears the right pane before the options are reloaded from the middle pane's saved
            // copy.
            _infoViewModel.ViewModel = null;
            GetMeasurmentOptions((_previewViewModel as ThermalReportSettingMiddlePaneViewModel).SavedMeasurementOptions);
            // Reassigns the Measurements key, so the next lookup of that key shows the reloaded
            // options view.
            _rightPaneViewModels["Measurements"] = _thermalReportMeasurementOptionsViewModel;
        }

        /// <summary>
        /// Loads a template given as XML text: the true passed to BGProcess marks the string as
        /// content. Unlike the other constructor, this one resolves the report access controller
        /// and does not attach the settings-pane measurement handlers.
        /// </summary>
        public ThermalReportPreviewViewModel(
                ThermalReportToolBarViewModel toolBarViewModel,
                ThermalReportSettingsLeftPaneViewModel editorSettingsViewModel,
                ThermalReportSettingMiddlePaneViewModel previewViewModel,
                ThermalReportSettingsRightPaneViewModel infoViewModel,
                string template)
            : base(toolBarViewModel, previewViewModel, editorSettingsViewModel)
        {
            _toolBarViewModel = toolBarViewModel;
            _editorSettingsViewModel = editorSettingsViewModel;
            _previewViewModel = previewViewModel;
            _infoViewModel = infoViewModel;
            _isForTestProcess = false;
            _reportAccessController = this.GetServiceLocator().ResolveType<IReportAccessController<IReport>>();

            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).OnPreviewStatusChanged += ThermalReportPreviewViewModel_OnPreviewStatusChanged;
            BGProcess(template, true);
        }

        /// <summary>
        /// Registers the right-pane views under the same keys the menu entries use. It must run
        /// after the Prepare steps that create these views, so a hidden cover, TOC or summary
        /// registers null. New Page maps to null, so selecting it empties the right pane.
        /// </summary>
        private void CreateRightPaneViewModel()
        {
            _rightPaneViewModels.Add("Cover Page", _coverPageViewModel);
            _rightPaneViewModels.Add("Table Of Contents1", _thermalReportTableOfContentsViewModel);
            _rightPaneViewModels.Add("Report Summary", _thermalReportSummaryDetailsViewModel);
            _rightPaneViewModels.Add("Measurements", _thermalReportMeasurementOptionsViewModel);
            _rightPaneViewModels.Add("New Page", null);
        }

        /// <summary>
        /// Deserializes the whole string into _advanceReportBasic. Because DTD processing is
        /// prohibited, input containing a DOCTYPE makes the reader throw an XmlException. A
        /// document that doesn't match AdvanceReportBasic makes Deserialize throw an
        /// InvalidOperationException.
        /// </summary>
        private void ReadXmlFromString(string data)
        {
            using (var stringReader = new StringReader(data))
            {
                using (var xmlTextReader = new XmlTextReader(stringReader) { Normalization = false, DtdProcessing = DtdProcessing.Prohibit })
                {
                    var serializer = new XmlSerializer(typeof(AdvanceReportBasic));
                    _advanceReportBasic = (AdvanceReportBasic)serializer.Deserialize(xmlTextReader);
                }
            }
        }

        /// <summary>
        /// Read the file content based on whether it is the actual report template selected or
        /// we need to read from custom template or user temlate
        /// </summary>
        /// <param name="templateSelected"></param>
        /// <param name="isActualTemplate"></param>
        private void ReadXmlData(string templateSelected, bool isActualTemplate)
        {
            if (isActualTemplate)
            {
                ReadXmlFromString(templateSelected);
            }
            else
            {
                // Otherwise the string names a stored template, and its bytes are decoded as
                // UTF-32 before parsing.
                byte[] customTemplateBytes = _reportAccessController.RetrieveTemplateContent(templateSelected);
                string data = Encoding.UTF32.GetString(customTemplateBytes);
                ReadXmlFromString(data);
            }
        }

        /// <summary>
        /// Builds the whole preview, and the order of steps matters. The TOC must come before the
        /// summary so the summary row has a grid to go into. CreateRightPaneViewModel needs the
        /// section views that the Prepare steps create. Appendix rows must exist before
        /// PrepareTocContent numbers them. e is passed on to the measurement loading and defaults
        /// to null, as on the test-process constructor path.
        /// </summary>
        protected override void IntializeData(string templateSelected, bool isActualTemplate, System.ComponentModel.DoWorkEventArgs e = null)
        {
            ReadXmlData(templateSelected, isActualTemplate);
            PrepareCoverPageData();
            PrepareTocData();
            PrepareSummaryData();
            PrepareMeasurmentsData();
            CreateRightPaneViewModel();
            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).PageInfo = _pageInfo;
            PrepareAddNewPageData();

            // Rows are completed only when a TOC grid exists: measurement and appendix rows are
            // numbered first, then the grid is split into TOC pages.
            if (_reportGridViewModel != null)
            {
                PrepareTocContent();
                PrepareAdditionalTocPages();
            }
            // Appendix pages are added after any table-of-contents pages, so they appear last
            // in the preview.
            foreach (ThermalReportPreviewContentBaseViewModel viewModel in _newPageData)
            {
                _previewViewModelData.Add(viewModel);
            }

            AddPreviewViewModelData();
            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).ThermalReportPreviewPageMoveViewModel.TotalPages = _pageNumberForInfo;
            _previewViewModel.IsMeasurementPageVisible = _isMeasurementPageVisible;
            ShowRightPanelDetails();
            (_editorSettingsViewModel.ViewModel as ThermalReportSettingsViewModel).LoadWidgets(_editorSettingsViewModel.ViewModel.ViewModels.Where(x => x.IsVisible).FirstOrDefault().Id);
            if (_isMeasurementPageVisible)
            {
                _previewViewModel.PrepareMeasurementData(e);
            }
        }

        /// <summary>
        /// Numbers the TOC rows that follow any summary row. The middle pane adds measurement rows
        /// starting at _pageNumber and returns a number. Appendix rows follow: the first one reuses
        /// that number and each later one adds one. For example, if the middle pane returns 4,
        /// three appendix rows get 4, 5 and 6.
        /// </summary>
        private void PrepareTocContent()
        {
            if (_isMeasurementPageVisible)
            {
                _pageNumber = (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).PrepareTableOfContentsData(_reportGridViewModel, _pageNumber);
            }

            if (_thermalReportNewPagesTocData.Count > 0)
            {
                bool isFirstEntry = true;
                foreach (ThermalReportTocData data in _thermalReportNewPagesTocData) {
                    if (!isFirstEntry)
                    {
                        _pageNumber++;
                    }
                    else 
                    {
                        isFirstEntry = false;
                    }
                    // Overwrites the provisional number set in PrepareTocForAddNewPage. The
                    // leading space is kept as part of the stored page-number text, as in the
                    // other TOC rows.
                    data.PageNumber = " " + _pageNumber.ToString();
                    _reportGridViewModel.Items.Add(data);
                }
            }
        }

        /// <summary>
        /// Splits an overlong TOC grid. The first grid keeps rows 0 to 14, and each extra grid
        /// takes up to 16 rows, indices 15 through 30, which are then removed from the first grid.
        /// With 40 rows, page 2 takes 16 rows, page 3 takes the remaining 9, and the first page
        /// keeps 15.
        /// </summary>
        private void PrepareAdditionalTocPages()
        {
            if (null != _reportGridViewModel)
            {
                int count = _reportGridViewModel.Items.Count;
                if (count > NOOFLINEPERTOC)
                {
                    ThermalReportPreviewContentBaseViewModel thermalReportPreviewContentBaseViewModel = null;
                    // At this point the summary page is the last preview entry. It is taken out
                    // here and added back after the loop, so the extra TOC pages sit between the
                    // TOC and the summary.
                    if (_isSummaryPageVisible)
                    {
                        thermalReportPreviewContentBaseViewModel = _previewViewModelData.LastOrDefault();
                        _previewViewModelData.Remove(thermalReportPreviewContentBaseViewModel);
                    }
                    // Extra TOC pages are numbered from 2 because the first page's id is Table Of
                    // Contents1.
                    int i = 2;
                    while (count > NOOFLINEPERTOC)
                    {
                        // Creates and appends the next TOC page. Its grid is non-null because
                        // _reportGridViewModel exists only when the TOC tag items include the
                        // options tag, and the same tag items are read again here.
                        ReportGridViewModel reportGridAdditionalViewModel = PopulateAdditionalTocViewModels(i);
                        // max caps the copy at index 30; if fewer rows remain, the copy stops at
                        // count.
                        var max = (count < NOOFLINEPERTOC + NOOFLINEPERTOC + 1) ? count : NOOFLINEPERTOC + NOOFLINEPERTOC + 1;
                        for (int j = NOOFLINEPERTOC; j < max; j++)
                        {
                            reportGridAdditionalViewModel.Items.Add(_reportGridViewModel.Items[j]);
                        }
                        i++;
                        // Each removal at index 15 shifts the next row into that slot, so max
                        // minus 15 removals drop exactly the rows just copied.
                        for (int k = NOOFLINEPERTOC; k < max; k++)
                        {
                            _reportGridViewModel.Items.RemoveAt(NOOFLINEPERTOC);
                        }
                        count = _reportGridViewModel.Items.Count;
                    }
                    if (thermalReportPreviewContentBaseViewModel != null)
                    {
                        _previewViewModelData.Add(thermalReportPreviewContentBaseViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the right-pane view of the first visible section, checked in cover, TOC, summary,
        /// measurements order. If no section is visible, the right pane keeps its current view.
        /// </summary>
        private void ShowRightPanelDetails()
        {
            if (_isCoverPageVisible)
            {
                _infoViewModel.ViewModel = _rightPaneViewModels["Cover Page"];
            }
            else if (_isTocPageVisible)
            {
                _infoViewModel.ViewModel = _rightPaneViewModels["Table Of Contents1"];
            }
            else if (_isSummaryPageVisible)
            {
                _infoViewModel.ViewModel = _rightPaneViewModels["Report Summary"];
            }
            else if (_isMeasurementPageVisible)
            {
                _infoViewModel.ViewModel = _rightPaneViewModels["Measurements"];
            }
        }

        /// <summary>
        /// A visible single Appendix takes precedence. AppendixPages are used only when Appendix is
        /// null or hidden, and hidden entries in that list are skipped.
        /// </summary>
        private void PrepareAddNewPageData()
        {
            if(_advanceReportBasic.Appendix != null && _advanceReportBasic.Appendix.IsVisible)
            {
                PrepareNewPageData(_advanceReportBasic.Appendix);
            }
            else if(_advanceReportBasic.AppendixPages?.Count > 0)
            {
                foreach(AdvancedReportAppendix advancedReportAppendix in _advanceReportBasic.AppendixPages)
                {
                    if(advancedReportAppendix.IsVisible)
                        PrepareNewPageData(advancedReportAppendix);
                }
            }
        }

        /// <summary>
        /// Adds one appendix page: a menu entry keyed by its Tag, a TOC row when a TOC grid exists,
        /// its widgets, and the next page-info slot.
        /// </summary>
        private void PrepareNewPageData(AdvancedReportAppendix advancedReportAppendix)
        {            
            string title = advancedReportAppendix.Title;
            _editorSettingsViewModel.ViewModel.CreateMenuViewModel(advancedReportAppendix.Tag, title, true);
            if(null != _reportGridViewModel)
            {
                PrepareTocForAddNewPage(title);
            }
            PopulateAddNewPageViewModels(advancedReportAppendix);
            // The pre-increment gives each recorded page the next key, starting at 1.
            _pageInfo.Add(++_pageNumberForInfo, title);
        }

        /// <summary>
        /// Stores the appendix row in the kept list rather than in the grid. The page number
        /// written here is provisional, because PrepareTocContent overwrites it.
        /// </summary>
        private void PrepareTocForAddNewPage(string title)
        {
            ThermalReportTocData reportTocData = new ThermalReportTocData();
            // A long run of dots is appended to the title, and the combined string passes through
            // CommonUtils.GetSubStringBasedOnWidth with a width of 580 to form the row name.
            reportTocData.Name = CommonUtils.GetSubStringBasedOnWidth(title + ".........................................................................................................................................................................................................................", 580d);
            reportTocData.PageNumber = " " + _pageNumber.ToString();
            _thermalReportNewPagesTocData.Add(reportTocData);
        }

        /// <summary>
        /// Turns each tag item into a widget chosen by its SelectionType and keyed by its Tag.
        /// Enum.Parse throws if the type is not a SelctionInfo name, Dictionary.Add throws on a
        /// repeated key, and types without a case are skipped.
        /// </summary>
        private void PopulateAddNewPageViewModels(AdvancedReportAppendix advancedReportAppendix)
        {
            Dictionary<string, ReportTemplateUtilizationViewModelBase> optionViewModels = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();
            ReportTextViewModel reportTemplateUtilizationViewModelBase;
            foreach (var item in advancedReportAppendix.TagItems)
            {
                var type = Enum.Parse(typeof(SelctionInfo), item.SelectionType);
                switch (type)
                {
                    case SelctionInfo.TEXT:
                        reportTemplateUtilizationViewModelBase = new ReportTextViewModel(item.Styles?.TextFontFamilyName, item.Styles?.ObjectColor, item.Styles?.TextDecorator);
                        reportTemplateUtilizationViewModelBase.Id = item.Tag;
                        reportTemplateUtilizationViewModelBase.Info = (SelctionInfo)type;
                        GenerateReportTextViewModel(item, ref reportTemplateUtilizationViewModelBase);
                        optionViewModels.Add(item.Tag, reportTemplateUtilizationViewModelBase);
                        break;
                    case SelctionInfo.COMBO:
                        // COMBO items become header/footer boxes that cannot be resized or moved,
                        // and they carry the appendix's FooterType, which is set before
                        // GenerateReportTextViewModel runs.
                        ReportTextViewModel reportHeaderFooterViewModel = new ReportHeaderFooterViewModel(item.Styles?.TextFontFamilyName, item.Styles?.ObjectColor, item.Styles?.TextDecorator);
                        reportHeaderFooterViewModel.Id = item.Tag;
                        reportHeaderFooterViewModel.Info = (SelctionInfo)type;
                        reportHeaderFooterViewModel.CanResize = false;
                        reportHeaderFooterViewModel.IsMovable = false;
                        ((ReportHeaderFooterViewModel)reportHeaderFooterViewModel).FooterType = advancedReportAppendix.FooterType;
                        GenerateReportTextViewModel(item, ref reportHeaderFooterViewModel);
                        optionViewModels.Add(item.Tag, reportHeaderFooterViewModel);
                        break;
                    case SelctionInfo.DATE:
                        reportTemplateUtilizationViewModelBase = new ReportDateViewModel(item.Styles?.TextFontFamilyName, item.Styles?.ObjectColor, item.Styles?.TextDecorator);
                        reportTemplateUtilizationViewModelBase.Id = item.Tag;
                        reportTemplateUtilizationViewModelBase.Info = (SelctionInfo)type;
                        GenerateReportTextViewModel(item, ref reportTemplateUtilizationViewModelBase);
                        // Date widgets are keyed ReportDate whatever their Tag is, so a second
                        // date item on the same page throws on Add.
                        optionViewModels.Add("ReportDate", reportTemplateUtilizationViewModelBase);
                        break;
                    case SelctionInfo.IMAGE:
                        var reportImageViewModel = new ReportImageViewModel();
                        reportImageViewModel.Id = item.Tag;
                        reportImageViewModel.Info = (SelctionInfo)type;
                        GenerateReportImageViewModel(item, ref reportImageViewModel);
                        optionViewModels.Add(item.Tag, reportImageViewModel);
                        break;
                    case SelctionInfo.DIVIDER:
                        var reportDividerViewModel = new ReportDividerViewModel();
                        reportDividerViewModel.Id = item.Tag;
                        reportDividerViewModel.Info = (SelctionInfo)type;
                        GenerateRepoteDividerViewModel(item, ref reportDividerViewModel);
                        optionViewModels.Add(item.Tag, reportDividerViewModel);
                        break;
                    default:
                        break;
                }
            }
            // A page with no recognised widgets gets a blank 100 by 100 text box at 10,10 with a
            // unique OTHER-prefixed id, so the page always has one element.
            if (optionViewModels.Count == 0)
            {
                reportTemplateUtilizationViewModelBase = new ReportTextViewModel();
                reportTemplateUtilizationViewModelBase.DisplatText = "";
                reportTemplateUtilizationViewModelBase.Width = 100d;
                reportTemplateUtilizationViewModelBase.Height = 100d;
                reportTemplateUtilizationViewModelBase.X = 10d;
                reportTemplateUtilizationViewModelBase.Y = 10d;
                reportTemplateUtilizationViewModelBase.IsVisible = true;
                reportTemplateUtilizationViewModelBase.Id = TemplateConstants.OTHER + System.Guid.NewGuid().ToString();
                reportTemplateUtilizationViewModelBase.Info = SelctionInfo.TEXT;
                optionViewModels.Add("Empty", reportTemplateUtilizationViewModelBase);
            }

            // Widget selection on this page feeds the appendix details view, and adding a widget
            // toggles the middle pane's IsChecked.
            var addNewPageViewViewModel = new ThermalReportAddPagePreviewViewModel(advancedReportAppendix.Tag, advancedReportAppendix.Title, optionViewModels.Values.ToList());
            addNewPageViewViewModel.RaiseSelectedViewModelChanged += ThermalReportAddPagePreviewViewModel_RaiseSelectedViewModelChanged;
            addNewPageViewViewModel.OnWidgetAdded += ToCPreviewViewModel_OnWidgetAdded;
            addNewPageViewViewModel.IsAllowToDrop = true;
            // With measurements shown, appendix pages go into the middle pane's own list;
            // otherwise they are held in _newPageData for IntializeData.
            if (_isMeasurementPageVisible)
            {
                (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).AddNewPageViewModels.Add(addNewPageViewViewModel);
            }
            else
            {
                _newPageData.Add(addNewPageViewViewModel);
            }
        }

        /// <summary>
        /// Does nothing until an OtherPageId page has been selected, because _newPageViewModel is
        /// created only then. The delete handler is attached before the widget is loaded and
        /// removes one subscription after it runs.
        /// </summary>
        private void ThermalReportAddPagePreviewViewModel_RaiseSelectedViewModelChanged(object sender, string pageId)
        {
            if (_newPageViewModel != null)
            {
                _newPageViewModel.RaiseSelectedViewModelDeleteEvent += NewPageSelectedViewModel_RaiseSelectedViewModelDeleteEvent;
                _newPageViewModel.LoadDataFromSelectedWidget(sender, pageId);
            }
        }

        /// <summary>
        /// Removes the widget from the given page through the middle pane. The cast throws an
        /// InvalidCastException if the raised object is not a
        /// ReportTemplateUtilizationViewModelBase.
        /// </summary>
        private void NewPageSelectedViewModel_RaiseSelectedViewModelDeleteEvent(object viewModel, string pageId)
        {
            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).DeleteSelectedWidget((ReportTemplateUtilizationViewModelBase)viewModel, pageId);
            _newPageViewModel.RaiseSelectedViewModelDeleteEvent -= NewPageSelectedViewModel_RaiseSelectedViewModelDeleteEvent;
        }

        /// <summary>
        /// A missing CoverPage leaves the cover hidden. The menu entry is created either way, with
        /// the visibility flag; only a visible cover builds its widgets and takes a page-info slot.
        /// </summary>
        private void PrepareCoverPageData()
        {
            if (_advanceReportBasic.CoverPage != null)
            {
                _isCoverPageVisible = _advanceReportBasic.CoverPage.IsVisible;
            }
            if (!_isCoverPageVisible)
            {
                _editorSettingsViewModel.ViewModel.CreateMenuViewModel("Cover Page", ZenmeRex.Language.LanguageLookup.GetString("COVER_PAGE"), _isCoverPageVisible);
                return;
            }
            _editorSettingsViewModel.ViewModel.CreateMenuViewModel("Cover Page", ZenmeRex.Language.LanguageLookup.GetString("COVER_PAGE"), _isCoverPageVisible);
            PopulateCoverPageViewModels();
            _pageInfo.Add(++_pageNumberForInfo, "Cover Page");
        }

        /// <summary>
        /// Uses the same tag-to-widget mapping as appendix pages, plus INSULATION_TABLES. Here the
        /// COMBO case sets FooterType after GenerateReportTextViewModel rather than before it.
        /// </summary>
        private void PopulateCoverPageViewModels()
        {
            Dictionary<string, ReportTemplateUtilizationViewModelBase> optionViewModels = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();
            ReportTextViewModel reportTemplateUtilizationViewModelBase;
            foreach (var item in _advanceReportBasic.CoverPage.TagItems)
            {
                var type = Enum.Parse(typeof(SelctionInfo), item.SelectionType);
                switch (type)
                {
                    case SelctionInfo.TEXT:
                        reportTemplateUtilizationViewModelBase = new ReportTextViewModel(item.Styles?.TextFontFamilyName, item.Styles?.ObjectColor, item.Styles?.TextDecorator);
                        reportTemplateUtilizationViewModelBase.Id = item.Tag;
                        reportTemplateUtilizationViewModelBase.Info = (SelctionInfo)type;
                        GenerateReportTextViewModel(item, ref reportTemplateUtilizationViewModelBase);
                        optionViewModels.Add(item.Tag, reportTemplateUtilizationViewModelBase);
                        break;
                    case SelctionInfo.COMBO:
                        ReportTextViewModel reportHeaderFooterViewModel = new ReportHeaderFooterViewModel(item.Styles?.TextFontFamilyName, item.Styles?.ObjectColor, item.Styles?.TextDecorator);
                        reportHeaderFooterViewModel.Id = item.Tag;
                        reportHeaderFooterViewModel.Info = (SelctionInfo)type;
                        reportHeaderFooterViewModel.CanResize = false;
                        reportHeaderFooterViewModel.IsMovable = false;
                        GenerateReportTextViewModel(item, ref reportHeaderFooterViewModel);
                        ((ReportHeaderFooterViewModel)reportHeaderFooterViewModel).FooterType = _advanceReportBasic.CoverPage.FooterType;
                        optionViewModels.Add(item.Tag, reportHeaderFooterViewModel);
                        break;
                    case SelctionInfo.DATE:
                        reportTemplateUtilizationViewModelBase = new ReportDateViewModel(item.Styles?.TextFontFamilyName, item.Styles?.ObjectColor, item.Styles?.TextDecorator);
                        reportTemplateUtilizationViewModelBase.Id = item.Tag;
                        reportTemplateUtilizationViewModelBase.Info = (SelctionInfo)type;
                        GenerateReportTextViewModel(item, ref reportTemplateUtilizationViewModelBase);
                        optionViewModels.Add("ReportDate", reportTemplateUtilizationViewModelBase);
                        break;
                    case SelctionInfo.IMAGE:
                        var reportImageViewModel = new ReportImageViewModel();
                        reportImageViewModel.Id = item.Tag;
                        reportImageViewModel.Info = (SelctionInfo)type;
                        GenerateReportImageViewModel(item, ref reportImageViewModel);
                        optionViewModels.Add(item.Tag, reportImageViewModel);
                        break;
                    case SelctionInfo.DIVIDER:
                        var reportDividerViewModel = new ReportDividerViewModel();
                        reportDividerViewModel.Id = item.Tag;
                        reportDividerViewModel.Info = (SelctionInfo)type;
                        GenerateRepoteDividerViewModel(item, ref reportDividerViewModel);
                        optionViewModels.Add(item.Tag, reportDividerViewModel);
                        break;
                    // One INSULATION_TABLES item adds two tables at fixed positions under fixed
                    // keys, so a second such item throws on Add.
                    case SelctionInfo.INSULATION_TABLES:
                        optionViewModels.Add("Test Details", new EeveeReportTestDetailsTableViewModel()
                        {
                            X = 10d,
                            Y = TemplateConstants.POINT131,
                            Width = TemplateConstants.WIDTH671,
                            Height = TemplateConstants.HEIGHT235
                        });
                        optionViewModels.Add("Environment Details", new EeveReportEnvironmentDetailsTableViewModel()
                        {
                            X = 10d,
                            Y = TemplateConstants.POINT450,
                            Width = TemplateConstants.WIDTH671,
                            Height = TemplateConstants.HEIGHT144
                        });
                        break;
                    default:
                        break;
                }
            }
            if (optionViewModels.Count == 0)
            {
                reportTemplateUtilizationViewModelBase = new ReportTextViewModel();
                reportTemplateUtilizationViewModelBase.DisplatText = "";
                reportTemplateUtilizationViewModelBase.Width = 100d;
                reportTemplateUtilizationViewModelBase.Height = 100d;
                reportTemplateUtilizationViewModelBase.X = 10d;
                reportTemplateUtilizationViewModelBase.Y = 10d;
                reportTemplateUtilizationViewModelBase.IsVisible = true;
                reportTemplateUtilizationViewModelBase.Id = TemplateConstants.OTHER + System.Guid.NewGuid().ToString();
                reportTemplateUtilizationViewModelBase.Info = SelctionInfo.TEXT;
                optionViewModels.Add("Empty", reportTemplateUtilizationViewModelBase);
            }
            // The cover preview is the first entry added to the preview list, ahead of the TOC and
            // summary pages.
            _coverPageViewModel = new CoverPageViewModel();
            _thermalReportCoverPagePreviewViewModel = new ThermalReportCoverPagePreviewViewModel("Cover Page", optionViewModels.Values.ToList());
            _thermalReportCoverPagePreviewViewModel.RaiseSelectedViewModelChanged += CoverPagePreviewViewModel_RaiseSelectedViewModelChanged;
            _thermalReportCoverPagePreviewViewModel.OnWidgetAdded += ToCPreviewViewModel_OnWidgetAdded;
            _thermalReportCoverPagePreviewViewModel.IsAllowToDrop = true;
            _previewViewModelData.Add(_thermalReportCoverPagePreviewViewModel);
        }

        /// <summary>
        /// Same pattern as for appendix pages, but against the cover details view, which exists
        /// whenever the cover is visible.
        /// </summary>
        private void CoverPagePreviewViewModel_RaiseSelectedViewModelChanged(object sender, string pageId)
        {
            if (_coverPageViewModel != null)
            {
                _coverPageViewModel.RaiseSelectedViewModelDeleteEvent += CoverPageSelectedViewModel_RaiseSelectedViewModelDeleteEvent;
                _coverPageViewModel.LoadDataFromSelectedWidget(sender, pageId);
            }
        }

        /// <summary>
        /// Deletes through the middle pane, then detaches this handler until the next selection
        /// attaches it again.
        /// </summary>
        private void CoverPageSelectedViewModel_RaiseSelectedViewModelDeleteEvent(object viewModel, string pageId)
        {
            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).DeleteSelectedWidget((ReportTemplateUtilizationViewModelBase)viewModel, pageId);
            _coverPageViewModel.RaiseSelectedViewModelDeleteEvent -= CoverPageSelectedViewModel_RaiseSelectedViewModelDeleteEvent;           
        }

        /// <summary>
        /// Like the cover, the TOC always gets a menu entry, but widgets and a page-info slot only
        /// when it is visible. It runs before PrepareSummaryData so the summary row has a grid to
        /// go into.
        /// </summary>
        private void PrepareTocData()
        {
            if (_advanceReportBasic.TableOfContents != null)
            {
                _isTocPageVisible = _advanceReportBasic.TableOfContents.IsVisible;
            }
            if (!_isTocPageVisible)
            {
                _editorSettingsViewModel.ViewModel.CreateMenuViewModel("Table Of Contents1", ZenmeRex.Language.LanguageLookup.GetString("TABLE_OF_CONTENTS"), _isTocPageVisible);
                return;
            }
            _editorSettingsViewModel.ViewModel.CreateMenuViewModel("Table Of Contents1", ZenmeRex.Language.LanguageLookup.GetString("TABLE_OF_CONTENTS"), _isTocPageVisible);
            PopulateTocViewModels();
            _pageInfo.Add(++_pageNumberForInfo, "Table Of Contents");
        }

        /// <summary>
        /// The Table of Content Options tag becomes the row grid stored in _reportGridViewModel;
        /// every other tag becomes a fixed, non-resizable COMBO text box. Without that tag no grid
        /// is created, and no TOC rows are built anywhere.
        /// </summary>
        private void PopulateTocViewModels()
        {
            Dictionary<string, ReportTemplateUtilizationViewModelBase> optionViewModels = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();
            ReportTextViewModel reportTemplateUtilizationViewModelBase;
            foreach (var item in _advanceReportBasic.TableOfContents.TagItems)
            {
                if (item.Tag == "Table of Content Options")
                {
                    _reportGridViewModel = new ReportGridViewModel() { IsMovable = false };
                    _reportGridViewModel.Id = item.Tag;
                    CreateReportGridViewModel(item, _reportGridViewModel);
                    optionViewModels.Add("Table of Content Options", _reportGridViewModel);
                }
                else
                {
                    reportTemplateUtilizationViewModelBase = new ReportTextViewModel(item.Styles?.TextFontFamilyName, item.Styles?.ObjectColor, item.Styles?.TextDecorator);
                    reportTemplateUtilizationViewModelBase.Id = item.Tag;
                    reportTemplateUtilizationViewModelBase.Info = SelctionInfo.COMBO;
                    reportTemplateUtilizationViewModelBase.CanResize = false;
                    reportTemplateUtilizationViewModelBase.IsMovable = false;
                    GenerateReportTextViewModel(item, ref reportTemplateUtilizationViewModelBase);
                    optionViewModels.Add(item.Tag, reportTemplateUtilizationViewModelBase);
                }
            }
            _thermalReportTableOfContentsViewModel = new ThermalReportTableOfContentsViewModel();
            // ExcludeFooter takes the value of HasFooter directly.
            _thermalReportTableOfContentsViewModel.ExcludeFooter = _advanceReportBasic.TableOfContents.HasFooter;
            var thermalReportToCPreviewViewModel = new ThermalReportToCPreviewViewModel("Table Of Contents1", optionViewModels.Values.ToList());
            // TOC pages cannot be selected and get no selection or widget-added handlers, unlike
            // the cover and summary pages.
            thermalReportToCPreviewViewModel.IsAllowToSelect = false;
            _previewViewModelData.Add(thermalReportToCPreviewViewModel);
        }

        /// <summary>
        /// Sets IsChecked to false and then back to true, so the middle pane sees a change to true
        /// even when the value was already true.
        /// </summary>
        private void ToCPreviewViewModel_OnWidgetAdded(object sender, EventArgs e)
        {
            ((ThermalReportSettingMiddlePaneViewModel)PreviewViewModel).IsChecked = false;
            ((ThermalReportSettingMiddlePaneViewModel)PreviewViewModel).IsChecked = true;
        }

        /// <summary>
        /// Sizes the grid to a 650 by 835 box at the origin and copies the tag item's visibility.
        /// It changes and returns the same instance it was given.
        /// </summary>
        private ReportGridViewModel CreateReportGridViewModel(AdvanceReportTagItem item, ReportGridViewModel reportGridViewModel)
        {
            reportGridViewModel.Width = 650d;
            reportGridViewModel.MaxWidth = 650d;
            reportGridViewModel.Height = 835d;
            reportGridViewModel.MinHeight = 835d;
            reportGridViewModel.X = 0d;
            reportGridViewModel.Y = 0d;
            reportGridViewModel.IsVisible = item.IsVisible;
            return reportGridViewModel;
        }

        /// <summary>
        /// Builds an extra TOC page named Table Of Contents plus i from the same tag items as the
        /// first page, with an empty ReportGridAdditionalViewModel grid for the caller to fill. The
        /// page is appended to the preview list before the grid is returned.
        /// </summary>
        private ReportGridViewModel PopulateAdditionalTocViewModels(int i)
        {
            ReportGridAdditionalViewModel reportGridViewModel = null;
            Dictionary<string, ReportTemplateUtilizationViewModelBase> optionViewModels = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();
            ReportTextViewModel reportTemplateUtilizationViewModelBase;

            foreach (var item in _advanceReportBasic.TableOfContents.TagItems)
            {
                if (item.Tag == "Table of Content Options")
                {
                    reportGridViewModel = new ReportGridAdditionalViewModel();
                    reportGridViewModel.Id = item.Tag;
                    CreateReportGridViewModel(item, reportGridViewModel);
                    optionViewModels.Add("Table of Content Options", reportGridViewModel);
                }
                else
                {
                    reportTemplateUtilizationViewModelBase = new ReportTextViewModel(item.Styles?.TextFontFamilyName, item.Styles?.ObjectColor, item.Styles?.TextDecorator);
                    reportTemplateUtilizationViewModelBase.Id = item.Tag;
                    reportTemplateUtilizationViewModelBase.Info = SelctionInfo.COMBO;
                    reportTemplateUtilizationViewModelBase.CanResize = false;
                    reportTemplateUtilizationViewModelBase.IsMovable = false;
                    GenerateReportTextViewModel(item, ref reportTemplateUtilizationViewModelBase);
                    optionViewModels.Add(item.Tag, reportTemplateUtilizationViewModelBase);
                }
            }
            var thermalReportToCPreviewViewModel = new ThermalReportToCPreviewViewModel("Table Of Contents" + i.ToString(), optionViewModels.Values.ToList());
            thermalReportToCPreviewViewModel.IsAllowToSelect = false;
            _previewViewModelData.Add(thermalReportToCPreviewViewModel);
            return reportGridViewModel;
        }

        /// <summary>
        /// Summary visibility follows the same pattern as the cover. When a TOC grid exists, the
        /// summary row is added first, so it takes page 1.
        /// </summary>
        private void PrepareSummaryData()
        {
            if (_advanceReportBasic.Summary != null)
            {
                _isSummaryPageVisible = _advanceReportBasic.Summary.IsVisible;
            }
            if (!_isSummaryPageVisible)
            {
                _editorSettingsViewModel.ViewModel.CreateMenuViewModel("Report Summary", ZenmeRex.Language.LanguageLookup.GetString("REPORT_SUMMARY"), _isSummaryPageVisible);
                return;
            }
            _editorSettingsViewModel.ViewModel.CreateMenuViewModel("Report Summary", ZenmeRex.Language.LanguageLookup.GetString("REPORT_SUMMARY"), _isSummaryPageVisible);
            if (_reportGridViewModel != null)
            {
                PrepareTocForSummaryData();
            }
            PopulateSummaryPageViewModels();
            _pageInfo.Add(++_pageNumberForInfo, "Report Summary");
        }

        /// <summary>
        /// Builds the row from the localised REPORT_SUMMARY text plus the dot run, writes the
        /// current page number, then advances _pageNumber so later rows start one higher.
        /// </summary>
        private void PrepareTocForSummaryData()
        {
            ThermalReportTocData reportTocData = new ThermalReportTocData();
            reportTocData.Name = CommonUtils.GetSubStringBasedOnWidth(ZenmeRex.Language.LanguageLookup.GetString("REPORT_SUMMARY") + ".........................................................................................................................................................................................................................", 580d);
            reportTocData.PageNumber = " " + _pageNumber.ToString();
            _reportGridViewModel.Items.Add(reportTocData);
            _pageNumber++;
        }

        /// <summary>
        /// TEXT and OTHER items both become text boxes, COMBO becomes a fixed footer box and
        /// DIVIDER a divider. IR_IMAGE and every other type, including IMAGE and DATE, add nothing
        /// to the summary.
        /// </summary>
        private void PopulateSummaryPageViewModels()
        {
            ReportTextViewModel reportTemplateUtilizationViewModelBase;
            Dictionary<string, ReportTemplateUtilizationViewModelBase> optionViewModels = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();

            foreach (var item in _advanceReportBasic.Summary.TagItems)
            {
                var type = Enum.Parse(typeof(SelctionInfo), item.SelectionType);
                switch (type)
                {
                    case SelctionInfo.TEXT:
                    case SelctionInfo.OTHER:
                        reportTemplateUtilizationViewModelBase = new ReportTextViewModel(item.Styles?.TextFontFamilyName, item.Styles?.ObjectColor, item.Styles?.TextDecorator);
                        reportTemplateUtilizationViewModelBase.Id = item.Tag;
                        reportTemplateUtilizationViewModelBase.Info = (SelctionInfo)type;
                        GenerateReportTextViewModel(item, ref reportTemplateUtilizationViewModelBase);
                        optionViewModels.Add(item.Tag, reportTemplateUtilizationViewModelBase);
                        break;
                    case SelctionInfo.COMBO:
                        ReportTextViewModel reportHeaderFooterViewModel = new ReportHeaderFooterViewModel(item.Styles?.TextFontFamilyName, item.Styles?.ObjectColor, item.Styles?.TextDecorator);
                        reportHeaderFooterViewModel.Id = item.Tag;
                        reportHeaderFooterViewModel.Info = (SelctionInfo)type;
                        reportHeaderFooterViewModel.CanResize = false;
                        reportHeaderFooterViewModel.IsMovable = false;
                        ((ReportHeaderFooterViewModel)reportHeaderFooterViewModel).FooterType = _advanceReportBasic.Summary.FooterType;
                        GenerateReportTextViewModel(item, ref reportHeaderFooterViewModel);
                        optionViewModels.Add(item.Tag, reportHeaderFooterViewModel);
                        break;
                    case SelctionInfo.DIVIDER:
                        var reportDividerViewModel = new ReportDividerViewModel();
                        reportDividerViewModel.Id = item.Tag;
                        reportDividerViewModel.Info = (SelctionInfo)type;
                        GenerateRepoteDividerViewModel(item, ref reportDividerViewModel);
                        optionViewModels.Add(item.Tag, reportDividerViewModel);
                        break;
                    case SelctionInfo.IR_IMAGE:
                        break;
                    default:
                        break;
                }
            }
            if (optionViewModels.Count == 0)
            {
                reportTemplateUtilizationViewModelBase = new ReportTextViewModel();
                reportTemplateUtilizationViewModelBase.DisplatText = "";
                reportTemplateUtilizationViewModelBase.Width = 100d;
                reportTemplateUtilizationViewModelBase.Height = 100d;
                reportTemplateUtilizationViewModelBase.X = 10d;
                reportTemplateUtilizationViewModelBase.Y = 10d;
                reportTemplateUtilizationViewModelBase.IsVisible = true;
                reportTemplateUtilizationViewModelBase.Id = TemplateConstants.OTHER + System.Guid.NewGuid().ToString();
                reportTemplateUtilizationViewModelBase.Info = SelctionInfo.TEXT;
                optionViewModels.Add("Empty", reportTemplateUtilizationViewModelBase);
            }
            _thermalReportSummaryDetailsViewModel = new ThermalReportSummaryDetailsViewModel();
            // As for the TOC, ExcludeFooter takes the value of HasFooter.
            _thermalReportSummaryDetailsViewModel.ExcludeFooter = _advanceReportBasic.Summary.HasFooter;
            _thermalReportSummaryPreviewViewModel = new ThermalReportSummaryPreviewViewModel("Report Summary", optionViewModels.Values.ToList());
            _thermalReportSummaryPreviewViewModel.RaiseSelectedViewModelChanged += ThermalReportSummaryPreviewViewModel_RaiseSelectedViewModelChanged;
            _thermalReportSummaryPreviewViewModel.OnWidgetAdded += ToCPreviewViewModel_OnWidgetAdded;
            _thermalReportSummaryPreviewViewModel.IsAllowToDrop = true;
            _previewViewModelData.Add(_thermalReportSummaryPreviewViewModel);
        }

        /// <summary>
        /// Loads the selected summary widget into the details view, attaching the delete handler
        /// first.
        /// </summary>
        private void ThermalReportSummaryPreviewViewModel_RaiseSelectedViewModelChanged(object sender, string pageId)
        {
            if (_thermalReportSummaryDetailsViewModel != null)
            {
                _thermalReportSummaryDetailsViewModel.RaiseSelectedViewModelDeleteEvent += ReportSummarySelectedViewModel_RaiseSelectedViewModelDeleteEvent;
                _thermalReportSummaryDetailsViewModel.LoadDataFromSelectedWidget(sender, pageId);
            }
        }

        private void ReportSummarySelectedViewModel_RaiseSelectedViewModelDeleteEvent(object viewModel, string pageId)
        {
            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).DeleteSelectedWidget((ReportTemplateUtilizationViewModelBase)viewModel, pageId);
            _thermalReportSummaryDetailsViewModel.RaiseSelectedViewModelDeleteEvent -= ReportSummarySelectedViewModel_RaiseSelectedViewModelDeleteEvent;            
        }

        /// <summary>
        /// When measurements are hidden, the middle pane is told it has its first and last page
        /// available, and nothing else is set. When they are shown, it receives the measurement tag
        /// items and the shared options view.
        /// </summary>
        private void PrepareMeasurmentsData()
        {
            if (_advanceReportBasic.Measurments != null)
            {
                _isMeasurementPageVisible = _advanceReportBasic.Measurments.IsVisible;
            }
            if (!_isMeasurementPageVisible)
            {
                _editorSettingsViewModel.ViewModel.CreateMeasurementMenuViewModel("Measurements", ZenmeRex.Language.LanguageLookup.GetString("MEASUREMENTS"), _isMeasurementPageVisible);
                _previewViewModel.IsLastPageLoaded = true;
                _previewViewModel.IsFirstPageAvailable = true;
                return;
            }
            _editorSettingsViewModel.ViewModel.CreateMeasurementMenuViewModel("Measurements", ZenmeRex.Language.LanguageLookup.GetString("MEASUREMENTS"), _isMeasurementPageVisible);
            _previewViewModel.TagItems = _advanceReportBasic.Measurments.TagItems;
            GetMeasurmentOptions(_advanceReportBasic.Measurments.MeasurmentOptions);   
             (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).MeasurementOptions = this._thermalReportMeasurementOptionsViewModel;           
        }

        /// <summary>
        /// A null options block leaves the shared view unchanged and attaches no handler. Otherwise
        /// the parameters are applied, and option changes are forwarded to the middle pane from
        /// then on.
        /// </summary>
        private void GetMeasurmentOptions(AdvanceReportMeasurementOptions measurmentOptions)
        {
            if(measurmentOptions == null)
            {
                return;
            }
            _thermalReportMeasurementOptionsViewModel.SetParams(measurmentOptions);
            _thermalReportMeasurementOptionsViewModel.RaiseMeasurementOptionsChangedEvent += _thermalReportMeasurementOptionsViewModel_RaiseMeasurementOptionsChangedEvent;
        }

        /// <summary>
        /// Forwards every option change to the middle pane, which updates the current measurement
        /// from the new options.
        /// </summary>
        private void _thermalReportMeasurementOptionsViewModel_RaiseMeasurementOptionsChangedEvent(object sender, EventArgs e)
        {
            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).UpdateCurrentMeasurementBasedOnMesurementOptions();
        }

        /// <summary>
        /// sender carries the removed page index as a boxed int, and the cast throws for anything
        /// else. The TOC is rebuilt before the middle pane deletes the page.
        /// </summary>
        private void OnDeleteMeasurement(object sender, EventArgs e)
        {
            if (_isMeasurementPageVisible)
            {
                PopulatePageInfoForPageMove();
                (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).ThermalReportPreviewPageMoveViewModel.TotalPages = _pageNumberForInfo;
                if (_reportGridViewModel != null)
                {
                    UpdateToCData();
                }

                (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).DeleteMeasurementPage((int)sender);
            }
        }

        /// <summary>
        /// Clears the right pane, refreshes the page total and the TOC, then asks the middle pane
        /// to add the new measurements. Nothing happens while measurements are hidden.
        /// </summary>
        private void OnAddNewMeasurements()
        {
            if (_isMeasurementPageVisible)
            {
                InfoViewModel.ViewModel = null;
                PopulatePageInfoForPageMove();
                (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).ThermalReportPreviewPageMoveViewModel.TotalPages = _pageNumberForInfo;
                if (_reportGridViewModel != null)
                {
                    UpdateToCData();
                }
                (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).AddNewMeasurements();
            }
        }

        /// <summary>
        /// Rebuilds the TOC from scratch. It clears the middle pane's data and the grid, restarts
        /// numbering at 1, and adds the summary, measurement and appendix rows in the same order as
        /// the first build. It then keeps only the cover, summary and first TOC page in the preview
        /// list, splits the rows into extra TOC pages again, and pushes the list back to the middle
        /// pane.
        /// </summary>
        private void UpdateToCData()
        {
            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).ClearCurrentData();
            _reportGridViewModel.Items.Clear();
            _pageNumber = 1;
            if (_isSummaryPageVisible)
            {
                PrepareTocForSummaryData();
            }
            PrepareTocContent();
            // Drops the extra TOC pages from the last build; PrepareAdditionalTocPages recreates
            // them from the refreshed rows.
            _previewViewModelData.RemoveAll(x => !x.Id.Equals("Cover Page") && !x.Id.Equals("Report Summary") && !x.Id.Equals("Table Of Contents" + 1.ToString()));
            PrepareAdditionalTocPages();
            foreach (ThermalReportPreviewContentBaseViewModel viewModel in _previewViewModelData)
            {
                _previewViewModel.ViewModels.Add(viewModel);
            }

        }
       

        /// <summary>
        /// Pending edits are applied first through the preview-status handler. Page ids starting
        /// with OtherPageId get a new NewPageViewModel. Other ids show their registered view and
        /// clear the cover or summary widget selection.
        /// </summary>
        protected override void UpdateMiddlePaneAndRightPaneOnSelectionChange(string page)
        {
            if (_previewViewModel.NeedApplyChanges)
            {
                ThermalReportPreviewViewModel_OnPreviewStatusChanged(null, null);
            }
            bool isHandled = false;
            if (page.StartsWith("OtherPageId"))
            {
                _newPageViewModel = new NewPageViewModel();
                _infoViewModel.ViewModel = _newPageViewModel;
                _previewViewModel.UpdateCurrentViewModel(page, true);
            }
            else
            {
                foreach (string key in _rightPaneViewModels.Keys)
                {
                    if (key.Equals(page))
                    {
                        if (page == "Cover Page")
                        {
                            if (_thermalReportCoverPagePreviewViewModel != null)
                            {
                                _thermalReportCoverPagePreviewViewModel.SelectedViewModel = null;
                            }
                        }
                        else if (page == "Report Summary")
                        {
                            if (_thermalReportSummaryPreviewViewModel != null)
                            {
                                _thermalReportSummaryPreviewViewModel.SelectedViewModel = null;
                            }
                        }
                        _infoViewModel.ViewModel = _rightPaneViewModels[key];
                        _previewViewModel.UpdateCurrentViewModel(page, true);
                        isHandled = true;
                        break;
                    }
                }

                // Any page id that is not a registered key counts as a measurement page here, but
                // only when the measurement section is shown; otherwise the right pane is left as
                // it was.
                if (!isHandled && _isMeasurementPageVisible)
                {
                    _infoViewModel.ViewModel = _rightPaneViewModels["Measurements"];
                    _previewViewModel.UpdateCurrentViewModel(page, true);
                }
            }
        }

        /// <summary>
        /// Detaches the settings and preview handlers, then disposes the preview pane before the
        /// base class and the settings pane after it. Finally it detaches the options and
        /// right-pane reset handlers.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            (_editorSettingsViewModel.ViewModel as ThermalReportSettingsViewModel).OnCollectionItemsAddedEvent -= OnAddNewMeasurements;
            (_editorSettingsViewModel.ViewModel as ThermalReportSettingsViewModel).OnItemDeleted -= OnDeleteMeasurement;
            (_editorSettingsViewModel.ViewModel as ThermalReportSettingsViewModel).OnCollectionItemsMovedEvent -= OnMeasurementsMoved;
            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).OnPreviewStatusChanged -= ThermalReportPreviewViewModel_OnPreviewStatusChanged;

            _previewViewModel.Dispose();
            base.OnDispose(disposing);

            _editorSettingsViewModel.Dispose();
            _thermalReportMeasurementOptionsViewModel.RaiseMeasurementOptionsChangedEvent -= _thermalReportMeasurementOptionsViewModel_RaiseMeasurementOptionsChangedEvent;
            (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).ResetRightPaneDetails -= PreviewViewModel_ResetRightPaneDetails; 
        }

        /// <summary>
        /// Same rebuild as for add and delete, but TotalPages is not reset before the middle pane
        /// applies the move at movedIndex.
        /// </summary>
        private void OnMeasurementsMoved(int movedIndex)
        {
            if (_isMeasurementPageVisible)
            {
                PopulatePageInfoForPageMove();
                if (_reportGridViewModel != null)
                {
                    UpdateToCData();
                }
                (_previewViewModel as ThermalReportSettingMiddlePaneViewModel).UpdateMeasurementMove(movedIndex);
            }
        }

        private void PopulatePageInfoForPageMove()
        {
        }

        #endregion
    }
}
