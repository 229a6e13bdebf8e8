/*
 * Holds the shared state behind a thermal (IR) image view: measurement parameters, the camera
 * range, the visible display range, the colour-alarm thresholds, the palette and streaming
 * choices, and the markers placed on the image. Derived classes supply the camera or file
 * specifics through the many virtual members and the protected backing fields. The display range
 * and the alarm range keep each other consistent: each setter calls ClipTemperatureAlarm or
 * ClipRange, which may in turn write the other pair back. Marker labels are rebuilt whenever the
 * static MarkerNotificationHelper raises its change event. The constructor subscribes to that
 * event and Dispose unsubscribes.
 */
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models.Interface;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.IRAccess.Streaming;
using Selmetra.Thermography.SmartView.Components;
using Catel.Data;
using Marker = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker;
using ComponentMarker = Selmetra.Thermography.SmartView.Components.Marker;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
    /// <summary>
    /// Base model for IR image sources. ModelBase provides RaisePropertyChanged. Only some setters
    /// below raise change notifications; the rest change state silently.
    /// </summary>
    public abstract class IrImageSourceModel : ModelBase, IDisposable, IIrImageSourceModel
    {
        public delegate void RenderFrameReceivedHandler(object sender, FrameEventArgs args);
        public delegate void RenderVisibleFrameReceivedHandler(object sender, VisibleFrameEventArgs args);

        #region Private Member

        private double _relativeHumidity;
        private double _ambientTemperature;
        private double _minRange;
        private double _maxRange;
        private double _minCalibrationRange;
        private double _maxCalibrationRange;

        /// <summary>
        /// Backing values of LowRange and HighRange. They are protected, so a derived class can
        /// write them directly and skip both the range checks and the alarm clipping in the public
        /// setters.
        /// </summary>
        protected double ba;
        protected double bb;

        private ImageSourcePaletteModel _palette;
        private double _alarmHighRange;
        private double _alarmLowRange;

        private TemperatureAlarm _temperatureAlarm;
        private ObservableCollection<Marker> _markers = new ObservableCollection<Marker>();

        protected System.Windows.Media.Color _alarmColor;
        protected IMeasurementDetail _measurementDetail;
        /// <summary>
        /// Defaults to Celsius until the constructor overwrites it with the caller's unit.
        /// </summary>
        protected TEMP_UNIT _tempUnit = TEMP_UNIT.C;
        protected IsiImage _image;

        private double _zoomScale = 1.0;
        private bool _ultraContrastEnabled = false;
        private bool _isDisplayMarker = false;
        private bool _isAutoScale = true;

        private double _blendingLevel;
        private Saturation _saturation;
        private bool _isPipModeSet;
        private SeverityType _selectedSeverity;

        #endregion Private Member

        #region gazoo properties

        private double _width;
        private double _height;

        #endregion gazoo properties

        private IRImg _irImg;
        private bool _shouldEnableBlendLevel = true;
        private ImageSource _source;

        public event RenderFrameReceivedHandler RenderFrameReceived;
        public event RenderVisibleFrameReceivedHandler RenderVisibleFrameReceived;

        protected abstract System.Windows.Media.Color GetColor();

        /// <summary>
        /// Raises RenderFrameReceived with this model as sender. It does nothing when no handler is
        /// attached, because of the null check.
        /// </summary>
        protected void OnRenderFrameReceived(FrameEventArgs args)
        {
            if (RenderFrameReceived != null)
                RenderFrameReceived(this, args);
        }

        protected void OnRenderVisibleFrameReceived(VisibleFrameEventArgs args)
        {
            if (RenderVisibleFrameReceived != null)
                RenderVisibleFrameReceived(this, args);
        }


        public event EventHandler FirstFrameLoaded;

        protected virtual void OnFirstFrameLoaded()
        {
            if (FirstFrameLoaded != null)
                FirstFrameLoaded(this, EventArgs.Empty);
        }
        public virtual event EventHandler RaiseHighRangeChangedEvent;
        public virtual event EventHandler RaiseLowRangeChangedEvent;
        public virtual event EventHandler RaisePaletteChangedEvent;
        public virtual event EventHandler RaiseBackgroundTempChangedEvent;
        public virtual event EventHandler RaiseEmissivityChangedEvent;
        public virtual event EventHandler RaiseSaturationChangedEvent;
        public virtual event EventHandler RaiseAutoscaleChangedEvent;
        public virtual event EventHandler RaiseUltraContrastChangedEvent;
        #region Overiden Methods

        protected virtual bool UpdateDewPointValues()
        {
            return false;
        }

        #endregion Overiden Methods



        #region Protected Methods

        /// <summary>
        /// Stores the image, the measurement detail and the unit. It then fills the option lists
        /// from the shared static arrays, so every instance exposes the same Saturation, alarm,
        /// interval and alarm-range objects. Palettes is not assigned here.
        /// </summary>
        protected IrImageSourceModel(IsiImage image, IMeasurementDetail measurementDetail, TEMP_UNIT tempUnit)
        {
            _image = image;
            _measurementDetail = measurementDetail;
            _tempUnit = tempUnit;
            // TEMP_UNIT is converted to TemperatureUnit by a plain enum cast, which keeps the
            // underlying numeric value. The two enums must therefore line up member for member.
            _tempImageUnit = (TemperatureUnit)tempUnit;


            // The handler is attached to a static event, so the helper keeps this instance
            // reachable until Dispose removes the handler.
            MarkerNotificationHelper.MarkerPropertiesChangeNotification += MarkerNotificationHelper_MarkerPropertiesChangeNotification;
            Saturations = AllSaturations;
            TemperatureAlarms = AllTemperatureAlarms;
            MarkerDataIntervals = AllMarkerDataIntervals;
            TemperatureAlarmRanges = AllTemperatureAlarmRanges;
        }

        #endregion Protected Methods

        #region Properties

        public double RelativeHumidity
        {
            get
            {
                return _relativeHumidity;
            }
            set
            {
                _relativeHumidity = value;
            }
        }

        public double AmbientTemperature
        {
            get
            {
                return _ambientTemperature;
            }
            set
            {
                _ambientTemperature = value;
            }
        }

        /// <summary>
        /// Gets the temperature unit.
        /// </summary>
        ///
        ///
        public TEMP_UNIT TempUnit
        {
            get
            {
                return _tempUnit;
            }
        }

        /// <summary>
        /// Gets or sets the emissivity value.
        /// </summary>
        ///
        ///
        public virtual double Emissivity { get; set; }

        /// <summary>
        /// Gets or sets the background temperature.
        /// </summary>
        ///
        ///
        public virtual double BackgroundTemp { get; set; }

        /// <summary>
        /// Gets or sets the transmission value.
        /// </summary>
        public virtual double Transmission { get; set; }

        /// <summary>
        /// Gets the temp symbol.
        /// </summary>
        ///
        ///
        public string TempSymbol
        {
            get
            {
                return CommonHelperFunctions.GetUnitAbbreviation(_tempUnit);
            }
        }

        /// <summary>
        /// Gets or sets the minimum range that camera can detect.
        /// </summary>
        ///
        ///
        public double MinRange
        {
            get
            {
                return this._minRange;
            }
            // The comparison uses the raw value but the value is stored rounded to two decimals.
            // For example, setting 10.004 when the stored value is 10.0 still stores 10.0, but
            // ClipTemperatureAlarm runs again. It runs without a side argument, so only the
            // clamping of the alarm into the display range happens.
            set
            {
                if (this._minRange != value)
                {
                    this._minRange = Math.Round(value, 2);
                    ClipTemperatureAlarm();
                }
            }
        }
        /// <summary>
        /// Gets or sets the maximum range that camera can detect.
        /// </summary>
        /// 
        /// 
        public double MaxRange
        {
            get
            {
                return this._maxRange;
            }
            set
            {
                if (this._maxRange != value)
                {
                    this._maxRange = Math.Round(value, 2);
                    ClipTemperatureAlarm();
                }
            }
        }

        /// <summary>
        /// The calibration limits are rounded to two decimals, are only writable from derived
        /// classes, and raise no change notification.
        /// </summary>
        public double MinCalibrationRange
        {
            get
            {
                return _minCalibrationRange;
            }
            protected set
            {
                if (_minCalibrationRange != value)
                {
                    _minCalibrationRange = Math.Round(value, 2);
                }
            }
        }
        public double MaxCalibrationRange
        {
            get
            {
                return _maxCalibrationRange;
            }
            protected set
            {
                if (_maxCalibrationRange != value)
                {
                    _maxCalibrationRange = Math.Round(value, 2);
                }
            }
        }


        /// <summary>
        /// Gets or sets the minimum range user want to see.
        /// </summary>
        ///
        ///
        public virtual double LowRange
        {
            get { return ba; }
            set
            {
                // A new low value is accepted only if it differs from the current one, is strictly
                // below HighRange and is not below MinRange. Both comparisons use values rounded
                // to one decimal. For example, with HighRange 50.04, a value of 50.0 is rejected
                // because both round to 50.0. Rejected values are dropped silently, with no
                // exception and no notification.
                if (ba != value && Math.Round(value, 1) < Math.Round(HighRange, 1) && Math.Round(value, 1) >= Math.Round(MinRange, 1))
                {
                    ba = value;
                    // we need to ensure that we don't make the low range equal to or higher than the high range.
                    ClipTemperatureAlarm("low");
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum range user want to see.
        /// </summary>
        ///
        ///
        public virtual double HighRange
        {
            get { return bb; }
            set
            {
                // This mirrors the LowRange check. The value must round (to one decimal) strictly
                // above the current low value and no higher than MaxRange. Passing "high" to
                // ClipTemperatureAlarm makes it pull AlarmLowRange down under AlarmHighRange.
                if (bb != value && Math.Round(value, 1) > Math.Round(ba, 1) && Math.Round(value, 1) <= Math.Round(MaxRange, 1))
                {
                    bb = value;
                    ClipTemperatureAlarm("high");
                }
            }
        }

        public virtual double AlarmLowRange
        {
            get
            {
                return _alarmLowRange;
            }
            // Any change widens the display range so that it covers the new alarm value, through
            // ClipRange. That may re-enter LowRange or HighRange and then ClipTemperatureAlarm.
            // The recursion stops because every setter involved acts only when the value actually
            // changes.
            set
            {
                if (_alarmLowRange != value)
                {
                    _alarmLowRange = value;
                    ClipRange();
                }
            }
        }

        public virtual double AlarmHighRange
        {
            get
            {
                return _alarmHighRange;
            }
            set
            {
                if (_alarmHighRange != value)
                {
                    _alarmHighRange = value;
                    ClipRange();
                }
            }
        }

        /// <summary>
        /// Gets or sets thepalette.
        /// </summary>
        ///
        ///
        public virtual ImageSourcePaletteModel Palette
        {
            get
            {
                return _palette;
            }

            // The palette is swapped by reference only. No property-changed event is raised here.
            set
            {
                if (_palette != value)
                {
                    _palette = value;
                }
            }
        }
        public virtual Saturation Saturation
        {
            get
            {
                return _saturation;
            }
            // Saturation raises a notification even when the same value is assigned again.
            set
            {
                _saturation = value;
                RaisePropertyChanged("Saturation");
            }
        }

        public IEnumerable<ImageSourcePaletteModel> Palettes { get; protected set; }

        /// <summary>
        /// Gets the available saturations
        /// </summary>
        ///
        ///
        public IEnumerable<Saturation> Saturations { get; protected set; }

        /// <summary>
        /// Gets the available temperature alarms
        /// </summary>
        ///
        ///
        public IEnumerable<TemperatureAlarm> TemperatureAlarms { get; protected set; }

        /// <summary>
        /// Gets the available data intervals for markers in the image properties
        /// </summary>
        /// 
        /// 
        public IEnumerable<MarkerDataInterval> MarkerDataIntervals { get; protected set; }

        /// <summary>
        /// Gets the available temperature alarms
        /// </summary>
        ///
        ///
        public IEnumerable<TemperatureAlarmRange> TemperatureAlarmRanges { get; private set; }

        /// <summary>
        /// Gets the color of the alarm.
        /// </summary>
        ///
        ///
        public virtual System.Windows.Media.Color AlarmColor
        {
            get
            {
                return _alarmColor;
            }
            set
            {
                if (_alarmColor != value)
                {
                    _alarmColor = value;
                    RaisePropertyChanged("AlarmColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the temperature alarm.
        /// </summary>
        ///
        ///
        public virtual TemperatureAlarm TemperatureAlarm
        {
            get
            {
                return _temperatureAlarm;
            }
            set
            {
                if (_temperatureAlarm != value)
                {
                    _temperatureAlarm = value;
                }
            }
        }

        public virtual TemperatureAlarmRange TemperatureAlarmRange { get; set; }

        public virtual bool IsAutoScale
        {
            get
            {
                return _isAutoScale;
            }
            set
            {
                if (_isAutoScale != value)
                {
                    _isAutoScale = value;
                    RaisePropertyChanged("IsAutoScale");
                }
            }
        }

        /// <summary>
        /// Gets or sets the UC compensation.
        /// </summary>
        /// 
        /// 
        public virtual bool UltraContrastEnabled
        {
            get
            {
                return _ultraContrastEnabled;
            }
            set
            {
                if (_ultraContrastEnabled == value)
                    return;

                _ultraContrastEnabled = value;
                RaisePropertyChanged("UltraContrastEnabled");
            }
        }

        /// <summary>
        /// Gets or sets whether markers are displayed.
        /// </summary>
        /// 
        /// 
        public virtual bool IsDisplayMarker
        {
            get
            {
                return _isDisplayMarker;
            }
            set
            {
                if (_isDisplayMarker == value)
                    return;

                _isDisplayMarker = value;
                RaisePropertyChanged("IsDisplayMarker");
            }
        }

        /// <summary>
        /// Gets or sets the emphasis value.
        /// </summary>
        /// 
        /// 
        public virtual double BlendingLevel
        {
            get { return _blendingLevel; }
            set
            {
                if (_blendingLevel != value)
                {
                    _blendingLevel = value;
                    RaisePropertyChanged("BlendingLevel");
                }
            }
        }

        public virtual bool IsPipModeSet
        {
            get { return _isPipModeSet; }
            set
            {
                if (_isPipModeSet != value)
                {
                    _isPipModeSet = value;
                    RaisePropertyChanged("IsPipModeSet");
                }
            }
        }

        public virtual SeverityType SelectedSeverity
        {
            get
            {
                return _selectedSeverity;
            }
            set
            {
                if (_selectedSeverity != value)
                {
                    _selectedSeverity = value;
                    RaisePropertyChanged("SelectedSeverity");
                }
            }
        }

        /// <summary>
        /// Gets or sets the markers.
        /// </summary>
        /// 
        /// 
        public ObservableCollection<Marker> Markers
        {
            get { return _markers; }
            set
            {
                if (_markers != value)
                {
                    _markers = value;
                    RaisePropertyChanged("Markers");
                }
            }
        }

        /// <summary>
        /// As improvement for markers in controls, mainly in Isochart, to improve the performance of markers that have larger 
        /// data sets, the properties are copied over and flagged to be added to the active chart.
        /// </summary>
        /// 
        /// 
        public bool MarkersChanged { get; set; }

        #region ImageProperties in msivw wrapper project before ImageSourceWrapperModel was merged with IrImageSourceModel

        public double Width
        {
            get { return this._width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    RaisePropertyChanged("Width");
                }
            }
        }

        public double Height
        {
            get { return this._height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    RaisePropertyChanged("Height");
                }
            }
        }

        #endregion ImageProperties in msivw wrapper project before ImageSourceWrapperModel was merged with IrImageSourceModel

        #endregion Properties

        public virtual double AverageTemp { get; }

        // Changed to a read/write property so it can be externally updated when scaling
        public virtual ImageSource Source
        {
            get
            {
                return _source;
            }

            // The image can be replaced from outside, for example after scaling. A notification is
            // raised on every assignment, including an unchanged one.
            set
            {
                _source = value;
                RaisePropertyChanged("Source");
            }
        }

        public virtual IsiImage Image { get; set; }

        #region IRImg

        public IRImg IrImg
        {
            get
            {
                return _irImg;
            }
            set
            {
                _irImg = value;
            }
        }

        #endregion IRImg

        #region "Image Rotation"

        public virtual bool ShouldEnablePip { get; set; }

        public virtual float Angle { get; }
        #endregion "Image Rotation"

        /// <summary>
        /// This reads through IrImg, so IrImg must be set before the property is used.
        /// </summary>
        public virtual IR_CAMERA_FAMILY CameraFamily
        {
            get
            {
                return IrImg.CameraInfo.IRCameraFamily;
            }
        }

        public virtual bool ShouldEnableBlendLevel
        {
            get
            {
                return _shouldEnableBlendLevel;
            }
            set
            {
                _shouldEnableBlendLevel = value;
                RaisePropertyChanged("ShouldEnableBlendLevel");
            }
        }

        //Properties defined to support Meas&Display
        public IMeasurementDetail MeasurementDetail => _measurementDetail;

        /// <summary>
        /// This reads straight from the measurement detail passed to the constructor, so that
        /// detail must not be null.
        /// </summary>
        public string MeasurementDetailId => _measurementDetail.MeasDetailId;

        public virtual double HighRangeLowerLimit { get; set; }

        public virtual double LowRangeHigherLimit { get; set; }

        public virtual bool IsCalibrated { get; set; }

        public virtual int AutoFocus { get; set; }

        public virtual string CalibrationRange { get; set; }

        public virtual IEnumerable<string> CalibrationRanges { get; }

        public virtual bool SupportsSubWindow => true;

        #region real or virtual, save idf and save vdf, mostly testing

        public virtual IRDataFrame SavedIrDataFrame => null;

        public virtual VisibleDataFrame SavedVisibleDataFrame => null;

        #endregion real or virtual, save idf and save vdf, mostly testing

        public virtual bool SupportsIRFusionBlending_Internal { get; }

        public virtual bool SupportsIRFusionBlending { get; }

        public virtual bool FocusEnabled { get { return false; } }

        public virtual int FocusValue
        {
            get
            {
                return _focusValue;
            }
            set
            {
                if (_focusValue != value)
                {
                    _focusValue = value;
                    RaisePropertyChanged("FocusValue");
                }
            }
        }

        public virtual string FocusDistance { get; set; }

        /// <summary>
        /// Fusion is reported only while a streaming mode is selected and that mode is
        /// StreamMode.Fusion.
        /// </summary>
        public virtual bool IsFusion { get => _currentStreamingMode != null && _currentStreamingMode.Mode == StreamMode.Fusion; }

        public StreamingMode CurrentStreamingMode
        {
            get
            {
                return _currentStreamingMode;
            }
            set
            {
                if (_currentStreamingMode != value)
                {
                    _currentStreamingMode = value;
                    RaisePropertyChanged("CurrentStreamingMode");
                    // IsFusion is derived from CurrentStreamingMode, so it is notified together
                    // with it.
                    RaisePropertyChanged("IsFusion");
                }
            }
        }

        /// <summary>
        /// The list is built lazily on first read and then cached. It always holds the
        /// infrared-only entry, plus a fusion entry when SupportsIRFusionBlending_Internal is true
        /// at that moment. Later changes to that flag are not reflected unless a derived class
        /// replaces the list through the protected setter.
        /// </summary>
        public IEnumerable<StreamingMode> StreamingModes
        {
            get
            {
                if (_streamingModes == null)
                {
                    var streamingOptions = new List<StreamingMode>
                    {
                        new StreamingMode(LanguageLookup.GetString("INFRARED_ONLY"), StreamMode.IROnly),
                    };
                    if (SupportsIRFusionBlending_Internal)
                    {
                        streamingOptions.Add(new StreamingMode(LanguageLookup.GetString("FUSION"), StreamMode.Fusion));
                    }
                    _streamingModes = streamingOptions;
                }
                return _streamingModes;
            }

            protected set
            {
                _streamingModes = value;
            }
        }

        public virtual StreamMode CurrentStreamMode
        {
            get => CurrentStreamingMode.Mode;
            // Single requires exactly one entry of StreamingModes with the requested mode. For
            // example, asking for Fusion when fusion blending is unsupported throws
            // InvalidOperationException.
            set => CurrentStreamingMode = StreamingModes.Single(s => s.Mode == value);
        }

        public virtual bool SupportsMultiSharpCapture { get; }
        public virtual bool SupportsAutocapture { get; }

        public bool IsMultiSharpCapture
        {
            get
            {
                return _isMultiSharpCapture;
            }
            set
            {
                if (_isMultiSharpCapture != value)
                {
                    _isMultiSharpCapture = value;
                    RaisePropertyChanged("IsMultiSharpCapture");
                }
            }
        }

        public virtual bool SupportsLiveStreaming { get; }

        public virtual bool SupportsFocus { get; }
        #region Dew Point

        /// <summary>
        /// Gets or sets the dew point value.
        /// </summary>
        /// 
        /// 
        public double DewPointValue { get; set; }

        /// <summary>
        /// Delegates to UpdateDewPointValues. The base version returns false, so only an overriding
        /// class can report that dew-point values were applied.
        /// </summary>
        public bool ApplyDewPointValues()
        {
            return UpdateDewPointValues();
        }
        /// <summary>
        /// Saves the delta changes to image
        /// </summary>
        public void SaveDeltaChangesToImage()
        {
            // Works on the component markers of the underlying image rather than the Markers
            // collection. It does nothing when the image has no markers.
            var irImageMarkers = Image as IMarkers;
            if (irImageMarkers == null || irImageMarkers.Markers == null || !irImageMarkers.Markers.Any())
                return;

            ComponentMarker refrenceMarker;
            // When the static helper names a current reference marker, that marker becomes the
            // image's DeltaTRefMarker. If no marker has that name, FirstOrDefault yields null and
            // the image is left unchanged.
            if (!string.IsNullOrEmpty(MarkerNotificationHelper.CurrentRefernceMarkerName))
            {
                refrenceMarker = irImageMarkers.Markers.FirstOrDefault(x => x.Name == MarkerNotificationHelper.CurrentRefernceMarkerName);
                SetDeltatrefMarkerInIsiImage(false, refrenceMarker);
            }
            else
            {
                // With no reference name recorded, the first marker is used only to reach its
                // parent image. That image's DeltaTRefMarker is then cleared.
                refrenceMarker = irImageMarkers.Markers.First();
                SetDeltatrefMarkerInIsiImage(true, refrenceMarker);
            }
        }

        /// <summary>
        /// To generate new marker
        /// </summary>
        /// <param name="marker"></param>
        /// <returns></returns>
        public string GenerateNewNameForMarker(Marker marker)
        {
            // Builds the first free name made of a type prefix and a counter starting at 0: "P"
            // for points, "L" for lines, "BATCH" for marquees and "A" for anything else. For
            // example, with P0 and P1 present, a point gets P2, and with only P1 present it gets
            // P0. The types are checked in that order, so a marker matching several types takes
            // the first prefix.
            string newName;
            var counter = 0;
            string prefix;
            {
                if (marker is PointMarker)
                    prefix = "P";
                else if (marker is LineMarker)
                    prefix = "L";
                else if (marker is MarqueeMarker)
                    prefix = "BATCH";
                else
                    prefix = "A";

                do
                {
                    newName = prefix + counter;
                    counter++;
                }
                while (Markers.Select(x => x.Name).Contains(newName));
            }

            return newName;
        }
        #endregion Dew Point

        /// <summary>
        /// Runs the same label refresh as the static notification, with a null sender, for callers
        /// that hold the arguments directly.
        /// </summary>
        public void UpdateAllMarkerLabel(MarkerNotificationHelperEventArgs args)
        {
            MarkerNotificationHelper_MarkerPropertiesChangeNotification(null, args);
        }

        public virtual string GetLocalVideoFilePath()
        {
            return string.Empty;
        }

        /// <summary>
        /// This must be called to release the instance from the static MarkerNotificationHelper
        /// event. Overrides should keep calling the base method.
        /// </summary>
        public virtual void Dispose()
        {
            MarkerNotificationHelper.MarkerPropertiesChangeNotification -= MarkerNotificationHelper_MarkerPropertiesChangeNotification;
        }

        public virtual void SetImageAngle(float rotationAngle)
        {

        }

        public virtual void Align(FusionAdjustmentDirection direction)
        {

        }

        public virtual void GetDetailsForMarker(IRMarker irMarker, Marker marker, int frameIndex = 0, TEMP_UNIT tempUnit = TEMP_UNIT.C) { }

        public virtual void SaveMarkersColors()
        {

        }



        public virtual List<KeyValueModel> GetImagInfo() { return new List<KeyValueModel>(); }

        public virtual void SaveImage() { }
        /// <summary>
        /// The base version ignores all three arguments and returns the preview stored on the
        /// measurement detail.
        /// </summary>
        public virtual BitmapSource SaveThermalImage(bool isTempValuesToBeShown = false, bool isImageLoadRequired = true, IsiImage isiImage = null)
        {
            return _measurementDetail.Preview;
        }

        /// <summary>
        /// Returns null when Image is not an OANemesisImage, thanks to the null-conditional call.
        /// </summary>
        public MarkersCollection GetMarkersCollection()
        {
            return GetNemesisImage()?.GetMarkersCollection();
        }

        public virtual void GetMarkersFromIsi(float rotationAngle) { }

        public virtual void GetDetailsOfUserDefinedMarker(IRMarker irMarker, Marker marker, int frameIndex = 0, TEMP_UNIT tempUnit = TEMP_UNIT.C) { }

        public virtual IRDataFrame[] GetMultiSharpIRDataFrames()
        {
            return null;
        }
        #region private methods

        //Need to have this to make sure when user changed the reference marker,
        //Previous reference marker withdraw fully and setting deltatRef in isiimage as null
        private void SetDeltatrefMarkerInIsiImage(bool isSetToNull, ComponentMarker _marker)
        {
            // Only radiometric markers whose parent image implements IMarkers are handled.
            // Anything else is ignored without error. Passing true clears the image's reference
            // marker instead of setting it.
            var marker = _marker as MarkerRadiometric;
            if (marker == null) return;

            var im = marker.ParentImage as IMarkers;

            if (im == null) return;

            if (!isSetToNull)
                im.DeltaTRefMarker = marker;
            else
                im.DeltaTRefMarker = null;

        }


        private void ResetLabels(IMarkers im)
        {
            if (im != null)
            {
                foreach (var marker in im.Markers)
                {
                    if (marker is MarkerPoint)
                    {
                        var point = (MarkerPoint)marker;
                        var resetFlag = point.DisplayTemperatureOnLabel;
                        point.DisplayTemperatureOnLabel = resetFlag;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the static marker notification. Arguments of any other type are ignored.
        /// Exceptions are logged and swallowed, so a faulty marker cannot break the sender's loop.
        /// </summary>
        private void MarkerNotificationHelper_MarkerPropertiesChangeNotification(object sender, EventArgs e)
        {
            try
            {
                var notificationArgs = e as MarkerNotificationHelperEventArgs;
                if (notificationArgs == null) return;
                var refMarkerName = notificationArgs.RefernceMarkerName;
                var shouldNotifyAllMarkers = notificationArgs.ShouldNotifyAllMarkers;
                var fcMarkerName = notificationArgs.FcMarkerName;

                // The reference is looked up by name among this model's markers. It is null when
                // no name is given, no marker has that name, or the match is not a PointMarker.
                var referenceMarker = Markers.FirstOrDefault(x => x.Name == refMarkerName) as PointMarker;
                if (shouldNotifyAllMarkers)
                {
                    foreach (var marker in Markers)
                    {
                        var point = marker as PointMarker;
                        if (point == null) continue;

                        // With a reference name present, each point is labelled relative to the
                        // reference. If the lookup failed, the null-conditional passes null and
                        // the label falls back to the plain average.
                        if (!string.IsNullOrEmpty(refMarkerName))
                        {
                            //##Referencemarker is added
                            //##The historyview backend label shows temperature as reference marker+deltatref.
                            SetLabelValue(referenceMarker?.IrMarker, point.IrMarker, point);
                        }
                        else
                        {
                            SetLabelValue(null, point.IrMarker, point);
                        }
                    }
                }
                else
                {
                    // In single-marker mode, only the marker named by FcMarkerName is refreshed.
                    // The handler returns quietly when that marker is missing or is not a point.
                    var selectedMarker = Markers.FirstOrDefault(x => x.Name == fcMarkerName) as PointMarker;

                    if (selectedMarker == null) return;
                    SetLabelValue(referenceMarker?.IrMarker, selectedMarker.IrMarker, selectedMarker);
                }

            }
            catch (Exception ex)
            {
                // The log entry carries the handler name so that swallowed failures can still be
                // traced.
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("Exception in MarkerNotificationHelper_MarkerPropertiesChangeNotification", ex);
            }
        }

        /// <summary>
        /// Builds a point marker's Label and DeltaTValue. The label starts with the name if it is
        /// shown. A name-only marker stops there and keeps its previous DeltaTValue. Otherwise the
        /// temperature part is appended: a reference symbol for the reference marker itself, a
        /// delta against the reference for the other markers, or the plain average when there is no
        /// reference.
        /// </summary>
        private void SetLabelValue(IRMarker2 DeltaTref, IRMarker2 targetMarker, PointMarker FcMarker)
        {
            // When both the name and the temperature are shown, the name is only the first line
            // and processing continues. When only the temperature is shown, the label is first
            // emptied.
            if (FcMarker.IsDisplayName && FcMarker.IsDisplayTemperature)
                FcMarker.Label = FcMarker.Name;
            else if (FcMarker.IsDisplayName)
            {
                FcMarker.Label = FcMarker.Name;
                return;
            }
            else if (FcMarker.IsDisplayTemperature)
                FcMarker.Label = string.Empty;

            // A non-empty label gets a line break so the reference or delta text added below starts on
            // its own line.
            if (!string.IsNullOrEmpty(FcMarker.Label))
            {
                FcMarker.Label += Environment.NewLine;
            }
            double DeltaTValue = 0.0;
            var image = Image as IRadiometric;
            if (image != null)
            {
                //To check targetMarker is not a Line or Ellipse
                if (targetMarker?.Type == IR_MARKER_TYPE.LINE || targetMarker?.Type == IR_MARKER_TYPE.ELLIPSE)
                {
                    // line and ellipse markers get no delta value
                }
                else if (DeltaTref != null)
                {
                    // The reference marker labels itself with RefPointSymbol and its own average,
                    // and its DeltaTValue becomes "Ref". Without an average it returns with only
                    // the name part in the label.
                    if (FcMarker.Name == DeltaTref.Name)
                    {
                        //this is the reference marker, avg==.InvalidAvgInformation, so set it the right way
                        if (FcMarker.LatestAvg.HasValue)
                        {
                            FcMarker.Label += FcMarker.RefPointSymbol + GetTemperature(_tempImageUnit, FcMarker.LatestAvg)?.ToString(_tempImageUnit, image.AccurateRange, image.ApproximateRange, true, "N2");
                            FcMarker.DeltaTValue = "Ref";
                        }
                        return;
                    }
                    else
                    {
                        // The delta is the target's average minus the reference's average. For
                        // example, 42.5 against 40.0 gives 2.5. It is formatted with two decimals
                        // in the label and with one decimal in DeltaTValue, using the image's
                        // accurate and approximate ranges.
                        DeltaTValue = CalculateDeltaTValue(DeltaTref, targetMarker);
                        Temperature DeltaTTemperature = GetTemperature(_tempImageUnit, DeltaTValue);
                        FcMarker.Label += FcMarker.DeltaSymbol + DeltaTTemperature?.ToString(_tempImageUnit, image.AccurateRange, image.ApproximateRange, true, "N2");
                        FcMarker.DeltaTValue = DeltaTTemperature?.ToString(_tempImageUnit, image.AccurateRange, image.ApproximateRange, true, "N1");
                        return;
                    }
                }
            }
            // Without a reference, any earlier delta text is cleared. With a reference but a line
            // or ellipse target, the old DeltaTValue is kept.
            if (DeltaTref == null)
            {
                FcMarker.DeltaTValue = string.Empty;
            }

            //##To have empty label if there is no deltatref
            if (image != null)
            {
                if (FcMarker.LatestAvg.HasValue)
                {
                    FcMarker.Label += GetTemperature(_tempImageUnit, FcMarker.LatestAvg)?.ToString(_tempImageUnit, image.AccurateRange, image.ApproximateRange, true, "N2");
                }
            }
            else
            {
                // A non-radiometric image has no range information for formatting, so the raw
                // average is shown with two decimals. The label is unchanged when there is no
                // average.
                FcMarker.Label += FcMarker.LatestAvg?.ToString("N2");
            }
        }

        /// <summary>
        /// Wraps a value in a Temperature of the given unit. The explicit cast requires a non-null
        /// value.
        /// </summary>
        private Temperature GetTemperature(TemperatureUnit tempUnit, double? value)
        {
            return new Temperature(tempUnit, (double)value);
        }

        /// <summary>
        /// Returns 0 when there is no reference, or when reading either average throws. In the
        /// second case the exception is logged.
        /// </summary>
        private double CalculateDeltaTValue(IRMarker2 referenceMarker, IRMarker2 targetMarker)
        {
            double deltaTValue = 0;

            try
            {
                if (referenceMarker != null)
                {
                    deltaTValue = targetMarker.GetAvgTemp(_tempImageUnit) - referenceMarker.GetAvgTemp(_tempImageUnit);
                }
                return deltaTValue;
            }
            catch(Exception ex)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("CalculateDeltaTValue", ex);
                return deltaTValue;
            }
        }

        /// <summary>
        /// To calculate and set the marker as reference
        /// </summary>
        /// <param name="marker"></param>
        /// <param name="fcMarker"></param>
        protected void SetReferenceMarkerProperty(ComponentMarker marker, Marker fcMarker)
        {

            // Records in the static helper which point marker is the image's delta-T reference,
            // using the component marker's parent image. Non-point markers are ignored.
            var point = fcMarker as PointMarker;
            if (point == null) return;


            var referenceMarker = (marker.ParentImage as IMarkers)?.DeltaTRefMarker;

            // When the image has no reference, the static name is cleared and the stored average
            // is reset to 0. Every later label refresh then treats the markers as having no
            // reference.
            if (referenceMarker == null)
            {
                MarkerNotificationHelper.CurrentRefernceMarkerName = null;
                MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp = 0;
                return;
            }
            if (referenceMarker?.Name == point.Name)
            {
                if (point.Name != null) MarkerNotificationHelper.CurrentRefernceMarkerName = point.Name;
                if (point.LatestAvg.HasValue) MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp = point.LatestAvg.Value;
                // The point is flagged as the reference with client notification suppressed, and
                // its name and latest average are copied to the helper.
                point.SkipNotifyClient = true;
                point.IsReferenceMarker = true;
            }
        }


        #endregion private methods

        /// <summary>
        /// Widens the display range to cover the alarm range: LowRange is lowered to AlarmLowRange
        /// and HighRange is raised to AlarmHighRange. Both writes still pass the range setters'
        /// checks, so values outside MinRange or MaxRange, or a crossing pair, are dropped.
        /// </summary>
        private void ClipRange()
        {
            LowRange = Math.Min(AlarmLowRange, LowRange);
            HighRange = Math.Max(AlarmHighRange, HighRange);
        }
        /// <summary>
        /// Keeps the alarm thresholds consistent with the display range. For example, with display
        /// 10–40 and alarm 15–35, setting HighRange to 30 runs this with "high". AlarmLowRange
        /// stays max(15, 10) = 15, and AlarmHighRange becomes min(35, 30) = 30. ClipRange then
        /// changes nothing, and the final step keeps AlarmLowRange at min(15, 30) = 15.
        /// </summary>
        public void ClipTemperatureAlarm(string updatedRange = null)
        {
            // An alarm bound that holds double.MinValue is left untouched by the clamping below.
            if (AlarmLowRange != double.MinValue)
            {
                // A colour alarm in dew-point mode pins the lower alarm bound to DewPointValue and
                // the upper bound to HighRange instead of clamping them.
                if (TemperatureAlarm?.Mode == ColorAlarmMode.ColorAlarm && TemperatureAlarmRange?.Range == ColorAlarmRangeSelection.ColorAlarmAboveDewPoint)
                {
                    AlarmLowRange = DewPointValue;
                }
                else
                {
                    AlarmLowRange = Math.Max(AlarmLowRange, LowRange);
                }
            }

            if (AlarmHighRange != double.MinValue)
            {
                if (TemperatureAlarm?.Mode == ColorAlarmMode.ColorAlarm && TemperatureAlarmRange?.Range == ColorAlarmRangeSelection.ColorAlarmAboveDewPoint)
                {
                    AlarmHighRange = HighRange;
                }
                else
                {
                    AlarmHighRange = Math.Min(AlarmHighRange, HighRange);
                }
            }
            // The side argument decides which alarm bound yields after clamping, so that
            // AlarmLowRange never ends above AlarmHighRange. A change of the low range pushes the
            // high bound up; a change of the high range pulls the low bound down.
            if (updatedRange == "low")
            {
                AlarmHighRange = Math.Max(AlarmLowRange, AlarmHighRange);
            }
            else if (updatedRange == "high")
            {
                AlarmLowRange = Math.Min(AlarmLowRange, AlarmHighRange);
            }
        }
        /// <summary>
        /// Returns null for any image that is not an OANemesisImage.
        /// </summary>
        private Selmetra.Thermography.SmartView.OpenAccessPlugIn.OANemesisImage GetNemesisImage()
        {
            return Image as Selmetra.Thermography.SmartView.OpenAccessPlugIn.OANemesisImage;
        }

        #region static properties

        /// <summary>
        /// The static option lists are built once, when the type is initialised, and are shared by
        /// every instance. Their display names come from LanguageLookup at that time.
        /// </summary>
        protected static IEnumerable<ImageSourcePaletteModel> AllPalettes = new[]
        {
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_GRAYSCALE"), PaletteSchemes.PAL_SCHEME_GRAYSCALE),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_GRAYSCALE_INVERTED"), PaletteSchemes.PAL_SCHEME_GRAYSCALE_INVERTED),
            new ImageSourcePaletteModel(LanguageLookup.GetString("BLUE_RED"), PaletteSchemes.PAL_SCHEME_BLUERED),
            new ImageSourcePaletteModel(LanguageLookup.GetString("HIGH_CONTRAST"), PaletteSchemes.PAL_SCHEME_HIGH_CONTRAST),
            new ImageSourcePaletteModel(LanguageLookup.GetString("HOT_METAL"), PaletteSchemes.PAL_SCHEME_HOT_METAL),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_VIRON"), PaletteSchemes.PAL_SCHEME_PV),
            new ImageSourcePaletteModel(LanguageLookup.GetString("AMBER"), PaletteSchemes.PAL_SCHEME_SHADES),
            new ImageSourcePaletteModel(LanguageLookup.GetString("AMBER_INVERTED"), PaletteSchemes.PAL_SCHEME_SHADES_INVERTED),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_BLRED")+ " X", PaletteSchemes.PAL_SCHEME_BLUERED_X),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_VIRON")+ " X", PaletteSchemes.PAL_SCHEME_PV_X),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_RAINBOW")+ " X", PaletteSchemes.PAL_SCHEME_RAINBOW_X),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_VVARIO")+ " X", PaletteSchemes.PAL_SCHEME_Vvario_X),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_STUF10")+ " X", PaletteSchemes.PAL_SCHEME_Stuf10_X),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_BKRED")+ " X", PaletteSchemes.PAL_SCHEME_Dutyflex_X),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_FIRE")+ " X", PaletteSchemes.PAL_SCHEME_Fire_X),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_MENTHOL")+ " X", PaletteSchemes.PAL_SCHEME_Menthol_X),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_SEPIA")+ " X", PaletteSchemes.PAL_SCHEME_Sepia_X),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_SWVARIO")+ " X", PaletteSchemes.PAL_SCHEME_Sw_Vario_X),

            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_VIRON"), PaletteSchemes.PAL_SCHEME_PV_2),
            new ImageSourcePaletteModel(LanguageLookup.GetString("PALSCHEME_PHANTOM_VVARIO"), PaletteSchemes.PAL_SCHEME_VVARIO),
        };

        protected static IEnumerable<Saturation> AllSaturations = new[]
        {
            new Saturation(LanguageLookup.GetString("NONE"), PaletteSaturationType.PAL_SATURATION_OFF),
            new Saturation(LanguageLookup.GetString("STANDARD"), PaletteSaturationType.PAL_SATURATION_STANDARD),
            new Saturation(LanguageLookup.GetString("REDBLUE"), PaletteSaturationType.PAL_SATURATION_RED_BLUE),
            new Saturation(LanguageLookup.GetString("WHITEBLACK"), PaletteSaturationType.PAL_SATURATION_WHITE_BLACK)
        };

        protected static IList<TemperatureAlarm> AllTemperatureAlarms = new List<TemperatureAlarm>
        {
            new TemperatureAlarm(LanguageLookup.GetString("NONE"), ColorAlarmMode.Off),
            new TemperatureAlarm(LanguageLookup.GetString("ISOTHERM"), ColorAlarmMode.Isotherm),
            new TemperatureAlarm(LanguageLookup.GetString("COLOR_ALARM"), ColorAlarmMode.ColorAlarm)
        };

        /// <summary>
        /// The order here is the order in which the alarm range choices are offered. The last entry
        /// selects the dew-point handling in ClipTemperatureAlarm.
        /// </summary>
        protected static IList<TemperatureAlarmRange> AllTemperatureAlarmRanges = new[]
        {
            new TemperatureAlarmRange(LanguageLookup.GetString("ALARM_INSIDE_RANGE"), ColorAlarmRangeSelection.ColorAlarmInsideRange),
            new TemperatureAlarmRange(LanguageLookup.GetString("ALARM_OUTSIDE_RANGE"), ColorAlarmRangeSelection.ColorAlarmOutsideRange),
            new TemperatureAlarmRange(LanguageLookup.GetString("ALARM_ABOVE_THRESHOLD"), ColorAlarmRangeSelection.ColorAlarmAbove),
            new TemperatureAlarmRange(LanguageLookup.GetString("ALARM_BELOW_THRESHOLD"), ColorAlarmRangeSelection.ColorAlarmBelow),
            new TemperatureAlarmRange(LanguageLookup.GetString("DEWPOINT_ALARM"), ColorAlarmRangeSelection.ColorAlarmAboveDewPoint)
        };

        protected static IEnumerable<MarkerDataInterval> AllMarkerDataIntervals = new[]
        {
            new MarkerDataInterval(LanguageLookup.GetString("ALL_FRAMES"), MarkerDataIntervalType.AllFrames),
            new MarkerDataInterval(LanguageLookup.GetString("HALF_SECOND"), MarkerDataIntervalType.HalfSecond),
            new MarkerDataInterval(LanguageLookup.GetString("SECOND"), MarkerDataIntervalType.OneSecond),
            new MarkerDataInterval(LanguageLookup.GetString("THIRTY_SECONDS"), MarkerDataIntervalType.ThirtySeconds)
        };

        #endregion static properties
        /// <summary>
        /// Backing fields for the streaming-mode selection, the focus value and the image's
        /// temperature unit. They are protected, so derived classes can set them without raising
        /// notifications.
        /// </summary>
        protected StreamingMode _currentStreamingMode;
        protected IEnumerable<StreamingMode> _streamingModes;

        protected int _focusValue;
        private int _fps;
        private bool _isMultiSharpCapture;
        protected TemperatureUnit _tempImageUnit;

    }
}
