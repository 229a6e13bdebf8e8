/*
 * A report template editor preview that holds the template's pages (cover, table of contents,
 * summary, measurements and any appendix pages) and drives them as one unit. Pages are built
 * either with default graphics for a new template or from a saved AdvanceReportBasic, and are
 * collected in _list before being copied into the observable ViewModels collection. Selection, add
 * and toast events from every page pass through shared handlers that record the current page and
 * graphic, and Update, Delete and UpdateStyle then act on that page and graphic. Paging with the
 * preview toolbar counts and indexes only visible pages, while lookups by id search all pages.
 * SaveItems gathers each page's report data back into an AdvanceReportBasic and serializes it to a
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Catel.IoC;
using ZenmeRex.Desktop.Services;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Template;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    /// <summary>
    /// Pages sit in ViewModels in a fixed order: cover, table of contents, summary, measurements,
    /// then appendix pages. Page numbers from the toolbar are indexes into the visible pages only,
    /// so the same number can mean a different page after a visibility change.
    /// </summary>
    public class TemplateEditorPreviewViewModel : EditorPreviewViewModelBase
    {

        /// <summary>
        /// Graphic ids allowed on added appendix pages; each page only accepts graphics whose id is
        /// in its list.
        /// </summary>
        private static readonly IEnumerable<string> NEW_PAGE_ALLOWED_IDS = new List<string>()
        {
            TemplateConstants.IMAGE_ID,
            TemplateConstants.OTHER,
            TemplateConstants.PAGE_HEADER,
            TemplateConstants.PAGE_FOOTER,
            TemplateConstants.REPORT_DATE,
            TemplateConstants.DIVIDER_ID
        };

        /// <summary>
        /// Holds the same six ids as NEW_PAGE_ALLOWED_IDS in a different order, so the cover page
        /// accepts the same kinds of graphics as an added appendix page.
        /// </summary>
        private static readonly IEnumerable<string> COVER_PAGE_ALLOED_IDS = new List<string>()
        {
            TemplateConstants.IMAGE_ID,
            TemplateConstants.PAGE_HEADER,
            TemplateConstants.PAGE_FOOTER,
            TemplateConstants.REPORT_DATE,
            TemplateConstants.OTHER,
            TemplateConstants.DIVIDER_ID
        };

        /// <summary>
        /// The table of contents accepts only its content graphic plus header and footer, so
        /// images, dates and dividers cannot be dropped onto it.
        /// </summary>
        private static readonly IEnumerable<string> TOC_ALLOED_IDS = new List<string>()
        {
            TemplateConstants.TOC_CONTENT,
            TemplateConstants.PAGE_HEADER,
            TemplateConstants.PAGE_FOOTER
        };

        /// <summary>
        /// The summary page takes the report summary text, header, footer, other items and
        /// dividers; images and the report date are not on its list.
        /// </summary>
        private static readonly IEnumerable<string> SUMMARY_ALLOED_IDS = new List<string>()
        {
            TemplateConstants.PAGE_HEADER,
            TemplateConstants.PAGE_FOOTER,
            TemplateConstants.REPORT_SUMMARY_ID,
            TemplateConstants.OTHER,
            TemplateConstants.DIVIDER_ID
        };

        /// <summary>
        /// Measurement ids also include tag strings used directly by the default placements below;
        /// they must match those tags.
        /// </summary>
        private static readonly IEnumerable<string> MEASUREMENT_ALLOED_IDS = new List<string>()
        {
            TemplateConstants.PAGE_HEADER,
            TemplateConstants.PAGE_FOOTER,
            "IR Image",
            "Visible Light Image",
            TemplateConstants.COMMENTS,
            "Basic",
            "ImageInfo",
            "MarkerInfo",
            TemplateConstants.DIVIDER_ID,
            "Measurement Titles",
            "Photo Notes Image"
        };

        /// <summary>
        /// Backs Message, which carries the text of the latest toast request from a page.
        /// </summary>
        private string _errorMessage;
        /// <summary>
        /// Stored and returned by the UnSelectAll override; nothing in this class acts on the
        /// value.
        /// </summary>
        private bool _unSelectAll;
        /// <summary>
        /// Graphic from the latest selection event. It is set to null on each page change, and
        /// Update and Delete do nothing while it is null.
        /// </summary>
        private IGraphic _selctedGraphic;
        /// <summary>
        /// Static, so the last selected page is shared by every editor preview instance; selecting
        /// in one editor toggles UnSelectAll on a page owned by another.
        /// </summary>
        private static IEditorPreviewUpdateViewModel<IGraphic> _lastSelectedView;
        /// <summary>
        /// Working list that the page builders fill. Once ViewModels has been created from it,
        /// pages are added and removed on ViewModels, and _list is no longer kept in step.
        /// </summary>
        private List<IEditorSavePreviewViewModel<IGraphic>> _list;
        /// <summary>
        /// Index into the visible pages, not into all of ViewModels.
        /// </summary>
        private int _pageNumber;
        /// <summary>
        /// Written into the Id of every saved template and replaced only by a non-empty id from
        /// SetNewTempleId.
        /// </summary>
        private string _templateId;
        /// <summary>
        /// Starts at 4 for the cover, table of contents, summary and measurement pages built for a
        /// new template.
        /// </summary>
        private int _totalPages = 4;
        /// <summary>
        /// Backs IsChecked, which the toast handler switches on and off to signal a new message.
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// Sample data service from the Catel service locator. It supplies the images and
        /// attachments for measurement items and is told which default items are placed.
        /// </summary>
        protected ISampleDataService _sampleData;

        /// <summary>
        /// Set only by the edit constructor and read only while building pages from a saved
        /// template.
        /// </summary>
        private AdvanceReportBasic _templateInfo;

        /// <summary>
        /// Builds a new template with the four default pages and shows page 0 on the toolbar.
        /// </summary>
        public TemplateEditorPreviewViewModel(string id, string title, string templateId, IPreviewToolbarControl previewToolbarControl)
            : base(null, id, previewToolbarControl)
        {
            Title = title;
            _templateId = templateId;
            // Must be resolved before CreatePagesForNewTemplate, because the default measurement
            // placements read images and attachments from this service.
            _sampleData = CatelServiceLocator.ResolveType<ISampleDataService>();
           
            _list = new List<IEditorSavePreviewViewModel<IGraphic>>();

            // Fills _list before ViewModels is created, since the observable collection copies its
            // contents only at construction.
            CreatePagesForNewTemplate();
            ViewModels = new ObservableCollection<IEditorSavePreviewViewModel<IGraphic>>(_list);
            // Toolbar starts on page 0 of 4, matching the four pages created above.
            PreviewToolbar.SetTotalPageCount(this, 4);
            PreviewToolbar.Notify(this, 0);
            // Toolbar page requests go through the PageNumber setter. OnDispose removes this
            // handler.
            PreviewToolbar.OnPageChangeRequested += PreviewToolbar_OnPageChangeRequested;
        }

        /// <summary>
        /// Used when a saved template is loaded; pages and their visibility come from templateInfo,
        /// and TotalPages is the visible page count.
        /// </summary>
        public TemplateEditorPreviewViewModel(string id, string title, string templateId, IPreviewToolbarControl previewToolbarControl, AdvanceReportBasic templateInfo)
            : base(null, id, previewToolbarControl)
        {
            // The edit constructor does not set the toolbar count here; CreatePagesForEditTemplate
            // sets TotalPages from the visible pages, and it also resolves the sample data
            // service.
            Title = title;
            _templateId = templateId;
            _list = new List<IEditorSavePreviewViewModel<IGraphic>>();
            _templateInfo = templateInfo;
            // Must run after _templateInfo is assigned, since it reads that field. CoverPage,
            // TableOfContents, Summary and Measurments are read for IsVisible directly, so each
            // must be present; Appendix and AppendixPages may be absent.
            CreatePagesForEditTemplate();
            ViewModels = new ObservableCollection<IEditorSavePreviewViewModel<IGraphic>>(_list);
            PreviewToolbar.OnPageChangeRequested += PreviewToolbar_OnPageChangeRequested;
        }

        private ObservableCollection<IEditorSavePreviewViewModel<IGraphic>> _viewModels;

        /// <summary>
        /// Replacing the collection raises a change for the whole list. Individual pages are added
        /// to or removed from this collection by AddAppendix and DeletePage.
        /// </summary>
        public ObservableCollection<IEditorSavePreviewViewModel<IGraphic>> ViewModels
        {
            get => _viewModels;
            set
            {
                _viewModels = value;
                RaisePropertyChanged("ViewModels");
            }
        }

        /// <summary>
        /// Raises a change only when the value differs. It is set by the edit page builder,
        /// AddAppendix, DeletePage and UpdatePageVisibility.
        /// </summary>
        public int TotalPages { get { return _totalPages; } set { if (_totalPages != value) { _totalPages = value; RaisePropertyChanged("TotalPages"); } } }
        /// <summary>
        /// Setting a new value reselects the page through UpdatePageChange; setting the same value
        /// does nothing.
        /// </summary>
        public int PageNumber { get { return _pageNumber; } set { if (_pageNumber != value) { _pageNumber = value; RaisePropertyChanged("PageNumber"); UpdatePageChange(_pageNumber); } } }

        /// <summary>
        /// Decorator for the default summary text on new templates: bold and large. This differs
        /// from the fallback in GetGraphic, which uses the normal weight and default size.
        /// </summary>
        private ITextDecorator GetDecorator()
        {
            return new GraphicTextDecorator
            {
                TextFontStyle = TemplateConstants.DEFAULT_FONT_STYLE,
                TextFontWeight = TemplateConstants.DEFAULT_FONT_WEIGHT_BOLD,
                TextFontFamilyName = TemplateConstants.DEFAULT_FONT_FAMILY,
                TextFontSize = TemplateConstants.DEFAULT_FONT_SIZE_BIG,
                ObjectColor = TemplateConstants.DEFAULT_FONT_COLOR,
                TextDecorator = null,
                Alignment = TemplateConstants.DEFAULT_TEXT_ALIGNMENT
            };
        }

        /// <summary>
        /// Builds an empty appendix page with the localized NEW_PAGE title and no command. It is
        /// wired to the same handlers as the built-in pages, so its events take part in selection
        /// and toasts.
        /// </summary>
        private IEditorSavePreviewViewModel<IGraphic> GetAppendexViewModel(string pageId)
        {
            var graphicList = new List<IGraphic>();

            var viewModel = new ReportCanvasViewModel(pageId, LanguageLookup.GetString("NEW_PAGE"), true, null, graphicList, NEW_PAGE_ALLOWED_IDS);

            viewModel.OnItemSelected += CoverPreviewViewModel_OnItemSelected;
            viewModel.OnItemAdded += CoverPreviewViewModel_OnItemAdded;
            viewModel.OnShowToastRequest += CoverPreviewViewModel_OnShowToastRequest;
            return viewModel;
        }

        /// <summary>
        /// Shared selection handler for every page. The sender decides which page is current for
        /// later Update, Delete and UpdateStyle calls.
        /// </summary>
        private void CoverPreviewViewModel_OnItemSelected(object sender, IGraphic e)
        {
            var viewModel = sender as IEditorPreviewUpdateViewModel<IGraphic>;
            // Only a switch to a different page clears the previous page's selection; reselecting
            // on the same page just replaces the selected graphic.
            if (viewModel != _lastSelectedView)
            {
                if (_lastSelectedView != null)
                {
                    // UnSelectAll is flipped rather than set to true, so the page sees a change on
                    // every switch whatever its current value; setting a fixed value would fire
                    // only once.
                    _lastSelectedView.UnSelectAll = !_lastSelectedView.UnSelectAll;
                }
                _lastSelectedView = viewModel;
            }
            _selctedGraphic = e;
            // Re-raised with this view model as sender, so listeners see the whole preview rather
            // than the individual page.
            OnItemSelected?.Invoke(this, e);
        }

        /// <summary>
        /// Forwards an added graphic only when it is a template graphic coming from a page view
        /// model; other additions are dropped without notice.
        /// </summary>
        private void CoverPreviewViewModel_OnItemAdded(object sender, IGraphic e)
        {
            if (e != null && e is ITemplateGraphic && sender is IEditorPreviewUpdateViewModel<IGraphic>)
            {
                OnItemAdded?.Invoke(this, e);
            }
        }

        /// <summary>
        /// The setter stores the value without raising a change notification.
        /// </summary>
        public override bool UnSelectAll { get { return _unSelectAll; } set { _unSelectAll = value; } }

        public override event EventHandler<IGraphicBase> OnItemSelected;
        public override event EventHandler<IGraphicBase> OnItemAdded;
        public override event EventHandler<int> OnPageSelectionChanged;

        /// <summary>
        /// Replaces the Data of the selected graphic in place; nothing happens when no graphic is
        /// selected.
        /// </summary>
        public override void Update(object data)
        {
            if (_selctedGraphic != null)
            {
                _selctedGraphic.Data = data;
            }
        }

        /// <summary>
        /// Deletes the selected graphic from the page where it was last selected.
        /// </summary>
        public override void Delete(object data)
        {
            if (_selctedGraphic != null && _lastSelectedView != null)
            {
                _lastSelectedView.Delete(_selctedGraphic);
            }
        }

        /// <summary>
        /// Returns true without touching any page. Graphics enter through the page view models and
        /// reach listeners through OnItemAdded.
        /// </summary>
        public override bool AddGraphic(IGraphicBase graphic)
        {
            return true;
        }

        /// <summary>
        /// Each page writes into its slot on the template by its page type; appendix pages are
        /// added in list order. Visibility comes from the page view model, not from the page data.
        /// </summary>
        public override string SaveItems()
        {
            if (ViewModels != null)
            {
                // A fresh template object is built on each save, so a slot with no matching page
                // keeps its default value.
                var templateInfo = new AdvanceReportBasic();
                // Written version of the saved template format.
                templateInfo.Version = "1.0";
                templateInfo.Id = _templateId;
                // Must exist before the loop, because AssignCorrospondingValue adds appendix pages
                // to it. The single Appendix property is never set here, so a saved template
                // carries its appendix pages only in this list.
                templateInfo.AppendixPages = new List<ReportPageBase>();
                foreach (var item in ViewModels)
                {
                    // Each page produces its own report data. IsVisible is then overwritten from
                    // the page view model, so hiding a page in the editor is what gets saved.
                    var serializedData = item.GetReportInfo();
                    serializedData.IsVisible = item.IsVisible;
                    AssignCorrospondingValue(templateInfo, serializedData);
                }

                try
                {
                    var serializer = new SerializationHelper();
                    // Serializes the whole template as an AdvanceReportBasic; the string returned
                    // is what callers store.
                    return serializer.SaveAsString(typeof(AdvanceReportBasic), templateInfo);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // Returns an empty string when there are no pages, not serialized data.
            return string.Empty;
        }

        /// <summary>
        /// Asks each page to delete its items in list order. The return value is an empty string in
        /// every case.
        /// </summary>
        public override string DeleteItems()
        {
            if (ViewModels != null)
            {
                try
                {
                    foreach (var item in ViewModels)
                    {
                        item.DeleteItems();
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The toolbar handler is removed first, so no page request reaches this view model while
        /// its pages are being disposed.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (PreviewToolbar != null)
            {
                PreviewToolbar.OnPageChangeRequested -= PreviewToolbar_OnPageChangeRequested;
            }

            if (ViewModels != null)
            {
                foreach (var item in ViewModels)
                {
                    item.Dispose();
                    // Pages are disposed before their handlers are removed.
                    item.OnItemSelected -= CoverPreviewViewModel_OnItemSelected;
                    item.OnItemAdded -= CoverPreviewViewModel_OnItemAdded;
                    item.OnShowToastRequest -= CoverPreviewViewModel_OnShowToastRequest;
                }
            }

            base.OnDispose(disposing);
        }

        /// <summary>
        /// Target of the RelayCommand shared by the pages; it does nothing.
        /// </summary>
        private void OnExecuteCommand(object data)
        {

        }

        /// <summary>
        /// Raises a change on every set, even when the value is the same, which the toast handler
        /// relies on.
        /// </summary>
        public bool IsChecked { get { return _isChecked; } set { _isChecked = value; RaisePropertyChanged("IsChecked"); } }

        /// <summary>
        /// Raises a change on every set, so repeating the same text still notifies the view.
        /// </summary>
        public string Message
        {
            get { return _errorMessage; }
            set { _errorMessage = value; RaisePropertyChanged("Message"); }
        }

        private void PreviewToolbar_OnPageChangeRequested(object sender, int e)
        {
            // Going through the setter means a request for the current page number causes no
            // reselection.
            PageNumber = e;
        }

        #region DEFAULT_TEMPLATE

        #region DEFAULT_ITEMS
       
        /// <summary>
        /// Default visible-light image on the measurement page, at a fixed position with resizing
        /// off. The image comes from the sample data service.
        /// </summary>
        private GraphicObjectEx DefaultVisibleLightImagePlacement()
        {
            Brush brush = new ImageBrush(_sampleData.GetBasicInfoImgSource(TemplateConstants.VL_IMAGE));

            return new GraphicObjectEx()
            {
                Tag = "Visible Light Image",
                ActualTag = "Visible Light Image",
                Data = brush,
                Width = 620,
                Height = 245,
                Start = new Point { X = 365, Y = 70 },
                Size = 2,
                StrokeColor = TemplateConstants.DEFAULT_STROKE_COLOR,
                Type = GraphiType.IMAGE,
                Info = SelctionInfo.OTHER,
                CanResize = false,
            };
        }

        /// <summary>
        /// Width and Height hold the start point plus the image size. For example, a 200 by 100
        /// image gives a Width of 265 and a Height of 360 from the start point (65, 260).
        /// </summary>
        private GraphicObjectEx DefaultImageInfoPlacement()
        {
            var info = _sampleData.GetBasicInfoImgSource("ImageInfo");
            Brush brush = new ImageBrush(info);

            return new GraphicObjectEx()
            {
                Tag = "ImageInfo",
                ActualTag = "ImageInfo",
                Data = brush,
                Width = 65 + info.Width,
                Height = 260 + info.Height,
                Start = new Point { X = 65, Y = 260 },
                Size = 2,
                StrokeColor = TemplateConstants.DEFAULT_STROKE_COLOR,
                Type = GraphiType.IMAGE,
                Info = SelctionInfo.OTHER,
                Attachment = _sampleData.GetAttachment("ImageInfo"),
                CanResize = false
            };
        }

        /// <summary>
        /// Same layout as the image info placement, but starting 150 units lower at Y 410. Height
        /// is likewise 410 plus the image height.
        /// </summary>
        private GraphicObjectEx DefaultMarkerInfoPlacement()
        {
            var info = _sampleData.GetBasicInfoImgSource("MarkerInfo");
            Brush brush = new ImageBrush(info);

            return new GraphicObjectEx()
            {
                Tag = "MarkerInfo",
                ActualTag = "MarkerInfo",
                Data = brush,
                Width = 65 + info.Width,
                Height = 410 + info.Height,
                Start = new Point { X = 65, Y = 410 },
                Size = 2,
                StrokeColor = TemplateConstants.DEFAULT_STROKE_COLOR,
                Type = GraphiType.IMAGE,
                Info = SelctionInfo.OTHER,
                Attachment = _sampleData.GetAttachment("MarkerInfo"),
                CanResize = false
            };
        }
        #endregion

        /// <summary>
        /// Builds the four default pages in order: an empty cover, the table of contents with its
        /// placeholder image, the summary with a default text box, and the measurements page with
        /// five default graphics.
        /// </summary>
        private void CreatePagesForNewTemplate()
        {
            // Clears the list so that only these four pages are present, matching the toolbar
            // count of 4 set in the constructor.
            _list.Clear();

            var tocLogoValue = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/Table-of-Content@2x.jpg";
            var tocLogo = PersistanceUtilites.GetDefaultImageBrush(tocLogoValue);
            // The placeholder image is fixed in place and marked as default. Its resource path
            // goes into Attachment, so a saved template keeps the source, and CreateGraphic
            // reloads the image from that first attachment when the template is edited.
            var tocLogoCover = new GraphicObject()
            {
                Tag = TemplateConstants.TOC_CONTENT,
                Data = tocLogo,
                Width = 690,
                Height = 760,
                Start = new Point { X = 0, Y = 50 },
                Size = 4,
                StrokeColor = Colors.Transparent,
                Type = GraphiType.IMAGE,
                Info = SelctionInfo.OTHER,
                Attachment = new List<string> { tocLogoValue },
                CanResize = false,
                CanMove = false,
                IsDefault = true
            };

            var graphicList = new List<IGraphic>();
            // One command instance is passed to every page built here.
            var command = new RelayCommand(OnExecuteCommand);
            // The cover page starts with an empty graphic list.
            IEditorSavePreviewViewModel<IGraphic> viewModel = new ReportCanvasViewModel("CoverPageId",
                LanguageLookup.GetString("COVER_PAGE"), true, command, graphicList, COVER_PAGE_ALLOED_IDS);
            viewModel.OnItemSelected += CoverPreviewViewModel_OnItemSelected;
            viewModel.OnItemAdded += CoverPreviewViewModel_OnItemAdded;
            viewModel.OnShowToastRequest += CoverPreviewViewModel_OnShowToastRequest;

            _list.Add(viewModel);

            graphicList = new List<IGraphic>() { tocLogoCover };
            viewModel = new ReportCanvasViewModel("TocPageId", LanguageLookup.GetString("TABLE_OF_CONTENTS"),
                true, command, graphicList, TOC_ALLOED_IDS);

            viewModel.OnItemSelected += CoverPreviewViewModel_OnItemSelected;
            viewModel.OnItemAdded += CoverPreviewViewModel_OnItemAdded;
            viewModel.OnShowToastRequest += CoverPreviewViewModel_OnShowToastRequest;
            _list.Add(viewModel);
            
            // Reuses the variable for the summary text box. Its text comes from REPORT_SUMMARY, it
            // can be moved and resized, and it takes the bold large decorator from GetDecorator.
            tocLogoCover = new GraphicObjectEx()
            {
                Tag = TemplateConstants.REPORT_SUMMARY_ID,
                ActualTag = TemplateConstants.REPORT_SUMMARY_ID,
                Data = TemplateConstants.REPORT_SUMMARY,
                Width = 300,
                Height = 100,
                Start = new Point { X = 10, Y = 70 },
                Size = 4,
                StrokeColor = Colors.DarkOrange,
                Type = GraphiType.TEXT,
                Info = SelctionInfo.TEXT,
                CanResize = true,
                CanMove = true,
                IsDefault = true,
                GraphicDecorator = GetDecorator()
            };

            graphicList = new List<IGraphic>() { tocLogoCover };
            viewModel = new ReportCanvasViewModel("SummaryPageID", LanguageLookup.GetString("REPORT_SUMMARY"),
              true, command, graphicList, SUMMARY_ALLOED_IDS);

            viewModel.OnItemSelected += CoverPreviewViewModel_OnItemSelected;
            viewModel.OnItemAdded += CoverPreviewViewModel_OnItemAdded;
            viewModel.OnShowToastRequest += CoverPreviewViewModel_OnShowToastRequest;
            _list.Add(viewModel);

            var measurementLogoValue = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/selmetra_motor_with_palatte.png";
            var measurementLogo = PersistanceUtilites.GetDefaultImageBrush(measurementLogoValue);
            // The IR graphic is sized from the loaded image's own dimensions.
            var mtWidth = ((ImageBrush)measurementLogo).ImageSource.Width;
            var mtHeight = ((ImageBrush)measurementLogo).ImageSource.Height;
            // Each Set call on the sample data is made next to the placement of its item, so the
            // sample service marks that item as shown on the measurement page.
            _sampleData.SetPallete(true);
            // Width and Height are the start point plus the image size. For example, a 500 by 300
            // image placed at (65, 70) gives 565 and 370.
            tocLogoCover = new GraphicObjectEx()
            {
                Tag = "IR Image",
                ActualTag = "IR Image",
                Data = measurementLogo,
                Width = 65 + mtWidth,
                Height = 70 + mtHeight,
                Start = new Point { X = 65, Y = 70 },
                Size = 4,
                StrokeColor = Colors.DarkOrange,
                Type = GraphiType.IMAGE,
                Info = SelctionInfo.OTHER,
                CanResize = false,
                IsDefault = true,
                Attachment = _sampleData.GetAttachment("IR Image")
            };

            measurementLogoValue = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/measurement_titles.png";
            measurementLogo = PersistanceUtilites.GetDefaultImageBrush(measurementLogoValue);

            mtWidth = ((ImageBrush)measurementLogo).ImageSource.Width;
            mtHeight = ((ImageBrush)measurementLogo).ImageSource.Height;



            // The title image starts at (65, 40) and, unlike the other measurement graphics, can
            // be resized. It has no attachment and is not marked as default.
            var measurementTitleImg = new GraphicObjectEx()
            {
                Tag = "Measurement Titles",
                ActualTag = "Measurement Titles",
                Data = measurementLogo,
                Width = 65 + mtWidth,
                Height = 40 + mtHeight,
                Start = new Point { X = 65, Y = 40 },
                Size = 4,
                StrokeColor = Colors.DarkOrange,
                Type = GraphiType.IMAGE,
                Info = SelctionInfo.OTHER,
                CanResize = true
            };
            _sampleData.SetMeasurementTitle(true);


            var positioninig = DefaultVisibleLightImagePlacement();
            _sampleData.SetVisibleLightImageStatus(true);
            var imageInfo = DefaultImageInfoPlacement();
            _sampleData.SetInfoStatus(true);
            var markerInfo = DefaultMarkerInfoPlacement();
            _sampleData.SetMarkerInfo(true);

            // The five graphics are listed in this order: IR image, titles, visible-light image,
            // image info and marker info.
            graphicList = new List<IGraphic>() { tocLogoCover, measurementTitleImg, positioninig, imageInfo, markerInfo };
            // The final argument is true here, whereas the edit path passes false.
            viewModel = new MeasurementCanvasViewModel("MeasurementPageId",
                LanguageLookup.GetString("MEASUREMENTS"), true, command, graphicList, MEASUREMENT_ALLOED_IDS, true);

            viewModel.OnItemSelected += CoverPreviewViewModel_OnItemSelected;
            viewModel.OnItemAdded += CoverPreviewViewModel_OnItemAdded;
            viewModel.OnShowToastRequest += CoverPreviewViewModel_OnShowToastRequest;

            _list.Add(viewModel);
        }

        /// <summary>
        /// Rebuilds the four fixed pages from the saved template, each with its saved visibility,
        /// then adds the saved appendix pages.
        /// </summary>
        private void CreatePagesForEditTemplate()
        {
            _list.Clear();
            var command = new RelayCommand(OnExecuteCommand);

            // Resolved here because the edit constructor does not do so, and
            // GetMeasurementGraphicList needs it.
            _sampleData = CatelServiceLocator.ResolveType<ISampleDataService>();

            // Create and aassign cover page;

            var graphicList = GetGraphicList(_templateInfo.CoverPage);
            IEditorSavePreviewViewModel<IGraphic> viewModel = new ReportCanvasViewModel("CoverPageId", LanguageLookup.GetString("COVER_PAGE"),
                _templateInfo.CoverPage.IsVisible, command, graphicList, COVER_PAGE_ALLOED_IDS);
            viewModel.OnItemSelected += CoverPreviewViewModel_OnItemSelected;
            viewModel.OnItemAdded += CoverPreviewViewModel_OnItemAdded;
            viewModel.OnShowToastRequest += CoverPreviewViewModel_OnShowToastRequest;
            _list.Add(viewModel);

            // Create and assign table of contents

            graphicList = GetGraphicList(_templateInfo.TableOfContents);
            viewModel = new ReportCanvasViewModel("TocPageId", LanguageLookup.GetString("TABLE_OF_CONTENTS"), _templateInfo.TableOfContents.IsVisible, command, graphicList, TOC_ALLOED_IDS);

            viewModel.OnItemSelected += CoverPreviewViewModel_OnItemSelected;
            viewModel.OnItemAdded += CoverPreviewViewModel_OnItemAdded;
            viewModel.OnShowToastRequest += CoverPreviewViewModel_OnShowToastRequest;
            _list.Add(viewModel);

            // Create and assign Summary

            graphicList = GetGraphicList(_templateInfo.Summary);
            viewModel = new ReportCanvasViewModel("SummaryPageID", LanguageLookup.GetString("REPORT_SUMMARY"), _templateInfo.Summary.IsVisible, command, graphicList, SUMMARY_ALLOED_IDS);

            viewModel.OnItemSelected += CoverPreviewViewModel_OnItemSelected;
            viewModel.OnItemAdded += CoverPreviewViewModel_OnItemAdded;
            viewModel.OnShowToastRequest += CoverPreviewViewModel_OnShowToastRequest;
            _list.Add(viewModel);

            // Create and assign measurement page

            graphicList = GetMeasurementGraphicList(_templateInfo.Measurments);
            viewModel = new MeasurementCanvasViewModel("MeasurementPageId", LanguageLookup.GetString("MEASUREMENTS"), _templateInfo.Measurments.IsVisible, command, graphicList, MEASUREMENT_ALLOED_IDS,false);
            viewModel.OnItemSelected += CoverPreviewViewModel_OnItemSelected;
            viewModel.OnItemAdded += CoverPreviewViewModel_OnItemAdded;
            viewModel.OnShowToastRequest += CoverPreviewViewModel_OnShowToastRequest;
            _list.Add(viewModel);

            // Create and assign Appendix pages if any

            LoadNewPagesFromTemplate(_templateInfo, _list, command);

            // Only visible pages count toward the total; hidden pages stay in the list but are
            // skipped by paging.
            TotalPages = _list.Where((item) => item.IsVisible).Count();
        }

        /// <summary>
        /// A null page gives an empty list. Otherwise each saved tag item becomes one graphic in
        /// the same order, and image items take their source from their first attachment.
        /// </summary>
        private IEnumerable<IGraphic> GetGraphicList(ReportPageBase page)
        {
            var graphicList = new List<IGraphic>();
            if (page != null)
            {
                foreach (var item in page.TagItems)
                {
                    IGraphic graphic = CreateGraphic(item);
                    graphicList.Add(graphic);
                }
            }
            return graphicList;
        }

        /// <summary>
        /// Like GetGraphicList, but measurement items take their images from the sample data
        /// service rather than from attachments.
        /// </summary>
        private IEnumerable<IGraphic> GetMeasurementGraphicList(ReportPageBase page)
        {
            var graphicList = new List<IGraphic>();
            if (page != null)
            {
                foreach (var item in page.TagItems)
                {
                    // Measurement items get their image from the sample data for ActualTag, not
                    // from saved attachments, so needUpdate is false below.
                    _sampleData.Update(item.ActualTag, item.Attachment);
                    // The image is read after the service has been updated with this item's
                    // attachment, for the same ActualTag.
                    BitmapSource source = _sampleData.GetBasicInfoImgSource(item.ActualTag);
                    // Overwrites Value on the saved tag item itself, so the loaded template data
                    // now holds the brush.
                    item.Value = new ImageBrush(source);
                    IGraphic graphic = CreateGraphic(item, false);
                    graphicList.Add(graphic);
                }
            }
            return graphicList;
        }

        /// <summary>
        /// Turns one saved tag item into an editor graphic. Unparseable type names fall back to
        /// text, a bad colour falls back to the default stroke colour, and bad styles fall back to
        /// the default decorator.
        /// </summary>
        private IGraphic CreateGraphic(AdvanceReportTagItem tagItem, bool needUpdate = true)
        {
            SelctionInfo selectionInfo;
            GraphiType type;
            try
            {
                type = (GraphiType)Enum.Parse(typeof(GraphiType), tagItem.Type);
                // If either Type or SelectionType fails to parse, both fall back, so a bad
                // selection type also turns an image into text.
                selectionInfo = (SelctionInfo)Enum.Parse(typeof(SelctionInfo), tagItem.SelectionType);
            }
            catch (Exception)
            {
                type = GraphiType.TEXT;
                selectionInfo = SelctionInfo.OTHER;
            }

            // Starts from the saved Value. Only image items with needUpdate set may replace it.
            var data = tagItem.Value;

            // For image items, the first attachment, when present, replaces the saved value as the
            // image source.
            if (needUpdate && type == GraphiType.IMAGE)
            {
                if (tagItem.Attachment != null && tagItem.Attachment.Count > 0)
                {
                    data = PersistanceUtilites.GetDefaultImageBrush(tagItem.Attachment[0]);
                }
            }

            // The default colour is kept unless a usable colour string is found below.
            var strokeColor = TemplateConstants.DEFAULT_STROKE_COLOR;
            try
            {
                // A fully transparent color value is treated as unset and keeps the default stroke
                // color.
                if (tagItem != null && tagItem.Styles != null && !string.IsNullOrEmpty(tagItem.Styles.ObjectColor) && !tagItem.Styles.ObjectColor.Equals("#00000000"))
                {
                    strokeColor = (Color)ColorConverter.ConvertFromString(tagItem.Styles.ObjectColor);
                }
            }
            catch (Exception)
            {
                strokeColor = TemplateConstants.DEFAULT_STROKE_COLOR;
            }

            // Saved items store size and position separately; the edges passed here are position
            // plus size, matching the default placements.
            IGraphic graphic = CreateGraphic(tagItem.Tag, tagItem.ActualTag, data, tagItem.RelativeX + tagItem.Width, tagItem.RelativeY + tagItem.Height,
                new Point { X = tagItem.RelativeX, Y = tagItem.RelativeY }, 2, strokeColor, type, selectionInfo, GetGraphic(tagItem.Styles));

            ((GraphicObject)graphic).Attachment = tagItem.Attachment;
            ((GraphicObject)graphic).CanMove = tagItem.CanMove;
            ((GraphicObject)graphic).CanResize = tagItem.CanResize;
            ((GraphicObject)graphic).IsDefault = tagItem.IsDefault;
            return graphic;
        }

        /// <summary>
        /// With null styles, an unconfigured decorator is returned rather than the constants-based
        /// fallback used on errors.
        /// </summary>
        private ITextDecorator GetGraphic(TextStyles styles)
        {
            var decorator = new GraphicTextDecorator();
            if (styles != null)
            {
                try
                {
                    // Only "Italic", in any letter case, gives italic; every other value,
                    // including null, gives normal.
                    decorator.TextFontStyle = string.Equals(styles.TextFontStyle, "Italic",
                        StringComparison.OrdinalIgnoreCase)
                        ? FontStyles.Italic
                        : FontStyles.Normal;
                    decorator.TextFontWeight = string.Equals(styles.TextFontWeight, "Bold",
                        StringComparison.OrdinalIgnoreCase)
                        ? FontWeights.Bold
                        : FontWeights.Normal;
                    decorator.TextFontFamilyName = styles.TextFontFamilyName;
                    // A null or invalid colour string throws here and sends every style to the
                    // fallback values.
                    decorator.ObjectColor = (Color)ColorConverter.ConvertFromString(styles.ObjectColor);
                    decorator.TextFontSize = styles.TextFontSize;
                    // Case-sensitive compare here, unlike the ignore-case compares for style and
                    // weight.
                    decorator.TextDecorator = string.Equals(styles.TextDecorator, "Underline")
                        ? TextDecorations.Underline
                        : null;
                    // Any failing style value resets every style to the defaults, including values
                    // that already parsed.
                    decorator.Alignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), styles.Alignment);
                }
                catch (Exception)
                {
                    // The fallback uses DEFAULT_FONT_WEIGHT and DEFAULT_FONT_SIZE, not the bold
                    // and big values used by GetDecorator.
                    decorator.TextFontStyle = TemplateConstants.DEFAULT_FONT_STYLE;
                    decorator.TextFontWeight = TemplateConstants.DEFAULT_FONT_WEIGHT;
                    decorator.TextFontFamilyName = TemplateConstants.DEFAULT_FONT_FAMILY;
                    decorator.ObjectColor = TemplateConstants.DEFAULT_STROKE_COLOR;
                    decorator.TextFontSize = TemplateConstants.DEFAULT_FONT_SIZE;
                    decorator.TextDecorator = null;
                    decorator.Alignment = TemplateConstants.DEFAULT_TEXT_ALIGNMENT;
                }
            }
            return decorator;
        }

        /// <summary>
        /// When actualTag is null or empty, Tag is used for both. For example, a tag of "Basic"
        /// with an empty actualTag gives an ActualTag of "Basic".
        /// </summary>
        protected GraphicObject CreateGraphic(string tag, string actualTag, object data, double width, double height,
            Point start, int size, Color strokeColor, GraphiType type, SelctionInfo info, ITextDecorator decorator = null)
        {
            return new GraphicObjectEx()
            {
                Tag = tag,
                ActualTag = string.IsNullOrEmpty(actualTag) ? tag : actualTag,
                Data = data,
                Width = width,
                Height = height,
                Start = start,
                Size = size,
                StrokeColor = strokeColor,
                Type = type,
                Info = info,
                GraphicDecorator = decorator
            };
        }

        /// <summary>
        /// Shared toast handler for every page. The message is set before IsChecked changes, so the
        /// view reads the new text when the signal arrives.
        /// </summary>
        private void CoverPreviewViewModel_OnShowToastRequest(object sender, string message)
        {
            Message = message;
            // Setting IsChecked true then false raises two change notifications, so a view bound
            // to it sees a pulse even when the same message repeats.
            IsChecked = true;
            IsChecked = false;
        }

        /// <summary>
        /// The value is an index into the visible pages. The current selection is cleared first,
        /// then the toolbar and listeners are told about the page at that index.
        /// </summary>
        private void UpdatePageChange(int value)
        {
            if (ViewModels != null)
            {
                // The visible list is rebuilt on each call, so it reflects the latest IsVisible
                // values.
                var visibleViewsModels = ViewModels.Where((item) => item.IsVisible).ToList();
                if (_lastSelectedView != null)
                {
                    // Same flip as in the selection handler, so the page that had a selection sees
                    // a change and clears it.
                    _lastSelectedView.UnSelectAll = !_lastSelectedView.UnSelectAll;
                }
                // Passing null clears the selected graphic and tells listeners that nothing is
                // selected after a page change; the sender here is this view model, so it is
                // stored as the last selected view.
                CoverPreviewViewModel_OnItemSelected(this, null);

                if (visibleViewsModels != null && visibleViewsModels.Count() > 0)
                {
                    // An index at or beyond the visible count is ignored, so the toolbar keeps its
                    // previous page.
                    if (visibleViewsModels.Count() > value)
                    {
                        // The page's id is passed as the sender of OnPageSelectionChanged and to
                        // the toolbar, rather than this view model.
                        var id = visibleViewsModels.ElementAt(value)?.Id;
                        OnPageSelectionChanged?.Invoke(id, value);
                        PreviewToolbar.Notify(id, value);
                        // The total is recounted from the visible pages, so the toolbar stays in
                        // step after visibility changes.
                        PreviewToolbar.SetTotalPageCount(id, visibleViewsModels.Count());
                    }
                }
                else
                {
                    // With no visible pages the toolbar gets the id "None" and index -1.
                    PreviewToolbar.Notify("None", -1);
                    // The count passed here is 0, since this branch runs only when no page is
                    // visible.
                    PreviewToolbar.SetTotalPageCount("None", visibleViewsModels.Count());
                }
            }
        }

        #region LoadPage From tempalte

        /// <summary>
        /// Checks run in order and only the first matching type is used; a page of no listed type
        /// is dropped from the saved template.
        /// </summary>
        private void AssignCorrospondingValue(AdvanceReportBasic reportBasic, ReportPageBase page)
        {
            // A null page or null template leaves the template unchanged.
            if (page != null && reportBasic != null)
            {
                if (page is AdvanceReportCoverPage)
                {
                    reportBasic.CoverPage = page as AdvanceReportCoverPage;
                }
                else if (page is AdvanceReportSummary)
                {
                    reportBasic.Summary = page as AdvanceReportSummary;
                }
                else if (page is AdvanceReportTOC)
                {
                    reportBasic.TableOfContents = page as AdvanceReportTOC;
                }
                else if (page is AdvanceReportMeasurement)
                {
                    reportBasic.Measurments = page as AdvanceReportMeasurement;
                }
                else if (page is AdvancedReportAppendix)
                {
                    reportBasic.AppendixPages.Add(page);
                }
            }
        }

        /// <summary>
        /// A single Appendix page is loaded first, then any AppendixPages, so both forms of saved
        /// appendix show up as pages.
        /// </summary>
        private void LoadNewPagesFromTemplate(AdvanceReportBasic templateInfo, List<IEditorSavePreviewViewModel<IGraphic>> pagesList, ICommand command)
        {
            // A template that has both a single Appendix and AppendixPages gets the single page
            // first, ahead of the list.
            if (templateInfo.Appendix != null)
            {
                var viewModel = CreateNewPageFromTemplate(templateInfo.Appendix, command);
                pagesList.Add(viewModel);
            }

            if (templateInfo.AppendixPages?.Count > 0)
            {
                foreach (var item in templateInfo.AppendixPages)
                {
                    // Each entry is cast to AdvancedReportAppendix. CreateNewPageFromTemplate
                    // reads Tag, Title and IsVisible from it, so entries are expected to be of
                    // that type.
                    var viewModel = CreateNewPageFromTemplate(item as AdvancedReportAppendix, command);
                    pagesList.Add(viewModel);
                }
            }
        }

        /// <summary>
        /// The saved appendix Tag becomes the page Id, which is the key that DeletePage,
        /// ChangeTitle and the other id lookups use.
        /// </summary>
        private ReportCanvasViewModel CreateNewPageFromTemplate(AdvancedReportAppendix reportAppendix, ICommand command)
        {
            var graphicList = GetGraphicList(reportAppendix);

            var viewModel = new ReportCanvasViewModel(reportAppendix.Tag, reportAppendix.Title, reportAppendix.IsVisible, command, graphicList, NEW_PAGE_ALLOWED_IDS);

            viewModel.OnItemSelected += CoverPreviewViewModel_OnItemSelected;
            viewModel.OnItemAdded += CoverPreviewViewModel_OnItemAdded;
            viewModel.OnShowToastRequest += CoverPreviewViewModel_OnShowToastRequest;
            return viewModel;
        }

        #endregion

        /// <summary>
        /// Forwards the property change to the page where the last selection happened; with no such
        /// page it does nothing.
        /// </summary>
        public override void Update(string property, bool value)
        {
            if (_lastSelectedView != null)
            {
                _lastSelectedView.Update(property, value);
            }
        }

        /// <summary>
        /// Forwards the style to the page of the last selection. It relies on _lastSelectedView
        /// having been set by a selection or a page change.
        /// </summary>
        public override void UpdateStyle(ITextMetaData data)
        {
            if (data != null)
            {
                _lastSelectedView.UpdateStyle(data);
            }
        }

        /// <summary>
        /// Only pages that are ReportCanvasViewModel are handled; other ids are ignored.
        /// </summary>
        public override void UpdatePageVisibility(string id, bool visibility)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var viewModel = ViewModels.Where((item) => item.Id.Equals(id)).FirstOrDefault() as ReportCanvasViewModel;
                if (viewModel != null)
                {
                    // The count is taken before IsVisible changes and then adjusted by one.
                    // Example: 4 visible, hiding one gives 3. Calling it with the page's current
                    // visibility still shifts the count by one.
                    var visibleViews = ViewModels.Where((item) => item.IsVisible).Count();
                    visibleViews = visibility ? visibleViews + 1 : visibleViews - 1;
                    this.TotalPages = visibleViews;
                    viewModel.IsVisible = visibility;
                    // Re-runs paging with the current index because the visible list just changed;
                    // if the index is now past the end, no page is notified.
                    UpdatePageChange(_pageNumber);
                }
            }
        }

        /// <summary>
        /// Turns a page id into its index among visible pages and moves to it.
        /// </summary>
        public override void SelectPageById(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var viewModels = ViewModels.Where((item) => item.IsVisible).ToList();
                if (viewModels != null && viewModels.Count > 0)
                {
                    // The page is looked up among all pages but positioned among visible ones; a
                    // hidden page gives -1 and leaves PageNumber unchanged.
                    var viewModel = ViewModels.Where((item) => item.Id.Equals(id)).FirstOrDefault();
                    var position = viewModels.IndexOf(viewModel);
                    if (position != -1)
                    {
                        // Goes through the PageNumber setter, so selecting the page already shown
                        // triggers no page change.
                        PageNumber = position;
                    }
                }
            }
        }

        /// <summary>
        /// This overload does nothing in this class.
        /// </summary>
        public override void Notify(object sender, IGraphicBase data)
        {

        }

        /// <summary>
        /// This overload does nothing in this class either.
        /// </summary>
        public override void Notify(object sender, string data)
        {

        }

        /// <summary>
        /// Forwards the footer choice to the first page with a matching id.
        /// </summary>
        public override void IncludeOrExcludeFooter(string id, bool shouldInclude)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var viewModel = ViewModels.Where((item) => item.Id.Equals(id)).FirstOrDefault();
                viewModel.IncludeOrExcludeFooter(shouldInclude);
            }
        }

        /// <summary>
        /// Returns false for an empty or unknown id; otherwise it returns the page's own answer.
        /// </summary>
        public override bool HasFooter(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var viewModel = ViewModels.Where((item) => item.Id.Equals(id)).FirstOrDefault();

                if (viewModel != null)
                {
                    return viewModel.HasFooter();
                }
            }
            return false;
        }

        /// <summary>
        /// Joins the error text of visible pages in page order, with no separator. Hidden pages are
        /// skipped, and the result is empty when no page reports an error.
        /// </summary>
        public override string GetErrorString()
        {
            var stringBuilder = new StringBuilder();
            var viewModels = ViewModels;
            if (viewModels != null && viewModels.Count() > 0)
            {
                foreach (var item in viewModels)
                {
                    if (item != null && item.IsVisible)
                    {
                        var error = item.GetErrorString();
                        if (!string.IsNullOrEmpty(error))
                        {
                            stringBuilder.Append(error);
                        }
                    }
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// An empty id is ignored and the old id is kept. SaveItems writes whichever id is current.
        /// </summary>
        public override void SetNewTempleId(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                _templateId = id;
            }
        }

        /// <summary>
        /// Counts visible pages only; the result is 0 when ViewModels is null.
        /// </summary>
        public override int GetVisiblePageCount()
        {
            var count = 0;
            if (ViewModels != null)
            {
                count = ViewModels.Where((item) => item.IsVisible).Count();
            }
            return count;
        }

        /// <summary>
        /// Adds a blank appendix page at the end and raises the page total by one.
        /// </summary>
        public override void AddAppendix(string pageId)
        {
            // The page is created and wired to the handlers before the id check, whether or not it
            // is then added.
            var viewModel = GetAppendexViewModel(pageId);
            if (ViewModels != null)
            {
                // Page ids must be unique; adding an id that already exists does nothing, and the
                // new page view model is left unused.
                var viewModelWithSameId = ViewModels.Where((item) => item.Id.Equals(pageId))?.FirstOrDefault();
                if (viewModelWithSameId == null)
                {
                    ViewModels.Add(viewModel);
                    // The toolbar gets the new total before TotalPages is raised so both show the
                    // same count.
                    PreviewToolbar?.SetTotalPageCount(viewModel.Id, (TotalPages + 1));
                    TotalPages = TotalPages + 1;
                }
            }
        }

        /// <summary>
        /// Removes the first page with the id and lowers the page total by one.
        /// </summary>
        public override void DeletePage(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var viewModel = ViewModels.Where((item) => item.Id.Equals(id)).FirstOrDefault();
                if (viewModel != null)
                {
                    // Handlers are removed after Dispose so no events from the page reach this
                    // view model once it is gone.
                    viewModel.Dispose();
                    viewModel.OnItemSelected -= CoverPreviewViewModel_OnItemSelected;
                    viewModel.OnItemAdded -= CoverPreviewViewModel_OnItemAdded;
                    viewModel.OnShowToastRequest -= CoverPreviewViewModel_OnShowToastRequest;
                    ViewModels.Remove(viewModel);
                    // TotalPages drops by one whether or not the removed page was visible.
                    PreviewToolbar?.SetTotalPageCount(viewModel.Id, (TotalPages - 1));
                    TotalPages = TotalPages - 1;
                }
            }
        }

        /// <summary>
        /// Renames only ReportCanvasViewModel pages; an unknown id or another page type is ignored.
        /// </summary>
        public override void ChangeTitle(string id, string name)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var viewModel = ViewModels.Where((item) => item.Id.Equals(id)).FirstOrDefault();
                if (viewModel != null)
                {
                    if (viewModel is ReportCanvasViewModel viewm)
                    {
                        viewm.ChangeTitle(name);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an empty or unknown id, or for a page that is not a
        /// ReportCanvasViewModel.
        /// </summary>
        public override string GetTitle(string id)
        {
            string title = null;
            if (!string.IsNullOrEmpty(id))
            {
                var viewModel = ViewModels.Where((item) => item.Id.Equals(id)).FirstOrDefault();
                if (viewModel != null)
                {
                    if (viewModel is ReportCanvasViewModel viewm)
                    {
                        title = viewm.GetTitle();
                    }
                }
            }
            return title;
        }

        #endregion
    }
}
