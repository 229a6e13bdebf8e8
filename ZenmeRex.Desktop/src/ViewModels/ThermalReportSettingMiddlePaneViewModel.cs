/*
 * Turns template tag items into widget view models, fills them through a data-generation service
 * picked by measurement category, and splits each group of measurement ids into one or more
 * preview pages with a page-break factory. A sliding window in _viewModels, trimmed to ten rows,
 * is filled forward or backward on a BackgroundWorker and updated on the dispatcher; cover,
 * contents and summary pages are parked in _standardPreviewViewModel while outside it. _nextIndex,
 * _prevIndex, _nextNewPageIndex and _prevNewPageIndex mark the window's edges and are reset
 * together on every rebuild. Option toggles edit one page's widget dictionary, and export walks
 * all ids in batches with its own cursor.
 */
using Catel.Collections;
using DevExpress.Data.Extensions;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.Base;
using ZenmeRex.Desktop.Services.Base.Interface;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Catel.IoC;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Middle-pane view model for the report settings screen. It works on _viewModels,
    /// _measurementDetailIds, _measurementsPerPage, _noOfPagesToLoad, the grid and the cancel and
    /// success flags inherited from its base class, and overrides TagItems and the export hooks so
    /// that preview and export both group ids into pages of _measurementsPerPage.
    /// </summary>
    public class ThermalReportSettingMiddlePaneViewModel : ReportSettingsMiddlePaneBaseViewModel
    {
        #region Reset control properties

        /// <summary>
        /// Raised with a null sender and null arguments after a downward scroll load when no page
        /// ends up focused or the focused page has an empty id.
        /// </summary>
        public event EventHandler ResetRightPaneDetails;

        #endregion

        #region Private properties

        /// <summary>
        /// Default geometry for widgets that the option toggles add to a page when the template had
        /// no tag for them; each such widget starts at (300, 300) with a minimum size of 100 by 20.
        /// </summary>
        private const double _defaultXPlacement = 300;
        private const double _defaultYPlacement = 300;
        private const double _defaultImageWidth = 270;
        private const double _defaultImageHeigt = 175;
        private const double _defaultImageInfoWidth = 400;
        private const double _defaultMarkerInfoHeight = 220;
        private const double _defaultTextWidth = 300;
        private const double _defaultTextHeight = 20;
        private const double _defaultFontSize = 14;
        private const double _defaultTextMinWidth = 100;
        private const double _defaultMarkerOptionsWidth = 480;
        private const double _defaultImageInfoItemsHeight = 20;
        private const double _defaultImageInfoHeaderHeight = 35;
        /// <summary>
        /// Event name sent by LogReportActions when an acoustic report view model is constructed.
        /// </summary>
        private const string Create_Acoustic_Report = "Create an Acoustic Report";

        /// <summary>
        /// Backing field of MeasurementOptions; its flags decide which widgets the
        /// Prepare...ForUpdate methods add or remove.
        /// </summary>
        private ThermalReportMeasurementOptionsViewModel _measurementOptions;
        private List<string> _nextRemovalList = new List<string>();
        /// <summary>
        /// Backing value of PageMove, the row distance computed by the page-move handlers.
        /// </summary>
        private int _pageNumber = 1;
        private bool _loadNextSet = true;

        private ThermalReportPreviewPageMoveViewModel _thermalReportPreviewPageMoveViewModel;

        /// <summary>
        /// Adjusted as the window moves: decremented in RemovePreviousData when a trim leaves a
        /// page in front, and incremented when the backward loader builds a measurement page or
        /// restores the summary or cover.
        /// </summary>
        private int _focusedIndex;

        /// <summary>
        /// Maps 1-based page numbers to the page id each number stands for; the page-move handlers
        /// index it directly, so every number they can reach must be a key or KeyNotFoundException
        /// is thrown.
        /// </summary>
        private Dictionary<int, string> _pageInfo;

        /// <summary>
        /// Row index taken before a load and compared with the target's row index after the load to
        /// get PageMove.
        /// </summary>
        private int _currentIndex;

        /// <summary>
        /// The one worker for all background loads; CreateBackgroundWorker replaces it each time,
        /// and each method that starts it returns early while it is busy.
        /// </summary>
        private BackgroundWorker _bgworker;

        /// <summary>
        /// DoWork arguments of the most recent worker run; the collection methods skip dispatching
        /// once its Cancel is set, and OnDispose sets it when cancelling.
        /// </summary>
        private DoWorkEventArgs _eventArgs;

        /// <summary>
        /// Set by ShowLoadingAnimation and cleared by HideLoadingAnimation; OnLoadMore ignores
        /// scroll requests while it is set, so scrolling cannot start a load during a jump to
        /// another page.
        /// </summary>
        private bool _inProgress = false;

        /// <summary>
        /// Extra template pages whose ids start with "OtherPageId"; they follow the last
        /// measurement page and stay owned by this list, so the window removes them without
        /// disposing them.
        /// </summary>
        private List<ThermalReportPreviewContentBaseViewModel> _addNewPageViewModels = new List<ThermalReportPreviewContentBaseViewModel>();

        /// <summary>
        /// Index in _addNewPageViewModels of the next extra page the forward loader will append;
        /// moved back again when RemoveNextMeasurementData drops a trailing extra page.
        /// </summary>
        private int _nextNewPageIndex;

        /// <summary>
        /// Index of the extra page just before the window's first row, or -1 when there is none;
        /// the backward loader returns pages from here and counts down.
        /// </summary>
        private int _prevNewPageIndex = -1;

        /// <summary>
        /// Widgets of the focused page while its options are being edited, keyed by tag such as
        /// "MarkerInfo1"; built lazily on the first edit and set back to null whenever focus moves
        /// or changes are applied, so the next edit starts again from the template.
        /// </summary>
        private Dictionary<string, ReportTemplateUtilizationViewModelBase> _measurementModifiedViewModelData;

        /// <summary>
        /// Joins the ids of one page into its page id, e.g. "a_b";
        /// PrepateMeasurementDataBasedOnMeasurementOptions splits on the same character.
        /// </summary>
        private const string measurementSeparator = "_";

        /// <summary>
        /// Id of the page whose edits Apply extracts; set by option edits and by editor status
        /// events.
        /// </summary>
        private string _selectedPage;

        /// <summary>
        /// Taken from the Catel service locator; its status event marks changes pending, and the
        /// handler attached in the constructor is detached in OnDispose.
        /// </summary>
        private readonly IDynamicTemplateEditorService _templateEditor;

        /// <summary>
        /// Computed by UpdateMeasurementOptionsOnMeasurementsEdit before each option pass; true
        /// only when image info is shown and at least one of its fields is chosen.
        /// </summary>
        private bool _isImageInfoRequiredForUpdate;

        /// <summary>
        /// Marker-info counterpart of _isImageInfoRequiredForUpdate, set by the same method.
        /// </summary>
        private bool _isMarkerInfoRequiredForUpdate;

        /// <summary>
        /// Options last taken from the MeasurementOptions setter or from a template extracted by
        /// Apply.
        /// </summary>
        private AdvanceReportMeasurementOptions _savedMeasurementOptions;

        private bool _isChecked;

        /// <summary>
        /// Y position of the last tag containing "Notes" seen by the TagItems setter; the thermal
        /// and acoustic widget builders write it onto every Notes tag they build.
        /// </summary>
        private double _notesYPlacement;

        /// <summary>
        /// Generation services keyed by category; acoustic reports pick AcousticMeasurement or
        /// ThermalImage per page, other reports use the first entry, and all of them are disposed
        /// in OnDispose.
        /// </summary>
        private readonly Dictionary<MeasurementCategory, IImageMeasurementReportDataGenerationService> _thermalReportDataGeneration;

        /// <summary>
        /// Splits a page's widget dictionary into preview pages; its WidgetsOrder is rebuilt
        /// whenever TagItems is set.
        /// </summary>
        private readonly ThermalReportPageBreakFactory _thermalReportPageBreakFactory;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the thermal ids as the id list and wires the page-move, editor and command
        /// handlers. An empty or whitespace reportId sets isExistingRecord to false; otherwise the
        /// field is left as it is.
        /// </summary>
        public ThermalReportSettingMiddlePaneViewModel(IList<string> thermalMeasurementDetailIds, IList<string> nonThermalMeasurementDetailIds, string templateId, ReportType reportType, Dictionary<MeasurementCategory, IImageMeasurementReportDataGenerationService> imageMeasurementReportDataGenerationService, bool isForTestProcess = false, string reportId = "")
        {
            _reportType = reportType;
            _thermalReportDataGeneration = imageMeasurementReportDataGenerationService;
            _thermalReportPageBreakFactory = new ThermalReportPageBreakFactory();
            _measurementDetailIds = thermalMeasurementDetailIds;
            _isForTestProcess = isForTestProcess;
            _templateId = templateId;
            _reportId = reportId;
            if (string.IsNullOrEmpty(_reportId) || string.IsNullOrWhiteSpace(_reportId))
            {
                isExistingRecord = false;
            }

            _thermalReportPreviewPageMoveViewModel = new ThermalReportPreviewPageMoveViewModel();
            _thermalReportPreviewPageMoveViewModel.PageMoveItemSelected += ThermalReportPreviewPageMoveViewModel_PageMoveItemSelected;

            _templateEditor = Catel.IoC.ServiceLocator.Default.ResolveType<IDynamicTemplateEditorService>();
            _templateEditor.OnItemStatusChangedEvent += TemplateEditor_OnItemStatusChangedEvent;

            LoadMore = new RelayCommand(OnLoadMore);
            ApplyOrResetCommand = new RelayCommand(OnApplyOrResetExecute);
            UpdatePageCommand = new RelayCommand(OnUpdatePageCommand);

            // Acoustic reports log an analytics event once, at construction.
            if (_reportType == ReportType.DevExpress_BASIC_ACOUSTIC)
            {
                LogReportActions();
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Maps each page id (the joined measurement ids) to its category; GenerateReportPages
        /// indexes it by page id for acoustic reports, so a page id that is not a key throws
        /// KeyNotFoundException. AddNewMeasurements reloads it from the report service.
        /// </summary>
        public Dictionary<string, MeasurementCategory> MeasurementCategoryInfo { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public string Message => LanguageLookup.GetString("ITEM_ALREADY_EXISTS");

        public ICommand ApplyOrResetCommand { get; set; }

        /// <summary>
        /// Setting a new list does not reset _nextNewPageIndex or _prevNewPageIndex; the next
        /// rebuild through ClearAndCreateStandardViewModelData does.
        /// </summary>
        public List<ThermalReportPreviewContentBaseViewModel> AddNewPageViewModels
        {
            get { return _addNewPageViewModels; }
            set { _addNewPageViewModels = value; }
        }

        /// <summary>
        /// Raised with "Reset" when Apply or Reset throws an ArgumentException, asking the owner to
        /// reload.
        /// </summary>
        public event EventHandler<string> OnReloadRequested;

        /// <summary>
        /// Raised with the command name after Apply or Reset completes without an
        /// ArgumentException.
        /// </summary>
        public event EventHandler<string> OnPreviewStatusChanged;

        public AdvanceReportMeasurementOptions SavedMeasurementOptions
        {
            get { return _savedMeasurementOptions; }
        }

        /// <summary>
        /// The setter forces IsThermalReport and IsEnabled off for IR PDF and acoustic reports,
        /// snapshots the options into _savedMeasurementOptions and passes the view model to
        /// ThermalReportDataGeneration; a null value throws NullReferenceException.
        /// </summary>
        public ThermalReportMeasurementOptionsViewModel MeasurementOptions
        {
            get
            {
                return _measurementOptions;
            }
            set
            {
                _measurementOptions = value;
                if (_reportType == ReportType.IR_PDF_Report || _reportType == ReportType.DevExpress_BASIC_ACOUSTIC)
                {
                    _measurementOptions.IsThermalReport = false;
                    _measurementOptions.IsEnabled = false;
                }
                _savedMeasurementOptions = _measurementOptions.MeasurementOptions;
                ThermalReportDataGeneration.UpdateMeasurementOptions(_measurementOptions);
            }
        }


        /// <summary>
        /// Number of page groups each default forward or backward load builds; export batches twice
        /// this many.
        /// </summary>
        public int NoOfPagesToLoad
        {
            get
            {
                return _noOfPagesToLoad;
            }
            set
            {
                _noOfPagesToLoad = value;
            }
        }

        /// <summary>
        /// Absolute row distance from the previously focused page to the target, e.g. target at row
        /// 0 and old focus at row 3 gives 3; always set together with LoadNextSet = false.
        /// </summary>
        public int PageMove
        {
            get { return _pageNumber; }
            set
            {
                _pageNumber = value;
                RaisePropertyChanged("PageMove");
            }
        }
        public bool LoadNextSet
        {
            get { return _loadNextSet; }
            set
            {
                _loadNextSet = value;
                RaisePropertyChanged("LoadNextSet");
            }
        }

        /// <summary>
        /// Setting the tags recounts the IR image slots and rebuilds the widget order for the
        /// page-break factory. The count only grows here, so _measurementsPerPage must be zeroed
        /// first when tags are replaced, as Apply does; otherwise two IR Image tags set twice would
        /// give 4.
        /// </summary>
        public override List<AdvanceReportTagItem> TagItems
        {
            get
            {
                return _tagItems;
            }
            set
            {
                _tagItems = value;
                foreach (AdvanceReportTagItem item in _tagItems)
                {
                    string tag = item.Tag;
                    // Each tag containing "IR Image" is one measurement slot, so IR Image1 and IR
                    // Image2 make two measurements per page.
                    if (tag.Contains("IR Image"))
                    {
                        _measurementsPerPage++;
                    }
                    // When several tags contain "Notes", the last one's Y wins.
                    if (tag.Contains("Notes"))
                    {
                        _notesYPlacement = item.RelativeY;
                    }
                }

                // Shares the slot count with the generation service type.
                ImageMeasurementReportDataGenerationService.MeasurementsPerPage = _measurementsPerPage;

                // Widgets that can grow (marker info, notes, annotations, and acoustic photo notes
                // on acoustic reports) are taken top to bottom, and for each the tags below it
                // become its entry in WidgetsOrder.
                var dragMeasurements = TagItems.Where(x => x.Tag.StartsWith("MarkerInfo") || x.Tag.StartsWith("Notes") || x.Tag.StartsWith("Annotations") || (_reportType == ReportType.DevExpress_BASIC_ACOUSTIC ? x.Tag.StartsWith("Acoustic Photo Notes Image") : false)).OrderBy(x => x.RelativeY);
                int i = 1;
                Dictionary<string, List<string>> outputData = new Dictionary<string, List<string>>();

                foreach (var item in dragMeasurements)
                {
                    // A tag counts as below when its horizontal span overlaps the widget's and its
                    // Y is strictly greater. Example: Notes1 at X 20, width 600, Y 674 and a tag
                    // at X 300, width 100, Y 700 overlap because 300 < 620 and 400 > 20, so that
                    // tag is listed.
                    List<string> consideredTags = new List<string>(TagItems.Where(x => ((x.RelativeX < (item.RelativeX + item.Width)) && ((x.RelativeX + x.Width) > (item.RelativeX)) && x.RelativeY > item.RelativeY)).OrderBy(x => x.RelativeY).Select(x => x.Tag));
                    // Dictionary.Add throws ArgumentException for a repeated tag name;
                    // OnApplyOrResetExecute catches that exception and requests a reload.
                    outputData.Add(item.Tag, consideredTags);
                    i++;
                }

                _thermalReportPageBreakFactory.WidgetsOrder = outputData;
            }
        }

        public ThermalReportPreviewPageMoveViewModel ThermalReportPreviewPageMoveViewModel
        {
            get
            {
                return _thermalReportPreviewPageMoveViewModel;
            }
        }

        public Dictionary<int, string> PageInfo
        {
            get
            {
                return _pageInfo;
            }
            set
            {
                _pageInfo = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Applies the current option flags to the focused page: the widget dictionary is built
        /// from the template on the first call of an edit session, slot widgets are added or
        /// removed, the ThermalImage service refills the data for FocusedRow's id, and the page's
        /// widgets are replaced. FocusedRow must be set before calling.
        /// </summary>
        public void UpdateCurrentMeasurementBasedOnMesurementOptions()
        {
            if (_measurementModifiedViewModelData == null)
            {
                _measurementModifiedViewModelData = CreateMeasurementViewModelData();
            }
            PrepateMeasurementDataBasedOnMeasurementOptions();
            _thermalReportDataGeneration.FirstOrDefault(x => x.Key == MeasurementCategory.ThermalImage).Value.UpdateCurrentPageDataBasedonMeasurementOptions(FocusedRow.Id, _measurementModifiedViewModelData);

            // The old widgets are cleared before the collection is replaced and ShouldReload is
            // raised on the page; NeedApplyChanges then keeps the edit pending until Apply or
            // Reset.
            FocusedRow.ViewModels.Clear();
            _selectedPage = FocusedRow.Id;
            FocusedRow.ShouldReload = true;
            FocusedRow.ViewModels = new ObservableCollection<ReportTemplateUtilizationViewModelBase>(_measurementModifiedViewModelData?.Values);
            NeedApplyChanges = true;
        }

        /// <summary>
        /// Works out how many measurements the focused page holds by splitting its id on '_' and
        /// runs every slot preparer for positions 1 to n, so "a_b" touches keys such as
        /// "MarkerInfo1" and "MarkerInfo2".
        /// </summary>
        private void PrepateMeasurementDataBasedOnMeasurementOptions()
        {
            // The flags must be computed before the loop because the marker-info and image-info
            // preparers read them.
            UpdateMeasurementOptionsOnMeasurementsEdit();
            List<string> measurementIds = FocusedRow.Id.Split(new char[] { '_' }).ToList();
            int i = 1;
            foreach (string measurementId in measurementIds)
            {
                PrepareMarkerInfoDataForUpdate(i);
                PrepareImageInfoDataForUpdate(i);
                PrepareMeasurementNotesForUpdate(i);
                PrepareVisualReferenceImageForUpdate(i);
                PreparePhotoNotesForUpdate(i);
                PrepareMeasurementTitlesForUpdate(i);
                PrepareAnnotationDataForUpdate(i);
                i++;
            }
        }

        /// <summary>
        /// Resets both flags, then sets each only when its section is shown and at least one field
        /// of that section is chosen, so showing image info with no fields selected removes the
        /// section from the page.
        /// </summary>
        private void UpdateMeasurementOptionsOnMeasurementsEdit()
        {
            _isImageInfoRequiredForUpdate = false;
            _isMarkerInfoRequiredForUpdate = false;
            if (!MeasurementOptions.ShowImageInfo)
            {
                _isImageInfoRequiredForUpdate = false;
            }
            else if (MeasurementOptions.BackgroundTemperature || MeasurementOptions.Emissivity || MeasurementOptions.Transmission || MeasurementOptions.AverageTemperature
                || MeasurementOptions.CalibrationRange || MeasurementOptions.ImageRange || MeasurementOptions.CameraModel || MeasurementOptions.IRSensorSize
                || MeasurementOptions.CameraSerialNumber || MeasurementOptions.DSPVersion || MeasurementOptions.OCAVersion || MeasurementOptions.CameraManufacturer
                || MeasurementOptions.LensDescription || MeasurementOptions.LensSerialnumber || MeasurementOptions.ImageTime || MeasurementOptions.FileLocation
                || MeasurementOptions.FileResolution || MeasurementOptions.GPSInformation || MeasurementOptions.AirTemperatureAdjustment || MeasurementOptions.Humidityadjustment
                || MeasurementOptions.CompassInformation || MeasurementOptions.Severity)
            {
                _isImageInfoRequiredForUpdate = true;
            }

            if (!MeasurementOptions.ShowMarkerInfo)
            {
                _isMarkerInfoRequiredForUpdate = false;
            }
            else if (MeasurementOptions.Maximum || MeasurementOptions.Minimum || MeasurementOptions.Average || MeasurementOptions.Emmisivity1
                || MeasurementOptions.Background || MeasurementOptions.StadDeviation || MeasurementOptions.DeltaT)
            {
                _isMarkerInfoRequiredForUpdate = true;
            }
        }

        /// <summary>
        /// Adds a marker-info widget with default geometry for slot i when one is required and
        /// absent, and removes it when it is not required; an existing widget is kept as it is, so
        /// its position survives repeated toggles.
        /// </summary>
        private void PrepareMarkerInfoDataForUpdate(int i)
        {
            string key = "MarkerInfo" + i.ToString();
            if (_isMarkerInfoRequiredForUpdate && !_measurementModifiedViewModelData.TryGetValue(key, out ReportTemplateUtilizationViewModelBase existing))
            {
                ReportMarkerInfoViewModel reportMarkerInfoViewModel = new ReportMarkerInfoViewModel();
                reportMarkerInfoViewModel.Id = key;
                GenerateReportMarkerInfoViewModelsForMeasurementOptions(reportMarkerInfoViewModel);
                _measurementModifiedViewModelData.Add(key, reportMarkerInfoViewModel);
            }
            else if (!_isMarkerInfoRequiredForUpdate && _measurementModifiedViewModelData.TryGetValue(key, out existing))
            {
                _measurementModifiedViewModelData.Remove(key);
            }
        }

        /// <summary>
        /// Same add-or-remove rule as the marker-info preparer, keyed "ImageInfo" plus the slot
        /// number.
        /// </summary>
        private void PrepareImageInfoDataForUpdate(int i)
        {
            string key = "ImageInfo" + i.ToString();
            if (_isImageInfoRequiredForUpdate && !_measurementModifiedViewModelData.TryGetValue(key, out ReportTemplateUtilizationViewModelBase existing))
            {
                ReportInfoViewModel reportInfoViewModel = new ReportInfoViewModel();
                reportInfoViewModel.Id = key;
                GenerateReportInfoViewModelsForMeasurementOptions(reportInfoViewModel);
                _measurementModifiedViewModelData.Add(key, reportInfoViewModel);
            }
            else if (!_isImageInfoRequiredForUpdate && _measurementModifiedViewModelData.TryGetValue(key, out existing))
            {
                _measurementModifiedViewModelData.Remove(key);
            }
        }

        /// <summary>
        /// Notes follow HasNotes, and a new notes widget gets its own fixed placement rather than
        /// the shared default position.
        /// </summary>
        private void PrepareMeasurementNotesForUpdate(int i)
        {
            string key = "Notes" + i.ToString();
            if (MeasurementOptions.HasNotes && !_measurementModifiedViewModelData.TryGetValue(key, out ReportTemplateUtilizationViewModelBase existing))
            {
                ReportNotesViewModel reportNotesViewModel = new ReportNotesViewModel();
                reportNotesViewModel.Id = key;
                GenerateReportNotesViewModelsForMeasurementOptions(reportNotesViewModel);
                _measurementModifiedViewModelData.Add(key, reportNotesViewModel);
            }
            else if (!MeasurementOptions.HasNotes && _measurementModifiedViewModelData.TryGetValue(key, out existing))
            {
                _measurementModifiedViewModelData.Remove(key);
            }
        }

        /// <summary>
        /// Visible-light images follow ShowVisibleLightReferenceImages and use the image defaults.
        /// </summary>
        private void PrepareVisualReferenceImageForUpdate(int i)
        {
            string key = "Visible Light Image" + i.ToString();
            if (MeasurementOptions.ShowVisibleLightReferenceImages && !_measurementModifiedViewModelData.TryGetValue(key, out ReportTemplateUtilizationViewModelBase existing))
            {
                ReportMeasurementImageViewModel reportImageViewModel = new ReportMeasurementImageViewModel();
                reportImageViewModel.Id = key;
                GenerateReportImageViewModel(reportImageViewModel);
                _measurementModifiedViewModelData.Add(key, reportImageViewModel);
            }
            else if (!MeasurementOptions.ShowVisibleLightReferenceImages && _measurementModifiedViewModelData.TryGetValue(key, out existing))
            {
                _measurementModifiedViewModelData.Remove(key);
            }
        }

        /// <summary>
        /// Photo-notes images follow HasPhotoNotes and use the same image defaults as visible-light
        /// images.
        /// </summary>
        private void PreparePhotoNotesForUpdate(int i)
        {
            string key = "Photo Notes Image" + i.ToString();
            if (MeasurementOptions.HasPhotoNotes && !_measurementModifiedViewModelData.TryGetValue(key, out ReportTemplateUtilizationViewModelBase existing))
            {
                ReportMeasurementImageViewModel reportImageViewModel = new ReportMeasurementImageViewModel();
                reportImageViewModel.Id = key;
                GenerateReportImageViewModel(reportImageViewModel);
                _measurementModifiedViewModelData.Add(key, reportImageViewModel);
            }
            else if (!MeasurementOptions.HasPhotoNotes && _measurementModifiedViewModelData.TryGetValue(key, out existing))
            {
                _measurementModifiedViewModelData.Remove(key);
            }
        }

        /// <summary>
        /// Titles follow HasMeasurementTiles.
        /// </summary>
        private void PrepareMeasurementTitlesForUpdate(int i)
        {
            string key = "Measurement Titles" + i.ToString();
            if (MeasurementOptions.HasMeasurementTiles && !_measurementModifiedViewModelData.TryGetValue(key, out ReportTemplateUtilizationViewModelBase existing))
            {
                ReportTextViewModel reportTextViewModel = new ReportTextViewModel();
                reportTextViewModel.Id = key;
                GenerateReportTextViewModelForMeasurementOptions(reportTextViewModel);
                // Overrides the Left alignment the default text setup applies, matching titles
                // built from the template.
                reportTextViewModel.TextAllignment = System.Windows.HorizontalAlignment.Stretch;
                _measurementModifiedViewModelData.Add(key, reportTextViewModel);
            }
            else if (!MeasurementOptions.HasMeasurementTiles && _measurementModifiedViewModelData.TryGetValue(key, out existing))
            {
                _measurementModifiedViewModelData.Remove(key);
            }
        }

        /// <summary>
        /// Annotations follow HasAnnotations and get their own fixed placement.
        /// </summary>
        private void PrepareAnnotationDataForUpdate(int i)
        {
            string key = "Annotations" + i.ToString();
            if (MeasurementOptions.HasAnnotations && !_measurementModifiedViewModelData.TryGetValue(key, out ReportTemplateUtilizationViewModelBase existing))
            {
                ReportAnnotationsViewModel reportAnnotationsViewModel = new ReportAnnotationsViewModel();
                reportAnnotationsViewModel.Id = key;
                GenerateReportAnnotationDataViewModelsForMeasurementOptions(reportAnnotationsViewModel);
                _measurementModifiedViewModelData.Add(key, reportAnnotationsViewModel);
            }
            else if (!MeasurementOptions.HasAnnotations && _measurementModifiedViewModelData.TryGetValue(key, out existing))
            {
                _measurementModifiedViewModelData.Remove(key);
            }
        }

        /// <summary>
        /// Default text widget: 300 by 20 at (300, 300), minimum width 100, font size 14, normal
        /// weight and style.
        /// </summary>
        private void GenerateReportTextViewModelForMeasurementOptions(ReportTextViewModel reportTextViewModel)
        {
            reportTextViewModel.Width = _defaultTextWidth;
            reportTextViewModel.Height = _defaultTextHeight;
            reportTextViewModel.X = _defaultXPlacement;
            reportTextViewModel.Y = _defaultYPlacement;
            reportTextViewModel.IsVisible = true;
            reportTextViewModel.MinWidth = _defaultTextMinWidth;
            reportTextViewModel.MinHeight = _defaultTextHeight;
            reportTextViewModel.TextFontSize = _defaultFontSize;
            reportTextViewModel.TextFontWeight = System.Windows.FontWeights.Normal;
            reportTextViewModel.TextFontStyle = System.Windows.FontStyles.Normal;
            reportTextViewModel.TextAllignment = System.Windows.HorizontalAlignment.Left;
        }

        /// <summary>
        /// Marker info gets width 480 and height 220 at the default position.
        /// </summary>
        private void GenerateReportMarkerInfoViewModelsForMeasurementOptions(ReportMarkerInfoViewModel reportMarkerInfoViewModel)
        {
            reportMarkerInfoViewModel.Height = _defaultMarkerInfoHeight;
            reportMarkerInfoViewModel.X = _defaultXPlacement;
            reportMarkerInfoViewModel.Y = _defaultYPlacement;
            reportMarkerInfoViewModel.IsVisible = true;
            reportMarkerInfoViewModel.MinWidth = _defaultTextMinWidth;
            reportMarkerInfoViewModel.MinHeight = _defaultTextHeight;
            reportMarkerInfoViewModel.Width = _defaultMarkerOptionsWidth;
        }

        /// <summary>
        /// Image info gets width 400 at the default position with the shared minimum size.
        /// </summary>
        private void GenerateReportInfoViewModelsForMeasurementOptions(ReportInfoViewModel reportInfoViewModel)
        {
            reportInfoViewModel.Width = _defaultImageInfoWidth;
            reportInfoViewModel.X = _defaultXPlacement;
            reportInfoViewModel.Y = _defaultYPlacement;
            reportInfoViewModel.IsVisible = true;
            reportInfoViewModel.MinWidth = _defaultTextMinWidth;
            reportInfoViewModel.MinHeight = _defaultTextHeight;
        }

        /// <summary>
        /// New notes go at X 20, Y 674 with size 606 by 150 and minimum width 620, instead of the
        /// shared default position.
        /// </summary>
        private void GenerateReportNotesViewModelsForMeasurementOptions(ReportNotesViewModel reportNotesViewModel)
        {
            reportNotesViewModel.Width = 606;
            reportNotesViewModel.Height = 150;
            reportNotesViewModel.X = 20;
            reportNotesViewModel.Y = 674;
            reportNotesViewModel.IsVisible = true;
            reportNotesViewModel.MinWidth = 620;
            reportNotesViewModel.MinHeight = _defaultTextHeight;
        }

        /// <summary>
        /// Default image widget: 270 by 175 at (300, 300).
        /// </summary>
        private void GenerateReportImageViewModel(ReportMeasurementImageViewModel reportImageViewModel)
        {
            reportImageViewModel.Width = _defaultImageWidth;
            reportImageViewModel.Height = _defaultImageHeigt;
            reportImageViewModel.X = _defaultXPlacement;
            reportImageViewModel.Y = _defaultYPlacement;
            reportImageViewModel.MinWidth = _defaultTextMinWidth;
            reportImageViewModel.MinHeight = _defaultTextHeight;
            reportImageViewModel.IsVisible = true;
        }

        /// <summary>
        /// Handles the toolbar's Apply and Reset, compared with the names of
        /// PreviewToolbarViewModel.Apply and Reset. Apply extracts a composite template from the
        /// edited page, adopts its options and tags and rebuilds the preview; Reset rebuilds from
        /// the existing tags, dropping the edits. NeedApplyChanges is cleared first and the edit
        /// dictionary at the end, whatever the outcome.
        /// </summary>
        private void OnApplyOrResetExecute(object data)
        {
            string command = data as string;
            NeedApplyChanges = false;
            try
            {
                switch (command)
                {
                    case nameof(ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels.PreviewToolbarViewModel.Apply):
                        // Only the rows with the edited page's id are extracted, so edits made on
                        // any other page are not part of the new template.
                        List<ThermalReportPreviewContentBaseViewModel> tempviewModels = new List<ThermalReportPreviewContentBaseViewModel>(ViewModels.Where(item => item.Id.Equals(_selectedPage)));

                        TemplateExtractorService tService = new TemplateExtractorService();
                        AdvanceReportBasic advanceReportBasic = tService.GenerateCompositeTemplate(tempviewModels);

                        // A template without options keeps the options saved before.
                        if (advanceReportBasic.Measurments.MeasurmentOptions != null)
                        {
                            _savedMeasurementOptions = advanceReportBasic.Measurments.MeasurmentOptions;
                        }
                        // Zeroed before TagItems is set because the setter adds to this count.
                        _measurementsPerPage = 0;
                        TagItems = advanceReportBasic.Measurments.TagItems;
                        // Rebuilds the window from the first page so every loaded page uses the
                        // new template.
                        AddNewMeasurements();
                        break;
                    case nameof(ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels.PreviewToolbarViewModel.Reset):
                        AddNewMeasurements();
                        break;
                    default:
                        break;
                }
                // Notify listeners so the toolbar view commands are refreshed.
                OnPreviewStatusChanged?.Invoke(this, command);
            }
            catch (ArgumentException)
            {
                // An ArgumentException here comes, for example, from a repeated tag key in the
                // TagItems setter; the owner is asked to reload with Reset and the status event is
                // not raised.
                OnReloadRequested?.Invoke(this, nameof(Report_Generation.BaseViewModels.PreviewToolbarViewModel.Reset));
            }
            _measurementModifiedViewModelData = null;
        }

        /// <summary>
        /// Direct Next and Previous moves requested by the command; any other string does nothing.
        /// </summary>
        private void OnUpdatePageCommand(object pagemove)
        {
            string pageMove = pagemove as string;
            if (pageMove.Equals("Next"))
            {
                ProcessNextPageMove();
            }
            else if (pageMove.Equals("Previous"))
            {
                ProcessPrevPageMove();
            }
        }

        /// <summary>
        /// Empties the window front to back. Standard pages are parked instead of disposed, extra
        /// pages are kept because _addNewPageViewModels owns them, and measurement pages are
        /// disposed. Parking uses Dictionary.Add, so a page id that is already parked throws
        /// ArgumentException.
        /// </summary>
        private void ClearCurrentPreviewData()
        {
            int count = _viewModels.Count;
            for (int i = 0; i < count; i++)
            {
                // BackUpStandardPreviewData runs first so a standard page is parked before the
                // extra-page check, and either match skips the dispose.
                if (!BackUpStandardPreviewData() && !_viewModels[0].Id.Contains("OtherPageId"))
                {
                    _viewModels[0].Dispose();
                }
                _viewModels.RemoveAt(0);
                IsFirstPageAvailable = false;
                IsLastPageLoaded = false;
            }
        }

        /// <summary>
        /// Resets the window to the start of the report: both id cursors and both extra-page
        /// cursors return to their initial values, and the parked standard pages become the first
        /// rows.
        /// </summary>
        private void ClearAndCreateStandardViewModelData()
        {
            ClearCurrentPreviewData();
            _prevIndex = -1;
            _nextIndex = 0;
            _prevNewPageIndex = -1;
            _nextNewPageIndex = 0;
            CreateStandardViewModelData();
            IsFirstPageAvailable = true;
            IsLastPageLoaded = false;
        }

        /// <summary>
        /// Export step for standard pages. When the window shows measurement pages, it is cleared
        /// on the UI thread, which parks the standard pages, and the parked cover, contents pages
        /// and summary are exported in that order while staying parked; otherwise every window row
        /// is exported. A pending cancellation clears the list and cancels the worker.
        /// </summary>
        private void CreateStandardViewModelsForToolbarActions(List<ThermalReportPreviewContentBaseViewModel> tempviewModels, DoWorkEventArgs e, ReportExportOptions exportOption = ReportExportOptions.PDF, bool downloadBoth = false)
        {

            if (_isMeasurementPageVisible)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ClearCurrentPreviewData();
                }));
                if (_standardPreviewViewModel.TryGetValue("Cover Page", out ThermalReportPreviewContentBaseViewModel coverData))
                {
                    tempviewModels.Add(coverData);
                }
                // Contents pages are probed from 1 to the parking count, e.g. cover, TOC1, TOC2
                // and summary parked gives 4 and probes TOC1 to TOC4.
                int standardCount = _standardPreviewViewModel.Count;
                for (int i = 1; i <= standardCount; i++)
                {
                    if (_standardPreviewViewModel.TryGetValue("Table Of Contents" + i.ToString(), out ThermalReportPreviewContentBaseViewModel tocData))
                    {
                        tempviewModels.Add(tocData);
                    }
                }
                if (_standardPreviewViewModel.TryGetValue("Report Summary", out ThermalReportPreviewContentBaseViewModel reportSummaryData))
                {
                    tempviewModels.Add(reportSummaryData);
                }
            }
            else
            {
                for (int i = 0; i < _viewModels.Count; i++)
                {
                    tempviewModels.Add(_viewModels[i]);
                }
            }

            if (CancelPending)
            {
                tempviewModels.Clear();
                e.Cancel = true;
                return;
            }
            // The grid is written on the UI thread; downloadBoth writes the PDF and the DOCX from
            // the same pages.
            if (tempviewModels.Count > 0)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {

                    if (downloadBoth)
                    {
                        _grid?.CreatePartialDocumentForToolBar(tempviewModels);
                        _grid?.CreateStandardDataPartialDocumentDocx(tempviewModels);
                    }
                    else if (exportOption == ReportExportOptions.PDF)
                    {
                        _grid?.CreatePartialDocumentForToolBar(tempviewModels);
                    }
                    else
                    {
                        _grid?.CreateStandardDataPartialDocumentDocx(tempviewModels);
                    }

                    tempviewModels.Clear();
                }));
            }
        }

        /// <summary>
        /// Moves parked standard pages back into the window in document order, cover then contents
        /// pages then summary, removing each from parking.
        /// </summary>
        private void CreateStandardViewModelData()
        {
            if (_standardPreviewViewModel.TryGetValue("Cover Page", out ThermalReportPreviewContentBaseViewModel coverData))
            {
                _viewModels.Add(coverData);
                _standardPreviewViewModel.Remove("Cover Page");
            }
            // Counted after the cover is removed, so with TOC1, TOC2 and summary parked the loop
            // probes TOC1 to TOC3.
            int standardCount = _standardPreviewViewModel.Count;
            for (int i = 1; i <= standardCount; i++)
            {
                if (_standardPreviewViewModel.TryGetValue("Table Of Contents" + i.ToString(), out ThermalReportPreviewContentBaseViewModel tocData))
                {
                    _viewModels.Add(tocData);
                    _standardPreviewViewModel.Remove("Table Of Contents" + i.ToString());
                }
            }
            if (_standardPreviewViewModel.TryGetValue("Report Summary", out ThermalReportPreviewContentBaseViewModel reportSummaryData))
            {
                _viewModels.Add(reportSummaryData);
                _standardPreviewViewModel.Remove("Report Summary");
            }
        }

        /// <summary>
        /// Finishes an export. On cancellation only the PDF and/or DOCX processors are closed.
        /// Otherwise, on the UI thread, the processors are closed, the preview is rebuilt from the
        /// start when measurement pages were showing, the grid is rebound, the first row focused
        /// and edit state cleared; exceptions there are only logged.
        /// </summary>
        private void CloseDocumentAndPrepareIntialDataAfterPdfCreate(ReportExportOptions exportOption = ReportExportOptions.PDF, bool downloadBoth = false)
        {
            if (CancelPending)
            {
                if (downloadBoth)
                {
                    _grid?.ClosePdfProcessor();
                    BulkExportService.CloseDocProcessor(_grid);
                }
                else if (exportOption == ReportExportOptions.PDF)
                {
                    _grid?.ClosePdfProcessor();
                }
                else
                {
                    BulkExportService.CloseDocProcessor(_grid);
                }
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        if (downloadBoth)
                        {
                            _grid?.ClosePdfProcessor();
                            BulkExportService.CloseDocProcessor(_grid);
                        }
                        else if (exportOption == ReportExportOptions.PDF)
                        {
                            _grid?.ClosePdfProcessor();
                        }
                        else
                        {
                            BulkExportService.CloseDocProcessor(_grid);
                        }
                        if (_isMeasurementPageVisible)
                        {
                            ClearAndCreateStandardViewModelData();
                            // Fills up to _noOfPagesToLoad rows: with 5 and three standard pages
                            // restored, two more page groups are built.
                            if (_viewModels.Count < _noOfPagesToLoad)
                            {
                                List<ThermalReportPreviewContentBaseViewModel> tempData = PrepareNextMeasurementData(_noOfPagesToLoad - _viewModels.Count);
                                foreach (ThermalReportPreviewContentBaseViewModel viewmodel in tempData)
                                {
                                    _viewModels.Add(viewmodel);
                                }
                            }
                        }
                        _grid.ItemsSource = _viewModels;
                        FocusedRow = null;
                        if (_viewModels.Count > 0)
                        {
                            FocusedRow = _viewModels[0];
                        }
                        RaisePropertyChanged("ViewModels");
                        IsDataLoaded = true;
                        UpdatePageNumberAndPageMoveCommands();
                        NeedApplyChanges = false;
                        _measurementModifiedViewModelData = null;
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                    }
                }));

            }
        }

        /// <summary>
        /// Appends every extra template page to the batch and writes it with CreatePartialDocument
        /// or CreatePartialDocumentDocx. The list is cleared afterwards but its pages are not
        /// disposed, because _addNewPageViewModels still holds them.
        /// </summary>
        private void CreateNewPageViewModelForToolbarActions(List<ThermalReportPreviewContentBaseViewModel> tempviewModels, ReportExportOptions exportOption = ReportExportOptions.PDF, bool downloadBoth = false)
        {
            foreach (ThermalReportPreviewContentBaseViewModel item in AddNewPageViewModels)
            {
                tempviewModels.Add(item);
            }
            if (tempviewModels.Count > 0)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (downloadBoth)
                    {
                        //No need to process measurements and check for no of pages.
                        _grid?.CreatePartialDocument(tempviewModels);
                        _grid?.CreatePartialDocumentDocx(tempviewModels, true);
                    }
                    else if (exportOption == ReportExportOptions.PDF)
                    {
                        //No need to process measurements and check for no of pages.
                        _grid?.CreatePartialDocument(tempviewModels);
                    }
                    else
                    {
                        //No need to process measurements and check for no of pages.
                        _grid?.CreatePartialDocumentDocx(tempviewModels, true);
                    }
                    tempviewModels.Clear();
                }));
            }
        }


        /// <summary>
        /// Scroll-driven loading. It does nothing while a loading animation runs, while the worker
        /// is busy, or during PDF creation. "DOWN" appends the next pages and keeps focus on the
        /// row that was last; "UP" prepends earlier pages when the first page is not in the window
        /// and keeps focus on the row that was first. Progress is shown through ShowProgresss
        /// directly, so _inProgress is not changed here.
        /// </summary>
        private void OnLoadMore(object scrollDirection)
        {
            if (_inProgress)
            {
                return;
            }
            if (_bgworker != null && _bgworker.IsBusy)
            {
                return;
            }
            // A new worker per load, so handlers attached by earlier loads are not run again.
            CreateBackgroundWorker();
            if (!_isPdfCreateInProcess)
            {
                string command = scrollDirection as string;
                ThermalReportPreviewContentBaseViewModel focusedViewModel = null;
                if (command == "DOWN")
                {
                    ShowProgresss(true, LanguageLookup.GetString("LOADING_DATA"));
                    if (_viewModels.Count > 0)
                    {
                        focusedViewModel = _viewModels.LastOrDefault();
                    }
                    IsDataLoaded = false;
                    _bgworker.DoWork += (s, e) =>
                    {
                        _eventArgs = e;
                        AddNextMeasurementData();
                    };
                    _bgworker.RunWorkerCompleted += (s, e) =>
                    {
                        if (!e.Cancelled)
                        {
                            ShowProgresss(false, "");
                            // Fallback focus when the window was empty before loading: the middle
                            // row, e.g. row 3 of 7.
                            int index = _viewModels.Count / 2;
                            FocusedRow = null;
                            FocusedRow = focusedViewModel != null ? focusedViewModel : _viewModels[index];
                            if (FocusedRow == null || string.IsNullOrEmpty(FocusedRow.Id))
                            {
                                ResetRightPaneDetails?.Invoke(null, null);
                            }
                            IsDataLoaded = true;
                            NeedApplyChanges = false;
                            _measurementModifiedViewModelData = null;
                        }
                    };
                    _bgworker.RunWorkerAsync();
                }
                else if (command == "UP" && !IsFirstPageAvailable)
                {
                    ShowProgresss(true, LanguageLookup.GetString("LOADING_DATA"));
                    if (_viewModels.Count > 0)
                    {
                        focusedViewModel = _viewModels[0];
                    }
                    IsDataLoaded = false;
                    _bgworker.DoWork += (s, e) =>
                    {
                        _eventArgs = e;
                        AddPreviousMeasurementData();
                    };

                    _bgworker.RunWorkerCompleted += (s, e) =>
                    {
                        if (!e.Cancelled)
                        {
                            ShowProgresss(false, "");
                            int index = _viewModels.Count / 2;
                            FocusedRow = null;
                            FocusedRow = focusedViewModel != null ? focusedViewModel : _viewModels[index];

                            IsDataLoaded = true;
                            NeedApplyChanges = false;
                            _measurementModifiedViewModelData = null;
                        }
                    };
                    _bgworker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Builds the next groups on the calling thread and adds them through
        /// AddNextMeasurementDataToCollection; 0 means the default _noOfPagesToLoad.
        /// </summary>
        private void AddNextMeasurementData(int noOfMeasurementsToLoad = 0)
        {
            int noOfPagesToLoad;
            if (noOfMeasurementsToLoad == 0)
            {
                noOfPagesToLoad = _noOfPagesToLoad;
            }
            else
            {
                noOfPagesToLoad = noOfMeasurementsToLoad;
            }
            List<ThermalReportPreviewContentBaseViewModel> tempData = PrepareNextMeasurementData(noOfPagesToLoad);
            AddNextMeasurementDataToCollection(tempData);
        }

        /// <summary>
        /// Takes ids forward from _nextIndex in groups of _measurementsPerPage and builds each
        /// group's rows. Example: ids a, b, c, two per page, three groups: "a_b", then "c" once the
        /// ids run out mid-group, then an empty group that takes the next extra page or, with none
        /// left, sets IsLastPageLoaded and ends the loop. With _measurementsPerPage 0 nothing is
        /// produced.
        /// </summary>
        private List<ThermalReportPreviewContentBaseViewModel> PrepareNextMeasurementData(int noOfPagesToLoad)
        {
            List<string> singleMeasurement = new List<string>();
            StringBuilder measurement = new StringBuilder();
            List<ThermalReportPreviewContentBaseViewModel> tempData = new List<ThermalReportPreviewContentBaseViewModel>();

            for (int i = 0; i < noOfPagesToLoad; i++)
            {
                for (int j = 0; j < _measurementsPerPage; j++)
                {
                    if (_nextIndex >= _measurementDetailIds.Count)
                    {
                        if (singleMeasurement.Count == 0)
                        {
                            ThermalReportPreviewContentBaseViewModel viewModel = AddNextNewPageViewModels();
                            if (viewModel != null)
                            {
                                tempData.Add(viewModel);
                            }
                            else
                            {
                                IsLastPageLoaded = true;
                                // Ends the outer loop after the break below.
                                i = noOfPagesToLoad;
                            }
                        }
                        break;
                    }
                    if (j == 0)
                    {
                        measurement.Append(_measurementDetailIds[_nextIndex]);
                    }
                    else
                    {
                        measurement.Append(measurementSeparator + _measurementDetailIds[_nextIndex]);
                    }
                    singleMeasurement.Add(_measurementDetailIds[_nextIndex]);
                    _nextIndex++;
                }
                if (singleMeasurement.Count > 0)
                {
                    // One group can yield several rows: its page followed by child pages.
                    List<ThermalReportPreviewContentBaseViewModel> viewModels = GenerateReportPages(measurement.ToString(), singleMeasurement);
                    tempData.AddRange(viewModels);
                    measurement.Clear();
                    singleMeasurement.Clear();
                }
            }

            return tempData;
        }

        /// <summary>
        /// In test mode pages are added synchronously. Otherwise they are added on the dispatcher,
        /// when called on it directly or while the worker has not been cancelled. Trimming the
        /// front follows each add.
        /// </summary>
        private void AddNextMeasurementDataToCollection(List<ThermalReportPreviewContentBaseViewModel> tempData)
        {
            if (tempData.Count > 0)
            {
                if (_isForTestProcess)
                {
                    foreach (ThermalReportPreviewContentBaseViewModel viewmodel in tempData)
                    {
                        _viewModels.Add(viewmodel);
                    }
                    RemovePreviousData();
                    RaisePropertyChanged("ViewModels");
                }
                else
                {
                    // Off the UI thread, rows are added only while the worker has not been
                    // cancelled; without DoWork arguments they are dropped.
                    if (Application.Current.Dispatcher.CheckAccess() || (_eventArgs != null && !_eventArgs.Cancel))
                    {
                        // Invoke blocks until the UI thread has added and trimmed, so the cursors
                        // moved by RemovePreviousData are settled before the worker goes on.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            foreach (ThermalReportPreviewContentBaseViewModel viewmodel in tempData)
                            {
                                _viewModels.Add(viewmodel);
                            }
                            RemovePreviousData();
                            RaisePropertyChanged("ViewModels");
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Parks the first window row if it is the cover, a contents page (any id containing "Table
        /// Of Contents") or the summary, keyed by its id, and reports whether it did so that
        /// callers skip disposing it.
        /// </summary>
        private bool BackUpStandardPreviewData()
        {
            bool isRemoved = false;
            if (_viewModels[0].Id.Equals("Cover Page"))
            {
                _standardPreviewViewModel.Add("Cover Page", _viewModels[0]);
                isRemoved = true;
            }
            else if (_viewModels[0].Id.Contains("Table Of Contents"))
            {
                _standardPreviewViewModel.Add(_viewModels[0].Id, _viewModels[0]);
                isRemoved = true;
            }
            else if (_viewModels[0].Id.Equals("Report Summary"))
            {
                _standardPreviewViewModel.Add("Report Summary", _viewModels[0]);
                isRemoved = true;
            }
            return isRemoved;
        }

        /// <summary>
        /// PDF or DOCX export: after the base preparation, measurement pages are written when the
        /// template has IR image slots, then extra pages if nothing was cancelled or failed, then
        /// standard pages, and the finally block closes the document and restores the preview in
        /// every case. A measurement failure is logged, shown and recorded in
        /// _isReportCreateSuccess, which skips the extra pages but not the standard ones.
        /// </summary>
        protected override void PrepareDocumentForMeasurementData(string filePath, DoWorkEventArgs e, ReportExportOptions exportOption)
        {
            base.PrepareDocumentForMeasurementData(filePath, e, exportOption);

            List<ThermalReportPreviewContentBaseViewModel> tempviewModels = new List<ThermalReportPreviewContentBaseViewModel>();
            try
            {
                if (CancelPending)
                {
                    e.Cancel = true;
                }
                else if (_measurementsPerPage > 0)
                {
                    try
                    {
                        CreateMeasurementViewModelsForToolbarActions(tempviewModels, e, exportOption);
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("Exception", ex);
                        _isReportCreateSuccess = false;
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            _appMessageService.ShowError(LanguageLookup.GetString("ERROR_CREATING_REPORT"), LanguageLookup.GetString("STR_ERROR"));
                        }));
                    }
                }

                if (!CancelPending && _isReportCreateSuccess)
                {
                    CreateNewPageViewModelForToolbarActions(tempviewModels, exportOption);
                }

                CreateStandardViewModelsForToolbarActions(tempviewModels, e, exportOption);

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                _isReportCreateSuccess = false;
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    _appMessageService.ShowError(LanguageLookup.GetString("ERROR_CREATING_REPORT"), LanguageLookup.GetString("STR_ERROR"));
                }));
            }
            finally
            {
                CloseDocumentAndPrepareIntialDataAfterPdfCreate(exportOption);
            }
        }

        /// <summary>
        /// Same sequence as PrepareDocumentForMeasurementData for writing PDF and DOCX together;
        /// the PDF processor and document server are opened here from the two paths instead of
        /// through the base method.
        /// </summary>
        protected override void PrepareDocumentForSaveMeasurementData(string pdffilePath, DoWorkEventArgs e, string docxFilePath)
        {
            List<ThermalReportPreviewContentBaseViewModel> tempviewModels = new List<ThermalReportPreviewContentBaseViewModel>();

            _grid?.CreatePdfProcessor(pdffilePath);
            _grid?.CreateDocumentServer(docxFilePath);

            try
            {
                if (CancelPending)
                {
                    e.Cancel = true;
                }
                else if (_measurementsPerPage > 0)
                {
                    try
                    {
                        CreateMeasurementViewModelsForToolbarActions(tempviewModels, e, downloadBoth: true);
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("Exception", ex);
                        _isReportCreateSuccess = false;
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            _appMessageService.ShowError(LanguageLookup.GetString("ERROR_CREATING_REPORT"), LanguageLookup.GetString("STR_ERROR"));
                        }));
                    }
                }

                if (!CancelPending && _isReportCreateSuccess)
                {
                    CreateNewPageViewModelForToolbarActions(tempviewModels, downloadBoth: true);
                }

                CreateStandardViewModelsForToolbarActions(tempviewModels, e, downloadBoth: true);

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                _isReportCreateSuccess = false;
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    _appMessageService.ShowError(LanguageLookup.GetString("ERROR_CREATING_REPORT"), LanguageLookup.GetString("STR_ERROR"));
                }));
            }
            finally
            {
                CloseDocumentAndPrepareIntialDataAfterPdfCreate(downloadBoth: true);
            }
        }

        /// <summary>
        /// When the first row is an extra page, advances _prevNewPageIndex to it so a backward load
        /// returns it, and reports true so it is not disposed.
        /// </summary>
        private bool RemovePreviousNewPageData()
        {
            if (_viewModels[0].Id.Contains("OtherPageId"))
            {
                _prevNewPageIndex++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Trims the front of the window down to ten rows. A removed measurement page advances
        /// _prevIndex by one page of ids, child rows are only disposed, parked and extra pages go
        /// through their helpers, and any child rows left at the front afterwards are removed so
        /// the window starts at a page's first row. Example: 13 rows remove 3.
        /// </summary>
        private void RemovePreviousData()
        {
            int count = _viewModels.Count;
            if (count > 10)
            {
                for (int i = 0; i < count - 10; i++)
                {
                    if (!BackUpStandardPreviewData() && !RemovePreviousNewPageData())
                    {
                        if (!_viewModels[0].IsChild)
                        {
                            // Advances by a full page, e.g. _prevIndex -1 with two per page
                            // becomes 1, the last id of the removed page.
                            _prevIndex = _prevIndex + _measurementsPerPage;
                        }
                        _viewModels[0].Dispose();
                    }
                    _viewModels.RemoveAt(0);

                    // Looks at the row that is now first.
                    if (!_viewModels[0].IsChild)
                    {
                        _focusedIndex--;
                    }
                    IsFirstPageAvailable = false;
                }
                while (_viewModels.FirstOrDefault().IsChild)
                {
                    _viewModels[0].Dispose();
                    _viewModels.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Walks backward, one page per step. Extra template pages come first, then measurement
        /// ids, then parked standard pages in the order summary, TOC, cover. Each step takes the
        /// ids of one whole page, matching the pages built going forward. When nothing is left at all,
        /// IsFirstPageAvailable is set.
        /// </summary>
        private void AddPreviousMeasurementData(int noOfMeasurementsToLoad = 0)
        {
            int noOfPagesToLoad;
            if (noOfMeasurementsToLoad == 0)
            {
                noOfPagesToLoad = _noOfPagesToLoad;
            }
            else
            {
                noOfPagesToLoad = noOfMeasurementsToLoad;
            }
            List<string> singleMeasurement = new List<string>();
            StringBuilder measurement = new StringBuilder();
            List<ThermalReportPreviewContentBaseViewModel> tempData = new List<ThermalReportPreviewContentBaseViewModel>();

            for (int i = 0; i < noOfPagesToLoad; i++)
            {

                for (int j = 0; j < _measurementsPerPage; j++)
                {
                    // An extra page takes a whole step on its own.
                    ThermalReportPreviewContentBaseViewModel viewModel = AddPreviousNewPagePreviewData();
                    if (viewModel != null)
                    {
                        tempData.Add(viewModel);
                        break;
                    }
                    // Ids are taken last to first and prepended, so the page id reads in forward
                    // order. Example, two per page and _prevIndex 3: id3, then id2 gives
                    // "id2_id3", leaving _prevIndex at 1.
                    if (_prevIndex >= 0)
                    {
                        if (j == 0)
                        {
                            measurement.Append(_measurementDetailIds[_prevIndex]);
                        }
                        else
                        {
                            measurement.Insert(0, _measurementDetailIds[_prevIndex] + measurementSeparator);
                        }
                        singleMeasurement.Add(_measurementDetailIds[_prevIndex]);
                        _prevIndex--;
                    }
                    if (singleMeasurement.Count != 0)
                    {
                        // Stops at a page boundary so the page matches forward grouping: ids 0 to
                        // 2 at two per page form pages [0,1] and [2], and going back from 2 the
                        // check (1 + 1) % 2 == 0 ends that page after id 2 alone.
                        if ((_prevIndex + 1) % _measurementsPerPage == 0)
                        {
                            break;
                        }
                        continue;
                    }
                    // No extra page and no id left: parked standard pages come back one per step.
                    viewModel = AddStandardPreviewData();
                    if (viewModel != null)
                    {
                        tempData.Add(viewModel);
                        break;
                    }
                    if (_standardPreviewViewModel.Count != 0)
                    {
                        break;
                    }
                    IsFirstPageAvailable = true;
                    break;
                }
                if (singleMeasurement.Count > 0)
                {
                    singleMeasurement.Reverse();
                    // We need to reverse the order of measurements in a page.
                    List<ThermalReportPreviewContentBaseViewModel> viewModels = GenerateReportPages(measurement.ToString(), singleMeasurement);
                    tempData.AddRange(viewModels);
                    _focusedIndex++;
                    measurement.Clear();
                    singleMeasurement.Clear();
                }
            }

            AddPreviousMeasurementDataToCollection(tempData);
        }

        /// <summary>
        /// Returns the next extra page and advances the cursor, or null once all have been
        /// appended.
        /// </summary>
        private ThermalReportPreviewContentBaseViewModel AddNextNewPageViewModels()
        {
            ThermalReportPreviewContentBaseViewModel viewModel = null;
            if (_nextNewPageIndex < _addNewPageViewModels.Count)
            {
                viewModel = _addNewPageViewModels[_nextNewPageIndex++];
            }
            return viewModel;
        }

        /// <summary>
        /// Returns the extra page before the window and moves the cursor back, or null at -1.
        /// </summary>
        private ThermalReportPreviewContentBaseViewModel AddPreviousNewPagePreviewData()
        {
            if (_prevNewPageIndex >= 0)
            {
                return _addNewPageViewModels[_prevNewPageIndex--];
            }
            return null;
        }

        /// <summary>
        /// Puts backward-loaded rows in front. tempData lists groups last to first, each as a page
        /// followed by its children; a page goes to index 0 and its children right after it.
        /// Example: [P2, C2, P1] becomes P1, P2, C2. The test path inserts every row at index 0.
        /// The far end is trimmed afterwards.
        /// </summary>
        private void AddPreviousMeasurementDataToCollection(List<ThermalReportPreviewContentBaseViewModel> tempData)
        {
            if (tempData.Count > 0)
            {
                if (_isForTestProcess)
                {
                    foreach (ThermalReportPreviewContentBaseViewModel viewmodel in tempData)
                    {
                        _viewModels.Insert(0, viewmodel);
                    }
                    RemoveNextMeasurementData();
                    RaisePropertyChanged("ViewModels");
                }
                else
                {
                    // Same dispatch rule as AddNextMeasurementDataToCollection.
                    if (Application.Current.Dispatcher.CheckAccess() || (_eventArgs != null && !_eventArgs.Cancel))
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            int i = 1;
                            foreach (ThermalReportPreviewContentBaseViewModel viewmodel in tempData)
                            {
                                if (viewmodel.IsChild)
                                {
                                    _viewModels.Insert(i, viewmodel);
                                    i++;
                                }
                                else
                                {
                                    _viewModels.Insert(0, viewmodel);
                                    i = 1;
                                }
                            }
                            RemoveNextMeasurementData();
                            RaisePropertyChanged("ViewModels");
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Returns parked standard pages in reverse document order, removing each: summary, then
        /// the highest-numbered contents page, then the cover; null when none of these remain.
        /// </summary>
        private ThermalReportPreviewContentBaseViewModel AddStandardPreviewData()
        {
            int count = _standardPreviewViewModel.Count;
            ThermalReportPreviewContentBaseViewModel viewmodel = null;
            if (_standardPreviewViewModel.TryGetValue("Report Summary", out viewmodel))
            {
                _focusedIndex++;
                _standardPreviewViewModel.Remove("Report Summary");
            }
            else
            {
                // Probes from the parking count down, e.g. TOC1, TOC2 and cover parked give 3, so
                // TOC3 misses and TOC2 is returned.
                for (int i = count; i > 0; i--)
                {
                    if (_standardPreviewViewModel.TryGetValue("Table Of Contents" + i.ToString(), out viewmodel))
                    {
                        _standardPreviewViewModel.Remove("Table Of Contents" + i.ToString());
                        break;
                    }
                }
                if (viewmodel == null)
                {
                    if (_standardPreviewViewModel.TryGetValue("Cover Page", out viewmodel))
                    {
                        _focusedIndex++;
                        _standardPreviewViewModel.Remove("Cover Page");
                    }
                }
            }
            return viewmodel;
        }

        /// <summary>
        /// Trims the back of the window down to ten rows. Trailing extra pages are dropped first
        /// without disposal, moving _nextNewPageIndex back. Then rows past the tenth are disposed,
        /// each removed page rewinding _nextIndex; if the cut lands inside a group, the rest of
        /// that group is removed too so no child row is left without its page.
        /// </summary>
        private void RemoveNextMeasurementData()
        {
            int count = _viewModels.Count;
            if (count > 10)
            {
                bool isRemoved = false;
                for (int i = count - 1; i >= 10; i--)
                {
                    if (!_viewModels[i].Id.Contains("OtherPageId"))
                    {
                        break;
                    }
                    _nextNewPageIndex--;
                    _viewModels.RemoveAt(i);
                    count--;
                    IsLastPageLoaded = false;
                }

                for (int i = count - 1; i >= 10; i--)
                {
                    if (_viewModels[i].IsChild)
                    {
                        isRemoved = true;
                    }
                    else
                    {
                        isRemoved = false;
                    }
                    _viewModels[i].Dispose();
                    _viewModels.RemoveAt(i);
                    if (!isRemoved)
                    {
                        // A partial last page is rewound by one id, a full page by a whole page:
                        // two per page with _nextIndex 5 gives 4, then 4 gives 2.
                        if (_nextIndex % _measurementsPerPage != 0)
                        {
                            _nextIndex--;
                        }
                        else
                        {
                            _nextIndex -= _measurementsPerPage;
                        }
                    }
                }
                // The children still at the end of the cut group are removed, then their page,
                // rewinding once more.
                if (isRemoved)
                {
                    while (_viewModels.LastOrDefault().IsChild)
                    {
                        _viewModels[_viewModels.Count - 1].Dispose();
                        _viewModels.RemoveAt(_viewModels.Count - 1);
                    }
                    _viewModels[_viewModels.Count - 1].Dispose();
                    _viewModels.RemoveAt(_viewModels.Count - 1);
                    if (_nextIndex % _measurementsPerPage != 0)
                    {
                        _nextIndex--;
                    }
                    else
                    {
                        _nextIndex -= _measurementsPerPage;
                    }
                }
            }
        }

        /// <summary>
        /// Focuses an extra page, loading it when outside the window. The window is rebuilt past
        /// all measurements: _nextIndex at the id count so the forward load yields only extra
        /// pages, starting with this one, and one backward step brings the previous extra page or
        /// the last measurement page.
        /// </summary>
        private void UpdateCurrentViewNewPageData(string page)
        {
            _measurementModifiedViewModelData = null;
            NeedApplyChanges = false;
            int index = _viewModels.FindIndex(item => item.Id.Equals(page));

            if (index >= 0)
            {
                // Focus to the existing model, so no need to create a new one here.
                ThermalReportPreviewContentBaseViewModel focusedbaseView = _viewModels[index];
                FocusedRow = null;
                FocusedRow = focusedbaseView;
            }
            else
            {
                // The test path runs the same loads synchronously on the calling thread.
                if (_isForTestProcess)
                {
                    ClearCurrentPreviewData();
                    _nextIndex = _measurementDetailIds.Count;
                    _prevIndex = _nextIndex - 1;
                    _nextNewPageIndex = _addNewPageViewModels.FindIndex(item => item.Id.Equals(page));
                    _prevNewPageIndex = _nextNewPageIndex - 1;
                    AddNextMeasurementData(2);
                    AddPreviousMeasurementData(1);
                    ThermalReportPreviewContentBaseViewModel focusedbaseView = _viewModels[0];
                    FocusedRow = null;
                    FocusedRow = focusedbaseView;
                }
                else
                {

                    if (_bgworker != null && _bgworker.IsBusy)
                    {
                        return;
                    }
                    // The window is cleared on the UI thread before the worker resets the cursors
                    // and loads.
                    ClearCurrentPreviewData();
                    ShowLoadingAnimation();
                    CreateBackgroundWorker();
                    _bgworker.DoWork += (s, e) =>
                    {
                        _eventArgs = e;
                        _nextIndex = _measurementDetailIds.Count;
                        _prevIndex = _nextIndex - 1;
                        int templatePageIndex = _addNewPageViewModels.FindIndex(item => item.Id.Equals(page));
                        _nextNewPageIndex = templatePageIndex;
                        _prevNewPageIndex = templatePageIndex - 1;
                        AddNextMeasurementData(2);
                        AddPreviousMeasurementData(1);
                    };
                    _bgworker.RunWorkerCompleted += (s, e) =>
                    {
                        if (!e.Cancelled)
                        {
                            FocusedRow = null;
                            FocusedRow = _viewModels.FirstOrDefault(item => item.Id.Contains(page));
                            HideLoadingAnimation();
                            RaisePropertyChanged("ViewModels");
                        }
                    };
                    _bgworker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Focuses the page holding a measurement id, loading around it when needed. In the window:
        /// focus it, and if it is the first row with earlier content, load one step back. Outside:
        /// if the page before it is loaded, load one group forward; else if the page after it is
        /// loaded, load two steps back; else rebuild the window around it.
        /// </summary>
        private void UpdateCurrentViewWithMeasurementData(string page)
        {
            _measurementModifiedViewModelData = null;
            NeedApplyChanges = false;
            // Contains because a page id joins several ids, e.g. "a_b" matches "b".
            int index = _viewModels.FindIndex(item => item.Id.Contains(page));
            ThermalReportPreviewContentBaseViewModel focusedbaseView;
            if (index >= 0)
            {
                // Focus to the existing model, so no need to create a new one here.
                focusedbaseView = _viewModels[index];
                if (index == 0 && !IsFirstPageAvailable)
                {
                    PrepareImmediatePreviousData(page, 1);
                }
                FocusedRow = null;
                FocusedRow = focusedbaseView;
            }
            else
            {
                int currentIndex = _measurementDetailIds.FindIndex(item => item.Equals(page));
                // Example, two per page: target index 6 looks for the page holding id 4, then for
                // the one holding id 8.
                int availableIndex = currentIndex - _measurementsPerPage;
                ThermalReportPreviewContentBaseViewModel immediatePrevViewModel = null;
                if (availableIndex >= 0)
                {
                    immediatePrevViewModel = _viewModels.FirstOrDefault(item => item.Id.Contains(_measurementDetailIds[availableIndex]));
                }
                if (immediatePrevViewModel == null)
                {
                    availableIndex = currentIndex + _measurementsPerPage;
                    if (availableIndex < _measurementDetailIds.Count)
                    {
                        immediatePrevViewModel = _viewModels.FirstOrDefault(item => item.Id.Contains(_measurementDetailIds[availableIndex]));
                    }
                    if (immediatePrevViewModel == null)
                    {
                        // Also reached with -1 when the id is not in the list; that call clears
                        // the window and only hides the animation.
                        PrepareMeasurementDataForCurrentViewUpdate(currentIndex);
                    }
                    else
                    {
                        PrepareImmediatePreviousData(page, 2);
                    }
                }
                else
                {
                    PrepareImmediateNextData();
                }
            }
        }

        /// <summary>
        /// Loads one group forward on the worker and focuses the last row.
        /// </summary>
        private void PrepareImmediateNextData()
        {
            if (_bgworker != null && _bgworker.IsBusy)
            {
                return;
            }
            ShowLoadingAnimation();
            CreateBackgroundWorker();
            _bgworker.DoWork += (s, e) =>
            {
                _eventArgs = e;
                AddNextMeasurementData(1);
            };
            _bgworker.RunWorkerCompleted += (s, e) =>
            {
                if (!e.Cancelled)
                {
                    FocusedRow = null;
                    FocusedRow = _viewModels[_viewModels.Count - 1];
                    HideLoadingAnimation();
                    _measurementModifiedViewModelData = null;
                    NeedApplyChanges = false;
                }
            };
            _bgworker.RunWorkerAsync();
        }

        /// <summary>
        /// Loads noOfData steps backward on the worker and focuses the first row whose id contains
        /// page.
        /// </summary>
        private void PrepareImmediatePreviousData(string page, int noOfData)
        {
            if (_bgworker != null && _bgworker.IsBusy)
            {
                return;
            }
            ShowLoadingAnimation();
            CreateBackgroundWorker();
            _bgworker.DoWork += (s, e) =>
            {
                _eventArgs = e;
                AddPreviousMeasurementData(noOfData);
            };
            _bgworker.RunWorkerCompleted += (s, e) =>
            {
                if (!e.Cancelled)
                {
                    FocusedRow = null;
                    FocusedRow = _viewModels.FirstOrDefault(x => x.Id.Contains(page));
                    HideLoadingAnimation();
                    _measurementModifiedViewModelData = null;
                    NeedApplyChanges = false;
                }
            };
            _bgworker.RunWorkerAsync();
        }

        /// <summary>
        /// Disposes the previous worker and creates a cancellable one; each caller attaches its own
        /// DoWork and RunWorkerCompleted handlers afterwards.
        /// </summary>
        private void CreateBackgroundWorker()
        {
            if (_bgworker != null)
            {
                _bgworker.Dispose();
            }
            _bgworker = null;
            _bgworker = new BackgroundWorker();
            _bgworker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Ends a load: marks data loaded, allows scroll loads again and hides the progress
        /// message.
        /// </summary>
        private void HideLoadingAnimation()
        {
            IsDataLoaded = true;
            _inProgress = false;
            ShowProgresss(false, "");
        }
        /// <summary>
        /// Starts a load: blocks scroll loads through _inProgress and shows the localized loading
        /// message.
        /// </summary>
        private void ShowLoadingAnimation()
        {
            _inProgress = true;
            IsDataLoaded = false;
            ShowProgresss(true, LanguageLookup.GetString("LOADING_DATA"));
        }

        /// <summary>
        /// Rebuilds the window around the id at currentIndex: the window is cleared, extra-page
        /// cursors reset, _nextIndex moved to the start of that id's page, and the worker loads two
        /// groups forward, then 3 minus the row count steps back, with another forward load when
        /// still short near the end. A negative index leaves the window empty and only hides the
        /// animation.
        /// </summary>
        private void PrepareMeasurementDataForCurrentViewUpdate(int currentIndex)
        {
            if (_bgworker != null && _bgworker.IsBusy)
            {
                return;
            }
            ShowLoadingAnimation();
            ClearCurrentPreviewData();
            _prevNewPageIndex = -1;
            _nextNewPageIndex = 0;
            if (currentIndex >= 0)
            {
                // Start of the target's page. Two per page: index 4 gives 5 / 2 = 2 with a
                // remainder, so 2 * 2 = 4; index 5 gives 6 / 2 = 3 with none, so 3 * 2 - 2 = 4.
                int pageIndex = currentIndex + 1;
                int i = pageIndex / _measurementsPerPage;
                if (pageIndex % _measurementsPerPage == 0)
                {
                    _nextIndex = (i * _measurementsPerPage) - _measurementsPerPage;
                }
                else
                {
                    _nextIndex = (i * _measurementsPerPage);
                }
                _prevIndex = _nextIndex - 1;
                if (_bgworker != null && _bgworker.IsBusy)
                {
                    return;
                }
                CreateBackgroundWorker();
                _bgworker.DoWork += (s, e) =>
                {
                    _eventArgs = e;
                    AddNextMeasurementData(2);
                    // Reads the row count after the forward load, so two loaded rows leave one
                    // backward step.
                    AddPreviousMeasurementData(3 - _viewModels.Count);
                    if (_viewModels.Count < 3)
                    {
                        AddNextMeasurementData(3 - _viewModels.Count);
                    }
                };
                _bgworker.RunWorkerCompleted += (s, e) =>
                {
                    if (!e.Cancelled)
                    {
                        FocusedRow = null;
                        // Focus goes to the page containing the target id, not to the first row.
                        FocusedRow = _viewModels.FirstOrDefault(x => x.Id.Contains(_measurementDetailIds[currentIndex]));
                        HideLoadingAnimation();
                        _measurementModifiedViewModelData = null;
                        NeedApplyChanges = false;
                    }
                };
                _bgworker.RunWorkerAsync();
            }
            else
            {
                HideLoadingAnimation();
            }
        }

        /// <summary>
        /// Focuses a cover, contents or summary page. Outside the window the preview is rebuilt
        /// from the start on the calling thread and the page focused at once; with fewer than seven
        /// rows the default number of groups is then appended on the worker.
        /// </summary>
        private void UpdateCurrentViewWithStandardData(string page)
        {
            _measurementModifiedViewModelData = null;
            NeedApplyChanges = false;
            int index = _viewModels.FindIndex(item => item.Id.Contains(page));
            if (index >= 0)
            {
                ThermalReportPreviewContentBaseViewModel focusedbaseView = _viewModels[index];
                FocusedRow = null;
                FocusedRow = focusedbaseView;
            }
            else
            {
                ShowLoadingAnimation();
                ClearAndCreateStandardViewModelData();
                FocusedRow = null;
                FocusedRow = _viewModels.FirstOrDefault(item => item.Id.Contains(page));
                if (_viewModels.Count < 7)
                {
                    if (_bgworker != null && _bgworker.IsBusy)
                    {
                        HideLoadingAnimation();
                        return;
                    }
                    CreateBackgroundWorker();
                    _bgworker.DoWork += (s, e) =>
                    {
                        _eventArgs = e;
                        AddNextMeasurementData();
                    };
                    _bgworker.RunWorkerCompleted += (s, e) =>
                    {
                        if (!e.Cancelled)
                        {
                            HideLoadingAnimation();
                        }
                    };
                    _bgworker.RunWorkerAsync();
                }
                else
                {
                    HideLoadingAnimation();
                }
            }
        }

        /// <summary>
        /// Builds a fresh widget dictionary from all template tags, keyed by tag name so the
        /// generation services and option edits find slots such as "IR Image2" or "MarkerInfo1".
        /// Tags not listed are ignored, and a repeated tag throws ArgumentException from
        /// Dictionary.Add.
        /// </summary>
        private Dictionary<string, ReportTemplateUtilizationViewModelBase> CreateMeasurementViewModelData()
        {
            Dictionary<string, ReportTemplateUtilizationViewModelBase> templateViewModels = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();

            foreach (AdvanceReportTagItem tagItem in _tagItems)
            {
                string tag = tagItem.Tag;
                switch (tag)
                {
                    case "IR Image1":
                    case "IR Image2":
                    case "IR Image3":
                    case "IR Image4":
                    case "IR Image5":
                    case "IR Image6":
                    case "Visible Light Image1":
                    case "Visible Light Image2":
                    case "Visible Light Image3":
                    case "Visible Light Image4":
                    case "Photo Notes Image1":
                    case "Photo Notes Image2":
                    case "Photo Notes Image3":
                    case "Photo Notes Image4":
                        {
                            ReportMeasurementImageViewModel reportImageViewModel = new ReportMeasurementImageViewModel();
                            reportImageViewModel.Id = tag;
                            // Image geometry starts from the defaults and is then replaced by the
                            // tag's size; the "Basic" case keeps the default size.
                            GenerateReportImageViewModel(tagItem, reportImageViewModel);
                            templateViewModels.Add(tag, reportImageViewModel);
                            reportImageViewModel.Width = tagItem.Width;
                            reportImageViewModel.Height = tagItem.Height;
                            break;
                        }
                    case "Measurement Titles":
                    case "Measurement Titles1":
                    case "Measurement Titles2":
                    case "Measurement Titles3":
                    case "Measurement Titles4":
                    case "Measurement Titles5":
                    case "Measurement Titles6":
                        {
                            ReportTextViewModel reportTextViewModel = new ReportTextViewModel();
                            reportTextViewModel.Id = tag;
                            GenerateReportTextViewModel(tagItem, reportTextViewModel);
                            reportTextViewModel.TextAllignment = System.Windows.HorizontalAlignment.Stretch;
                            templateViewModels.Add(tag, reportTextViewModel);
                            break;
                        }
                    case "Notes1":
                    case "Notes2":
                    case "Notes3":
                    case "Notes4":
                    case "Notes5":
                    case "Notes6":
                        {
                            ReportNotesViewModel reportNotesViewModel = new ReportNotesViewModel();
                            reportNotesViewModel.Id = tag;
                            // Writes the shared notes Y onto the tag item itself, so the
                            // template's tag list keeps the change.
                            tagItem.RelativeY = _notesYPlacement;
                            GenerateReportNotesViewModels(tagItem, ref reportNotesViewModel);
                            templateViewModels.Add(tag, reportNotesViewModel);
                            break;
                        }
                    case "Cover Page Footer":
                    case "Header":
                        {
                            // Header and footer keep the tag's font family, colour and decoration.
                            ReportTextViewModel reportTextViewModel = new ReportTextViewModel(tagItem.Styles?.TextFontFamilyName, tagItem.Styles?.ObjectColor, tagItem.Styles?.TextDecorator);
                            reportTextViewModel.Id = tag;
                            GenerateReportTextViewModel(tagItem, reportTextViewModel);
                            templateViewModels.Add(tag, reportTextViewModel);
                            break;
                        }
                    case "Basic":
                        {
                            ReportMeasurementImageViewModel reportImageViewModel = new ReportMeasurementImageViewModel();
                            reportImageViewModel.Id = tag;
                            GenerateReportImageViewModel(tagItem, reportImageViewModel);
                            templateViewModels.Add("Basic", reportImageViewModel);
                            break;
                        }
                    case "ImageInfo1":
                    case "ImageInfo2":
                    case "ImageInfo3":
                    case "ImageInfo4":
                        {
                            ReportInfoViewModel reportInfoViewModel = new ReportInfoViewModel();
                            reportInfoViewModel.Id = tag;
                            // Info widgets are made 5 taller than their tag.
                            GenerateReportInfoViewModels(tagItem, ref reportInfoViewModel);
                            templateViewModels.Add(tag, reportInfoViewModel);
                            break;
                        }
                    case "MarkerInfo1":
                    case "MarkerInfo2":
                    case "MarkerInfo3":
                    case "MarkerInfo4":
                        {
                            ReportMarkerInfoViewModel reportMarkerInfoViewModel = new ReportMarkerInfoViewModel();
                            reportMarkerInfoViewModel.Id = tag;
                            GenerateReportMarkerInfoViewModels(tagItem, ref reportMarkerInfoViewModel);
                            templateViewModels.Add(tag, reportMarkerInfoViewModel);
                            break;
                        }
                    case "IsExclude Footer":
                        {
                            bool isExcludeFooter = Convert.ToBoolean(tagItem.Value);
                            break;
                        }
                    case "Divider":
                        {
                            ReportDividerViewModel reportDividerViewModel = new ReportDividerViewModel();
                            reportDividerViewModel.Id = tag;
                            GenerateRepoteDividerViewModel(tagItem, ref reportDividerViewModel);
                            templateViewModels.Add(tag, reportDividerViewModel);
                            break;
                        }
                    case "Basic Building Diagnostic":
                    case "Basic Building Diagnostic1":
                    case "Basic Building Diagnostic2":
                    case "Basic Building Diagnostic3":
                        {
                            ReportBasicBuildingDiagnosticViewModel reportBasicBuildingDiagnosticViewModel = new ReportBasicBuildingDiagnosticViewModel();
                            reportBasicBuildingDiagnosticViewModel.Id = tag;
                            GenerateBasicBuildingDiagnosticMechanicalViewModel(tagItem, reportBasicBuildingDiagnosticViewModel);
                            templateViewModels.Add(tag, reportBasicBuildingDiagnosticViewModel);
                            break;
                        }
                    case "Basic Electromechanical":
                    case "Basic Electromechanical1":
                    case "Basic Electromechanical2":
                    case "Basic Electromechanical3":
                        {
                            ReportBasicElectromechanicalViewModel reportBasicElectromechanicalViewModel = new ReportBasicElectromechanicalViewModel();
                            reportBasicElectromechanicalViewModel.Id = tag;
                            GenerateBasicBuildingDiagnosticMechanicalViewModel(tagItem, reportBasicElectromechanicalViewModel);
                            templateViewModels.Add(tag, reportBasicElectromechanicalViewModel);
                            break;
                        }
                    case "Annotations1":
                    case "Annotations2":
                    case "Annotations3":
                    case "Annotations4":
                    case "Annotations5":
                    case "Annotations6":
                        {
                            ReportAnnotationsViewModel reportAnnotationsViewModel = new ReportAnnotationsViewModel();
                            reportAnnotationsViewModel.Id = tag;
                            GenerateReportAnnotationsViewModels(tagItem, reportAnnotationsViewModel);
                            templateViewModels.Add(tag, reportAnnotationsViewModel);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            return templateViewModels;
        }
        /// <summary>
        /// Acoustic-page variant: only slot 1 of each kind, every widget fixed in place and size,
        /// and photo notes at a fixed width of 510.
        /// </summary>
        private Dictionary<string, ReportTemplateUtilizationViewModelBase> CreateAcousticMeasurementViewModelData()
        {
            Dictionary<string, ReportTemplateUtilizationViewModelBase> templateViewModels = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();

            foreach (AdvanceReportTagItem tagItem in _tagItems)
            {
                string tag = tagItem.Tag;
                switch (tag)
                {
                    case "IR Image1":
                        {
                            ReportMeasurementImageViewModel itemViewModel = new ReportMeasurementImageViewModel();
                            itemViewModel.Id = tag;
                            GenerateReportImageViewModel(tagItem, itemViewModel);
                            templateViewModels.Add(tag, itemViewModel);
                            itemViewModel.Width = tagItem.Width;
                            itemViewModel.Height = tagItem.Height;
                            itemViewModel.IsMovable = false;
                            itemViewModel.CanResize = false;
                            break;
                        }

                    case "Acoustic Photo Notes Image1":
                        {
                            ReportPhotoNoteViewModel itemViewModel = new ReportPhotoNoteViewModel();
                            itemViewModel.Id = tag;
                            itemViewModel.X = tagItem.RelativeX;
                            itemViewModel.Y = tagItem.RelativeY;
                            itemViewModel.IsVisible = tagItem.IsVisible;
                            itemViewModel.MinWidth = _defaultTextMinWidth;
                            itemViewModel.MinHeight = _defaultTextHeight;
                            itemViewModel.Width = 510;
                            itemViewModel.Height = tagItem.Height;
                            itemViewModel.IsMovable = false;
                            itemViewModel.CanResize = false;
                            templateViewModels.Add(tag, itemViewModel);
                            break;
                        }
                    case "Measurement Titles1":
                        {
                            ReportTextViewModel itemViewModel = new ReportTextViewModel();
                            itemViewModel.Id = tag;
                            GenerateReportTextViewModel(tagItem, itemViewModel);
                            itemViewModel.TextAllignment = System.Windows.HorizontalAlignment.Stretch;
                            templateViewModels.Add(tag, itemViewModel);
                            itemViewModel.CanResize = false;
                            itemViewModel.IsMovable = false;
                            break;
                        }
                    case "Notes1":
                        {

                            ReportNotesViewModel itemViewModel = new ReportNotesViewModel();
                            itemViewModel.Id = tag;
                            tagItem.RelativeY = _notesYPlacement;
                            GenerateReportNotesViewModels(tagItem, ref itemViewModel);
                            templateViewModels.Add(tag, itemViewModel);
                            itemViewModel.CanResize = false;
                            itemViewModel.IsMovable = false;
                            break;
                        }
                    case "Cover Page Footer":
                    case "Header":
                        {
                            ReportTextViewModel itemViewModel = new ReportTextViewModel(tagItem.Styles?.TextFontFamilyName, tagItem.Styles?.ObjectColor, tagItem.Styles?.TextDecorator);
                            itemViewModel.Id = tag;
                            GenerateReportTextViewModel(tagItem, itemViewModel);
                            templateViewModels.Add(tag, itemViewModel);
                            itemViewModel.CanResize = false;
                            itemViewModel.IsMovable = false;
                            break;
                        }
                    case "ImageInfo1":
                        {
                            ReportInfoViewModel itemViewModel = new ReportInfoViewModel();
                            itemViewModel.Id = tag;
                            GenerateReportInfoViewModels(tagItem, ref itemViewModel);
                            templateViewModels.Add(tag, itemViewModel);
                            itemViewModel.IsMovable = false;
                            itemViewModel.CanResize = false;
                            break;
                        }

                    case "IsExclude Footer":
                        {
                            bool isExcludeFooter = Convert.ToBoolean(tagItem.Value);
                            break;
                        }
                    case "Divider":
                        {
                            ReportDividerViewModel itemViewModel = new ReportDividerViewModel();
                            itemViewModel.Id = tag;
                            GenerateRepoteDividerViewModel(tagItem, ref itemViewModel);
                            templateViewModels.Add(tag, itemViewModel);
                            itemViewModel.IsMovable = false;
                            itemViewModel.CanResize = false;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            return templateViewModels;
        }
        /// <summary>
        /// Variant for non-acoustic pages of an acoustic report: image, title and notes in slot 1,
        /// fixed in place and size, with notes moved to Y 290.
        /// </summary>
        private Dictionary<string, ReportTemplateUtilizationViewModelBase> CreateNonThermalMeasurementViewModelData()
        {
            Dictionary<string, ReportTemplateUtilizationViewModelBase> templateViewModels = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();

            foreach (AdvanceReportTagItem tagItem in _tagItems)
            {
                string tag = tagItem.Tag;
                switch (tag)
                {
                    case "IR Image1":
                        {
                            ReportMeasurementImageViewModel itemViewModel = new ReportMeasurementImageViewModel();
                            itemViewModel.Id = tag;
                            GenerateReportImageViewModel(tagItem, itemViewModel);
                            itemViewModel.CanResize = false;
                            itemViewModel.IsMovable = false;
                            templateViewModels.Add(tag, itemViewModel);
                            itemViewModel.Width = tagItem.Width;
                            itemViewModel.Height = tagItem.Height;
                            break;
                        }
                    case "Measurement Titles1":
                        {
                            ReportTextViewModel itemViewModel = new ReportTextViewModel();
                            itemViewModel.Id = tag;
                            GenerateReportTextViewModel(tagItem, itemViewModel);
                            itemViewModel.TextAllignment = System.Windows.HorizontalAlignment.Stretch;
                            itemViewModel.CanResize = false;
                            itemViewModel.IsMovable = false;
                            templateViewModels.Add(tag, itemViewModel);
                            break;
                        }
                    case "Notes1":
                        {
                            ReportNotesViewModel itemViewModel = new ReportNotesViewModel();
                            itemViewModel.Id = tag;
                            tagItem.RelativeY = 290;
                            GenerateReportNotesViewModels(tagItem, ref itemViewModel);
                            itemViewModel.CanResize = false;
                            itemViewModel.IsMovable = false;
                            templateViewModels.Add(tag, itemViewModel);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            return templateViewModels;
        }

        /// <summary>
        /// Builds the rows for one group of ids. Acoustic reports choose the builder and service
        /// from the group's category; other reports use all tags and the first service in the
        /// dictionary. The factory may split the group into several rows, each row past the first
        /// shifts later contents entries by one, and the editor is attached only outside PDF
        /// creation.
        /// </summary>
        private List<ThermalReportPreviewContentBaseViewModel> GenerateReportPages(string id, List<string> measurementIds)
        {
            Dictionary<string, ReportTemplateUtilizationViewModelBase> templateViewModels;

            if (_reportType == ReportType.DevExpress_BASIC_ACOUSTIC)
            {
                if (MeasurementCategoryInfo[id] == MeasurementCategory.AcousticMeasurement)
                {
                    templateViewModels = CreateAcousticMeasurementViewModelData();
                    _thermalReportDataGeneration[MeasurementCategory.AcousticMeasurement].GetReportData(measurementIds, templateViewModels);
                }
                else
                {
                    IImageMeasurementReportDataGenerationService item = _thermalReportDataGeneration[MeasurementCategory.ThermalImage];
                    templateViewModels = CreateNonThermalMeasurementViewModelData();
                    item.GetReportData(measurementIds, templateViewModels);

                }

            }
            else
            {
                templateViewModels = CreateMeasurementViewModelData();
                _thermalReportDataGeneration.First().Value.GetReportData(measurementIds, templateViewModels);
            }


            List<ThermalReportPreviewContentBaseViewModel> listOfDataGenerated = _thermalReportPageBreakFactory.GetReportPages(id, templateViewModels);

            // Example: three rows returned means two extra pages for the contents numbers.
            if ((listOfDataGenerated.Count - 1) > 0)
            {
                UpdateTocPageNumbers(measurementIds, listOfDataGenerated.Count - 1);
            }

            if (!_isPdfCreateInProcess)
            {
                InjectEditorCapability(listOfDataGenerated);
            }
            return listOfDataGenerated;
        }

        /// <summary>
        /// Attaches the shared template editor to each generated page.
        /// </summary>
        private void InjectEditorCapability(IEnumerable<ThermalReportPreviewContentBaseViewModel> tempReportPages)
        {
            foreach (ThermalReportPreviewContentBaseViewModel item in tempReportPages)
                item.InjectEditor(_templateEditor);
        }

        /// <summary>
        /// Copies size, position and visibility from the tag; used for both diagnostic and
        /// electromechanical widgets.
        /// </summary>
        private void GenerateBasicBuildingDiagnosticMechanicalViewModel(AdvanceReportTagItem tagItem, ReportTemplateUtilizationViewModelBase reportBasicBuildingDiagnosticViewModel)
        {
            reportBasicBuildingDiagnosticViewModel.Width = tagItem.Width;
            reportBasicBuildingDiagnosticViewModel.Height = tagItem.Height;
            reportBasicBuildingDiagnosticViewModel.X = tagItem.RelativeX;
            reportBasicBuildingDiagnosticViewModel.Y = tagItem.RelativeY;
            reportBasicBuildingDiagnosticViewModel.IsVisible = tagItem.IsVisible;
        }

        /// <summary>
        /// Text comes from the tag's Value when it is a string and is null otherwise; font and
        /// alignment are reset to defaults.
        /// </summary>
        private void GenerateReportTextViewModel(AdvanceReportTagItem tagItem, ReportTextViewModel reportTextViewModel)
        {
            reportTextViewModel.DisplatText = tagItem.Value as string;
            reportTextViewModel.Width = tagItem.Width;
            reportTextViewModel.Height = tagItem.Height;
            reportTextViewModel.X = tagItem.RelativeX;
            reportTextViewModel.Y = tagItem.RelativeY;
            reportTextViewModel.IsVisible = tagItem.IsVisible;
            reportTextViewModel.MinWidth = _defaultTextMinWidth;
            reportTextViewModel.MinHeight = _defaultTextHeight;
            reportTextViewModel.TextFontSize = _defaultFontSize;
            reportTextViewModel.TextFontWeight = System.Windows.FontWeights.Normal;
            reportTextViewModel.TextFontStyle = System.Windows.FontStyles.Normal;
            reportTextViewModel.TextAllignment = System.Windows.HorizontalAlignment.Left;
        }

        /// <summary>
        /// Position and visibility come from the tag, size from the defaults; callers override the
        /// size where the tag's own size is wanted.
        /// </summary>
        private void GenerateReportImageViewModel(AdvanceReportTagItem tagItem, ReportMeasurementImageViewModel reportImageViewModel)
        {
            reportImageViewModel.Width = _defaultImageWidth;
            reportImageViewModel.Height = _defaultImageHeigt;
            reportImageViewModel.X = tagItem.RelativeX;
            reportImageViewModel.Y = tagItem.RelativeY;
            reportImageViewModel.IsVisible = tagItem.IsVisible;
            reportImageViewModel.MinWidth = _defaultTextMinWidth;
            reportImageViewModel.MinHeight = _defaultTextHeight;
        }

        /// <summary>
        /// Copies the tag geometry with 5 added to the height and returns the same instance.
        /// </summary>
        private ReportInfoViewModel GenerateReportInfoViewModels(AdvanceReportTagItem tagItem, ref ReportInfoViewModel reportInfoViewModel)
        {
            reportInfoViewModel.Width = tagItem.Width;
            reportInfoViewModel.Height = tagItem.Height + 5;
            reportInfoViewModel.X = tagItem.RelativeX;
            reportInfoViewModel.Y = tagItem.RelativeY;
            reportInfoViewModel.IsVisible = tagItem.IsVisible;
            reportInfoViewModel.MinWidth = _defaultTextMinWidth;
            reportInfoViewModel.MinHeight = _defaultTextHeight;
            return reportInfoViewModel;
        }

        /// <summary>
        /// Copies the tag geometry and returns the same instance.
        /// </summary>
        private ReportMarkerInfoViewModel GenerateReportMarkerInfoViewModels(AdvanceReportTagItem tagItem, ref ReportMarkerInfoViewModel reportMarkerInfoViewModel)
        {
            reportMarkerInfoViewModel.Width = tagItem.Width;
            reportMarkerInfoViewModel.Height = tagItem.Height;
            reportMarkerInfoViewModel.X = tagItem.RelativeX;
            reportMarkerInfoViewModel.Y = tagItem.RelativeY;
            reportMarkerInfoViewModel.IsVisible = tagItem.IsVisible;
            reportMarkerInfoViewModel.MinWidth = _defaultTextMinWidth;
            reportMarkerInfoViewModel.MinHeight = _defaultTextHeight;
            return reportMarkerInfoViewModel;
        }

        private ReportNotesViewModel GenerateReportNotesViewModels(AdvanceReportTagItem tagItem, ref ReportNotesViewModel reportNotesViewModel)
        {
            reportNotesViewModel.Width = tagItem.Width;
            reportNotesViewModel.Height = tagItem.Height;
            reportNotesViewModel.X = tagItem.RelativeX;
            reportNotesViewModel.Y = tagItem.RelativeY;
            reportNotesViewModel.IsVisible = tagItem.IsVisible;
            reportNotesViewModel.MinWidth = 620; // Measurement Option  Notes minwidth set 620 
            reportNotesViewModel.MinHeight = _defaultTextHeight;
            return reportNotesViewModel;
        }

        private void GenerateReportAnnotationsViewModels(AdvanceReportTagItem tagItem, ReportAnnotationsViewModel reportAnnotationsViewModel)
        {
            reportAnnotationsViewModel.Width = tagItem.Width;
            reportAnnotationsViewModel.Height = tagItem.Height;
            reportAnnotationsViewModel.X = tagItem.RelativeX;
            reportAnnotationsViewModel.Y = tagItem.RelativeY;
            reportAnnotationsViewModel.IsVisible = tagItem.IsVisible;
            reportAnnotationsViewModel.MinWidth = 620; // Measurement Option  Notes minwidth set 620 
            reportAnnotationsViewModel.MinHeight = 60;  // Measurement Option  Annotations minheight set 60
        }

        /// <summary>
        /// New annotations: 620 by 60 at X 20, Y 700.
        /// </summary>
        private void GenerateReportAnnotationDataViewModelsForMeasurementOptions(ReportAnnotationsViewModel reportAnnotationsViewModel)
        {
            reportAnnotationsViewModel.X = 20;
            reportAnnotationsViewModel.Y = 700;
            reportAnnotationsViewModel.IsVisible = true;
            reportAnnotationsViewModel.MinWidth = 606;
            reportAnnotationsViewModel.MinHeight = 60;  // Measurement Option  Annotations minheight set 60
            reportAnnotationsViewModel.Width = 620;
            reportAnnotationsViewModel.Height = 60;  // Measurement Option  Annotations minheight set 60
        }

        /// <summary>
        /// Dividers take position and width from the tag but a fixed height of 30 and cannot be
        /// resized.
        /// </summary>
        private void GenerateRepoteDividerViewModel(AdvanceReportTagItem tagItem, ref ReportDividerViewModel reportDividerViewModel)
        {
            reportDividerViewModel.Width = tagItem.Width;
            reportDividerViewModel.Height = 30;
            reportDividerViewModel.X = tagItem.RelativeX;
            reportDividerViewModel.Y = tagItem.RelativeY;
            reportDividerViewModel.IsVisible = tagItem.IsVisible;
            reportDividerViewModel.CanResize = false;
        }

        /// <summary>
        /// The page-move view model passes the chosen item as sender. Named items go to the
        /// indirect moves; anything else is read as a page number, its page is shown without the
        /// shared page-number update, and the four buttons are set for that number.
        /// </summary>
        private void ThermalReportPreviewPageMoveViewModel_PageMoveItemSelected(object sender, EventArgs e)
        {
            string pageMoveItem = sender as string;
            switch (pageMoveItem)
            {
                case "First":
                    ProcessFirstPageMove();
                    break;
                case "Previous":
                    ProcessPrevPageMove(true);
                    break;
                case "Next":
                    ProcessNextPageMove(true);
                    break;
                case "Last":
                    ProcessLastPageMove();
                    break;
                default:
                    {
                        // Convert.ToInt32 throws FormatException for text that is not a number.
                        int pageNumber = Convert.ToInt32(pageMoveItem);

                        UpdateCurrentViewModel(_pageInfo[pageNumber], false);

                        UpatePreviewCommandsToEnableOrDisable(pageNumber);
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the last page and sets the displayed number with IsDirectCommand raised only
        /// around that assignment. Next and Last are disabled, and First and Previous are enabled
        /// only when there is more than one page.
        /// </summary>
        private void ProcessLastPageMove()
        {
            UpdateCurrentViewModel(_pageInfo[_thermalReportPreviewPageMoveViewModel.TotalPages], false);
            _thermalReportPreviewPageMoveViewModel.IsDirectCommand = true;
            _thermalReportPreviewPageMoveViewModel.PageNumber = _thermalReportPreviewPageMoveViewModel.TotalPages.ToString();
            _thermalReportPreviewPageMoveViewModel.IsDirectCommand = false;
            _thermalReportPreviewPageMoveViewModel.IsEnableNextCommand = false;
            _thermalReportPreviewPageMoveViewModel.IsEnableLastCommand = false;
            if (_thermalReportPreviewPageMoveViewModel.TotalPages > 1)
            {
                _thermalReportPreviewPageMoveViewModel.IsEnableFirstCommand = true;
                _thermalReportPreviewPageMoveViewModel.IsEnablePreviousCommand = true;
            }
            else
            {
                _thermalReportPreviewPageMoveViewModel.IsEnableFirstCommand = false;
                _thermalReportPreviewPageMoveViewModel.IsEnablePreviousCommand = false;
            }
        }

        /// <summary>
        /// Shows page 1, or displays 0 when _pageInfo is empty, then disables First and Previous
        /// and sets Next and Last from the page count.
        /// </summary>
        private void ProcessFirstPageMove()
        {
            if (_pageInfo.Count > 0)
            {
                UpdateCurrentViewModel(_pageInfo[1], false);
                _thermalReportPreviewPageMoveViewModel.IsDirectCommand = true;
                _thermalReportPreviewPageMoveViewModel.PageNumber = "1";
                _thermalReportPreviewPageMoveViewModel.IsDirectCommand = false;
            }
            else
            {
                _thermalReportPreviewPageMoveViewModel.IsDirectCommand = true;
                _thermalReportPreviewPageMoveViewModel.PageNumber = "0";
                _thermalReportPreviewPageMoveViewModel.IsDirectCommand = false;
            }
            _thermalReportPreviewPageMoveViewModel.IsEnableFirstCommand = false;
            _thermalReportPreviewPageMoveViewModel.IsEnablePreviousCommand = false;
            EnableOrDisablePreviewCommands();
        }

        /// <summary>
        /// Moves to the page before the displayed number; page 1 stops here. Inside the window, an
        /// indirect move only records the distance, while a direct move at the first row with
        /// earlier content loads backward first. Outside the window, the previous pages are loaded
        /// on the calling thread and the matching row focused.
        /// </summary>
        private void ProcessPrevPageMove(bool isIndirectMove = false)
        {
            int pageNumber = Convert.ToInt32(_thermalReportPreviewPageMoveViewModel.PageNumber);
            if (--pageNumber <= 0)
            {
                return;
            }
            int index = _viewModels.FindIndex(item => item.Id.Contains(_pageInfo[pageNumber]));


            if (index >= 0)
            {
                ThermalReportPreviewContentBaseViewModel focusedbaseView = _viewModels[index];
                if (isIndirectMove)
                {
                    ProcessIndirectPrevMove(index, pageNumber);
                }
                else
                {
                    if (index == 0 && !IsFirstPageAvailable)
                    {
                        AddPreviousMeasurementData();
                        _currentIndex = _viewModels.FindIndex(item => item.Id.Contains(_pageInfo[pageNumber]));
                        int move = index - _currentIndex;
                        // Example: target at row 0, after two rows are loaded in front it sits at
                        // row 2, so PageMove is |0 - 2| = 2.
                        PageMove = move < 0 ? move * -1 : move;
                        LoadNextSet = false;
                    }
                }
                FocusedRow = focusedbaseView;
            }
            else
            {
                // Called on the UI thread, the collection method adds the rows directly because
                // CheckAccess is true.
                AddPreviousMeasurementData();
                FocusedRow = _viewModels.FirstOrDefault(item => item.Id.Contains(_pageInfo[pageNumber]));
            }
        }

        /// <summary>
        /// Records in PageMove the distance from the focused row to the target. If the target is
        /// the first row with earlier content, it loads backward and measures from the focused
        /// row's index taken before the load to the target's new index: focus 1, target 0, two rows
        /// inserted gives 2 - 1 = 1.
        /// </summary>
        private void ProcessIndirectPrevMove(int index, int pageNumber)
        {
            _currentIndex = _viewModels.FindIndex(item => item.Id.Contains(FocusedRow.Id));
            int move = index - _currentIndex;
            PageMove = move < 0 ? move * -1 : move;
            LoadNextSet = false;
            if (index == 0 && !IsFirstPageAvailable)
            {
                _currentIndex = _viewModels.FindIndex(item => item.Id.Contains(FocusedRow.Id));
                AddPreviousMeasurementData();
                index = _viewModels.FindIndex(item => item.Id.Contains(_pageInfo[pageNumber]));
                move = index - _currentIndex;
                PageMove = move < 0 ? move * -1 : move;
                LoadNextSet = false;
            }
        }

        /// <summary>
        /// Moves to the page after the displayed number; the last page stops here. Inside the
        /// window, an indirect move records the distance and a direct move at the last row with
        /// more to come loads forward first. Outside the window, the next groups are loaded and
        /// pending option edits discarded.
        /// </summary>
        private void ProcessNextPageMove(bool isIndirectMove = false)
        {
            int pageNumber = Convert.ToInt32(_thermalReportPreviewPageMoveViewModel.PageNumber);

            if (pageNumber == _thermalReportPreviewPageMoveViewModel.TotalPages)
            {
                return;
            }
            ThermalReportPreviewContentBaseViewModel focusedbaseView;
            int index = _viewModels.FindIndex(item => item.Id.Contains(_pageInfo[++pageNumber]));
            if (index >= 0)
            {
                focusedbaseView = _viewModels[index];
                if (isIndirectMove)
                {
                    ProcessIndirectNextMove(index, pageNumber);
                }
                else
                {
                    if (index == _viewModels.Count - 1 && !IsLastPageLoaded)
                    {
                        AddNextMeasurementData();
                        _currentIndex = _viewModels.FindIndex(item => item.Id.Contains(_pageInfo[pageNumber]));
                        int move = index - _currentIndex;
                        PageMove = move < 0 ? move * -1 : move;
                        LoadNextSet = false;
                    }
                }
                FocusedRow = focusedbaseView;
                RaisePropertyChanged("ViewModels");
            }
            else
            {
                AddNextMeasurementData();
                focusedbaseView = _viewModels.FirstOrDefault(item => item.Id.Contains(_pageInfo[pageNumber]));
                FocusedRow = null;
                FocusedRow = focusedbaseView;
                _measurementModifiedViewModelData = null;
                NeedApplyChanges = false;
            }
            UpdatePageNumberAndPageMoveCommands();
        }

        /// <summary>
        /// Forward counterpart of ProcessIndirectPrevMove: the load happens when the target is the
        /// last row and more remains.
        /// </summary>
        private void ProcessIndirectNextMove(int index, int pageNumber)
        {
            _currentIndex = _viewModels.FindIndex(item => item.Id.Contains(FocusedRow.Id));
            int move = index - _currentIndex;
            PageMove = move < 0 ? move * -1 : move;
            LoadNextSet = false;
            if (index == _viewModels.Count - 1 && !IsLastPageLoaded)
            {
                _currentIndex = _viewModels.FindIndex(item => item.Id.Contains(FocusedRow.Id));
                AddNextMeasurementData();
                index = _viewModels.FindIndex(item => item.Id.Contains(_pageInfo[pageNumber]));
                move = index - _currentIndex;
                PageMove = move < 0 ? move * -1 : move;
                LoadNextSet = false;
            }
        }

        /// <summary>
        /// Next and Last are usable only when there is more than one page.
        /// </summary>
        private void EnableOrDisablePreviewCommands()
        {
            if (_thermalReportPreviewPageMoveViewModel.TotalPages > 1)
            {
                _thermalReportPreviewPageMoveViewModel.IsEnableNextCommand = true;
                _thermalReportPreviewPageMoveViewModel.IsEnableLastCommand = true;
            }
            else
            {
                _thermalReportPreviewPageMoveViewModel.IsEnableNextCommand = false;
                _thermalReportPreviewPageMoveViewModel.IsEnableLastCommand = false;
            }
        }

        /// <summary>
        /// First and Previous are off on page 1 and Next and Last off on the last page; each flag
        /// is written only when its value changes.
        /// </summary>
        private void UpatePreviewCommandsToEnableOrDisable(int pageNumber)
        {
            if (pageNumber == 1)
            {
                if (_thermalReportPreviewPageMoveViewModel.IsEnableFirstCommand)
                {
                    _thermalReportPreviewPageMoveViewModel.IsEnableFirstCommand = false;
                }
                if (_thermalReportPreviewPageMoveViewModel.IsEnablePreviousCommand)
                {
                    _thermalReportPreviewPageMoveViewModel.IsEnablePreviousCommand = false;
                }
            }
            else
            {
                if (!_thermalReportPreviewPageMoveViewModel.IsEnableFirstCommand)
                {
                    _thermalReportPreviewPageMoveViewModel.IsEnableFirstCommand = true;
                }
                if (!_thermalReportPreviewPageMoveViewModel.IsEnablePreviousCommand)
                {
                    _thermalReportPreviewPageMoveViewModel.IsEnablePreviousCommand = true;
                }
            }
            if (_thermalReportPreviewPageMoveViewModel.TotalPages == pageNumber)
            {
                if (_thermalReportPreviewPageMoveViewModel.IsEnableNextCommand)
                {
                    _thermalReportPreviewPageMoveViewModel.IsEnableNextCommand = false;
                }
                if (_thermalReportPreviewPageMoveViewModel.IsEnableLastCommand)
                {
                    _thermalReportPreviewPageMoveViewModel.IsEnableLastCommand = false;
                }
            }
            else
            {
                if (!_thermalReportPreviewPageMoveViewModel.IsEnableNextCommand)
                {
                    _thermalReportPreviewPageMoveViewModel.IsEnableNextCommand = true;
                }
                if (!_thermalReportPreviewPageMoveViewModel.IsEnableLastCommand)
                {
                    _thermalReportPreviewPageMoveViewModel.IsEnableLastCommand = true;
                }
            }
        }

        /// <summary>
        /// Exports all measurement pages with a local id cursor, leaving the preview cursors
        /// untouched. Groups are built in batches of twice _noOfPagesToLoad, each batch is handed
        /// to ProcessDownloadRequest on the UI thread and then disposed, and cancellation is
        /// checked around every group. Example: 25 ids, two per page, _noOfPagesToLoad 5: the first
        /// batch takes 20 ids in 10 pages, the second 5 ids in 3 pages and ends. Both callers run
        /// it only with _measurementsPerPage above zero.
        /// </summary>
        private void CreateMeasurementViewModelsForToolbarActions(List<ThermalReportPreviewContentBaseViewModel> tempviewModels, DoWorkEventArgs e, ReportExportOptions exportOption = ReportExportOptions.PDF, bool downloadBoth = false)
        {
            List<string> singleMeasurement = new List<string>();
            StringBuilder measurement = new StringBuilder();
            // Index of the next id to export.
            int pageNumber = 0;
            bool IsMeasurementProcessCompleted = false;
            int noOfPagesToLoad = _noOfPagesToLoad * 2;
            do
            {
                for (int i = 0; i < noOfPagesToLoad; i++)
                {
                    for (int j = 0; j < _measurementsPerPage; j++)
                    {
                        if (pageNumber >= _measurementDetailIds.Count)
                        {
                            IsMeasurementProcessCompleted = true;
                            break;
                        }

                        if (j == 0)
                        {
                            measurement.Append(_measurementDetailIds[pageNumber]);

                        }
                        else
                        {
                            measurement.Append(measurementSeparator + _measurementDetailIds[pageNumber]);
                        }
                        singleMeasurement.Add(_measurementDetailIds[pageNumber]);
                        pageNumber++;
                    }
                    if (CancelPending)
                    {
                        ClearDataOnCloseAction(tempviewModels, e);
                        return;
                    }
                    if (singleMeasurement.Count > 0)
                    {
                        List<ThermalReportPreviewContentBaseViewModel> viewModels = GenerateReportPages(measurement.ToString(), singleMeasurement);
                        tempviewModels.AddRange(viewModels);
                        measurement.Clear();
                        singleMeasurement.Clear();
                    }
                    if (CancelPending)
                    {
                        ClearDataOnCloseAction(tempviewModels, e);
                        return;
                    }
                }
                if (CancelPending)
                {
                    ClearDataOnCloseAction(tempviewModels, e);
                    return;
                }
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // True only when AddNewPageViewModel is null and every id has been taken.
                    bool isNewPageAvailable = AddNewPageViewModel == null && IsMeasurementProcessCompleted;
                    ProcessDownloadRequest(tempviewModels, exportOption, downloadBoth, isNewPageAvailable);
                    // Pages are disposed after each batch, so only one batch is held at a time.
                    tempviewModels.ForEach(item => item.Dispose());
                    tempviewModels.Clear();
                }));
            } while (!IsMeasurementProcessCompleted);
        }

        /// <summary>
        /// Records the edited page so Apply knows which page to extract.
        /// </summary>
        private void TemplateEditor_OnItemStatusChangedEvent(string page)
        {
            // For Acoustic Report there is no option to modfiy the design of the report. So no need to enable discard changes
            if (_reportType != ReportType.DevExpress_BASIC_ACOUSTIC)
            {
                NeedApplyChanges = true;
            }
            _selectedPage = page;
        }

        /// <summary>
        /// Requests cancellation until the worker reports it, also setting Cancel on the last
        /// DoWork arguments so pending results are not dispatched, then cleans up, disposes every
        /// generation service and detaches the editor handler before the base disposal.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (_bgworker != null)
            {
                while (_bgworker.IsBusy && !_bgworker.CancellationPending)
                {
                    _bgworker.CancelAsync();
                    _eventArgs.Cancel = true;
                }
            }
            CleaupData();
            foreach (KeyValuePair<MeasurementCategory, IImageMeasurementReportDataGenerationService> item in _thermalReportDataGeneration)
            {
                item.Value.Dispose();
            }
            _templateEditor.OnItemStatusChangedEvent -= TemplateEditor_OnItemStatusChangedEvent;
            base.OnDispose(disposing);
        }

        /// <summary>
        /// Empties the window and then drops the parked standard pages as well, so nothing of the
        /// previous preview remains.
        /// </summary>
        public void ClearCurrentData()
        {
            ClearCurrentPreviewData();
            _standardPreviewViewModel.Clear();
        }

        /// <summary>
        /// Rebuilds the preview from the first page with the current tags and ids. Acoustic reports
        /// reload the category map first. When the restored standard pages fill fewer than seven
        /// rows, the default number of groups is appended on the worker. A thermal report with ids
        /// gets IsThermalReport switched on immediately, without waiting for the worker.
        /// </summary>
        public void AddNewMeasurements()
        {
            ShowLoadingAnimation();
            IsLastPageLoaded = false;
            ClearAndCreateStandardViewModelData();
            if (_reportType == ReportType.DevExpress_BASIC_ACOUSTIC)
            {
                MeasurementCategoryInfo.Clear();
                MeasurementCategoryInfo = _reportService.RetreiveMeasurementCategoryForMeasurements(_measurementDetailIds);
            }
            if (_viewModels.Count < 7)
            {
                if (_bgworker != null && _bgworker.IsBusy)
                {
                    HideLoadingAnimation();
                    return;
                }
                CreateBackgroundWorker();
                _bgworker.DoWork += (s, e) =>
                {
                    _eventArgs = e;
                    AddNextMeasurementData();
                };
                _bgworker.RunWorkerCompleted += (s, e) =>
                {
                    if (!e.Cancelled)
                    {
                        HideLoadingAnimation();
                    }
                };
                _bgworker.RunWorkerAsync();
            }
            else
            {
                HideLoadingAnimation();
            }
            if (_reportType == ReportType.DevExpress_BASIC_THERMAL && !_measurementOptions.IsThermalReport && _measurementDetailIds.Any())
            {
                _measurementOptions.IsThermalReport = true;
            }
        }

        /// <summary>
        /// Rebuilds the window around the id at index; an index outside the list throws from the
        /// indexer.
        /// </summary>
        public void UpdateMeasurementMove(int index)
        {
            string measurementId = _measurementDetailIds[index];
            PrepareMeasurementDataForCurrentViewUpdate(index);
        }

        /// <summary>
        /// Standard pages, the "Measurements" entry (the first measurement), extra pages and
        /// measurement ids each go to their own loader. Every TOC page is routed as standard.
        /// </summary>
        public override void UpdateCurrentViewModel(string page, bool isCheck = true)
        {
            if (page.Equals("Cover Page") || page.StartsWith("Table Of Contents") || page.Equals("Report Summary"))
            {
                UpdateCurrentViewWithStandardData(page);
            }
            else if (page.Equals("Measurements"))
            {
                string firstMeasurementId = _measurementDetailIds.FirstOrDefault();
                if (!string.IsNullOrEmpty(firstMeasurementId))
                {
                    UpdateCurrentViewWithMeasurementData(firstMeasurementId);
                }
            }
            else if (page.StartsWith("OtherPageId"))
            {
                UpdateCurrentViewNewPageData(page);
            }
            else
            {
                UpdateCurrentViewWithMeasurementData(page);
            }
            // Page-move handlers pass false because they set the move buttons themselves.
            if (isCheck)
            {
                UpdatePageNumberAndPageMoveCommands();
            }
        }

        /// <summary>
        /// Refreshes the preview after a measurement page is deleted; thermal reports with no ids
        /// left switch IsThermalReport off, except in test mode.
        /// </summary>
        public void DeleteMeasurementPage(int deletedIndex)
        {
            if (_isForTestProcess)
            {
                DeleteMeasurementPageData(deletedIndex);
                return;
            }
            DeleteMeasurementPageData(deletedIndex);
            if (_reportType == ReportType.DevExpress_BASIC_THERMAL && !_measurementDetailIds.Any())
            {
                _measurementOptions.IsThermalReport = false;
            }
        }

        private void UpdatePageNumberAndPageMoveCommands()
        {
        }

        /// <summary>
        /// Focuses near the deleted position: the id now at deletedIndex when one exists, else the
        /// one before it. With no ids left, the preview is rebuilt from standard and extra pages
        /// and the last row focused.
        /// </summary>
        private void DeleteMeasurementPageData(int deletedIndex)
        {
            if (deletedIndex < _measurementDetailIds.Count)
            {
                PrepareMeasurementDataForCurrentViewUpdate(deletedIndex);
                UpdatePageNumberAndPageMoveCommands();
            }
            else if (_measurementDetailIds.Count > 0)
            {
                PrepareMeasurementDataForCurrentViewUpdate(deletedIndex - 1);
                UpdatePageNumberAndPageMoveCommands();
            }
            else
            {
                ClearAndCreateStandardViewModelData();
                // With the list empty, _nextIndex is 0 and _prevIndex -1, so forward loads yield
                // only extra pages.
                _nextIndex = _measurementDetailIds.Count;
                _prevIndex = _nextIndex - 1;
                if (_viewModels.Count < 7)
                {
                    AddNextMeasurementData();
                }
                if (_viewModels.Count > 0)
                {
                    FocusedRow = null;
                    FocusedRow = _viewModels[_viewModels.Count - 1];
                    UpdatePageNumberAndPageMoveCommands();
                }
                else
                {
                    FocusedRow = null;
                }
                RaisePropertyChanged("ViewModels");
            }
            _measurementModifiedViewModelData = null;
            NeedApplyChanges = false;
        }

        /// <summary>
        /// Removes a widget from the page whose id matches exactly; nothing happens when no page
        /// matches.
        /// </summary>
        public void DeleteSelectedWidget(ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase, string pageId)
        {
            ThermalReportPreviewContentBaseViewModel page = ViewModels.FirstOrDefault(x => x.Id == pageId);
            if (page != null)
            {
                page.ViewModels.Remove(reportTemplateUtilizationViewModelBase);
            }
        }

        /// <summary>
        /// Initial fill: appends up to _noOfPagesToLoad groups without trimming and stops once
        /// IsLastPageLoaded is set. After the ids run out, each empty group slot takes one extra
        /// page, and the first slot with none left sets IsLastPageLoaded. Test mode adds without
        /// notifying; otherwise a pending cancellation sets e.Cancel and drops the rows, or they
        /// are added on the UI thread.
        /// </summary>
        public override void PrepareMeasurementData(DoWorkEventArgs e = null)
        {
            List<string> singleMeasurement = new List<string>();
            StringBuilder measurement = new StringBuilder();
            List<ThermalReportPreviewContentBaseViewModel> tempData = new List<ThermalReportPreviewContentBaseViewModel>();

            for (int i = 0; i < _noOfPagesToLoad; i++)
            {
                if (IsLastPageLoaded)
                {
                    break;
                }
                for (int j = 0; j < _measurementsPerPage; j++)
                {
                    if (_nextIndex >= _measurementDetailIds.Count)
                    {
                        if (singleMeasurement.Count != 0 || AddNewPageViewModels == null)
                        {
                            break;
                        }
                        ThermalReportPreviewContentBaseViewModel viewModel = AddNextNewPageViewModels();
                        if (viewModel != null)
                        {
                            tempData.Add(viewModel);
                        }
                        else
                        {
                            IsLastPageLoaded = true;
                        }
                        RaisePropertyChanged("ViewModels");
                        break;
                    }
                    if (j == 0)
                    {
                        measurement.Append(_measurementDetailIds[_nextIndex]);
                    }
                    else
                    {
                        measurement.Append(measurementSeparator + _measurementDetailIds[_nextIndex]);
                    }
                    singleMeasurement.Add(_measurementDetailIds[_nextIndex]);
                    _nextIndex++;
                }
                if (singleMeasurement.Count > 0)
                {
                    List<ThermalReportPreviewContentBaseViewModel> viewModels = GenerateReportPages(measurement.ToString(), singleMeasurement);
                    tempData.AddRange(viewModels);
                    measurement.Clear();
                    singleMeasurement.Clear();
                }
            }

            if (tempData.Count > 0)
            {
                if (_isForTestProcess)
                {
                    foreach (ThermalReportPreviewContentBaseViewModel viewmodel in tempData)
                    {
                        _viewModels.Add(viewmodel);
                    }
                }
                else
                {
                    if (CancelPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (ThermalReportPreviewContentBaseViewModel viewmodel in tempData)
                        {
                            _viewModels.Add(viewmodel);
                        }
                        RaisePropertyChanged("ViewModels");
                    }));
                }
            }
        }

        /// <summary>
        /// Shifts page numbers of contents entries after a group that spread over extra pages.
        /// Entries come from loaded and parked contents pages ordered by id; each must be a
        /// ThermalReportToCPreviewViewModel of ReportGridViewModel widgets or the casts throw. The
        /// shift runs only while the next entry is one page after the group's last id, so it
        /// happens once: pages 5, 6, 7 with one extra page become 5, 7, 8, and a later call for
        /// that group sees 7 and returns.
        /// </summary>
        private void UpdateTocPageNumbers(List<string> measurementIds, int extraPage)
        {
            IEnumerable<ThermalReportPreviewContentBaseViewModel> tocPages = _viewModels.Where(x => x.Id.StartsWith("Table Of Contents"));
            IEnumerable<ThermalReportPreviewContentBaseViewModel> storedTocPages = _standardPreviewViewModel.Where(x => x.Key.StartsWith("Table Of Contents")).Select(x => x.Value);
            if (tocPages.Any())
            {
                tocPages = tocPages.Concat(storedTocPages);
            }
            else
            {
                tocPages = storedTocPages;
            }

            string measurementID = measurementIds.LastOrDefault();
            IEnumerable<ThermalReportTocData> tocItems = tocPages.OrderBy(x => x.Id).SelectMany(x => ((ThermalReportToCPreviewViewModel)x).ViewModels.SelectMany(y => ((ReportGridViewModel)y).Items));
            if (!tocItems.Any())
            {
                return;
            }

            int index = tocItems.ToList().FindIndex(x => x.MeasurementId == measurementID);
            string currentPageNumber = tocItems?.ToList()[index].PageNumber;
            if (tocItems?.Count() > index + 1)
            {
                if (Convert.ToInt32(tocItems?.ToList()[index + 1].PageNumber) != Convert.ToInt32(currentPageNumber) + 1)
                {
                    return;
                }
            }

            int remainingCount = tocItems.Count() - (index + 1);
            IEnumerable<ThermalReportTocData> followingItems = tocItems.Skip(index + 1).Take(remainingCount);
            if (followingItems != null)
            {
                foreach (ThermalReportTocData item in followingItems)
                {
                    ThermalReportTocData tocItem;
                    // An entry without an id writes its own shifted number onto the final entry
                    // instead.
                    if (string.IsNullOrEmpty(item.MeasurementId))
                    {
                        tocItem = tocItems.LastOrDefault();
                    }
                    else
                    {
                        tocItem = tocItems.FirstOrDefault(x => x.MeasurementId == item.MeasurementId);
                    }
                    tocItem.PageNumber = Convert.ToString(Convert.ToInt32(item.PageNumber) + extraPage);
                }
            }
        }

        /// <summary>
        /// Adds one contents entry per id and returns the page number after the last measurement
        /// page. Numbering starts at pageNumber with _measurementsPerPage ids per page: two per
        /// page from 4 with ids a, b, c puts a and b on 4 and c on 5, and returns 6. Every id must
        /// have a name entry or the lookup throws KeyNotFoundException; an empty name shows "No
        /// File Name".
        /// </summary>
        public int PrepareTableOfContentsData(ReportGridViewModel tocData, int pageNumber)
        {
            if (_measurementDetailIds.Count > 0)
            {
                string measurementName = string.Empty;
                int measurementCount = 0;
                IDictionary<string, string> measurementNames = _reportAccessController.RetrieveMeasurementNamesByMeasdurementDetailIds(_measurementDetailIds);
                foreach (string measurementId in _measurementDetailIds)
                {
                    measurementName = measurementNames[measurementId];
                    if (measurementCount == _measurementsPerPage)
                    {
                        measurementCount = 1;
                        pageNumber++;
                    }
                    else
                    {
                        measurementCount++;
                    }
                    ThermalReportTocData tocItem = new ThermalReportTocData();
                    tocItem.MeasurementId = measurementId;
                    if (string.IsNullOrEmpty(measurementName))
                    {
                        tocItem.Name = "No File Name";
                    }
                    else
                    {
                        // The name is padded with dots and cut by
                        // CommonUtils.GetSubStringBasedOnWidth to width 580.
                        tocItem.Name = CommonUtils.GetSubStringBasedOnWidth(measurementName + "..........................................................................................................................................................................................................................", 580);
                    }
                    // Page numbers are stored as text with a leading space.
                    tocItem.PageNumber = " " + pageNumber.ToString();
                    tocData.Items.Add(tocItem);
                }
                pageNumber++;
            }
            return pageNumber;
        }

        /// <summary>
        /// Sends a track event carrying the analytics super-set and product properties merged into
        /// one dictionary, later keys overwriting earlier ones; LogAsync is not awaited.
        /// </summary>
        private void LogReportActions()
        {
            LogTrack logAccount = new LogTrack
            {
                Event = Create_Acoustic_Report
            };

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.AddRange(_mixPanelService.GetSuperSetInformation(false), overwriteExistingKeyValues: true);
            dict.AddRange(_mixPanelService.GetProductInformation(), overwriteExistingKeyValues: true);

            logAccount.Properties = dict;

            _analyticsService.LogAsync(LogTypes.Track, logAccount);

        }
        #endregion
    }
}
