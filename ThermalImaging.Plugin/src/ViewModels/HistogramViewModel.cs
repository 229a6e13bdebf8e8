/*
 * Drives a WPF chart panel. The panel shows either a histogram of pixel temperatures for the
 * current frame or temperature plots along the image's line markers, and it hands the plotted
 * values to a data table dialog. Setting SelectedGraphType is the hub. The histogram path reads
 * pixel values from the image's histogram wrapper, bins them and copies the bins into DataSeries.
 * The Line and profile paths rebuild ChartSeries with one line per line marker. CurrentFrameIndex,
 * Angle, TemperatureUnits and SelectedLineMarkerName are inputs shared by both paths and the
 * export, and changing them rebuilds nothing by itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.RenderableSeries;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Settings;
using ThermalImaging.Plugin.Model;
using ThermalImaging.Plugin.Views;
using ThermalImaging.Plugin.ViewModels.Interface;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using Size = System.Drawing.Size;
using IHistogram = ZenmeRex.ModelEntities.ThermalImaging.Plugin.IHistogram;

namespace ThermalImaging.Plugin.ViewModels
{
    /// <summary>
    /// The constructor subscribes to the image's histogram wrapper and posts the first graph build
    /// to the dispatcher, so a new instance holds no chart data until that posted action runs.
    /// </summary>
    public class HistogramViewModel : ThermalImagingPluginViewModelBase, IHistogramViewModel
    {
        /// <summary>
        /// These serve as chart titles. Histogram and Line are also the command parameter strings
        /// matched in SelectedGraph, while the profile titles contain a space and are never matched
        /// there.
        /// </summary>
        private const string HISTOGRAM = "Histogram";
        private const string LINE = @"Line";
        private const string X_PROFILE = @"X Profile";
        private const string Y_PROFILE = @"Y Profile";
        /// <summary>
        /// Header of the first data table column, which holds each row's integer index.
        /// </summary>
        private const string BLANK_COLUMN_HEADER = "#";

        /// <summary>
        /// Name of the line marker whose export column carries the unit suffix. It is written while
        /// columns are added and read when cells are filled, so both passes must meet the same
        /// marker first.
        /// </summary>
        private string firstLineMarker = string.Empty;
        /// <summary>
        /// Histogram bins as temperature and pixel count pairs, read by GenerateColumn for the
        /// chart and by the histogram export.
        /// </summary>
        private List<HistogramCordinates> _xYCoordinatesList = new List<HistogramCordinates>();


        #region Field
        /// <summary>
        /// Computes the automatic bin counts, the automatic X axis ranges and the bins themselves;
        /// this view model only feeds it values taken from the wrapper.
        /// </summary>
        private IHistogram _histogram;
        /// <summary>
        /// Pixel values of the current frame in the current unit, refreshed by GetValues before
        /// every rebinning.
        /// </summary>
        private double[] _pixelCount;
        private int _currentFrameIndex;
        private IHistogramWrapper _histogramInterface;
        /// <summary>
        /// This field and _unit describe the same setting in two enum types. GetTemperatureUnit
        /// sets both: this one for temperature values and _unit for the axis unit symbol.
        /// </summary>
        private TemperatureUnit _tempUnit;
        private XyDataSeries<double, double> _dataSeries;
        /// <summary>
        /// Width passed to the automatic bin count calculation.
        /// </summary>
        private int _chartWidth;
        private readonly ISettingsManager _settingsManager;
        private GraphType _selectedGraphType = GraphType.Line;
        private Visibility _histogramVisibility = Visibility.Collapsed;
        private Visibility _graphVisibility = Visibility.Collapsed;
        private string _chartTitle = string.Empty;
        private TEMP_UNIT _unit = TEMP_UNIT.CELSIUS;
        private string _axisTitleX = string.Empty;
        private string _axisTitleY = string.Empty;
        private IHistogramPaletteProvider _paletteProvider;
        private IIsiImageWrapper _image;
        /// <summary>
        /// Reused between exports: once it exists it is cleared and rebuilt rather than replaced.
        /// </summary>
        private DataTable _lineDataTable;
        private bool _isDataTableEnabled;
        private DataTable _updatedLineDataTable;
        /// <summary>
        /// Image rotation in degrees applied to marker points; only 0, 90, 180, 270 and 360 keep
        /// any points.
        /// </summary>
        private float _angle;
        private Visibility _noMarkerMessageVisibility = Visibility.Collapsed;
        private readonly IApplicationMessageService _messageService;
        #endregion

        #region Properties
        /// <summary>
        /// Expects the control's width as its parameter; the width becomes ChartWidth.
        /// </summary>
        public ICommand Loaded { get; set; }

        /// <summary>
        /// Expects a graph name string; a null parameter is ignored.
        /// </summary>
        public ICommand SelectedGraphChanged { get; set; }

        public ICommand DataTableClick { get; set; }

        private ObservableCollection<IChartSeriesViewModel> _chartSeries;
        #endregion

        #region Private Methods
       /// <summary>
       /// Generate Histogram Column
       /// </summary>
        private void GenerateColumn()
        {
            // Temperatures become X values and pixel counts become Y values, index for index. For
            // example, bins (20.0, 15) and (20.5, 42) give the points (20.0, 15) and (20.5, 42).
            // An empty bin list yields an empty series, and a new series instance is assigned so
            // the DataSeries change notification fires.
            XyDataSeries<double, double> newDataSeries = new XyDataSeries<double, double>();
            double[] xTemp = new double[XYCoordinatesList.Count];
            double[] yCount = new double[XYCoordinatesList.Count];
            for (int h = 0; h < XYCoordinatesList.Count; h++)
            {
                xTemp[h] = XYCoordinatesList[h].Temperature;
                yCount[h] = XYCoordinatesList[h].PixcelCount;
            }
            newDataSeries.Append(xTemp, yCount);
            DataSeries = newDataSeries;
        }

        /// <summary>
        /// Data Table column Click 
        /// </summary>
        private void DataTableClicked()
        {
            // The histogram exports its bins, while the other graphs rebuild the marker table
            // first. When there is nothing to export, the shared GraphTable keeps whatever it held
            // before, but the header below is still updated.
            if (SelectedGraphType == GraphType.Histogram) //if histogram
            {
                if (XYCoordinatesList != null && XYCoordinatesList.Count > 0)
                {
                    DataTable tableData = AddXYCordinatesToDataTable(XYCoordinatesList);
                    ExportDataTableModel.ExportDataTableModelInstance.GraphTable = tableData;
                }
            }
            else
            {
                LoadDataTable(SelectedGraphType); // Non- histogram graphs

                if (UpdatedLineDataTable != null && UpdatedLineDataTable.Rows.Count > 0)
                {
                    // LoadDataTable fills the same LineDataTable instance on every call, so
                    // setting null first makes the next assignment a change from a different
                    // value.
                    ExportDataTableModel.ExportDataTableModelInstance.GraphTable = null;
                    ExportDataTableModel.ExportDataTableModelInstance.GraphTable = UpdatedLineDataTable;
                }
            }
            ExportDataTableModel.ExportDataTableModelInstance.GraphHeader = SelectedGraphType;
            // The table and header are placed on the shared ExportDataTableModel instance before
            // the dialog opens, because the dialog's view model is created without arguments.
            var uiVisualizerService = this.ServiceLocator.ResolveType<IUIVisualizerService>();
            uiVisualizerService.ShowDialog(new LineGraphDataTableViewModel(), null);
        }

        /// <summary>
        /// Add XY cordinates to DataTable
        /// </summary>
        /// <param name="xYCoordinatesList"></param>
        /// <returns></returns>
        private DataTable AddXYCordinatesToDataTable(List<HistogramCordinates> xYCoordinatesList)
        {
            // Columns are added without a data type, so they hold strings and each number is
            // stored as its text. For example, a bin (20.5, 42) becomes the row "20.5", "42". Rows
            // follow list order, one per bin.
            DataTable dataTableValues = new DataTable();
            dataTableValues.Clear();
            dataTableValues.Columns.Add("Temperature");
            dataTableValues.Columns.Add("Pixel");

            foreach (HistogramCordinates eachValue in xYCoordinatesList)
            {
                DataRow row = dataTableValues.NewRow();
                row["Temperature"] = eachValue.Temperature;
                row["Pixel"] = eachValue.PixcelCount;
                dataTableValues.Rows.Add(row);
            }
            return dataTableValues;
        } 
        #endregion

        #region constructor
        public HistogramViewModel(IIsiImageWrapper _isiImage, IHistogram histogram)
        {
            _histogram = histogram;
            // Services come from the service locator, and the settings manager must be resolved
            // before GetTemperatureUnit reads it.
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _image = _isiImage;
            Loaded = new RelayCommand(param => ControlLoded(param));
            // Setting HistogramInterface subscribes to the wrapper's HistogramValuesChanged event;
            // this is the only place the wrapper is taken from the image.
            HistogramInterface = _isiImage.HistogramWrapper;
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
            GetTemperatureUnit();
            SelectedGraphChanged = new RelayCommand(param => GraphselectionChangedMethod(param));
            DataTableClick = new Command(DataTableClicked);
            // The field already starts at Line, but only the setter builds the graph. Posting the
            // assignment at Loaded priority runs it later on this thread's dispatcher instead of
            // inside the constructor.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                SelectedGraphType = GraphType.Line;
            }));
        }


        private void GraphselectionChangedMethod(object param)
        {
            if (param != null)
            {
                // A parameter that is not a string fails this cast with an InvalidCastException.
                SelectedGraph((string)param);
            }
        }

       
        private void SelectedGraph(string graphname)
        {
            // Names other than the four cases leave the selection and the chart unchanged.
            switch (graphname)
            {
                case HISTOGRAM:
                    SelectedGraphType = GraphType.Histogram;
                    break;

                case LINE:
                    SelectedGraphType = GraphType.Line;
                    break;

                case "XProfile":
                    SelectedGraphType = GraphType.XProfile;
                    break;

                case "YProfile":
                    SelectedGraphType = GraphType.YProfile;
                    break;
            }
        }

        #endregion

        #region Properties
        public IHistogramPaletteProvider PaletteProvider
        {
            get
            {
                // Created on first read from the wrapper and the unit current at that moment.
                // Later unit changes do not rebuild it, and the lazy creation raises no change
                // notification.
                if (null == _paletteProvider)
                    _paletteProvider = new HistogramPaletteProvider(HistogramInterface, TemperatureUnits);
                return _paletteProvider;
            }
            set
            {
                _paletteProvider = value;
                RaisePropertyChanged("PaletteProvider");
            }
        }

        public int ChartWidth
        {
            get
            {
                return _chartWidth;
            }
            set
            {
                // No change notification is raised. The width feeds the automatic bin count, so
                // the histogram is rebuilt whenever it is selected; the other graphs ignore the
                // width.
                _chartWidth = value;
                if (SelectedGraphType == GraphType.Histogram)
                {
                    GenerateHistogram();
                }
            }
        }

        public XyDataSeries<double, double> DataSeries
        {
            get
            {
                return _dataSeries;
            }
            set
            {
                _dataSeries = value;
                RaisePropertyChanged("DataSeries");
            }
        }

        public double[] PixelCount
        {
            get
            {
                return _pixelCount;
            }
            set
            {
                _pixelCount = value;
            }
        }

        public bool IsDataTableEnabled
        {
            get
            {
                return _isDataTableEnabled;
            }
            set
            {
                _isDataTableEnabled = value;
                RaisePropertyChanged("IsDataTableEnabled");
            }
        }

        public int CurrentFrameIndex
        {
            get
            {
                return _currentFrameIndex;
            }
            set
            {
                // Neither a notification nor a rebuild follows; the new index is used by the next
                // GetValues call or marker temperature query.
                if (_currentFrameIndex != value)
                {
                    _currentFrameIndex = value;
                }
            }
        }

        public IHistogramWrapper HistogramInterface
        {
            get
            {
                return _histogramInterface;
            }
            set
            {
                // Detaching from the old wrapper before attaching to the new one keeps exactly one
                // handler subscribed, and assigning the same wrapper again detaches and then
                // reattaches it. A null wrapper leaves the view model unsubscribed.
                if (this.HistogramInterface != null)
                {
                    this.HistogramInterface.HistogramValuesChanged -= HistogramValuesChanged;
                }
                _histogramInterface = value;
                if (this.HistogramInterface != null)
                {
                    this.HistogramInterface.HistogramValuesChanged += HistogramValuesChanged;
                }
                RaisePropertyChanged("HistogramInterface");
            }
        }

        /// <summary>
        /// Reading this property has side effects. In AUTO mode it recomputes the count, writes it
        /// to the wrapper and, if the count changed, rebins the histogram. That rebinning reads
        /// BinCount again, and the nesting stops once the recomputed count equals the stored one.
        /// Other modes return the wrapper's count as it is, and without a wrapper the count is 0.
        /// </summary>
        private int BinCount
        {
            get
            {
                if (HistogramInterface != null)
                {
                    switch (HistogramInterface.BinCountMode)
                    {
                        case BinCountMode.AUTO:
                            int oldValue = HistogramInterface.BinCount;
                            BinCount = CalculateAutoBinCount();
                            if (oldValue != HistogramInterface.BinCount)
                            {
                                RecalculateHistogramBins();
                            }
                            break;
                    }
                    return HistogramInterface.BinCount;
                }
                return 0;
            }
            set
            {
                if (HistogramInterface != null)
                {
                    HistogramInterface.BinCount = value;
                }
            }
        }

        /// <summary>
        /// Reading this property also stores the range chosen by the wrapper's XAxisRangeMode back
        /// into the wrapper, then returns the wrapper's value. For example, in DISPLAY mode the
        /// display range is written and returned. A mode outside the four cases returns the range
        /// already stored, and without a wrapper the result is null.
        /// </summary>
        private TemperatureRange XAxisRange
        {
            get
            {
                if (HistogramInterface != null)
                {
                    switch (HistogramInterface.XAxisRangeMode)
                    {
                        case XAxisRangeMode.AUTO:
                            XAxisRange = CalculateAutoXAxisRange();
                            break;
                        case XAxisRangeMode.CAL:
                            XAxisRange = HistogramInterface.CalRange;
                            break;
                        case XAxisRangeMode.DISPLAY:
                            XAxisRange = HistogramInterface.DisplayRange;
                            break;
                        case XAxisRangeMode.IMAGE:
                            XAxisRange = HistogramInterface.TempRange;
                            break;
                    }
                    return HistogramInterface.XAxisRange;
                }
                return null;
            }
            set
            {
                if (HistogramInterface != null)
                {
                    HistogramInterface.XAxisRange = value;
                }
            }
        }
        public TemperatureUnit TemperatureUnits
        {
            get
            {
                return _tempUnit;
            }
            set
            {
                _tempUnit = value;
            }
        }

        private TemperatureRange GetImageRange()
        {
            if (HistogramInterface != null)
            {
                // Builds a range from the image's temperature range and narrows it to the display
                // range; it is used only as input for the automatic X axis range.
                TemperatureRange imageRange = new TemperatureRange(HistogramInterface.TempRange);
                imageRange.Constrain(GetDisplayRange());
                return imageRange;
            }
            return null;
        }

        private TemperatureRange GetDisplayRange()
        {
            if (HistogramInterface != null)
            {
                return HistogramInterface.DisplayRange;
            }
            return null;
        }

        public GraphType SelectedGraphType
        {
            get
            {
                return _selectedGraphType;
            }
            set
            {
                // The field is written before the visibility setters run, because GraphVisibility
                // reads SelectedGraphType to decide whether the data table is enabled. Every
                // assignment rebuilds the chart, even when the value is unchanged.
                _selectedGraphType = value;
                switch (_selectedGraphType)
                {
                    case GraphType.Histogram:
                        ChartTitle = HISTOGRAM;
                        AxisTitleX = TempSymbol;
                        AxisTitleY = string.Empty;
                        HistogramVisibility = Visibility.Visible;
                        // Because the type is already Histogram, collapsing the graph still
                        // enables the data table.
                        GraphVisibility = Visibility.Collapsed;
                        NoMarkerMessageVisibility = Visibility.Collapsed;
                        GenerateHistogram();
                        break;
                    case GraphType.Line:
                        ChartTitle = LINE;
                        // Line and both profiles share one path; the chosen type is read back
                        // inside GenerateGraphAndData.
                        GenerateGraphAndData();
                        break;
                    case GraphType.XProfile:
                        ChartTitle = X_PROFILE;
                        GenerateGraphAndData();
                        break;
                    case GraphType.YProfile:
                        ChartTitle = Y_PROFILE;
                        GenerateGraphAndData();
                        break;
                }
                RaisePropertyChanged("SelectedGraphType");
            }
        }

        public List<HistogramCordinates> XYCoordinatesList
        {
            get
            {
                return _xYCoordinatesList;
            }
            set
            {
                _xYCoordinatesList = value;
                RaisePropertyChanged("XYCoordinatesList");
            }
        }

        /// <summary>
        /// Source of the line markers for the chart and the export. Replacing it does not change
        /// HistogramInterface, which was taken from the constructor's image.
        /// </summary>
        public IIsiImageWrapper IsiImage
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
                RaisePropertyChanged("IsiImage");
            }
        }

        public ObservableCollection<IChartSeriesViewModel> ChartSeries
        {
            get
            {
                return _chartSeries;
            }
            set
            {
                _chartSeries = value;
                RaisePropertyChanged("ChartSeries");
            }
        }

        public DataTable LineDataTable
        {
            get
            {
                return _lineDataTable;
            }
            set
            {
                _lineDataTable = value;
                RaisePropertyChanged("LineDataTable");
            }
        }

        public Visibility HistogramVisibility
        {
            get
            {
                return _histogramVisibility;
            }
            set
            {
                _histogramVisibility = value;
                RaisePropertyChanged("HistogramVisibility");
            }
        }

        public Visibility GraphVisibility
        {
            get
            {
                return _graphVisibility;
            }
            set
            {
                // The data table is enabled when the line graphs become visible or when the
                // histogram is selected. For example, collapsing with Line selected disables it.
                // GenerateGraphAndData may disable it again afterwards.
                if (value == Visibility.Visible || (SelectedGraphType == GraphType.Histogram)) IsDataTableEnabled = true;
                else IsDataTableEnabled = false;
                _graphVisibility = value;
                RaisePropertyChanged("GraphVisibility");
            }
        }

        public string ChartTitle
        {
            get
            {
                return _chartTitle;
            }
            set
            {
                _chartTitle = value;
                RaisePropertyChanged("ChartTitle");
            }
        }

        public string TempSymbol
        {
            get
            {
                // Derived from _unit, so it follows the setting read by GetTemperatureUnit rather
                // than TemperatureUnits.
                return CommonHelperFunctions.GetUnitAbbreviation(_unit);
            }
        }
       
        public string AxisTitleX
        {
            get
            {
                return _axisTitleX;
            }
            set
            {
                _axisTitleX = value;
                RaisePropertyChanged("AxisTitleX");
            }
        }

        public string AxisTitleY
        {
            get
            {
                return _axisTitleY;
            }
            set
            {
                _axisTitleY = value;
                RaisePropertyChanged("AxisTitleY");
            }
        }

        public DataTable UpdatedLineDataTable
        {
            get
            {
                return _updatedLineDataTable;
            }
            set
            {
                _updatedLineDataTable = value;
                RaisePropertyChanged("UpdatedLineDataTable");
            }
        }

        public float Angle
        {
            get
            {
                return _angle;
            }
            set
            {
                // Only raises a notification; charts and tables pick up the angle on their next
                // rebuild.
                _angle = value;
                RaisePropertyChanged("Angle");
            }
        }

        public Visibility NoMarkerMessageVisibility
        {
            get
            {
                return _noMarkerMessageVisibility;
            }
            set
            {
                _noMarkerMessageVisibility = value;
                RaisePropertyChanged("NoMarkerMessageVisibility");
            }
        }

        /// <summary>
        /// When non-empty, the chart shows only the line marker with exactly this name. The data
        /// table export ignores it and lists every line marker.
        /// </summary>
        public string SelectedLineMarkerName { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Chart size adjustment method
        /// </summary>
        /// <param name="imageControlSize"></param>
        private void ControlLoded(object imageControlSize)
        {
            // Convert.ToInt32 rounds a fractional width to the nearest integer with ties to even,
            // so 640.5 becomes 640 and 641.5 becomes 642; a null parameter gives 0.
            ChartWidth = Convert.ToInt32(imageControlSize);
        }
        /// <summary>
        /// Get Selected Unit
        /// </summary>
        private void GetTemperatureUnit()
        {
            // Celsius is set first so an unmatched setting value still leaves a defined unit; in
            // that case _unit keeps its previous value.
            TemperatureUnits = TemperatureUnit.CELSIUS;
            switch (_settingsManager.SpecifiedTemparatureUnit)
            {
                case TemparatureUnit.Celsius:
                    TemperatureUnits = TemperatureUnit.CELSIUS;
                    _unit = TEMP_UNIT.CELSIUS;
                    break;
                case TemparatureUnit.Fahrenheit:
                    TemperatureUnits = TemperatureUnit.FAHRENHEIT;
                    _unit = TEMP_UNIT.FAHRENHEIT;
                    break;
                case TemparatureUnit.Kelvin:
                    TemperatureUnits = TemperatureUnit.KELVIN;
                    _unit = TEMP_UNIT.KELVIN;
                    break;
            }
        }

        private TemperatureRange CalculateAutoXAxisRange()
        {
            // The automatic range is derived from the image range narrowed to the display range.
            TemperatureRange autoXaxisRange = _histogram.CalculateAutoXAxisRange(TemperatureUnits, GetImageRange());
            return autoXaxisRange;
        }

        /// <summary>
        /// Raised by the wrapper. The handler only updates the stored count and rebuilds neither
        /// the bins nor the chart.
        /// </summary>
        private void HistogramValuesChanged(object sender, EventArgs e)
        {
            // The auto count is written to the wrapper only while the BinCountMode is AUTO.
            if (HistogramInterface.BinCountMode == BinCountMode.AUTO)
                BinCount = CalculateAutoBinCount();
        }

        private int CalculateAutoBinCount()
        {
            // Depends on the wrapper's histogram and the current ChartWidth, which is why a width
            // change rebuilds the histogram.
            return _histogram.CalculateAutoBinCount(HistogramInterface.Histogram, ChartWidth);
        }

        private void RecalculateHistogramBins()
        {
            // Pixel values must be refreshed first because the bins are computed from PixelCount.
            // The arguments are read left to right, so BinCount may trigger its own nested
            // rebinning, and XAxisRange writes the chosen range to the wrapper before the call is
            // made. The result replaces XYCoordinatesList.
            GetValues();

            XYCoordinatesList = _histogram.RecalculateHistogramBins(BinCount, XAxisRange, TemperatureUnits, GetDisplayRange(), PixelCount);
        }

        private void GetValues()
        {
            // Values are read for CurrentFrameIndex in TemperatureUnits.
            PixelCount = HistogramInterface.GetValues(CurrentFrameIndex, TemperatureUnits);
        }
        //method to print histogram
        public void GenerateHistogram()
        {
            // Bins must exist before the column series is built, since GenerateColumn only copies
            // XYCoordinatesList.
            RecalculateHistogramBins();
            GenerateColumn();
        }
        // Method to print graphs other than histogram
        public void GenerateGraphAndData()
        {
            // With Histogram selected this method does nothing. Otherwise it swaps the panels,
            // clears the histogram series and rebuilds the marker lines.
            if (SelectedGraphType != GraphType.Histogram)
            {
                AxisTitleX = string.Empty;
                AxisTitleY = TempSymbol;
                HistogramVisibility = Visibility.Collapsed;
                GraphVisibility = Visibility.Visible;
                DataSeries = null;
                if (CheckForLineMarkers())
                {
                    NoMarkerMessageVisibility = Visibility.Collapsed;
                }
                else
                {
                    // Set after GraphVisibility, whose setter has just enabled the data table.
                    IsDataTableEnabled = false;
                    NoMarkerMessageVisibility = Visibility.Visible; // Message to Notify user to add line marker
                }
                // Series are reloaded even without line markers, so series of removed markers
                // are cleared next to the message.
                LoadXYScatter(SelectedGraphType, null); // Loading XY graph
            }
        }
        /// <summary>
        /// check if line marker is present or not.
        /// show the message if not
        /// </summary>
        /// <returns></returns>
        private bool CheckForLineMarkers()
        {
            bool isLineMarkerPresent = false;
            // Returns true at the first MarkerLine in the wrapper's list. Other marker kinds are
            // ignored, and an empty list gives false.
            IMarkersWrapper markersInstance = IsiImage.MarkersWrapper;
            foreach (Marker marker in markersInstance.Markers)
            {
                if (marker is MarkerLine)
                {
                    isLineMarkerPresent = true;
                    break;
                }
            }
            return isLineMarkerPresent;
        }

        /// <summary>
        /// Load XY graph
        /// </summary>
        /// <param name="graphType"></param>
        /// <param name="specificMarker"></param>
        private void LoadXYScatter(GraphType graphType, MarkerRadiometric specificMarker)
        {
            // Any exception is logged and swallowed. ChartSeries then keeps whatever series were
            // added before the failure, and no change notification is raised.
            try
            {
                if (ChartSeries == null )
                    ChartSeries = new ObservableCollection<IChartSeriesViewModel>();
                // Clearing first means each call starts from an empty collection, so the series of
                // removed markers do not survive.
                ChartSeries.Clear();
                int index = 0;
                IMarkers markersInstance = IsiImage.MarkersWrapper.MarkersInstance;
                if (null != markersInstance)
                {
                    Size sensorSize = new Size();
                    // Markers that MarkerCompare treats as equal are plotted once, using the first
                    // occurrence.
                    var newMarkers = markersInstance.Markers.Distinct(new MarkerCompare());
                    foreach (Marker marker in newMarkers)
                    {
                        // Markers that are not radiometric become null here and fail the
                        // MarkerLine test below.
                        MarkerRadiometric radMarker = marker as MarkerRadiometric;

                        if (radMarker is MarkerLine)
                        {
                            // With a selected name, every other line marker is skipped; names are
                            // compared exactly, case included.
                            if (!string.IsNullOrEmpty(SelectedLineMarkerName) && !radMarker.Name.Equals(SelectedLineMarkerName))
                            {
                                continue;
                            }
                            // newDataSeries are recreated every update
                            XyDataSeries<double, double> newDataSeries = new XyDataSeries<double, double>();
                            // Fills sensorSize, which the rotation in SortTemperatureList needs.
                            IEnumerable<SensorTemperaturePoint> points = markersInstance.GetAllSensorTemperatures(CurrentFrameIndex, radMarker, ref sensorSize);
                            List<SensorTemperaturePoint> list = points as List<SensorTemperaturePoint>;
                            // Rotates the points and orders them for the graph type before
                            // plotting.
                            list = SortTemperatureList(list, Angle, graphType, sensorSize);
                            TemperatureUnit unit = TemperatureUnits;
                            double[] temperature = new double[list.Count];
                            double[] xVal = new double[list.Count];
                            for (int i = 0; i < list.Count; i++)
                            {
                                SensorTemperaturePoint t = list[i];
                                double temp = 0;
                                temp = GetTemperatureValue(unit, t);
                                newDataSeries.YValues.Add(temp);
                                //Get Index value as based on graph type
                                index = GetIndex(graphType, i, t);
                                newDataSeries.XValues.Add(index);
                            }
                            // newLineShape are recreated every update
                            FastLineRenderableSeries newLineShape = new FastLineRenderableSeries();
                            // The line takes the marker's own colour, alpha included.
                            newLineShape.Stroke = Color.FromArgb(radMarker.Color.A, radMarker.Color.R, radMarker.Color.G, radMarker.Color.B);
                            // Any existing series with the same name is replaced rather than
                            // duplicated. Series for markers that no longer exist were cleared
                            // above.
                            IChartSeriesViewModel existingDataSeries = ChartSeries.FirstOrDefault(cs => cs.DataSeries.SeriesName.Equals(radMarker.Name));
                            if (null != existingDataSeries) ChartSeries.Remove(existingDataSeries);
                            newDataSeries.SeriesName = radMarker.Name;
                            // recreate ChartSeries from datasouces
                            ChartSeries.Add(new ChartSeriesViewModel(newDataSeries, newLineShape));
                        }
                    }
                }
                // Raised explicitly because the collection may have been created in this call.
                RaisePropertyChanged("ChartSeries");

            }
            catch (Exception ex)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("LoadXYScatter in HistogramViewModel", ex);
            }
        }



        /// <summary>
        /// Returns Celsius for any unit other than Kelvin and Fahrenheit.
        /// </summary>
        private double GetTemperatureValue(TemperatureUnit unit, SensorTemperaturePoint t)
        {
            double temp;

            switch (unit)
            {
                case TemperatureUnit.KELVIN:
                    temp = t.TemperatureValue.Kelvin;
                    break;
                case TemperatureUnit.FAHRENHEIT:
                    temp = t.TemperatureValue.Fahrenheit;
                    break;
                default:
                    temp = t.TemperatureValue.Celsius;
                    break;
            }

            return temp;
        }

        /// <summary>
        ///  Temp sort according to Angle
        /// </summary>
        /// <param name="points"></param>
        /// <param name="angle"></param>
        /// <param name="ordinalAxisChoice"></param>
        /// <param name="sensorSize"></param>
        /// <returns></returns>
        private List<SensorTemperaturePoint> SortTemperatureList(List<SensorTemperaturePoint> points, float angle, GraphType ordinalAxisChoice, Size sensorSize)
        {
            // Points are mapped into the rotated frame, with W and H taken from sensorSize: 90
            // maps (x, y) to (H - y, x), 180 to (W - x, H - y) and 270 to (y, W - x). For a 640 by
            // 480 sensor, (10, 20) becomes (460, 10), (630, 460) and (20, 630) respectively. Any
            // other angle, such as 45, leaves the list empty.
            List<SensorTemperaturePoint> temp = new List<SensorTemperaturePoint>(points.Count);
            if (angle == 0 || angle == 360)
            {
                // Angles of 0 and 360 keep the caller's list with no mapping.
                temp = points;
            }
            else
            {
                SensorTemperaturePoint sensorTemp = null;
                if (angle == 90)
                {
                    foreach (SensorTemperaturePoint point in points)
                    {
                        sensorTemp = new SensorTemperaturePoint(sensorSize.Height - point.Y, point.X, point.TemperatureValue, point.PixelColor);
                        if (null != sensorTemp)
                            temp.Add(sensorTemp);
                    }
                }
                else if (angle == 180)
                {
                    foreach (SensorTemperaturePoint point in points)
                    {
                        sensorTemp = new SensorTemperaturePoint(sensorSize.Width - point.X, sensorSize.Height - point.Y, point.TemperatureValue, point.PixelColor);
                        if (null != sensorTemp)
                            temp.Add(sensorTemp);
                    }
                }
                else if (angle == 270)
                {
                    foreach (SensorTemperaturePoint point in points)
                    {
                        sensorTemp = new SensorTemperaturePoint(point.Y, sensorSize.Width - point.X, point.TemperatureValue, point.PixelColor);
                        if (null != sensorTemp)
                            temp.Add(sensorTemp);
                    }
                }
            }
            List<SensorTemperaturePoint> pointList;
            // Line orders by X. The profiles order by X or Y and pass the sorted points through
            // Distinct with XCompare or YCompare, which keeps the first point of each group found
            // equal. OrderBy is stable, so ties keep their incoming order. Any other type returns
            // the points unsorted.
            if (ordinalAxisChoice == GraphType.Line)
            {
                pointList = temp.OrderBy(point => point.X).ToList();
            }
            else if (ordinalAxisChoice == GraphType.XProfile)
            {
                pointList = temp.OrderBy(point => point.X).Distinct(new XCompare()).ToList();
            }
            else if (ordinalAxisChoice == GraphType.YProfile)
            {
                pointList = temp.OrderBy(point => point.Y).Distinct(new YCompare()).ToList();
            }
            else pointList = temp;
            return pointList;
        }
        /// <summary>
        /// Adding LineMarker Data to Data Table
        /// </summary>
        /// <param name="graphType"></param>
        private void LoadDataTable(GraphType graphType)
        {
            int index;
            // UpdatedLineDataTable receives an empty table now and the filled LineDataTable at the
            // end, so it changes twice per call.
            UpdatedLineDataTable = new DataTable();

            if (null == LineDataTable)
            {
                LineDataTable = new DataTable();
                LineDataTable.Columns.Add(BLANK_COLUMN_HEADER, typeof(int));
            }
            else
            {
                // Rows and columns are removed so the table is rebuilt from the current markers,
                // with the index column always first.
                LineDataTable.Clear();
                LineDataTable.Columns.Clear();
                LineDataTable.Rows.Clear();
                LineDataTable.Columns.Add(BLANK_COLUMN_HEADER, typeof(int));
            }

            #region Render row wise

            List<Marker> new_markers = IsiImage.MarkersWrapper.Markers;
            var convertedToUnique = new_markers?.Distinct(new MarkerCompare());
            // Must run before any cells are filled. It adds one column per line marker and one row
            // per index, and its sorted list maps an index to its row number.
            List<int> Indexing = AddColumnsAndRowsToDataTable(graphType);
            if (convertedToUnique != null)
            {
                foreach (Marker marker in convertedToUnique) // Start of marker
                {
                    MarkerRadiometric radMarker = marker as MarkerRadiometric;
                    if (radMarker is MarkerLine)
                    {
                        var markersInstance = IsiImage.MarkersWrapper.MarkersInstance;
                        Size sensorSize = new Size();
                        IEnumerable<SensorTemperaturePoint> points = markersInstance.GetAllSensorTemperatures(CurrentFrameIndex, radMarker, ref sensorSize);
                        List<SensorTemperaturePoint> list = points as List<SensorTemperaturePoint>;
                        list = SortTemperatureList(list, Angle, graphType, sensorSize);
                        TemperatureUnit unit = TemperatureUnits;
                        double temperature;
                        for (int i = 0; i < list.Count; i++)
                        {
                            SensorTemperaturePoint t = list[i];
                            temperature = GetTemperatureValue(unit, t);
                            //Adding row value based on Graph type
                            index = GetIndex(graphType, i, t);
                            // The rows were added in the order of Indexing, so the position found
                            // is the row number. For example, for Line with markers of 3 and 5
                            // points the rows are 0 to 4, and the shorter marker fills rows 0 to 2
                            // and leaves the rest empty.
                            int indexing = Indexing.FindIndex(si => si.Equals(index));

                            //Adding column value
                            DataRow row = LineDataTable.Rows[indexing];
                            // Formats to two decimals with rounding in the current culture, so
                            // 23.456 becomes 23.46.
                            string convertedTempUpToTwoDecimalPlaces = string.Format("{0:0.00}", temperature);
                            // Only the first marker's column name carries the unit in parentheses,
                            // so its cells must be addressed by that longer name.
                            if (radMarker.Name == firstLineMarker)
                            {
                                row[radMarker.Name + " (" + TempSymbol + ")"] = convertedTempUpToTwoDecimalPlaces;
                            }
                            else
                                row[radMarker.Name] = convertedTempUpToTwoDecimalPlaces;
                        }
                        RaisePropertyChanged("LineDataTable");
                    }
                }
            }
            #endregion
            UpdatedLineDataTable = LineDataTable;
            // The export stays enabled only when at least one row was produced.
            IsDataTableEnabled = LineDataTable.Rows.Count > 0;
        }

        /// <summary>
        /// Adding Column and rows based on Graph type
        /// </summary>
        /// <param name="graphType"></param>
        /// <returns></returns>
        private List<int> AddColumnsAndRowsToDataTable(GraphType graphType)
        {
            // Expects LineDataTable to hold only the index column on entry. The first line
            // marker's column then gets the unit suffix, and its name is remembered in
            // firstLineMarker.
            int index;
            List<SensorTemperaturePoint> list = null;
            List<int> index_List = new List<int>();
            List<Marker> new_markers = IsiImage.MarkersWrapper.Markers;
            var convertedToUnique = new_markers?.Distinct(new MarkerCompare());
            if (convertedToUnique != null)
            {
                foreach (Marker marker in convertedToUnique) // Start of marker
                {
                    list = new List<SensorTemperaturePoint>();
                    MarkerRadiometric radMarker = marker as MarkerRadiometric;
                    if (radMarker is MarkerLine)
                    {
                        var markersInstance = IsiImage.MarkersWrapper.MarkersInstance;
                        if (LineDataTable.Columns.Count == 1)
                        {
                            LineDataTable.Columns.Add(radMarker.Name + " (" + TempSymbol + ")");
                            firstLineMarker = radMarker.Name;
                        }
                        else LineDataTable.Columns.Add(radMarker.Name);
                        Size sensorSize = new Size();
                        IEnumerable<SensorTemperaturePoint> points = markersInstance.GetAllSensorTemperatures(CurrentFrameIndex, radMarker, ref sensorSize);
                        // The column is added before this check, so a marker without points still
                        // gets an empty column.
                        if (null == points)
                        {
                            continue;
                        }
                        List<SensorTemperaturePoint> tempPoints = points as List<SensorTemperaturePoint>;
                        if (null == tempPoints)
                        {
                            continue;
                        }
                        tempPoints = SortTemperatureList(tempPoints, Angle, graphType, sensorSize);
                        list.AddRange(tempPoints);
                        // Indexes from all markers are merged without duplicates. For example, X
                        // profiles over x = 5 to 7 and x = 6 to 9 give rows 5 to 9.
                        for (int i = 0; i < list.Count; i++)
                        {
                            SensorTemperaturePoint t = list[i];
                            index = GetIndex(graphType, i, t);

                            if (!index_List.Contains(index))
                                index_List.Add(index);
                        }
                        index_List.Sort();
                    }
                }
            }
            //To generate Rows
            for (int i = 0; i < index_List.Count; i++)
            {
                // Each row starts with its index in the first column; the marker cells stay empty
                // until LoadDataTable fills them.
                LineDataTable.Rows.Add(index_List[i]);
            }
            return index_List;
        }
        /// <summary>
        /// Identifying based on graph type
        /// </summary>
        /// <param name="graphType"></param>
        /// <param name="i"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        private int GetIndex(GraphType graphType, int i, SensorTemperaturePoint t)
        {
            // For a point (12, 40) at position 3 in the sorted list, XProfile gives 12, YProfile
            // gives 40, and Line or any other type gives 3.
            return (graphType == GraphType.XProfile) ? t.X : (graphType == GraphType.YProfile) ? t.Y : i;
        }
        #endregion
    }
}
