/*
 * Holds the display state and temperature statistics of one measurement marker on a thermal image,
 * and copies selected edits onto an attached IRMarker2 device object. The constructor asks the
 * derived class for its Instance and creates SciChart data series. When the min, max, average and
 * standard-deviation series change, handlers copy their newest Y value into the Latest*
 * properties, which raise Catel property-change notifications. Nine alignment flags act as one
 * radio group that drives MarkerLabelAlignment and the MakerLabelPlacementChanged event. Setters
 * that touch device-relevant data set IsMarkerChanged, and emissivity or background-temperature
 * edits re-read the statistics from IrMarker for the current FrameIndex and TempUnit.
 */
using ZenmeRex.Logger;
using ZenmeRex.Utils;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using System;
using System.Drawing;
using SciChart.Charting.Model.DataSeries;
using Catel.Data;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
    /// <summary>
    /// Derived classes supply Instance through SetInstance; all other marker state lives here and
    /// is announced through ModelBase's RaisePropertyChanged.
    /// </summary>
    public abstract class Marker : ModelBase
    {
        /// <summary>
        /// No setter raises this, including IsVisible; only OnVisibleChanged fires it, so code that
        /// changes visibility must also call that method for listeners to hear of it.
        /// </summary>
        public event EventHandler VisibleChanged;

        /// <summary>
        /// ShapeChanged and PolygonPointChanged fire only through OnShapeChanged and
        /// OnPolygonPointChanged; no setter in this class raises them.
        /// </summary>
        public event EventHandler ShapeChanged;

        public event EventHandler PolygonPointChanged;

        /// <summary>
        /// All five label flags start true, so a new marker shows name, statistics and temperature
        /// until a caller turns them off; their setters only store and notify, and never touch
        /// IrMarker or IsMarkerChanged.
        /// </summary>
        private bool _isDisplayName = true;
        private bool _isDisplayMax = true;
        private bool _isDisplayMin = true;
        private bool _isDisplayAvg = true;
        private bool _isDisplayTemperature = true;

        /// <summary>
        /// marker label temperature display property
        /// </summary>
        public virtual bool IsDisplayTemperature
        {
            get { return _isDisplayTemperature; }
            set
            {
                _isDisplayTemperature = value;
                RaisePropertyChanged("IsDisplayTemperature");
            }
        }

        /// <summary>
        /// marker label name display property
        /// </summary>
        public virtual bool IsDisplayName
        {
            get { return _isDisplayName; }
            set
            {
                _isDisplayName = value;
                RaisePropertyChanged("IsDisplayName");
            }
        }

        /// <summary>
        /// marker label max display property
        /// </summary>
        public bool IsDisplayMax
        {
            get { return _isDisplayMax; }
            set
            {
                _isDisplayMax = value;
                RaisePropertyChanged("IsDisplayMax");
            }
        }

        /// <summary>
        /// marker label min display property
        /// </summary>
        public bool IsDisplayMin
        {
            get { return _isDisplayMin; }
            set
            {
                _isDisplayMin = value;
                RaisePropertyChanged("IsDisplayMin");
            }
        }

        /// <summary>
        /// marker label avg display property
        /// </summary>
        public bool IsDisplayAvg
        {
            get { return _isDisplayAvg; }
            set
            {
                _isDisplayAvg = value;
                RaisePropertyChanged("IsDisplayAvg");
            }
        }

        #region Marker Label Alignment Properties

        /// <summary>
        /// Unlike the alignment flags below, these two raise no change notification and are not
        /// read anywhere in this class.
        /// </summary>
        public int PointPosition { get; set; }

        public PointF PointModified { get; set; }

        /// <summary>
        /// The setter notifies unconditionally. Assigning it directly does not update the nine
        /// flags or fire MakerLabelPlacementChanged; only the flag setters do that.
        /// </summary>
        public ContentAlignment MarkerLabelAlignment
        {
            get { return _markerLabelAlignment; }
            set
            {
                _markerLabelAlignment = value;
                RaisePropertyChanged("MarkerLabelAlignment");
            }
        }

        /// <summary>
        /// The nine Is*Align flags form a radio group. Setting one true clears the other eight,
        /// writes the matching MarkerLabelAlignment, fires MakerLabelPlacementChanged and sets
        /// IsMarkerChanged. Setting a flag false only stores and notifies, so clearing every flag
        /// leaves MarkerLabelAlignment at its last value.
        /// </summary>
        private bool _isTopLeftAlign = false;
        public bool IsTopLeftAlign
        {
            get { return _isTopLeftAlign; }
            set
            {
                _isTopLeftAlign = value;

                // The other flags are cleared with false, which skips their own true branch, so
                // these mutual calls never recurse back into this setter's group logic.
                if (value)
                {
                    IsTopCenterAlign = false;
                    IsTopRightAlign = false;
                    IsCenterRightAlign = false;
                    IsCenterMiddleAlign = false;
                    IsCenterLeftAlign = false;
                    IsBottomRightAlign = false;
                    IsBottomLeftAlign = false;
                    IsBottomCenterAlign = false;


                    // Comparing first avoids a second MarkerLabelAlignment notification when the
                    // value is already TopLeft; the placement event below still fires every time
                    // the flag is set true.
                    if (MarkerLabelAlignment != ContentAlignment.TopLeft)
                    {
                        MarkerLabelAlignment = ContentAlignment.TopLeft;
                    }
                    // The sender is the boxed ContentAlignment value, not this marker, so handlers
                    // must read the new alignment from the sender argument.
                    MakerLabelPlacementChanged?.Invoke(ContentAlignment.TopLeft, new EventArgs());
                    IsMarkerChanged = true;
                }

                // This notification comes after those of the eight cleared flags, so listeners see
                // the other flags go false before this one reports true.
                RaisePropertyChanged("IsTopLeftAlign");
            }
        }

        private bool _isTopCenterAlign = false;
        public bool IsTopCenterAlign
        {
            get { return _isTopCenterAlign; }
            set
            {
                _isTopCenterAlign = value;

                if (value)
                {
                    IsTopLeftAlign = false;
                    IsTopRightAlign = false;
                    IsCenterRightAlign = false;
                    IsCenterMiddleAlign = false;
                    IsCenterLeftAlign = false;
                    IsBottomRightAlign = false;
                    IsBottomLeftAlign = false;
                    IsBottomCenterAlign = false;

                    if (MarkerLabelAlignment != ContentAlignment.TopCenter)
                    {
                        MarkerLabelAlignment = ContentAlignment.TopCenter;
                    }
                    MakerLabelPlacementChanged?.Invoke(ContentAlignment.TopCenter, new EventArgs());
                    IsMarkerChanged = true;
                }
                RaisePropertyChanged("IsTopCenterAlign");
            }
        }

        private bool _isTopRightAlign = false;
        public bool IsTopRightAlign
        {
            get { return _isTopRightAlign; }
            set
            {
                _isTopRightAlign = value;

                if (value)
                {
                    IsTopLeftAlign = false;
                    IsTopCenterAlign = false;
                    IsCenterRightAlign = false;
                    IsCenterMiddleAlign = false;
                    IsCenterLeftAlign = false;
                    IsBottomRightAlign = false;
                    IsBottomLeftAlign = false;
                    IsBottomCenterAlign = false;

                    if (MarkerLabelAlignment != ContentAlignment.TopRight)
                    {
                        MarkerLabelAlignment = ContentAlignment.TopRight;
                    }
                    MakerLabelPlacementChanged?.Invoke(ContentAlignment.TopRight, new EventArgs());
                    IsMarkerChanged = true;
                }
                RaisePropertyChanged("IsTopRightAlign");
            }
        }

        private bool _isCenterLeftAlign = false;
        public bool IsCenterLeftAlign
        {
            get { return _isCenterLeftAlign; }
            set
            {
                _isCenterLeftAlign = value;

                if (value)
                {
                    IsTopLeftAlign = false;
                    IsTopCenterAlign = false;
                    IsTopRightAlign = false;
                    IsCenterRightAlign = false;
                    IsCenterMiddleAlign = false;
                    IsBottomRightAlign = false;
                    IsBottomLeftAlign = false;
                    IsBottomCenterAlign = false;

                    // The Center* flags map to the Middle* members of ContentAlignment:
                    // IsCenterLeftAlign writes MiddleLeft.
                    if (MarkerLabelAlignment != ContentAlignment.MiddleLeft)
                    {
                        MarkerLabelAlignment = ContentAlignment.MiddleLeft;
                    }
                    MakerLabelPlacementChanged?.Invoke(ContentAlignment.MiddleLeft, new EventArgs());
                    IsMarkerChanged = true;
                }
                RaisePropertyChanged("IsCenterLeftAlign");
            }
        }

        private bool _isCenterMiddleAlign = false;
        public bool IsCenterMiddleAlign
        {
            get { return _isCenterMiddleAlign; }
            set
            {
                _isCenterMiddleAlign = value;

                if (value)
                {
                    IsTopLeftAlign = false;
                    IsTopCenterAlign = false;
                    IsTopRightAlign = false;
                    IsCenterRightAlign = false;
                    IsCenterLeftAlign = false;
                    IsBottomRightAlign = false;
                    IsBottomLeftAlign = false;
                    IsBottomCenterAlign = false;

                    // IsCenterMiddleAlign writes ContentAlignment.MiddleCenter.
                    if (MarkerLabelAlignment != ContentAlignment.MiddleCenter)
                    {
                        MarkerLabelAlignment = ContentAlignment.MiddleCenter;
                    }
                    MakerLabelPlacementChanged?.Invoke(ContentAlignment.MiddleCenter, new EventArgs());
                    IsMarkerChanged = true;
                }

                RaisePropertyChanged("IsCenterMiddleAlign");
            }
        }

        private bool _isCenterRightAlign = false;
        public bool IsCenterRightAlign
        {
            get { return _isCenterRightAlign; }
            set
            {
                _isCenterRightAlign = value;

                if (value)
                {
                    IsTopLeftAlign = false;
                    IsTopCenterAlign = false;
                    IsTopRightAlign = false;
                    IsCenterMiddleAlign = false;
                    IsCenterLeftAlign = false;
                    IsBottomRightAlign = false;
                    IsBottomLeftAlign = false;
                    IsBottomCenterAlign = false;

                    // IsCenterRightAlign writes ContentAlignment.MiddleRight.
                    if (MarkerLabelAlignment != ContentAlignment.MiddleRight)
                    {
                        MarkerLabelAlignment = ContentAlignment.MiddleRight;
                    }
                    MakerLabelPlacementChanged?.Invoke(ContentAlignment.MiddleRight, new EventArgs());
                    IsMarkerChanged = true;
                }
                RaisePropertyChanged("IsCenterRightAlign");
            }
        }

        private bool _isBottomLeftAlign = false;
        public bool IsBottomLeftAlign
        {
            get { return _isBottomLeftAlign; }
            set
            {
                _isBottomLeftAlign = value;

                if (value)
                {
                    IsTopLeftAlign = false;
                    IsTopCenterAlign = false;
                    IsTopRightAlign = false;
                    IsCenterRightAlign = false;
                    IsCenterMiddleAlign = false;
                    IsCenterLeftAlign = false;
                    IsBottomRightAlign = false;
                    IsBottomCenterAlign = false;

                    if (MarkerLabelAlignment != ContentAlignment.BottomLeft)
                    {
                        MarkerLabelAlignment = ContentAlignment.BottomLeft;
                    }
                    MakerLabelPlacementChanged?.Invoke(ContentAlignment.BottomLeft, new EventArgs());
                    IsMarkerChanged = true;
                }
                RaisePropertyChanged("IsBottomLeftAlign");
            }
        }

        private bool _isBottomCenterAlign = false;
        public bool IsBottomCenterAlign
        {
            get { return _isBottomCenterAlign; }
            set
            {
                _isBottomCenterAlign = value;

                if (value)
                {
                    IsTopLeftAlign = false;
                    IsTopCenterAlign = false;
                    IsTopRightAlign = false;
                    IsCenterRightAlign = false;
                    IsCenterMiddleAlign = false;
                    IsCenterLeftAlign = false;
                    IsBottomRightAlign = false;
                    IsBottomLeftAlign = false;

                    if (MarkerLabelAlignment != ContentAlignment.BottomCenter)
                    {
                        MarkerLabelAlignment = ContentAlignment.BottomCenter;
                    }
                    MakerLabelPlacementChanged?.Invoke(ContentAlignment.BottomCenter, new EventArgs());
                    IsMarkerChanged = true;
                }
                RaisePropertyChanged("IsBottomCenterAlign");
            }
        }

        private bool _isBottomRightAlign = false;
        public bool IsBottomRightAlign
        {
            get { return _isBottomRightAlign; }
            set
            {
                _isBottomRightAlign = value;

                if (value)
                {
                    IsTopLeftAlign = false;
                    IsTopCenterAlign = false;
                    IsTopRightAlign = false;
                    IsCenterRightAlign = false;
                    IsCenterMiddleAlign = false;
                    IsCenterLeftAlign = false;
                    IsBottomLeftAlign = false;
                    IsBottomCenterAlign = false;

                    if (MarkerLabelAlignment != ContentAlignment.BottomRight)
                    {
                        MarkerLabelAlignment = ContentAlignment.BottomRight;
                    }
                    MakerLabelPlacementChanged?.Invoke(ContentAlignment.BottomRight, new EventArgs());
                    IsMarkerChanged = true;
                }
                RaisePropertyChanged("IsBottomRightAlign");
            }
        }

        /// <summary>
        /// Starts as TopLeft while every flag starts false, so the flags and MarkerLabelAlignment
        /// disagree until one flag is set true.
        /// </summary>
        private ContentAlignment _markerLabelAlignment = ContentAlignment.TopLeft;

        #endregion

        #region Others Marker Properties

        private string _name;
        /// <summary>
        /// Markers start hidden; the IsVisible setter passes visibility on to IrMarker once one is
        /// attached.
        /// </summary>
        private bool _isVisible = false;


        private System.Windows.Media.Color _color;
        /// <summary>
        /// Raised only from OnColorChanged; the Color setter does not fire it.
        /// </summary>
        public event EventHandler ColorChanged;

        /// <summary>
        /// calculated latest Min, Max, Avg, StDev value
        /// </summary>
        private double? _latestMin;
        private double? _latestMax;

        /// <summary>
        /// Display Temperature Value
        /// </summary>
        protected double? _latestAvg;

        /// <summary>
        /// These backing fields are protected, so derived classes can assign them directly; that
        /// path skips RaisePropertyChanged, while going through LatestAvg or DeltaTValue notifies.
        /// </summary>
        protected string _deltaTValue;

        private double? _latestStDev;

        #endregion

        public readonly string DeltaSymbol = "△";
        public readonly string RefPointSymbol = "⦾";

        /// <summary>
        /// Order matters here. Name is set while IrMarker is still null, so this class's setter
        /// only stores and notifies. SetInstance is a virtual call from the base constructor, so
        /// the derived override runs before the derived constructor body and before the data series
        /// below exist.
        /// </summary>
        public Marker(string name)
        {
            Name = name;

            Instance = SetInstance();

            // MinMaxTemperaturesData gets no change handler, so only the four single-value series
            // below feed the Latest* properties.
            MinMaxTemperaturesData = new XyyDataSeries<DateTime, double>();
            AvgTemperaturesData = new XyDataSeries<DateTime, double>();

            MinTemperaturesData = new XyDataSeries<DateTime, double>();
            MaxTemperaturesData = new XyDataSeries<DateTime, double>();
            StandardDeviationsData = new XyDataSeries<DateTime, double>();

            // Each handler turns a series change into a Latest* update, so appending a point to a
            // series is enough to refresh the bound statistic.
            MinTemperaturesData.DataSeriesChanged += MinTemperaturesData_DataSeriesChanged;
            MaxTemperaturesData.DataSeriesChanged += MaxTemperaturesData_DataSeriesChanged;
            AvgTemperaturesData.DataSeriesChanged += AverageTemperaturesData_DataSeriesChanged;
            StandardDeviationsData.DataSeriesChanged += StDevTemperaturesData_DataSeriesChanged;
        }

        private void MinTemperaturesData_DataSeriesChanged(object sender, DataSeriesChangedEventArgs e)
        {
            // A DataChanged update takes the newest Y value: appending 36.5 sets LatestMin to
            // 36.5. Any other update kind yields null rather than a stale value.
            LatestMin = e.DataSeriesUpdate == DataSeriesUpdate.DataChanged ? (double?)MinTemperaturesData.LatestYValue : null;
            RaisePropertyChanged("LatestMin");
        }

        private void MaxTemperaturesData_DataSeriesChanged(object sender, DataSeriesChangedEventArgs e)
        {
            LatestMax = e.DataSeriesUpdate == DataSeriesUpdate.DataChanged ? (double?)MaxTemperaturesData.LatestYValue : null;
            RaisePropertyChanged("LatestMax");
        }

        private void AverageTemperaturesData_DataSeriesChanged(object sender, DataSeriesChangedEventArgs e)
        {
            LatestAvg = e.DataSeriesUpdate == DataSeriesUpdate.DataChanged ? (double?)AvgTemperaturesData.LatestYValue : null;
            RaisePropertyChanged("LatestAvg");
        }


        private void StDevTemperaturesData_DataSeriesChanged(object sender, DataSeriesChangedEventArgs e)
        {
            LatestStDev = e.DataSeriesUpdate == DataSeriesUpdate.DataChanged ? (double?)StandardDeviationsData.LatestYValue : null;
            RaisePropertyChanged("LatestStDev");
        }


        /// <summary>
        /// Called once, from the constructor; its result becomes Instance, which is not reassigned
        /// anywhere else in this class.
        /// </summary>
        protected abstract object SetInstance();

        /// <summary>
        /// Determines if the marker is user defined or not
        /// </summary>
        [DeviceMarker]
        public bool UserDefinedMarker
        {
            // A marker counts as user-defined whenever it has no standard key; null and empty both
            // give true.
            get { return string.IsNullOrEmpty(StandardMarkerKeyName); }
        }

        /// <summary>
        /// Instance of marker that this plugin supports
        /// </summary>
        [DeviceMarker]
        public object Instance { get; private set; }

        /// <summary>
        /// Marker Location in SmartViewControl image
        /// </summary>
        [DeviceMarker]
        public IsiImageLocation Location { get; set; }

        /// <summary>
        /// represents the height of the plugin's hosting control
        /// </summary>
        [DeviceMarker]
        public double ParentHeight { get; set; }

        /// <summary>
        /// represents the width of the plugin's hosting control
        /// </summary>
        [DeviceMarker]
        public double ParentWidth { get; set; }

        public XyyDataSeries<DateTime, double> MinMaxTemperaturesData { get; private set; }

        public XyDataSeries<DateTime, double> AvgTemperaturesData { get; private set; }

        public XyDataSeries<DateTime, double> MinTemperaturesData { get; private set; }

        public XyDataSeries<DateTime, double> MaxTemperaturesData { get; private set; }

        public XyDataSeries<DateTime, double> StandardDeviationsData { get; private set; }

        /// <summary>
        /// Each Latest* setter notifies on every assignment, even when the value is unchanged; null
        /// means there is no current value.
        /// </summary>
        public double? LatestMin
        {
            get { return _latestMin; }
            set
            {
                _latestMin = value;
                RaisePropertyChanged("LatestMin");
            }
        }

        public double? LatestMax
        {
            get { return _latestMax; }
            set
            {
                _latestMax = value;
                RaisePropertyChanged("LatestMax");
            }
        }

        /// <summary>
        /// Virtual, so a derived class may change how the displayed average is stored; both the
        /// series handler and the emissivity/background refresh write through this property.
        /// </summary>
        public virtual double? LatestAvg
        {
            get { return _latestAvg; }
            set
            {
                _latestAvg = value;
                RaisePropertyChanged("LatestAvg");
            }
        }

        public string DeltaTValue
        {
            get { return this._deltaTValue; }
            set
            {
                _deltaTValue = value;
                RaisePropertyChanged("DeltaTValue");
            }
        }

        public double? LatestStDev
        {
            get { return _latestStDev; }
            set
            {
                _latestStDev = value;
                RaisePropertyChanged("LatestStDev");
            }
        }

        /// <summary>
        /// Name of the marker
        /// </summary>
        [DeviceMarker]
        public virtual string Name
        {
            get
            {
                return _name;
            }
            // Once IrMarker is attached, renaming also renames the device marker and sets
            // IsMarkerChanged; before that, only the local name changes.
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
                if (IrMarker != null)
                {
                    IrMarker.Name = _name;
                    IsMarkerChanged = true;
                }
            }
        }

        /// <summary>
        /// Key name for standard marker
        /// </summary>
        [DeviceMarker]
        public string StandardMarkerKeyName { get; set; }

        private double _emissivity;
        /// <summary>
        /// Emissivity/Reflectivity
        /// </summary>
        [DeviceMarker]
        public double Emissivity
        {
            get { return _emissivity; }
            // The local value and its notification change before the device call. If IrMarker
            // rejects the value with NotSupportedException, the error is logged, IsMarkerChanged
            // and the statistics refresh are skipped, and the local value stays changed. Other
            // exceptions reach the caller.
            set
            {
                _emissivity = value;
                RaisePropertyChanged("Emissivity");
                if (IrMarker != null)
                {
                    try
                    {
                        // The statistics are re-read only after the device accepts the new
                        // emissivity, because the temperatures it reports depend on that setting.
                        IrMarker.SetEmissivity(value);
                        IsMarkerChanged = true;
                        UpdateUserDefinedMarkerOnEmissivityOrBackgroundTempChange();
                    }
                    catch (NotSupportedException ex)
                    {
                        ZenmeRexLogger.Logger.LogException("Emissivity", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Defaults to kelvin. The setter raises no notification and sends nothing to IrMarker, so
        /// a new unit only takes effect at the next device read or background-temperature write.
        /// </summary>
        private TEMP_UNIT _tempUnit = TEMP_UNIT.TU_KELVIN;
        /// <summary>
        /// Display temperature unit for all plugins;
        /// </summary>
        [DeviceMarker]
        public TEMP_UNIT TempUnit
        {
            get { return _tempUnit; }
            set { _tempUnit = value; }
        }

        private double _backgroundTemperature;

        /// <summary>
        /// Background temperature in kelvin.
        /// </summary>
        [DeviceMarker]
        public double BackgroundTemperature
        {
            get { return _backgroundTemperature; }
            // The value goes to the device together with the current TempUnit, so it is
            // interpreted in that unit. NotSupportedException is handled the same way as for
            // Emissivity.
            set
            {
                _backgroundTemperature = value;
                RaisePropertyChanged("BackgroundTemperature");
                if (IrMarker != null)
                {
                    try
                    {
                        IrMarker.SetBackgroundTemp(value, TempUnit);
                        IsMarkerChanged = true;
                        UpdateUserDefinedMarkerOnEmissivityOrBackgroundTempChange();
                    }
                    catch (NotSupportedException ex)
                    {
                        ZenmeRexLogger.Logger.LogException("BackgroundTemperature", ex);
                    }
                }
            }
        }

        [DeviceMarker]
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            // Visibility is passed on to IrMarker, but this setter neither sets IsMarkerChanged
            // nor raises VisibleChanged.
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
                if (IrMarker != null)
                {
                    IrMarker.Visible = value;
                }
            }
        }

        public virtual void OnVisibleChanged()
        {
            VisibleChanged?.Invoke(this, EventArgs.Empty);
        }

        [DeviceMarker]
        public System.Windows.Media.Color Color
        {
            get
            {
                return _color;
            }
            // Sets IsMarkerChanged even when no IrMarker is attached, and does not raise
            // ColorChanged.
            set
            {
                _color = value;
                RaisePropertyChanged("Color");
                IsMarkerChanged = true;
            }
        }

        public virtual void OnColorChanged()
        {
            if (ColorChanged != null)
            {
                ColorChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// the IR marker instance generated and read from the IR device (plugin). This object needs to be disposed while "releasing"
        /// the marker plugin.
        /// </summary>
        public IRMarker2 IrMarker { get; set; }

        public virtual void OnShapeChanged()
        {
            ShapeChanged?.Invoke(this, EventArgs.Empty);
        }

        public void OnPolygonPointChanged()
        {
            PolygonPointChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rotate Angle of a Ellipse or Rectangle
        /// </summary>
        public float RotationAngle { get; set; }

        /// <summary>
        /// Dirty flag set by the alignment, name, emissivity, background-temperature and color
        /// setters. This class never clears it, so it stays true until a caller resets it.
        /// </summary>
        public bool IsMarkerChanged { get; set; }

        /// <summary>
        /// annotations
        /// </summary>
        private string _markerAnnotations;
        public string MarkerAnnotations
        {
            get { return _markerAnnotations; }
            set
            {
                _markerAnnotations = value;
                RaisePropertyChanged("MarkerAnnotations");
            }
        }

        /// <summary>
        /// Selects the frame whose min, max and average the refresh reads; the standard-deviation
        /// call takes no frame.
        /// </summary>
        private int _frameIndex;
        public int FrameIndex
        {
            get { return _frameIndex; }
            set
            {
                _frameIndex = value;
                RaisePropertyChanged("FrameIndex");
            }
        }
        /// <summary>
        /// Raised by the alignment flag setters, with the new ContentAlignment as sender.
        /// </summary>
        public event EventHandler MakerLabelPlacementChanged;

        /// <summary>
        /// Re-reads min, max and average for FrameIndex, and the standard deviation, from IrMarker
        /// in TempUnit, and writes each through its notifying property. Any exception is logged and
        /// swallowed, so values assigned before the failure stay new and the later ones keep their
        /// old values.
        /// </summary>
        private void UpdateUserDefinedMarkerOnEmissivityOrBackgroundTempChange()
        {
            try
            {
                if (IrMarker != null)
                {
                    // All three reads use the same FrameIndex and TempUnit, so the values describe
                    // one frame in one unit.
                    var min = IrMarker.GetMinTemp(FrameIndex,TempUnit);
                    LatestMin = min;
                    var max = IrMarker.GetMaxTemp(FrameIndex, TempUnit);
                    LatestMax = max;
                    var avg = IrMarker.GetAvgTemp(FrameIndex, TempUnit);
                    LatestAvg = avg;

                    // If the device reports min above max, min and average are both forced to max.
                    // Example: min 31.2 and max 30.8 give LatestMin 30.8, LatestAvg 30.8 and
                    // LatestMax 30.8.
                    if (min > max)
                    {
                        LatestMin = max;
                        LatestAvg = max;
                    }

                    LatestStDev = IrMarker.GetStdDev(TempUnit);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("UpdateUserDefinedMarkerOnEmissivityOrBackgroundTempChange", ex);
            }
        }
    }
}
