/*
 * Wraps a thermal movie loaded from a measurement file as an image-source model whose properties a
 * view can bind to. The constructor views the image's loadable object through several interfaces,
 * then reads blending, severity and camera-family limits, and finally runs InitializeSource. That
 * pulls in palette limits, the alarm mode, the temperature span, autoscale, calibration values,
 * the palette and the standard markers, in an order the setters depend on. After that, property
 * setters push each change back into the movie's palette settings, always in Celsius, and raise
 * change events. Display markers and image markers are kept in step by name through
 * collection-changed and shape-changed handlers. OnFrameChage recomputes the span and the marker
 * statistics for each new frame.
 */
#region

using Catel.MVVM;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.Utils;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media;
using IRMarker = Selmetra.Thermography.IRAccess.IRMarker;
using Marker = Selmetra.Thermography.SmartView.Components.Marker;

#endregion

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
    /// <summary>
    /// Serves the movie (ItMovie) kind of image. Temperatures held in this model are in the user's
    /// unit (_tempUnit), while every value written to the palette's TempRange objects is first
    /// turned into Celsius.
    /// </summary>
    public class StreamingImageSourceModel : IrImageSourceModel
    {

        #region Constants
        /// <summary>
        /// Upper clamp for BlendingLevel, applied by GetBoundValue. Values above it are cut down to
        /// it, and negative values become zero.
        /// </summary>
        private static int MAX_BLENDING_VALUE = 255;
        /// <summary>
        /// Rotation written to Image.Angle by the constructor and again after SaveImage, so a
        /// rotation made through SetImageAngle lasts only until the next save.
        /// </summary>
        private const int IMAGE_ANGLE = 0;

        #endregion
        #region Constructors

        public StreamingImageSourceModel(IsiImage image, IMeasurementDetail measurementDetail, TEMP_UNIT tempUnit)
            : base(image, measurementDetail, tempUnit)
        {
            // The range and alarm fields start at Double.MinValue, which later code treats as "not
            // set yet". ApplyColorAlarm skips any bound still at that value, and the first
            // HighRange assignment passes its lower check because it is compared against a low of
            // Double.MinValue.
            _startRecordingTime = DateTime.MinValue;
            _lowRange = Double.MinValue;
            _highRange = Double.MinValue;
            _alarmHighRange = Double.MinValue;
            _alarmLowRange = Double.MinValue;
            // Image has to be assigned before the casts below, because each of them reads
            // Image.LoadableObject.
            Image = image;
            // Any rotation held on the incoming image is reset, so the model starts unrotated.
            Image.Angle = IMAGE_ANGLE;
            // The same loadable object is seen here through several interfaces. The
            // IRImageCommonAttributes cast is a hard cast and throws InvalidCastException if the
            // object does not implement it. The "as" casts instead leave their field null, and the
            // later code checks that null.
            IrMovieDisplay = Image.LoadableObject as IRMovie;
            _irMovie = (IRImageCommonAttributes)Image.LoadableObject;
            _irMovieImageInfo = Image.LoadableObject as IRImageInfo;
            // Only IsAutoScale reads this marker collection, to take the cold and hot marker
            // averages when autoscale is switched on.
            _irMovieMarkerCollection = Image.LoadableObject as MarkersCollection;
            _tempUnit = tempUnit;
            // This cast depends on TEMP_UNIT and TemperatureUnit having matching numeric values.
            // GetTemperatureUnit, by contrast, maps the two enums member by member.
            _temperatureUnit = (TemperatureUnit)tempUnit;
            // A hard cast: an image that is not an OANemesisImage throws here. SetCalibration and
            // InitializeSource later read emissivity, transmission and the color alarm from
            // oAImage.
            oAImage = (OANemesisImage)Image;
            // The path is only used in the log message when the loadable object is not a movie.
            LoadFile(_measurementDetail.MeasFilePath);
            // This runs before InitializeSource, so blending, PIP mode, severity and the
            // blend-enable flags are already taken from the movie when the palette and the range
            // setup begin.
            SetInitParameters();
            // InitializeSource needs _irMovie, oAImage and _temperatureUnit, all of which are
            // assigned above.
            InitializeSource(Image);
            // Fusion is checked last, so for a fusion image its display mode overrides the PIP
            // flag that SetInitThermalValues copied from the movie.
            _fusion = Image as IFusion;
            if (_fusion != null)
            {
                // Any fusion display mode other than Alpha counts as picture-in-picture.
                IsPipModeSet = _fusion.DisplayMode != FusionDisplayMode.Alpha;
            }
        }

        #endregion
        #region Fields
        readonly DateTime _startRecordingTime;

        /// <summary>
        /// Marker collection view of the loadable object. It is null when the object does not
        /// expose markers, and autoscale then skips the range update.
        /// </summary>
        readonly MarkersCollection _irMovieMarkerCollection;
        /// <summary>
        /// Image info view that holds the severity as a string. SelectedSeverity writes it and
        /// SetInitThermalValues parses it back.
        /// </summary>
        readonly IRImageInfo _irMovieImageInfo;
        double _emissivity;
        double _backgroundTemp;
        double _transmission;
        /// <summary>
        /// Set only when the image supports fusion. The constructor uses it to decide the PIP flag.
        /// </summary>
        private IFusion _fusion;
        /// <summary>
        /// Taken from the image by SetRadiometricPalette. It supplies the palette limits, the
        /// allowed color schemes, the current color scheme and the saturation type.
        /// </summary>
        private IRadiometricPalette _radiometricPalette;
        /// <summary>
        /// Scratch Temperature object reused for every unit conversion. It is overwritten before
        /// each use, so its value carries no meaning between calls.
        /// </summary>
        private Temperature _tempSpan;
        private IDictionary<int, PaletteColorScheme> _allowedColorSchemes;
        /// <summary>
        /// Maps each standard marker type to the matching child of the image. FillStandardMarkers
        /// fills it, and GetMarkersFromIsi indexes it for all four types.
        /// </summary>
        private Dictionary<IR_MARKER_TYPE, Marker> _standardMarkersMap;
        /// <summary>
        /// User-unit palette span bounds. The HighRange and LowRange setters keep them ordered, so
        /// that low is never above high after rounding to one decimal.
        /// </summary>
        double _lowRange;
        double _highRange;
        /// <summary>
        /// These limits track HighRange/LowRange when no alarm is active, and the alarm bounds
        /// otherwise. See the HighRange, LowRange and alarm setters.
        /// </summary>
        double _highRangeLowerLimit;
        double _lowRangeHigherLimit;
        ImageSourcePaletteModel _palette;
        bool _isAutoScale;
        TemperatureAlarm _temperatureAlarm;
        TemperatureAlarmRange _temperatureAlarmRange;
        double _blendingLevel;
        OANemesisImage oAImage;
        SeverityType _selectedSeverity;

        /// <summary>
        /// The movie's common attributes: palette settings, EBT values, camera info and markers.
        /// Nearly every setter checks it for null before writing through it.
        /// </summary>
        private IRImageCommonAttributes _irMovie;


        private Saturation _saturation;
        /// <summary>
        /// A second view of the same loadable object as an IRMovie, exposed for display.
        /// </summary>
        private IRMovie _irMovieDisplay;

        /// <summary>
        /// Set to true whenever a range setter has to push a new boundary into the palette. While
        /// it is true, the range change events are not raised and OnFrameChage skips recomputing
        /// the span. InitializeSource clears it at the end.
        /// </summary>
        private bool _isRangeSetManually;
        /// <summary>
        /// The alarm bounds, in the user's unit. ApplyColorAlarm and ApplyColorAlarmRange write
        /// them to the isotherm or color-alarm ranges, and a bound still at Double.MinValue is left
        /// out.
        /// </summary>
        double _alarmHighRange;
        double _alarmLowRange;
        /// <summary>
        /// SDK temperature unit matching _tempUnit. The per-frame marker readings, palette limits
        /// and EBT background are read in this unit.
        /// </summary>
        TemperatureUnit _temperatureUnit;
        #endregion
        #region Properties
        /// <summary>
        /// Changing the saturation model turns saturation colors on for any type except Off, then
        /// picks the color pair through SetSaturationColor.
        /// </summary>
        public override Saturation Saturation
        {
            get => _saturation;
            set
            {
                if (_saturation != value)
                {
                    _saturation = value;
                    RaisePropertyChanged("Saturation");
                    if (_irMovie != null)
                    {
                        // This reads the property after the field was assigned, so it sees the new
                        // value.
                        var saturationType = Saturation.Type;
                        // This runs before SetSaturationColor, so for Off the colors are simply
                        // turned off and SetSaturationColor does nothing.
                        _irMovie.Palette.Settings.EnableSaturationColors(saturationType != PaletteSaturationType.Off);
                        SetSaturationColor(saturationType);
                    }

                }

            }
        }

        /// <summary>
        /// The image viewed as a file. It is null when there is no image or the image is not a
        /// file. SaveImage calls through it without a null check.
        /// </summary>
        private IIsiImageFile File
        {
            get
            {
                IIsiImageFile isiImageFile = null;
                if (Image != null)
                {
                    isiImageFile = Image as IIsiImageFile;
                }
                return (isiImageFile);
            }
        }
        /// <summary>
        /// Holds the movie view of the loaded object. The constructor assigns it twice, once
        /// directly and once again inside LoadFile.
        /// </summary>
        public IRMovie IrMovieDisplay
        {
            get => _irMovieDisplay;
            set
            {
                _irMovieDisplay = value;
                RaisePropertyChanged("IrMovieDisplay");
            }
        }

        public override IsiImage Image { get; set; }

        /// <summary>
        /// Pushes the chosen palette scheme and the current autoscale mode into the movie's palette
        /// settings, then raises RaiseMovieChangedEvent with the palette model as sender.
        /// </summary>
        public override ImageSourcePaletteModel Palette
        {
            get => _palette;
            set
            {
                if (_palette != value)
                {
                    _palette = value;
                    RaisePropertyChanged("Palette");
                    if (_irMovie != null)
                    {
                        // The scheme goes through int into IR_PALETTE, so the two enums must share
                        // numeric values for each scheme.
                        var paletteSchemeInt = (int)value.PaletteScheme;
                        // AutoscaleMode is written along with the scheme, so the palette write
                        // keeps whatever autoscale state the model has at that moment.
                        _irMovie.Palette.Settings.AutoscaleMode = IsAutoScale;
                        _irMovie.Palette.Settings.PaletteScheme = (IR_PALETTE)paletteSchemeInt;
                        RaiseMovieChangedEvent?.Invoke(value, new EventArgs());
                    }
                }


            }
        }

        /// <summary>
        /// Switching autoscale on sets the span from the averages of the cold and hot standard
        /// markers, clamped to MinRange..MaxRange. Switching it off only changes the palette flag
        /// and leaves the current span alone.
        /// </summary>
        public override bool IsAutoScale
        {
            get => _isAutoScale;
            set
            {
                if (_isAutoScale != value)
                {
                    _isAutoScale = value;

                    // Both the movie and its marker collection must be present. Without either,
                    // only the flag changes and the property change is still raised.
                    if (_irMovie != null && _irMovieMarkerCollection != null)
                    {
                        _irMovie.Palette.Settings.AutoscaleMode = value;
                        if (IsAutoScale)
                        {
                            // The cold marker's average becomes the low bound, and the hot
                            // marker's average becomes the high bound.
                            var avgTemp = _irMovieMarkerCollection.GetStdMarker(IR_MARKER_TYPE.COLD).GetAvgTemp(_tempUnit);
                            var maxTemp = _irMovieMarkerCollection.GetStdMarker(IR_MARKER_TYPE.HOT).GetAvgTemp(_tempUnit);
                            // LowRange is set first, so the new low is checked against the old
                            // high. For example, with an old span of 20–30 and marker averages of
                            // 35 and 40, the low of 35 is rejected (35 > 30) while the high of 40
                            // is accepted.
                            LowRange = avgTemp < MinRange ? MinRange : avgTemp;
                            HighRange = maxTemp > MaxRange ? MaxRange : maxTemp;
                        }
                    }
                    RaisePropertyChanged("IsAutoScale");
                }
            }
        }

        /// <summary>
        /// The severity is stored on the image info as the enum member's name, which is the text
        /// that SetInitThermalValues later reads back with Enum.Parse.
        /// </summary>
        public override SeverityType SelectedSeverity
        {
            get => _selectedSeverity;
            set
            {
                _selectedSeverity = value;
                RaisePropertyChanged("SelectedSeverity");
                _irMovieImageInfo.Severity = _selectedSeverity.ToString();
            }
        }

        /// <summary>
        /// A new alarm mode first lets the base clip the alarm bounds, then reapplies the palette's
        /// isotherm or color-alarm state through ApplyColorAlarm.
        /// </summary>
        public override TemperatureAlarm TemperatureAlarm
        {
            get => _temperatureAlarm;
            set
            {
                if (_temperatureAlarm != value)
                {
                    _temperatureAlarm = value;
                    RaisePropertyChanged("TemperatureAlarm");

                    // Passing null, rather than "high" or "low", tells the base clip routine that
                    // neither span edge moved.
                    ClipTemperatureAlarm(null);
                    ApplyColorAlarm();
                }
            }
        }

        /// <summary>
        /// Changing the alarm range selection first copies the opposite span edge into the alarm
        /// bound that this selection does not use. The palette is then updated.
        /// </summary>
        public override TemperatureAlarmRange TemperatureAlarmRange
        {
            get => _temperatureAlarmRange;
            set
            {
                if (_temperatureAlarmRange != value)
                {
                    _temperatureAlarmRange = value;
                    // This runs before the property change and ApplyColorAlarm, so the copied
                    // bound is already in place when the alarm range is pushed to the palette.
                    AdjustAlarmRange(value);
                    RaisePropertyChanged("TemperatureAlarmRange");
                    ApplyColorAlarm();
                }
            }
        }

        /// <summary>
        /// The alarm color is written to the isotherm color when the mode is ISOTHERM, through
        /// ApplyColorAlarm. In other modes it is only stored.
        /// </summary>
        public override Color AlarmColor
        {
            get { return _alarmColor; }
            set
            {
                if (_alarmColor != value)
                {
                    _alarmColor = value;

                    RaisePropertyChanged("AlarmColor");
                    ApplyColorAlarm();
                }
            }
        }

        /// <summary>
        /// With no alarm active this mirrors HighRange, and otherwise it mirrors AlarmHighRange.
        /// The HighRange and AlarmHighRange setters keep it updated.
        /// </summary>
        public override double HighRangeLowerLimit
        {
            get => _highRangeLowerLimit;
            set
            {
                _highRangeLowerLimit = value;
                RaisePropertyChanged("HighRangeLowerLimit");
            }
        }

        /// <summary>
        /// Counterpart of HighRangeLowerLimit for the low edge. It follows LowRange or
        /// AlarmLowRange depending on the alarm mode.
        /// </summary>
        public override double LowRangeHigherLimit
        {
            get => _lowRangeHigherLimit;
            set
            {
                _lowRangeHigherLimit = value;
                RaisePropertyChanged("LowRangeHigherLimit");
            }
        }

        /// <summary>
        /// Accepts a new high bound only if it differs from the current one and, after rounding
        /// both sides to one decimal, lies between the current low and MaxRange. Any other value is
        /// dropped silently. For example, with a low of 50.0, a value of 50.04 rounds to 50.0 and
        /// is accepted, while 49.94 rounds to 49.9 and is ignored.
        /// </summary>
        public override double HighRange
        {
            get => _highRange;
            set
            {
                if (_highRange != value && Math.Round(value, 1) >= Math.Round(_lowRange, 1)
                    && Math.Round(value, 1) <= Math.Round(MaxRange, 1))
                {
                    // TemperatureAlarm is read here without a null check, so it must be assigned
                    // before any HighRange assignment. InitializeSource sets it before
                    // SetTemperatureSpan.
                    if (TemperatureAlarm.Mode == ColorAlarmMode.NONE)
                    {
                        HighRangeLowerLimit = value;
                    }
                    else
                    {
                        HighRangeLowerLimit = AlarmHighRange;
                    }

                    // The field is updated before the palette write and before the events, so the
                    // handlers and ClipTemperatureAlarm see the new value.
                    _highRange = value;

                    // This compares the palette's stored boundary, which is in Celsius, with the
                    // user-unit value. The palette is written only when they differ, and such a
                    // write counts as a manual change.
                    if (_irMovie != null && _irMovie.Palette.Settings.TempRange.GetHighBoundaryTemp() != value)
                    {
                        _isRangeSetManually = true;
                        // Non-Celsius values are converted through _tempSpan before being written.
                        // For example, 212 °F is stored as 100 °C, and 373.15 K also as 100 °C.
                        if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                        {
                            _tempSpan = new Temperature { Fahrenheit = value };
                            _irMovie.Palette.Settings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                        }
                        else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                        {
                            _tempSpan = new Temperature { Kelvin = value };
                            _irMovie.Palette.Settings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                        }
                        else
                        {
                            _irMovie.Palette.Settings.TempRange.SetHighBoundaryTemp(value);
                        }
                    }

                    // The event is raised only while no manual change has been recorded, so
                    // listeners hear about spans that come from the file or a frame, not spans
                    // that were pushed.
                    if (!_isRangeSetManually)
                    {
                        RaiseHighRangeChangedEvent?.Invoke(value, new EventArgs());
                    }
                    RaisePropertyChanged("HighRange");
                    // "high" tells the base clip routine that it was the top edge that moved.
                    ClipTemperatureAlarm("high");
                }
            }
        }

        /// <summary>
        /// Mirror of HighRange for the low edge. The value must differ from the current one and,
        /// rounded to one decimal, lie between MinRange and the current high. Other values are
        /// ignored.
        /// </summary>
        public override double LowRange
        {
            get => _lowRange;
            set
            {
                // Because the new low is checked against the current high, the high has to be set
                // first when both edges move upward. SetTemperatureSpan sets HighRange before
                // LowRange for this reason.
                if (_lowRange != value && Math.Round(value, 1) <= Math.Round(_highRange, 1)
                    && Math.Round(value, 1) >= Math.Round(MinRange, 1))
                {
                    if (TemperatureAlarm.Mode == ColorAlarmMode.NONE)
                    {
                        LowRangeHigherLimit = value;
                    }
                    else
                    {
                        LowRangeHigherLimit = AlarmLowRange;
                    }

                    _lowRange = value;

                    // As for HighRange, the palette is written only when its Celsius boundary
                    // differs from the given value, and that write marks the range as set
                    // manually.
                    if (_irMovie != null && _irMovie.Palette.Settings.TempRange.GetLowBoundaryTemp() != value)
                    {
                        _isRangeSetManually = true;
                        if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                        {
                            _tempSpan = new Temperature { Fahrenheit = value };
                            _irMovie.Palette.Settings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                        }
                        else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                        {
                            _tempSpan = new Temperature { Kelvin = value };
                            _irMovie.Palette.Settings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                        }
                        else
                        {
                            _irMovie.Palette.Settings.TempRange.SetLowBoundaryTemp(value);
                        }
                    }

                    // The event is withheld once a manual change has been recorded.
                    // InitializeSource clears the flag at the end.
                    if (!_isRangeSetManually)
                    {
                        RaiseLowRangeChangedEvent?.Invoke(value, new EventArgs());
                    }
                    RaisePropertyChanged("LowRange");
                    ClipTemperatureAlarm("low");
                }
            }
        }

        /// <summary>
        /// No range check is done here: any new value is stored. The clamping to the span happens
        /// earlier, in AdjustAlarmRange(double) inside SetTemperatureSpan.
        /// </summary>
        public override double AlarmLowRange
        {
            get => _alarmLowRange;
            set
            {
                if (_alarmLowRange != value)
                {
                    // With no alarm the limit falls back to the span's low edge, and otherwise it
                    // follows the alarm bound.
                    if (TemperatureAlarm.Mode == ColorAlarmMode.NONE)
                    {
                        LowRangeHigherLimit = LowRange;
                    }
                    else
                    {
                        LowRangeHigherLimit = value;
                    }

                    _alarmLowRange = value;

                    // The event is tied to the same manual-change flag as the span events.
                    if (!_isRangeSetManually)
                    {
                        RaiseAlarmLowRangeChangedEvent?.Invoke(value, new EventArgs());
                    }

                    RaisePropertyChanged("AlarmLowRange");
                    // The new bound reaches the palette only through ApplyColorAlarm. In NONE mode
                    // that call rewrites the main span instead of the alarm range.
                    ApplyColorAlarm();
                }
            }
        }
        /// <summary>
        /// Mirror of AlarmLowRange for the upper alarm bound. It stores any new value, updates
        /// HighRangeLowerLimit, and reapplies the alarm.
        /// </summary>
        public override double AlarmHighRange
        {
            get => _alarmHighRange;
            set
            {
                if (_alarmHighRange != value)
                {

                    if (TemperatureAlarm.Mode == ColorAlarmMode.NONE)
                    {
                        HighRangeLowerLimit = HighRange;
                    }
                    else
                    {
                        HighRangeLowerLimit = value;
                    }

                    _alarmHighRange = value;

                    if (!_isRangeSetManually)
                    {
                        RaiseAlarmHighRangeChangedEvent?.Invoke(value, new EventArgs());
                    }
                    RaisePropertyChanged("AlarmHighRange");
                    ApplyColorAlarm();
                }
            }
        }


        /// <summary>
        /// Reports a fixed camera family for this model, whatever the movie's own camera info says.
        /// SetTemperatureAlarms and SetFamilyParams read the family from the movie instead.
        /// </summary>
        public override IR_CAMERA_FAMILY CameraFamily => IR_CAMERA_FAMILY.CT;

        /// <summary>
        /// The blending value is clamped to 0–255 before it is compared, so setting 300 twice
        /// writes 255 only once.
        /// </summary>
        public override double BlendingLevel
        {
            get => _blendingLevel;
            set
            {
                // For example, -10 becomes 0, 300 becomes 255, and 128.7 stays 128.7.
                value = GetBoundValue(value);
                if (_blendingLevel != value)
                {
                    _blendingLevel = value;
                    RaisePropertyChanged("BlendingLevel");
                    if (_irMovie != null)
                    {
                        // The movie takes an int, so the fraction is cut off: 128.7 becomes 128.
                        _irMovie.BlendingLevel = (int)value;
                    }
                    // The event is raised even when there is no movie, with the clamped value as
                    // sender.
                    RaiseMovieChangedEvent?.Invoke(value, new EventArgs());
                }
            }
        }

        public bool IsRecording => _startRecordingTime != DateTime.MinValue;
        public override bool SupportsSubWindow => false;

        /// <summary>
        /// Only rotates the image object. Markers carry their own RotationAngle, which
        /// GetMarkersFromIsi sets.
        /// </summary>
        public override void SetImageAngle(float rotationAngle)
        {
            Image.Angle = rotationAngle;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Exposes the common-attributes view that most of the class writes through. Replacing it
        /// changes where later palette and marker writes go.
        /// </summary>
        public IRImageCommonAttributes IrMovie
        {
            get => _irMovie;
            set
            {
                _irMovie = value;
                RaisePropertyChanged("IrMovie");
            }
        }

        /// <summary>
        /// Picks the saturation color pair for the palette. BelowAndAboveRange uses the library's
        /// standard pair, AboveRangeOnly writes blue and red, and BelowRangeOnly writes black and
        /// white. Off and any other type leave the colors as they are.
        /// </summary>
        private void SetSaturationColor(PaletteSaturationType saturationType)
        {
            switch (saturationType)
            {
                case PaletteSaturationType.BelowAndAboveRange:
                    _irMovie.Palette.Settings.SelectStdSaturationColors();
                    break;
                case PaletteSaturationType.AboveRangeOnly:
                    _irMovie.Palette.Settings.SetSaturationColors(System.Drawing.Color.Blue, System.Drawing.Color.Red);
                    break;
                case PaletteSaturationType.BelowRangeOnly:
                    _irMovie.Palette.Settings.SetSaturationColors(System.Drawing.Color.Black, System.Drawing.Color.White);
                    break;
            }
        }


        /// updated the markers display once the frame is changed
        private void DisplayMarkersOnFrameChange()
        {
            // A local cast of Image, separate from the oAImage field, so the current Image is used
            // even if it has been replaced since construction.
            OANemesisImage oAImage = Image as OANemesisImage;
            if (oAImage != null)
            {
                // Each child image, for example a marker, gets its statistics recomputed for the
                // frame that OnFrameChage has just selected.
                foreach (IsiImage isiImage in Image.ChildImages)
                {
                    // Children that are not radiometric markers become null here and are still
                    // passed to GetMarkerStats.
                    MarkerRadiometric markerRadiometric = isiImage as MarkerRadiometric;
                    oAImage.GetMarkerStats(markerRadiometric, Image.MovieFrameIndex);
                }
            }
        }

        /// <summary>
        /// Fills a display marker's readings from the image. User-defined markers are looked up by
        /// their index in the file and read per frame through GetDetailsOfUserDefinedMarker.
        /// Standard markers copy emissivity, background, min, max, average and deviation directly
        /// from the library marker in the current unit.
        /// </summary>
        private void GetDetailsOfMarkers(Markers.Marker displayarker, Marker marker, bool isUserDefinedMarker)
        {
            // Marker_Changed and GetUserDefinedMarkers pass true here. GetMarkersFromIsi passes
            // false, for the four standard markers.
            if (isUserDefinedMarker)
            {
                // When the image is not an OANemesisImage or has no marker collection, the
                // user-defined path leaves the display marker unchanged.
                if (Image is OANemesisImage img)
                {
                    var markers = img.GetMarkersCollection();
                    if (markers != null)
                    {
                        // The link between the two markers is the marker's IndexInFile, not its
                        // name.
                        var irMarker = markers.GetUserDefinedMarkerByIndex(marker.IndexInFile);
                        displayarker.IrMarker = irMarker as IRMarker2;
                        displayarker.FrameIndex = Image.MovieFrameIndex;
                        GetDetailsOfUserDefinedMarker(displayarker.IrMarker, displayarker, Image.MovieFrameIndex, TempUnit);
                    }
                }
            }
            else
            {
                // Only radiometric markers carry the statistics read below. For any other marker
                // only IrMarker is assigned, at the end.
                MarkerRadiometric markerShape = marker as MarkerRadiometric;
                if (markerShape != null)
                {
                    displayarker.TempUnit = TempUnit;
                    displayarker.FrameIndex = Image.MovieFrameIndex;
                    displayarker.Emissivity = Convert.ToDouble(markerShape.Emissivity.Value);

                    // Each reading is picked by the model's TempUnit. A unit outside Celsius,
                    // Kelvin and Fahrenheit leaves the earlier values on the display marker.
                    if (TempUnit == TEMP_UNIT.TU_CELSIUS)
                    {
                        displayarker.BackgroundTemperature = markerShape.BackgroundTemp.Celsius;
                    }
                    else if (TempUnit == TEMP_UNIT.TU_KELVIN)
                    {
                        displayarker.BackgroundTemperature = markerShape.BackgroundTemp.Kelvin;
                    }
                    else if (TempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                    {
                        displayarker.BackgroundTemperature = markerShape.BackgroundTemp.Fahrenheit;
                    }

                    // The min and max are copied only when the library marker has a temperature
                    // range, and the average only when it has an average, so missing data keeps
                    // the previous values.
                    if (markerShape.TempRange != null)
                    {

                        if (TempUnit == TEMP_UNIT.TU_CELSIUS)
                        {
                            displayarker.LatestMin = markerShape.TempRange.Min.Celsius;
                        }
                        else if (TempUnit == TEMP_UNIT.TU_KELVIN)
                        {
                            displayarker.LatestMin = markerShape.TempRange.Min.Kelvin;
                        }
                        else if (TempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                        {
                            displayarker.LatestMin = markerShape.TempRange.Min.Fahrenheit;
                        }

                        if (TempUnit == TEMP_UNIT.TU_CELSIUS)
                        {
                            displayarker.LatestMax = markerShape.TempRange.Max.Celsius;
                        }
                        else if (TempUnit == TEMP_UNIT.TU_KELVIN)
                        {
                            displayarker.LatestMax = markerShape.TempRange.Max.Kelvin;
                        }
                        else if (TempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                        {
                            displayarker.LatestMax = markerShape.TempRange.Max.Fahrenheit;
                        }
                    }
                    if (markerShape.AverageTemp != null)
                    {

                        if (TempUnit == TEMP_UNIT.TU_CELSIUS)
                        {
                            displayarker.LatestAvg = markerShape.AverageTemp.Celsius;
                        }
                        else if (TempUnit == TEMP_UNIT.TU_KELVIN)
                        {
                            displayarker.LatestAvg = markerShape.AverageTemp.Kelvin;
                        }
                        else if (TempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                        {
                            displayarker.LatestAvg = markerShape.AverageTemp.Fahrenheit;
                        }
                    }
                    // The standard deviation is copied as stored on the marker, with no unit
                    // conversion.
                    displayarker.LatestStDev = markerShape.Stdev;
                }
                // This is assigned even when the marker is not radiometric, so every standard
                // marker gets its file counterpart if one exists.
                displayarker.IrMarker = GetMatchingFileMarker(marker);
            }
        }

        /// <summary>
        /// Clamps a blending value to 0..MAX_BLENDING_VALUE. The fraction is kept here;
        /// BlendingLevel cuts it off only when writing to the movie.
        /// </summary>
        private double GetBoundValue(double value)
        {
            if (value < 0)
            {
                return 0;
            }
            if (value > MAX_BLENDING_VALUE)
            {
                return MAX_BLENDING_VALUE;
            }
            return value;
        }

        /// <summary>
        /// For a one-sided alarm the unused alarm bound is pinned to the span edge. AboveRange sets
        /// the low bound to LowRange, and BelowRange sets the high bound to HighRange. The
        /// two-sided selections leave both bounds as they are.
        /// </summary>
        private void AdjustAlarmRange(TemperatureAlarmRange alarmRange)
        {
            switch (alarmRange.Range)
            {
                case ColorAlarmRangeSelection.AboveRange:
                    AlarmLowRange = LowRange;
                    break;
                case ColorAlarmRangeSelection.BelowRange:
                    AlarmHighRange = HighRange;
                    break;
            }
        }

        /// <summary>
        /// Turns the palette's isotherm or color-alarm feature on or off to match the alarm mode,
        /// writes the matching boundaries in Celsius, and then raises RaiseMovieChangedEvent.
        /// Without a movie or an alarm it does nothing, and no event is raised.
        /// </summary>
        private void ApplyColorAlarm()
        {
            if (_irMovie != null && TemperatureAlarm != null)
            {
                // A mode other than these three changes nothing in the palette, but the
                // movie-changed event is still raised.
                switch (TemperatureAlarm.Mode)
                {
                    // Isotherm mode turns off the color alarms, turns on isotherms, then writes
                    // both alarm bounds and the alarm color to the isotherm settings.
                    case ColorAlarmMode.ISOTHERM:
                        _irMovie.Palette.EnableColorAlarms(false);
                        _irMovie.Palette.EnableIsotherms(true);
                        // A bound still at Double.MinValue has not been set yet, so it is skipped
                        // rather than converted.
                        if (AlarmHighRange != Double.MinValue)
                        {
                            // Same conversion as the range setters: for example, an alarm high of
                            // 212 °F is written as 100 °C.
                            if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                            {
                                _tempSpan = new Temperature { Fahrenheit = AlarmHighRange };
                                _irMovie.Palette.IsothermSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                            }
                            else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                            {
                                _tempSpan = new Temperature { Kelvin = AlarmHighRange };
                                _irMovie.Palette.IsothermSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                            }
                            else
                            {
                                _irMovie.Palette.IsothermSettings.TempRange.SetHighBoundaryTemp(AlarmHighRange);
                            }
                        }
                        if (AlarmLowRange != Double.MinValue)
                        {
                            if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                            {
                                _tempSpan = new Temperature { Fahrenheit = AlarmLowRange };
                                _irMovie.Palette.IsothermSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                            }
                            else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                            {
                                _tempSpan = new Temperature { Kelvin = AlarmLowRange };
                                _irMovie.Palette.IsothermSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                            }
                            else
                            {
                                _irMovie.Palette.IsothermSettings.TempRange.SetLowBoundaryTemp(AlarmLowRange);
                            }
                        }
                        // The WPF alarm color is copied channel by channel into a System.Drawing
                        // color, alpha included.
                        _irMovie.Palette.IsothermSettings.IsothermColor =
                            System.Drawing.Color.FromArgb(AlarmColor.A, AlarmColor.R, AlarmColor.G, AlarmColor.B);
                        break;
                    // Palette mode turns on the color alarms, and ApplyColorAlarmRange then writes
                    // the bounds for the chosen side.
                    case ColorAlarmMode.PALETTE:
                        _irMovie.Palette.EnableIsotherms(false);
                        _irMovie.Palette.EnableColorAlarms(true);
                        ApplyColorAlarmRange();
                        break;
                    // With no alarm both features are turned off and the main span is rewritten
                    // from HighRange and LowRange, so the palette matches the model again.
                    case ColorAlarmMode.NONE:
                        _irMovie.Palette.EnableIsotherms(false);
                        _irMovie.Palette.EnableColorAlarms(false);
                        if (HighRange != Double.MinValue)
                        {
                            if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                            {
                                _tempSpan = new Temperature { Fahrenheit = HighRange };
                                _irMovie.Palette.Settings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                            }
                            else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                            {
                                _tempSpan = new Temperature { Kelvin = HighRange };
                                _irMovie.Palette.Settings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                            }
                            else
                            {
                                _irMovie.Palette.Settings.TempRange.SetHighBoundaryTemp(HighRange);
                            }
                        }
                        if (LowRange != Double.MinValue)
                        {
                            if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                            {
                                _tempSpan = new Temperature { Fahrenheit = LowRange };
                                _irMovie.Palette.Settings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                            }
                            else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                            {
                                _tempSpan = new Temperature { Kelvin = LowRange };
                                _irMovie.Palette.Settings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                            }
                            else
                            {
                                _irMovie.Palette.Settings.TempRange.SetLowBoundaryTemp(LowRange);
                            }
                        }
                        break;
                }
                // Raised in every mode, with the movie itself as sender.
                RaiseMovieChangedEvent?.Invoke(_irMovie, new EventArgs());
            }
        }

        /// <summary>
        /// Writes the alarm bounds and the alarm-range mode into the color-alarm settings.
        /// AboveRange writes only the high bound and BelowRange only the low bound.
        /// AboveOrBelowRange and InsideRange write both bounds. Any bound still at Double.MinValue
        /// is skipped.
        /// </summary>
        private void ApplyColorAlarmRange()
        {
            if (TemperatureAlarmRange != null && _irMovie != null)
            {
                // The alarm mode is written after the bounds in each case, so the palette never
                // applies a new mode to old bounds.
                switch (TemperatureAlarmRange.Range)
                {
                    // Above range uses only the high bound. The low bound left in the palette is
                    // not touched here.
                    case ColorAlarmRangeSelection.AboveRange:
                        if (AlarmHighRange != Double.MinValue)
                        {
                            if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                            {
                                _tempSpan = new Temperature { Fahrenheit = AlarmHighRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                            }
                            else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                            {
                                _tempSpan = new Temperature { Kelvin = AlarmHighRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                            }
                            else
                            {
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(AlarmHighRange);
                            }
                        }
                        // The mode is set even when the bound was skipped as unset.
                        _irMovie.Palette.ColorAlarmSettings.TempRange.SetAlarmMode(ColorAlarmRangeSelection.AboveRange);
                        break;
                    // Below range uses only the low bound, and AdjustAlarmRange has pinned the
                    // high alarm bound to HighRange.
                    case ColorAlarmRangeSelection.BelowRange:
                        if (AlarmLowRange != Double.MinValue)
                        {
                            if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                            {
                                _tempSpan = new Temperature { Fahrenheit = AlarmLowRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                            }
                            else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                            {
                                _tempSpan = new Temperature { Kelvin = AlarmLowRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                            }
                            else
                            {
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(AlarmLowRange);
                            }
                        }
                        _irMovie.Palette.ColorAlarmSettings.TempRange.SetAlarmMode(ColorAlarmRangeSelection.BelowRange);
                        break;
                    // Both bounds are written, the high bound first, then the mode.
                    case ColorAlarmRangeSelection.AboveOrBelowRange:
                        if (AlarmHighRange != Double.MinValue)
                        {
                            if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                            {
                                _tempSpan = new Temperature { Fahrenheit = AlarmHighRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                            }
                            else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                            {
                                _tempSpan = new Temperature { Kelvin = AlarmHighRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                            }
                            else
                            {
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(AlarmHighRange);
                            }
                        }
                        if (AlarmLowRange != Double.MinValue)
                        {
                            if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                            {
                                _tempSpan = new Temperature { Fahrenheit = AlarmLowRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                            }
                            else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                            {
                                _tempSpan = new Temperature { Kelvin = AlarmLowRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                            }
                            else
                            {
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(AlarmLowRange);
                            }
                        }

                        _irMovie.Palette.ColorAlarmSettings.TempRange.SetAlarmMode(ColorAlarmRangeSelection.AboveOrBelowRange);
                        break;
                    // Same writes as AboveOrBelowRange. Only the mode passed to SetAlarmMode
                    // differs.
                    case ColorAlarmRangeSelection.InsideRange:
                        if (AlarmHighRange != Double.MinValue)
                        {
                            if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                            {
                                _tempSpan = new Temperature { Fahrenheit = AlarmHighRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                            }
                            else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                            {
                                _tempSpan = new Temperature { Kelvin = AlarmHighRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
                            }
                            else
                            {
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(AlarmHighRange);
                            }
                        }
                        if (AlarmLowRange != Double.MinValue)
                        {
                            if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                            {
                                _tempSpan = new Temperature { Fahrenheit = AlarmLowRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                            }
                            else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                            {
                                _tempSpan = new Temperature { Kelvin = AlarmLowRange };
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
                            }
                            else
                            {
                                _irMovie.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(AlarmLowRange);
                            }
                        }

                        _irMovie.Palette.ColorAlarmSettings.TempRange.SetAlarmMode(ColorAlarmRangeSelection.InsideRange);
                        break;
                }
            }
        }
        /// <summary>
        /// Reads the image's palette limits into MinRange/MaxRange and into the calibration range,
        /// in the model's unit. These limits are later checked by the range setters and by
        /// GetDetailsOfUserDefinedMarker.
        /// </summary>
        private void SetRadiometricPalette(Selmetra.Thermography.SmartView.Components.IsiImage image)
        {
            // The palette comes from the base image field. When it is not a radiometric palette,
            // _radiometricPalette stays null, and InitializeSource reads it later without a check.
            var radiometricPalette = _image as IRadiometricPalette;
            if (radiometricPalette != null)
            {
                _radiometricPalette = radiometricPalette;
                if (_radiometricPalette.PaletteLimits != null)
                {
                    if (_radiometricPalette.PaletteLimits.Min != null)
                    {
                        // The same minimum is used as both the range floor and the calibration
                        // floor, and the same goes for the maximum below.
                        MinRange = _radiometricPalette.PaletteLimits.Min.GetAs(_temperatureUnit);
                        MinCalibrationRange = _radiometricPalette.PaletteLimits.Min.GetAs(_temperatureUnit);
                    }

                    if (_radiometricPalette.PaletteLimits.Max != null)
                    {
                        MaxRange = _radiometricPalette.PaletteLimits.Max.GetAs(_temperatureUnit);
                        MaxCalibrationRange = _radiometricPalette.PaletteLimits.Max.GetAs(_temperatureUnit);
                    }
                }
            }
        }

        /// <summary>
        /// Limits the alarm choices offered for this movie. Movies without an embedded control
        /// image, and the SX and CT families, get only the first two entries of
        /// AllTemperatureAlarms. All others get the full list.
        /// </summary>
        private void SetTemperatureAlarms()
        {
            if (_irMovie != null)
            {
                // HasEmbeddedControlImage is checked first, so a movie without one gets the short
                // list whatever its family.
                if (!_irMovie.HasEmbeddedControlImage || _irMovie.CameraInfo.IRCameraFamily == IR_CAMERA_FAMILY.SX || _irMovie.CameraInfo.IRCameraFamily == IR_CAMERA_FAMILY.CT)
                {
                    // The file's own alarm mode must be among the offered entries, because
                    // InitializeSource picks it with First, which throws when nothing matches.
                    var items = AllTemperatureAlarms.Take(2);
                    TemperatureAlarms = items;
                }
                else
                {
                    TemperatureAlarms = AllTemperatureAlarms;
                }
            }
        }

        /// <summary>
        /// Clamps an alarm bound into the current span. For example, with a span of 20–80, 95
        /// becomes 80, 10 becomes 20, and 50 stays 50. A Double.MinValue bound turns into LowRange
        /// here.
        /// </summary>
        private double AdjustAlarmRange(double value)
        {
            if (value > HighRange)
            {
                value = HighRange;
            }

            if (value < LowRange)
            {
                value = LowRange;
            }
            return value;
        }

        /// <summary>
        /// Copies emissivity, transmission and background temperature from the image into fields,
        /// then raises change notices for the matching properties.
        /// </summary>
        private void SetCalibration()
        {
            _emissivity = Convert.ToDouble(oAImage.Emissivity.Value);
            _transmission = Convert.ToDouble(oAImage.Transmission.Value);
            // The background is kept in Celsius, whatever the user's unit.
            _backgroundTemp = oAImage.BackgroundTemp.Celsius;
            RaisePropertyChanged("Emissivity");
            RaisePropertyChanged("BackgroundTemp");
            RaisePropertyChanged("Transmission");
        }
        /// <summary>
        /// Builds the model's state from the image. The order matters: limits before the span (the
        /// setters check MinRange/MaxRange), alarm before the span (the range setters read
        /// TemperatureAlarm.Mode), and autoscale before the palette (the palette write copies the
        /// autoscale flag).
        /// </summary>
        private void InitializeSource(IsiImage image)
        {
            Image = image;
            // This must run before SetTemperatureSpan, or the range setters would compare against
            // MinRange and MaxRange before the limits are read from the palette.
            SetRadiometricPalette(Image);
            // TemperatureAlarms has to be filled before the First call below picks the file's mode
            // from it.
            SetTemperatureAlarms();
            if (_irMovie != null)
            {
                // AlarmColor is loaded from the isotherm color before TemperatureAlarm is set, so
                // the ApplyColorAlarm run by that setter writes back the same color.
                var systemColor = _irMovie.Palette.IsothermSettings.IsothermColor;
                AlarmColor = Color.FromArgb(systemColor.A, systemColor.R, systemColor.G, systemColor.B);
            }
            // Setting the alarm runs ApplyColorAlarm while every range is still Double.MinValue,
            // so no boundary is written at this point. The First call throws if the file's alarm
            // mode is not offered.
            TemperatureAlarm = TemperatureAlarms.First(x => x.Mode == oAImage.ColorAlarm.AlarmMode);
            // The span and the alarm bounds are read from the palette now that the alarm mode is
            // known.
            SetTemperatureSpan();
            // The palette's own autoscale state is copied to the model. When it is on, the setter
            // replaces the span just read with the cold and hot marker averages.
            var isAutoScale = _irMovie.Palette.Settings.AutoscaleMode;
            IsAutoScale = isAutoScale;
            // With no alarm, the alarm bounds start equal to the span, so enabling an alarm later
            // begins from the full span.
            if (this.TemperatureAlarm.Mode == ColorAlarmMode.NONE)
            {
                AlarmHighRange = HighRange;
                AlarmLowRange = LowRange;
            }
            // Emissivity, transmission and background are also assigned through the properties
            // below, from the movie's EBT values.
            SetCalibration();
            _allowedColorSchemes = _radiometricPalette.AllowedColorSchemes;
            // Only palettes whose scheme number is a key in the image's allowed color schemes are
            // offered.
            Palettes = AllPalettes.Where(x => _allowedColorSchemes.ContainsKey(Convert.ToInt32(x.PaletteScheme)));
            // The current scheme is selected by its number. The Palette setter then writes it and
            // the autoscale flag back to the movie. First throws if no allowed palette matches.
            Palette = Palettes.First(x => (int)x.PaletteScheme == _radiometricPalette.ColorScheme.key);
            if (_irMovie != null)
            {
                // The sensor's field-of-view size becomes the parent size given to every display
                // marker.
                Width = _irMovie.IRSensorFOV.SensorLocation.Width;
                Height = _irMovie.IRSensorFOV.SensorLocation.Height;
            }
            // The standard marker map must be built before GetMarkersFromIsi indexes it.
            FillStandardMarkers(Image);
            // Setting Saturation here also writes the saturation colors back to the movie through
            // its setter.
            Saturation = Saturations.First(x => x.Type == _radiometricPalette.Palette.SaturationColorType);
            if (Image != null)
            {
                // Setting the alarm range may copy a span edge into an alarm bound, depending on
                // the one-sided selection, and it reapplies the alarm.
                TemperatureAlarmRange = TemperatureAlarmRanges.First(x => x.Range == ((OANemesisImage)Image).ColorAlarm.AlarmRange);
            }
            // The marker changes made during setup are not counted as user edits.
            MarkersChanged = false;
            // The calibration values are assigned through the base properties in user terms. The
            // background is read in the user's unit.
            Emissivity = _irMovie.EBT.GetEmissivity();
            BackgroundTemp = _irMovie.EBT.GetBackgroundTemp(_tempUnit);
            // The transmission coefficient becomes a whole percentage, with the fraction cut off:
            // 0.955 gives 95.
            Transmission = (int)(_irMovie.EBT.GetTransmissionCorrectionCoefficient() * 100);
            // This clears the manual flag that palette writes during setup may have set, so later
            // frame changes recompute the span and the range events fire again.
            _isRangeSetManually = false;
        }

        /// <summary>
        /// Collects the four standard marker children of the image into _standardMarkersMap by
        /// type, replacing any earlier map. A second child of the same type would make
        /// Dictionary.Add throw.
        /// </summary>
        private void FillStandardMarkers(Selmetra.Thermography.SmartView.Components.IsiImage image)
        {
            if (image != null)
            {
                // A new map on each call, so markers from a previously loaded image are not kept.
                _standardMarkersMap = new Dictionary<IR_MARKER_TYPE, Marker>();
                foreach (var isiImage in image.ChildImages)
                {
                    // The checks use the specific standard types, so user-defined points and
                    // rectangles are not picked up.
                    if (isiImage is MarkerHot)
                    {
                        var markerHot = isiImage as Marker;
                        _standardMarkersMap.Add(IR_MARKER_TYPE.HOT, markerHot);
                    }
                    else if (isiImage is MarkerCold)
                    {
                        var markerCold = isiImage as Marker;
                        _standardMarkersMap.Add(IR_MARKER_TYPE.COLD, markerCold);
                    }
                    else if (isiImage is MarkerCenterPoint)
                    {
                        var markerCenter = isiImage as Marker;
                        _standardMarkersMap.Add(IR_MARKER_TYPE.CENTER, markerCenter);
                    }
                    else if (isiImage is MarkerCenterBox)
                    {
                        var markerCenterBox = isiImage as Marker;
                        _standardMarkersMap.Add(IR_MARKER_TYPE.CENTER_BOX, markerCenterBox);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the model's TempUnit to the SDK's TemperatureUnit member by member. Any unit other
        /// than the three shown falls back to Celsius.
        /// </summary>
        private TemperatureUnit GetTemperatureUnit()
        {
            var temperatureUnit = TemperatureUnit.celsius;
            if (TempUnit == TEMP_UNIT.TU_CELSIUS)
            {
                temperatureUnit = TemperatureUnit.celsius;
            }
            else if (TempUnit == TEMP_UNIT.TU_KELVIN)
            {
                temperatureUnit = TemperatureUnit.kelvin;
            }
            else if (TempUnit == TEMP_UNIT.TU_FAHRENHEIT)
            {
                temperatureUnit = TemperatureUnit.fahrenheit;
            }
            return temperatureUnit;
        }

        /// <summary>
        /// Mirrors changes to the display marker collection onto the image's markers. Removed
        /// display markers delete the image marker with the same name. Added ones create a matching
        /// library marker, with labels switched on, and subscribe Marker_Changed so later shape
        /// edits are copied across.
        /// </summary>
        private void Markers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only OANemesisImage images that have a marker collection are handled. In any other
            // case MarkersChanged stays as it was.
            if (Image is OANemesisImage isiImage)
            {
                var markersCollection = isiImage.GetMarkersCollection();
                var temperatureUnit = GetTemperatureUnit();
                if (markersCollection != null)
                {
                    // Removals are handled before additions, so a Replace action drops the old
                    // marker before its replacement is added.
                    if (e.OldItems != null)
                    {
                        foreach (Markers.Marker deletedMarker in e.OldItems.Cast<Markers.Marker>())
                        {
                            var imageWIthMarkers = Image as IMarkers;
                            // The match is by name, and only the first image marker with that name
                            // is removed.
                            var marker = imageWIthMarkers.Markers.FirstOrDefault(x => x.Name == deletedMarker.Name);
                            imageWIthMarkers.RemoveMarker(marker);
                        }
                    }
                    // Each new display marker type maps to one library marker type, and all of
                    // them are built from the image's accurate, approximate and calculation ranges
                    // in the current unit.
                    if (e.NewItems != null)
                    {
                        foreach (Markers.Marker markerObj in e.NewItems.Cast<Markers.Marker>())
                        {
                            // The type checks run from point to marquee. Markers of any other type
                            // are not mirrored.
                            if (markerObj is PointMarker)
                            {
                                var marker = markerObj as PointMarker;
                                // Subscribing here means that later moves of this display marker
                                // reach the image through Marker_Changed.
                                marker.ShapeChanged += Marker_Changed;
                                var markersWIthSpot = Image as IMarkers;
                                var images = Image as IRadiometric;
                                // A point marker is placed with its center pixel, which is passed
                                // for both location arguments.
                                var newMarkerPoint = new MarkerPoint(images.AccurateRange, images.ApproximateRange, images.CalculationsRange, temperatureUnit, marker.CenterPixel, marker.CenterPixel);
                                newMarkerPoint.Name = markerObj.Name;
                                newMarkerPoint.DisplayNameOnLabel = true;
                                newMarkerPoint.DisplayTemperatureOnLabel = true;
                                newMarkerPoint.LabelAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                                markersWIthSpot.AddMarker(newMarkerPoint);
                            }
                            else if (markerObj is LineMarker)
                            {
                                var marker = markerObj as LineMarker;
                                marker.ShapeChanged += Marker_Changed;
                                var markersWIthSpot = Image as IMarkers;
                                var images = Image as IRadiometric;
                                // Line, rectangle, ellipse and marquee markers are created with
                                // empty rectangles and then positioned by copying the display
                                // marker's Location.
                                var newLineMarker = new MarkerLine(images.AccurateRange, images.ApproximateRange, images.CalculationsRange, temperatureUnit, new System.Drawing.RectangleF(new System.Drawing.PointF(), new System.Drawing.SizeF()), new System.Drawing.RectangleF(new System.Drawing.PointF(), new System.Drawing.SizeF()));
                                // The Location is copied after construction, so the empty
                                // rectangles passed to the constructor are only placeholders for
                                // the sizes.
                                newLineMarker.Location = marker.Location;
                                newLineMarker.Name = markerObj.Name;
                                newLineMarker.DisplayNameOnLabel = true;
                                newLineMarker.DisplayAverageOnLabel = true;
                                newLineMarker.DisplayMaxOnLabel = true;
                                newLineMarker.DisplayMinOnLabel = true;
                                newLineMarker.LabelAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                                markersWIthSpot.AddMarker(newLineMarker);
                            }
                            else if (markerObj is RectangleMarker)
                            {
                                var marker = markerObj as RectangleMarker;
                                marker.ShapeChanged += Marker_Changed;
                                var markersWIthSpot = Image as IMarkers;
                                var images = Image as IRadiometric;
                                var newRectangleMarker = new MarkerRectangle(images.AccurateRange, images.ApproximateRange, images.CalculationsRange, temperatureUnit, new System.Drawing.RectangleF(new System.Drawing.PointF(), new System.Drawing.SizeF()), new System.Drawing.RectangleF(new System.Drawing.PointF(), new System.Drawing.SizeF()));
                                newRectangleMarker.Location = marker.Location;
                                newRectangleMarker.Name = markerObj.Name;
                                newRectangleMarker.DisplayNameOnLabel = true;
                                newRectangleMarker.DisplayAverageOnLabel = true;
                                newRectangleMarker.DisplayMaxOnLabel = true;
                                newRectangleMarker.DisplayMinOnLabel = true;
                                newRectangleMarker.LabelAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                                markersWIthSpot.AddMarker(newRectangleMarker);
                            }
                            else if (markerObj is EllipseMarker)
                            {
                                var marker = markerObj as EllipseMarker;
                                marker.ShapeChanged += Marker_Changed;
                                var markersWIthSpot = Image as IMarkers;
                                var images = Image as IRadiometric;
                                var ellipseMarker = new MarkerEllipse(images.AccurateRange, images.ApproximateRange, images.CalculationsRange, temperatureUnit, new System.Drawing.RectangleF(new System.Drawing.PointF(), new System.Drawing.SizeF()), new System.Drawing.RectangleF(new System.Drawing.PointF(), new System.Drawing.SizeF()));
                                ellipseMarker.Location = marker.Location;
                                ellipseMarker.Name = markerObj.Name;
                                ellipseMarker.DisplayNameOnLabel = true;
                                ellipseMarker.DisplayAverageOnLabel = true;
                                ellipseMarker.DisplayMaxOnLabel = true;
                                ellipseMarker.DisplayMinOnLabel = true;
                                ellipseMarker.LabelAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                                markersWIthSpot.AddMarker(ellipseMarker);
                            }
                            else if (markerObj is PolygonMarker)
                            {
                                // Polygon creation logs any failure and then rethrows it, so the
                                // exception still reaches whoever changed the collection.
                                try
                                {
                                    (markerObj as PolygonMarker).ShapeChanged += Marker_Changed;
                                    var marker = markerObj as PolygonMarker;
                                    var markersWIthSpot = Image as IMarkers;
                                    var images = Image as IRadiometric;
                                    var polygonMarker = new MarkerPolygon(images.AccurateRange, images.ApproximateRange, images.CalculationsRange, temperatureUnit);
                                    polygonMarker.Name = markerObj.Name;

                                    foreach (System.Drawing.PointF point in marker.Points)
                                    {
                                        polygonMarker.Points.Add(point);
                                    }
                                    // The copied points are treated as a closed shape.
                                    polygonMarker.CompletePolygon = true;
                                    polygonMarker.DisplayNameOnLabel = true;
                                    polygonMarker.DisplayAverageOnLabel = true;
                                    polygonMarker.DisplayMaxOnLabel = true;
                                    polygonMarker.DisplayMinOnLabel = true;
                                    polygonMarker.LabelAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                                    markersWIthSpot.AddMarker(polygonMarker);
                                }
                                catch (Exception ex)
                                {
                                    ZenmeRexLogger.Logger.LogException("Markers_CollectionChanged", ex);
                                    throw;
                                }
                            }
                            else if (markerObj is MarqueeMarker)
                            {
                                // A marquee is stored in the image as an ordinary rectangle.
                                // GetUserDefinedMarkers turns an image rectangle back into a
                                // marquee only when its name contains "Batch".
                                var marker = markerObj as MarqueeMarker;
                                marker.ShapeChanged += Marker_Changed;
                                var markersWIthSpot = Image as IMarkers;
                                var images = Image as IRadiometric;
                                var newRectangleMarker = new MarkerRectangle(images.AccurateRange, images.ApproximateRange, images.CalculationsRange, temperatureUnit, new System.Drawing.RectangleF(new System.Drawing.PointF(), new System.Drawing.SizeF()), new System.Drawing.RectangleF(new System.Drawing.PointF(), new System.Drawing.SizeF()));
                                newRectangleMarker.Location = marker.Location;
                                newRectangleMarker.Name = markerObj.Name;
                                newRectangleMarker.DisplayNameOnLabel = true;
                                newRectangleMarker.DisplayAverageOnLabel = true;
                                newRectangleMarker.DisplayMaxOnLabel = true;
                                newRectangleMarker.DisplayMinOnLabel = true;
                                newRectangleMarker.LabelAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                                markersWIthSpot.AddMarker(newRectangleMarker);
                            }
                        }
                    }
                    // Set only when the image had a marker collection, even if nothing was added
                    // or removed.
                    MarkersChanged = true;
                }
            }
        }

        /// <summary>
        /// Syncs the image's user-defined markers into the display collection by name. An existing
        /// display marker gets a new location, parent size, rotation and readings. A missing one is
        /// created from the library marker's visibility, color, label flags, alignment and
        /// annotations, subscribed to Marker_Changed, and added.
        /// </summary>
        private void GetUserDefinedMarkers(float rotationAngle)
        {
            foreach (IsiImage isiImage in Image.ChildImages)
            {
                Markers.Marker displayMarker;
                // Hot, cold and center points are MarkerPoint children as well, so they are
                // excluded here. GetMarkersFromIsi handles them.
                if (isiImage is MarkerPoint && !(isiImage is MarkerHot) && !(isiImage is MarkerCenterPoint) && !(isiImage is MarkerCold))
                {
                    Marker markerPoint = isiImage as Marker;
                    // Display and image markers are paired by name, so two markers with the same
                    // name would both update the first match.
                    displayMarker = this.Markers.FirstOrDefault(x => x.Name == markerPoint.Name);
                    if (displayMarker != null)
                    {
                        // Only position, size, rotation and readings are refreshed for existing
                        // markers. Color, visibility and label flags keep their display values.
                        displayMarker.Location = markerPoint.Location;
                        displayMarker.ParentWidth = Width;
                        displayMarker.ParentHeight = Height;
                        displayMarker.RotationAngle = rotationAngle;
                        GetDetailsOfMarkers(displayMarker, markerPoint, true);
                    }
                    else
                    {
                        // WPF colors are rebuilt channel by channel from the library's
                        // System.Drawing color.
                        PointMarker newPointMarker = new PointMarker(markerPoint.Name)
                        {
                            IsVisible = markerPoint.Visible,
                            Location = markerPoint.Location,
                            ParentWidth = Width,
                            ParentHeight = Height,
                            IsDisplayName = markerPoint.DisplayNameOnLabel,
                            IsDisplayTemperature = ((MarkerPoint)markerPoint).DisplayTemperatureOnLabel,
                            RotationAngle = rotationAngle,
                            MarkerAnnotations = markerPoint.AnnotationText,
                            MarkerLabelAlignment = markerPoint.LabelAlignment,
                            Color = Color.FromArgb(markerPoint.Color.A, markerPoint.Color.R, markerPoint.Color.G, markerPoint.Color.B)
                        };
                        displayMarker = newPointMarker;
                        displayMarker.ShapeChanged += Marker_Changed;
                        // Of the user-defined types, only points get the reference marker setting.
                        SetReferenceMarkerProperty(markerPoint, displayMarker);
                        GetDetailsOfMarkers(displayMarker, markerPoint, true);
                        this.Markers.Add(displayMarker);
                    }
                }
                else if (isiImage is MarkerLine)
                {
                    Marker markerLine = isiImage as Marker;
                    displayMarker = this.Markers.FirstOrDefault(x => x.Name == markerLine.Name);
                    if (displayMarker != null)
                    {
                        displayMarker.Location = markerLine.Location;
                        displayMarker.ParentWidth = Width;
                        displayMarker.ParentHeight = Height;
                        displayMarker.RotationAngle = rotationAngle;
                        GetDetailsOfMarkers(displayMarker, markerLine, true);
                    }
                    else
                    {
                        LineMarker newLineMarker = new LineMarker(markerLine.Name) { IsVisible = markerLine.Visible };
                        newLineMarker.Color = Color.FromArgb(markerLine.Color.A, markerLine.Color.R, markerLine.Color.G, markerLine.Color.B);
                        newLineMarker.Location = markerLine.Location;
                        newLineMarker.ParentWidth = Width;
                        newLineMarker.ParentHeight = Height;
                        newLineMarker.IsDisplayName = markerLine.DisplayNameOnLabel;
                        newLineMarker.IsDisplayMin = markerLine.DisplayMinOnLabel;
                        newLineMarker.IsDisplayMax = markerLine.DisplayMaxOnLabel;
                        newLineMarker.IsDisplayAvg = markerLine.DisplayAverageOnLabel;
                        newLineMarker.MarkerLabelAlignment = markerLine.LabelAlignment;
                        newLineMarker.RotationAngle = rotationAngle;
                        newLineMarker.MarkerAnnotations = markerLine.AnnotationText;
                        displayMarker = newLineMarker;
                        displayMarker.ShapeChanged += Marker_Changed;
                        GetDetailsOfMarkers(displayMarker, markerLine, true);
                        this.Markers.Add(displayMarker);
                    }
                }
                else if (isiImage is MarkerRectangle && !(isiImage is MarkerCenterBox) && !((Marker)isiImage).Name.Contains("Batch"))
                {
                    Marker markerRectangle = isiImage as Marker;
                    displayMarker = this.Markers.FirstOrDefault(x => x.Name == markerRectangle.Name);
                    if (displayMarker != null)
                    {
                        displayMarker.Location = markerRectangle.Location;
                        displayMarker.ParentWidth = Width;
                        displayMarker.ParentHeight = Height;
                        displayMarker.RotationAngle = rotationAngle;
                        GetDetailsOfMarkers(displayMarker, markerRectangle, true);
                    }
                    else
                    {
                        RectangleMarker newRectangle = new RectangleMarker(markerRectangle.Name) { IsVisible = markerRectangle.Visible };
                        newRectangle.Color = Color.FromArgb(markerRectangle.Color.A, markerRectangle.Color.R, markerRectangle.Color.G, markerRectangle.Color.B);
                        newRectangle.Location = markerRectangle.Location;
                        newRectangle.ParentWidth = Width;
                        newRectangle.ParentHeight = Height;
                        newRectangle.IsDisplayName = markerRectangle.DisplayNameOnLabel;
                        newRectangle.IsDisplayMin = markerRectangle.DisplayMinOnLabel;
                        newRectangle.IsDisplayMax = markerRectangle.DisplayMaxOnLabel;
                        newRectangle.IsDisplayAvg = markerRectangle.DisplayAverageOnLabel;
                        newRectangle.RotationAngle = rotationAngle;
                        newRectangle.MarkerAnnotations = markerRectangle.AnnotationText;
                        newRectangle.MarkerLabelAlignment = markerRectangle.LabelAlignment;
                        displayMarker = newRectangle;
                        displayMarker.ShapeChanged += Marker_Changed;
                        GetDetailsOfMarkers(displayMarker, markerRectangle, true);
                        this.Markers.Add(displayMarker);
                    }
                }
                else if (isiImage is MarkerEllipse)
                {
                    Marker markerEllipse = isiImage as Marker;
                    displayMarker = this.Markers.FirstOrDefault(x => x.Name == markerEllipse.Name);
                    if (displayMarker != null)
                    {
                        displayMarker.Location = markerEllipse.Location;
                        displayMarker.ParentWidth = Width;
                        displayMarker.ParentHeight = Height;
                        displayMarker.RotationAngle = rotationAngle;
                        GetDetailsOfMarkers(displayMarker, markerEllipse, true);
                    }
                    else
                    {
                        EllipseMarker newEllipse = new EllipseMarker(markerEllipse.Name) { IsVisible = markerEllipse.Visible };
                        newEllipse.Color = Color.FromArgb(markerEllipse.Color.A, markerEllipse.Color.R, markerEllipse.Color.G, markerEllipse.Color.B);
                        newEllipse.Location = markerEllipse.Location;
                        newEllipse.ParentWidth = Width;
                        newEllipse.ParentHeight = Height;
                        newEllipse.IsDisplayName = markerEllipse.DisplayNameOnLabel;
                        newEllipse.IsDisplayMin = markerEllipse.DisplayMinOnLabel;
                        newEllipse.IsDisplayMax = markerEllipse.DisplayMaxOnLabel;
                        newEllipse.IsDisplayAvg = markerEllipse.DisplayAverageOnLabel;
                        newEllipse.RotationAngle = rotationAngle;
                        newEllipse.MarkerAnnotations = markerEllipse.AnnotationText;
                        newEllipse.MarkerLabelAlignment = markerEllipse.LabelAlignment;
                        displayMarker = newEllipse;
                        displayMarker.ShapeChanged += Marker_Changed;
                        GetDetailsOfMarkers(displayMarker, markerEllipse, true);
                        this.Markers.Add(displayMarker);
                    }

                }
                else if (isiImage is MarkerPolygon)
                {
                    // For polygons, the existing display marker counts only if it is a
                    // PolygonMarker. Its points and completion state are also refreshed, not just
                    // its location.
                    MarkerPolygon markerPolygon = isiImage as MarkerPolygon;
                    var newMarker = this.Markers.FirstOrDefault(x => x.Name == markerPolygon.Name);
                    // A display marker with the right name but another type yields null here, so
                    // the else branch runs.
                    var newPolygonMarker = newMarker != null ? newMarker as PolygonMarker : null;
                    if (newPolygonMarker != null)
                    {
                        newPolygonMarker.Location = markerPolygon.Location;
                        newPolygonMarker.CompletePolygon = markerPolygon.CompletePolygon;
                        newPolygonMarker.Points = markerPolygon.Points;
                        newPolygonMarker.ParentWidth = Width;
                        newPolygonMarker.ParentHeight = Height;
                        newPolygonMarker.RotationAngle = rotationAngle;
                        GetDetailsOfMarkers(newPolygonMarker, markerPolygon, true);

                    }
                    else
                    {
                        var newPolyMarker = new PolygonMarker(markerPolygon.Name)
                        {
                            IsVisible = markerPolygon.Visible,
                            Color = Color.FromArgb(markerPolygon.Color.A, markerPolygon.Color.R, markerPolygon.Color.G, markerPolygon.Color.B),
                            Location = markerPolygon.Location,
                            CompletePolygon = markerPolygon.CompletePolygon,
                            Points = markerPolygon.Points,
                            ParentWidth = Width,
                            ParentHeight = Height,
                            IsDisplayName = markerPolygon.DisplayNameOnLabel,
                            IsDisplayMin = markerPolygon.DisplayMinOnLabel,
                            IsDisplayMax = markerPolygon.DisplayMaxOnLabel,
                            IsDisplayAvg = markerPolygon.DisplayAverageOnLabel,
                            MarkerLabelAlignment = markerPolygon.LabelAlignment,
                            RotationAngle = rotationAngle,
                            MarkerAnnotations = markerPolygon.AnnotationText
                        };
                        displayMarker = newPolyMarker;
                        displayMarker.ShapeChanged += Marker_Changed;
                        GetDetailsOfMarkers(displayMarker, markerPolygon, true);
                        this.Markers.Add(displayMarker);
                    }
                }
                else if (isiImage is MarkerRectangle && !(isiImage is MarkerCenterBox) && ((Marker)isiImage).Name.Contains("Batch"))
                {
                    Marker markerMarquee = isiImage as Marker;
                    displayMarker = this.Markers.FirstOrDefault(x => x.Name == markerMarquee.Name);
                    if (displayMarker != null)
                    {
                        displayMarker.Location = markerMarquee.Location;
                        displayMarker.ParentWidth = Width;
                        displayMarker.ParentHeight = Height;
                        displayMarker.RotationAngle = rotationAngle;
                        GetDetailsOfMarkers(displayMarker, markerMarquee, true);
                    }
                    else
                    {
                        MarqueeMarker newPointMarker = new MarqueeMarker(markerMarquee.Name) { IsVisible = markerMarquee.Visible };
                        newPointMarker.Color = Color.FromArgb(markerMarquee.Color.A, markerMarquee.Color.R, markerMarquee.Color.G, markerMarquee.Color.B);
                        newPointMarker.Location = markerMarquee.Location;
                        newPointMarker.ParentWidth = Width;
                        newPointMarker.ParentHeight = Height;
                        newPointMarker.IsDisplayName = markerMarquee.DisplayNameOnLabel;
                        newPointMarker.IsDisplayMin = markerMarquee.DisplayMinOnLabel;
                        newPointMarker.IsDisplayMax = markerMarquee.DisplayMaxOnLabel;
                        newPointMarker.IsDisplayAvg = markerMarquee.DisplayAverageOnLabel;
                        newPointMarker.RotationAngle = rotationAngle;
                        newPointMarker.MarkerAnnotations = markerMarquee.AnnotationText;
                        newPointMarker.MarkerLabelAlignment = markerMarquee.LabelAlignment;
                        displayMarker = newPointMarker;
                        displayMarker.ShapeChanged += Marker_Changed;
                        GetDetailsOfMarkers(displayMarker, markerMarquee, true);
                        this.Markers.Add(displayMarker);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when a display marker changes shape. It copies the new location to the image marker
        /// with the same name and then reloads that marker's readings as user-defined.
        /// </summary>
        private void Marker_Changed(object sender, EventArgs e)
        {
            Markers.Marker tempMarker = sender as Markers.Marker;
            var imageWithMarkers = Image as IMarkers;
            if (imageWithMarkers != null)
            {
                // The display marker is the sender, and the image marker is found by name.
                var marker = imageWithMarkers.Markers.FirstOrDefault(x => x.Name == tempMarker.Name);

                if (marker != null && tempMarker != null)
                {
                    marker.Location = tempMarker.Location;
                    // The readings are refreshed after the location is written, so they reflect
                    // the new position for the current frame.
                    GetDetailsOfMarkers(tempMarker, marker, true);
                }

            }
            // Any shape event counts as a change, even when no image marker matched the name.
            MarkersChanged = true;
        }

        /// <summary>
        /// Finds the file marker for a library marker. A marker with an index in the file is looked
        /// up as user-defined. Otherwise the standard type picks the center, center box, cold or
        /// hot marker. Anything else, or a missing movie, returns null.
        /// </summary>
        private IRMarker2 GetMatchingFileMarker(Marker marker)
        {
            IRMarker2 correspondingMarker = null;
            if (_irMovie != null)
            {
                // The index is tested first, so any marker with an IndexInFile other than -1 is
                // looked up as user-defined, even one of a standard type.
                if (-1 != marker.IndexInFile)
                {
                    correspondingMarker = _irMovie.Markers.GetUserDefinedMarkerByIndex(marker.IndexInFile) as IRMarker2;
                }
                else if (marker is MarkerCenterPoint)
                {
                    correspondingMarker = _irMovie.Markers.GetStdMarker(IR_MARKER_TYPE.CENTER) as IRMarker2;
                }
                else if (marker is MarkerCenterBox)
                {
                    correspondingMarker = _irMovie.Markers.GetStdMarker(IR_MARKER_TYPE.CENTER_BOX) as IRMarker2;
                }
                else if (marker is MarkerCold)
                {
                    correspondingMarker = _irMovie.Markers.GetStdMarker(IR_MARKER_TYPE.COLD) as IRMarker2;
                }
                else if (marker is MarkerHot)
                {
                    correspondingMarker = _irMovie.Markers.GetStdMarker(IR_MARKER_TYPE.HOT) as IRMarker2;
                }
            }
            return correspondingMarker;
        }

        // The movie comes with the image; it is read from there, as IsiImageSourceModel.LoadFile
        // reads the still image.
        private void LoadFile(string filename)
        {
            // The filename plays no part in loading and only appears in the debug message.
            IrMovieDisplay = Image.LoadableObject as IRMovie;
            if (IrMovieDisplay == null)
            {
                ZenmeRexLogger.Logger.LogDebug("Couldn't open file '" + filename + "' as a movie");
            }
        }

        /// <summary>
        /// Runs the thermal-value and family setup only when the common-attributes view exists.
        /// SetFamilyParams reads _irMovie.CameraInfo without checking it for null.
        /// </summary>
        private void SetInitParameters()
        {
            if (_irMovie != null)
            {
                SetInitThermalValues();
                SetFamilyParams();
            }
        }

        /// <summary>
        /// Copies blending, PIP mode and severity from the movie into the model's properties.
        /// </summary>
        private void SetInitThermalValues()
        {
            if (_irMovie != null)
            {
                // The value goes through the BlendingLevel setter, so it is clamped and written
                // back to the movie.
                BlendingLevel = _irMovie.BlendingLevel;
                // For fusion images the constructor replaces this value afterwards.
                IsPipModeSet = _irMovie.PIPMode;
                if (!string.IsNullOrEmpty(_irMovieImageInfo?.Severity))
                {
                    // The stored text must be an exact member name of SeverityType, because
                    // Enum.Parse is case-sensitive here and throws on unknown names. Empty or
                    // missing severity leaves the default.
                    SelectedSeverity = (SeverityType)Enum.Parse(typeof(SeverityType), _irMovieImageInfo?.Severity);
                }
            }
        }

        /// <summary>
        /// Turns off blend-level editing for TI cameras whose model name starts with a particular
        /// prefix, compared in lower case. It then applies the general blending rules.
        /// </summary>
        private void SetFamilyParams()
        {
            var cameraFamily = _irMovie.CameraInfo.IRCameraFamily;
            // ToLower makes the prefix test case-insensitive for the model name.
            if (cameraFamily == IR_CAMERA_FAMILY.TI && _irMovie.CameraInfo.ModelName.ToLower().StartsWith("ti100"))
            {
                ShouldEnableBlendLevel = false;
            }
            SetBlendingLevelDisable(cameraFamily);
        }

        /// <summary>
        /// Works out blending availability from the movie. Blending is turned off when there is no
        /// embedded control image, or for TIX cameras with an unknown lens or one particular lens
        /// description. For TI, TIX and TS movies without a control image but with an IR image, the
        /// blending level is also forced to zero.
        /// </summary>
        private void SetBlendingLevelDisable(IR_CAMERA_FAMILY cameraFamily)
        {
            if (_irMovie != null)
            {
                // This method only ever clears ShouldEnableBlendLevel. It never turns it back on.
                if (!_irMovie.HasEmbeddedControlImage)
                {
                    ShouldEnableBlendLevel = false;
                }
                // The lens checks apply only to the TIX family.
                if (_irMovie.CameraInfo.IRLensType == IR_LENS_TYPE.UNKNOWN || _irMovie.CameraInfo.IRLensDescription.Equals("SELVEVO-LENS/WIDE2"))
                {
                    if (cameraFamily == IR_CAMERA_FAMILY.TIX)
                    {
                        ShouldEnableBlendLevel = false;
                    }
                }
            }
            // The level is forced to zero only when the movie has no embedded control image.
            if (cameraFamily == IR_CAMERA_FAMILY.TI ||
                    cameraFamily == IR_CAMERA_FAMILY.TIX ||
                    cameraFamily == IR_CAMERA_FAMILY.TS)
            {
                if (_irMovie != null && !_irMovie.HasEmbeddedControlImage)
                {
                    var image = Image as OANemesisImage;
                    if (image?.IrImage != null)
                    {
                        // Goes through the BlendingLevel setter, so the movie's level is set to 0
                        // and the movie-changed event is raised.
                        BlendingLevel = 0;
                    }
                }
            }
        }

        /// sets the hot and cold value of the thermal image
        private void SetTemperatureSpan()
        {
            // Reads the palette's span, and the bounds of the active alarm, in Celsius and assigns
            // them through the setters. For NONE, the alarm bounds are the span itself.
            if (_irMovie != null)
            {

                // Bounds that cannot be read stay at Double.MinValue.
                double lowerAlarmRange = Double.MinValue;
                double higherAlarmRange = Double.MinValue;
                // The palette boundaries are in Celsius, the same unit the setters write them in.
                var maximum = _irMovie.Palette.Settings.TempRange.GetHighBoundaryTemp();
                var minimum = _irMovie.Palette.Settings.TempRange.GetLowBoundaryTemp();

                // TemperatureAlarm must already be set, because it is read here without a null
                // check.
                switch (this.TemperatureAlarm.Mode)
                {
                    case ColorAlarmMode.PALETTE:
                        lowerAlarmRange = _irMovie.Palette.ColorAlarmSettings?.TempRange.GetLowBoundaryTemp() ?? Double.MinValue;
                        higherAlarmRange = _irMovie.Palette.ColorAlarmSettings?.TempRange.GetHighBoundaryTemp() ?? Double.MinValue;
                        break;
                    case ColorAlarmMode.ISOTHERM:
                        lowerAlarmRange = _irMovie.Palette.IsothermSettings?.TempRange.GetLowBoundaryTemp() ?? Double.MinValue;
                        higherAlarmRange = _irMovie.Palette.IsothermSettings?.TempRange.GetHighBoundaryTemp() ?? Double.MinValue;
                        break;
                    // With no alarm, the alarm bounds copy the main span, so they start equal to
                    // it.
                    case ColorAlarmMode.NONE:
                        lowerAlarmRange = _irMovie.Palette.Settings?.TempRange.GetLowBoundaryTemp() ?? Double.MinValue;
                        higherAlarmRange = _irMovie.Palette.Settings?.TempRange.GetHighBoundaryTemp() ?? Double.MinValue;
                        break;
                }
                // The one Temperature object is reused for the four conversions. HighRange is set
                // before LowRange, so the low is checked against the new high.
                if (_tempUnit == TEMP_UNIT.TU_FAHRENHEIT)
                {
                    // In the Fahrenheit and Kelvin branches, a converted bound outside
                    // MinRange..MaxRange is rejected by the setter rather than clamped.
                    _tempSpan = new Temperature { Celsius = maximum };
                    HighRange = _tempSpan.Fahrenheit;
                    _tempSpan.Celsius = minimum;
                    LowRange = _tempSpan.Fahrenheit;
                    _tempSpan.Celsius = higherAlarmRange;
                    AlarmHighRange = AdjustAlarmRange(_tempSpan.Fahrenheit);
                    _tempSpan.Celsius = lowerAlarmRange;
                    AlarmLowRange = AdjustAlarmRange(_tempSpan.Fahrenheit);
                }
                else if (_tempUnit == TEMP_UNIT.TU_KELVIN)
                {
                    _tempSpan = new Temperature { Celsius = maximum };
                    HighRange = _tempSpan.Kelvin;
                    _tempSpan.Celsius = minimum;
                    LowRange = _tempSpan.Kelvin;
                    _tempSpan.Celsius = higherAlarmRange;
                    AlarmHighRange = AdjustAlarmRange(_tempSpan.Kelvin);
                    _tempSpan.Celsius = lowerAlarmRange;
                    AlarmLowRange = AdjustAlarmRange(_tempSpan.Kelvin);
                }
                else
                {
                    // Only the Celsius branch clamps the span itself. For example, a palette span
                    // of 15–120 with MaxRange 100 becomes 15–100.
                    HighRange = maximum > MaxRange ? MaxRange : maximum;
                    LowRange = minimum < MinRange ? MinRange : minimum;
                    // The alarm bounds are clamped into the span just set. An alarm high of 90
                    // inside 15–100 stays 90.
                    AlarmHighRange = AdjustAlarmRange(higherAlarmRange);
                    AlarmLowRange = AdjustAlarmRange(lowerAlarmRange);
                }
            }
        }

        /// <summary>
        /// Moves a movie to another frame. The span is recomputed only while no manual range is
        /// set, and the marker statistics are refreshed for the new frame. Requests for the current
        /// frame, and for non-movie images, are ignored.
        /// </summary>
        public void OnFrameChage(int frameIndex)
        {
            try
            {
                // The frame index is written before any recalculation, so the palette and marker
                // reads below see the new frame.
                if (Image != null && Image.ImageType == ImageTypes.ItMovie && Image.MovieFrameIndex != frameIndex)
                {
                    Image.MovieFrameIndex = frameIndex;
                    // The flag is saved because SetTemperatureSpan can push boundaries that would
                    // otherwise leave it marked as manual.
                    var isRangeSetManually = _isRangeSetManually;
                    if (!_isRangeSetManually)
                    {
                        // A manually set span stays fixed across frames, while the file's own span
                        // follows each frame.
                        SetTemperatureSpan();
                    }
                    DisplayMarkersOnFrameChange();
                    // Restoring the flag keeps a recalculation caused by a frame change from
                    // counting as a user edit.
                    _isRangeSetManually = isRangeSetManually;
                }
            }
            catch (Exception ex)
            {
                // Errors while changing frames are logged and not passed on, so playback goes on
                // even if one frame fails to update.
                ZenmeRexLogger.Logger.LogException("OnFrameChage", ex);
            }
        }
        /// <summary>
        /// Returns the isotherm color as a WPF color. Without a movie or isotherm settings it
        /// returns default(Color), which is zero on all four channels.
        /// </summary>
        protected override Color GetColor()
        {

            if (_irMovie != null)
            {
                if (_irMovie.Palette?.IsothermSettings != null)
                {
                    var systemColor = _irMovie.Palette.IsothermSettings.IsothermColor;
                    return (Color.FromArgb(systemColor.A, systemColor.R, systemColor.G, systemColor.B));
                }
            }
            return new Color();
        }
        /// <summary>
        /// Syncs the hot, cold, center-point and center-box markers into the display collection by
        /// their standard key, creating any that are missing, and then syncs the user-defined
        /// markers. Collection notifications are switched off meanwhile, so these additions are not
        /// mirrored back into the image.
        /// </summary>
        public override void GetMarkersFromIsi(float rotationAngle)
        {
            if (this.Markers != null)
            {
                // Unsubscribing first stops Markers_CollectionChanged from turning these additions
                // into new library markers.
                this.Markers.CollectionChanged -= Markers_CollectionChanged;
            }
            // The map must hold all four standard types. A missing one makes this indexer throw
            // KeyNotFoundException.
            Marker standardMarkerHotpoint = _standardMarkersMap[IR_MARKER_TYPE.HOT];
            // Display markers are matched by the standard key, not by name, so a renamed standard
            // marker is still found.
            var newHotpointMarker = this.Markers?.FirstOrDefault(x => x.StandardMarkerKeyName == ZipFileLoader.GetKeyFor("Hotpoint"));

            if (newHotpointMarker != null)
            {
                newHotpointMarker.Location = standardMarkerHotpoint.Location;
                newHotpointMarker.ParentWidth = Width;
                newHotpointMarker.ParentHeight = Height;
                newHotpointMarker.RotationAngle = rotationAngle;
                GetDetailsOfMarkers(newHotpointMarker, standardMarkerHotpoint, false);
            }
            else
            {
                // A library marker with an empty name gets a fixed default display name.
                newHotpointMarker = standardMarkerHotpoint.Name != string.Empty ? new HotPointMarker(standardMarkerHotpoint.Name) : new HotPointMarker("Hotpoint");
                newHotpointMarker.IsVisible = standardMarkerHotpoint.Visible;
                newHotpointMarker.Color = Color.FromArgb(standardMarkerHotpoint.Color.A, standardMarkerHotpoint.Color.R, standardMarkerHotpoint.Color.G, standardMarkerHotpoint.Color.B);
                newHotpointMarker.Location = standardMarkerHotpoint.Location;
                newHotpointMarker.ParentWidth = Width;
                newHotpointMarker.ParentHeight = Height;
                newHotpointMarker.IsDisplayName = standardMarkerHotpoint.DisplayNameOnLabel;
                ((PointMarker)newHotpointMarker).IsDisplayTemperature = ((MarkerPoint)standardMarkerHotpoint).DisplayTemperatureOnLabel;
                newHotpointMarker.MarkerLabelAlignment = standardMarkerHotpoint.LabelAlignment;
                newHotpointMarker.RotationAngle = rotationAngle;
                newHotpointMarker.MarkerAnnotations = standardMarkerHotpoint.AnnotationText;
                SetReferenceMarkerProperty(standardMarkerHotpoint, newHotpointMarker);
                GetDetailsOfMarkers(newHotpointMarker, standardMarkerHotpoint, false);
                // Only the hot-point branch creates the collection when it is missing. The later
                // branches rely on it existing by then.
                if (Markers == null)
                {
                    Markers = new ObservableCollection<Markers.Marker>();
                }
                Markers.Add(newHotpointMarker);
            }

            // The cold, center and center-box markers follow the same find-or-create steps as the
            // hot point.
            Marker standardMarkerColdpoint = _standardMarkersMap[IR_MARKER_TYPE.COLD];
            var newColdpointMarker = this.Markers.FirstOrDefault(x => x.StandardMarkerKeyName == ZipFileLoader.GetKeyFor("Coldpoint"));
            if (newColdpointMarker != null)
            {
                newColdpointMarker.Location = standardMarkerColdpoint.Location;
                newColdpointMarker.ParentWidth = Width;
                newColdpointMarker.ParentHeight = Height;
                newColdpointMarker.RotationAngle = rotationAngle;
                GetDetailsOfMarkers(newColdpointMarker, standardMarkerColdpoint, false);
            }
            else
            {
                newColdpointMarker = standardMarkerColdpoint.Name != string.Empty ? new ColdPointMarker(standardMarkerColdpoint.Name) : new ColdPointMarker("Coldpoint");
                newColdpointMarker.IsVisible = standardMarkerColdpoint.Visible;
                newColdpointMarker.Color = Color.FromArgb(standardMarkerColdpoint.Color.A, standardMarkerColdpoint.Color.R, standardMarkerColdpoint.Color.G, standardMarkerColdpoint.Color.B);
                newColdpointMarker.Location = standardMarkerColdpoint.Location;
                newColdpointMarker.ParentWidth = Width;
                newColdpointMarker.ParentHeight = Height;
                newColdpointMarker.IsDisplayName = standardMarkerColdpoint.DisplayNameOnLabel;
                newColdpointMarker.RotationAngle = rotationAngle;
                newColdpointMarker.MarkerAnnotations = standardMarkerColdpoint.AnnotationText;
                ((PointMarker)newColdpointMarker).IsDisplayTemperature = ((MarkerPoint)standardMarkerColdpoint).DisplayTemperatureOnLabel;
                newColdpointMarker.MarkerLabelAlignment = standardMarkerColdpoint.LabelAlignment;
                SetReferenceMarkerProperty(standardMarkerColdpoint, newColdpointMarker);
                GetDetailsOfMarkers(newColdpointMarker, standardMarkerColdpoint, false);
                this.Markers.Add(newColdpointMarker);
            }

            // The center point uses the same point-type steps as the hot and cold points,
            // including the temperature-label flag.
            Marker standardMarkerCenter = _standardMarkersMap[IR_MARKER_TYPE.CENTER];
            var newCenterMarker = this.Markers.FirstOrDefault(x => x.StandardMarkerKeyName == ZipFileLoader.GetKeyFor("Centerpoint"));
            if (newCenterMarker != null)
            {
                newCenterMarker.Location = standardMarkerCenter.Location;
                newCenterMarker.ParentWidth = Width;
                newCenterMarker.ParentHeight = Height;
                newCenterMarker.RotationAngle = rotationAngle;
                GetDetailsOfMarkers(newCenterMarker, standardMarkerCenter, false);
            }
            else
            {
                newCenterMarker = standardMarkerCenter.Name != string.Empty ? new CenterPointMarker(standardMarkerCenter.Name) : new CenterPointMarker("Centerpoint");
                newCenterMarker.IsVisible = standardMarkerCenter.Visible;
                newCenterMarker.Color = Color.FromArgb(standardMarkerCenter.Color.A, standardMarkerCenter.Color.R, standardMarkerCenter.Color.G, standardMarkerCenter.Color.B);
                newCenterMarker.Location = standardMarkerCenter.Location;
                newCenterMarker.ParentWidth = Width;
                newCenterMarker.ParentHeight = Height;
                newCenterMarker.IsDisplayName = standardMarkerCenter.DisplayNameOnLabel;
                newCenterMarker.RotationAngle = rotationAngle;
                newCenterMarker.MarkerAnnotations = standardMarkerCenter.AnnotationText;
                ((PointMarker)newCenterMarker).IsDisplayTemperature = ((MarkerPoint)standardMarkerCenter).DisplayTemperatureOnLabel;
                newCenterMarker.MarkerLabelAlignment = standardMarkerCenter.LabelAlignment;
                SetReferenceMarkerProperty(standardMarkerCenter, newCenterMarker);
                GetDetailsOfMarkers(newCenterMarker, standardMarkerCenter, false);
                this.Markers.Add(newCenterMarker);
            }

            // The center box is a rectangle, so it copies the min, max and average label flags
            // instead of the temperature flag.
            Marker standardMarkerCenterBox = _standardMarkersMap[IR_MARKER_TYPE.CENTER_BOX];
            var newCenterBox = this.Markers.FirstOrDefault(x => x.StandardMarkerKeyName == ZipFileLoader.GetKeyFor("Centerbox"));
            if (newCenterBox != null)
            {
                newCenterBox.Location = standardMarkerCenterBox.Location;
                newCenterBox.ParentWidth = Width;
                newCenterBox.ParentHeight = Height;
                newCenterBox.RotationAngle = rotationAngle;
                GetDetailsOfMarkers(newCenterBox, standardMarkerCenterBox, false);
            }
            else
            {
                newCenterBox = standardMarkerCenterBox.Name != string.Empty ? new CenterBoxMarker(standardMarkerCenterBox.Name) : new CenterBoxMarker("CenterBox");
                newCenterBox.IsVisible = standardMarkerCenterBox.Visible;
                newCenterBox.Color = Color.FromArgb(standardMarkerCenterBox.Color.A, standardMarkerCenterBox.Color.R, standardMarkerCenterBox.Color.G, standardMarkerCenterBox.Color.B);
                newCenterBox.Location = standardMarkerCenterBox.Location;
                newCenterBox.ParentWidth = Width;
                newCenterBox.ParentHeight = Height;
                newCenterBox.IsDisplayName = standardMarkerCenterBox.DisplayNameOnLabel;
                newCenterBox.IsDisplayMin = standardMarkerCenterBox.DisplayMinOnLabel;
                newCenterBox.IsDisplayMax = standardMarkerCenterBox.DisplayMaxOnLabel;
                newCenterBox.IsDisplayAvg = standardMarkerCenterBox.DisplayAverageOnLabel;
                newCenterBox.RotationAngle = rotationAngle;
                newCenterBox.MarkerAnnotations = standardMarkerCenterBox.AnnotationText;
                newCenterBox.MarkerLabelAlignment = standardMarkerCenterBox.LabelAlignment;
                GetDetailsOfMarkers(newCenterBox, standardMarkerCenterBox, false);
                this.Markers.Add(newCenterBox);
            }

            // User-defined markers are synced while notifications are still off, so they are not
            // mirrored back either.
            GetUserDefinedMarkers(rotationAngle);
            // From here on, edits to the display collection reach the image through
            // Markers_CollectionChanged.
            this.Markers.CollectionChanged += Markers_CollectionChanged;
        }

        /// <summary>
        /// Formats the image's average temperature with one decimal in the given unit, for example
        /// 23.46 gives "23.5" (the separator depends on the culture). Units other than the three
        /// shown keep the Celsius text. A missing image or average gives null.
        /// </summary>
        private string GetAverageTemperature(OANemesisImage isiImage, TEMP_UNIT temperatureUnit)
        {
            // The Celsius text is the fallback for units that are not matched below.
            var averageTemp = isiImage?.AverageTemp?.Celsius.ToString("N1");
            switch (temperatureUnit)
            {
                case TEMP_UNIT.TU_CELSIUS:
                    averageTemp = isiImage?.AverageTemp?.Celsius.ToString("N1");
                    break;
                case TEMP_UNIT.TU_KELVIN:
                    averageTemp = isiImage?.AverageTemp?.Kelvin.ToString("N1");
                    break;
                case TEMP_UNIT.TU_FAHRENHEIT:
                    averageTemp = isiImage?.AverageTemp?.Fahrenheit.ToString("N1");
                    break;
            }
            return averageTemp;
        }

        /// <summary>
        /// Fills a display marker from a file marker for one frame. The background is replaced by
        /// MinCalibrationRange when the model's background is below it, and emissivity becomes 0.01
        /// when the model's is negative. The min, max and average are read for the frame in the
        /// model's unit. Errors are logged and leave the marker partly updated.
        /// </summary>
        public override void GetDetailsOfUserDefinedMarker(IRMarker irMarker, Markers.Marker marker, int frameIndex = 0, TEMP_UNIT tempUnit = TEMP_UNIT.TU_CELSIUS)
        {
            try
            {
                if (irMarker != null && marker != null)
                {
                    // The test uses the model's BackgroundTemp, but the value taken comes from the
                    // marker's own background.
                    marker.BackgroundTemperature = BackgroundTemp < MinCalibrationRange ? MinCalibrationRange : irMarker.GetBackgroundTemp(TempUnit);
                    // Only a negative model emissivity triggers the 0.01 fallback. A zero
                    // emissivity passes the marker's own value through.
                    marker.Emissivity = Emissivity < 0 ? 0.01 : irMarker.GetEmissivity();

                    // The readings use _temperatureUnit. The tempUnit argument is only stored on
                    // the marker as its unit.
                    var min = irMarker.GetMinTemp(frameIndex, _temperatureUnit);
                    marker.LatestMin = min;
                    var max = irMarker.GetMaxTemp(frameIndex, _temperatureUnit);
                    marker.LatestMax = max;
                    var avg = irMarker.GetAvgTemp(frameIndex, _temperatureUnit);
                    marker.LatestAvg = avg;

                    // When min is above max, both min and average are set to max. For example, min
                    // 30 and max 25 give min 25 and average 25.
                    if (min > max)
                    {
                        marker.LatestMin = max;
                        marker.LatestAvg = max;
                    }
                    // The name is copied from the file marker, so a display name that differs from
                    // it is overwritten.
                    marker.TempUnit = tempUnit;
                    marker.Name = irMarker.Name;
                    marker.LatestStDev = irMarker.GetStdDev(_temperatureUnit);
                    marker.IrMarker = irMarker as IRMarker2;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not passed on, so a marker that fails to read keeps
                // whatever values were set before the failure.
                ZenmeRexLogger.Logger.LogException("GetDetailsOfUserDefinedMarker", ex);
            }
        }

        /// <summary>
        /// Builds the localized label and value pairs for the image info panel: background,
        /// emissivity, transmission, optional average, calibration range, camera model, sensor
        /// size, serial number, software versions and manufacturer. Without a movie the list is
        /// empty.
        /// </summary>
        public override List<KeyValueModel> GetImagInfo()
        {
            List<KeyValueModel> list = new List<KeyValueModel>();
            if (_irMovie != null)
            {
                var bgTemperature = _irMovie.EBT.GetBackgroundTemp(_temperatureUnit);

                var modelName = _irMovie.CameraInfo.ModelName;

                var averageTemperature = GetAverageTemperature(Image as OANemesisImage, _tempUnit);
                var backgroudnTemperature = new KeyValueModel(LanguageLookup.GetString("BACKGROUND_TEMPERATURE"), bgTemperature.ToString("N1") + " " + TempSymbol);
                list.Add(backgroudnTemperature);
                list.Add(new KeyValueModel(LanguageLookup.GetString("EMISSIVITY"), _irMovie.EBT.GetEmissivity().ToString("N2")));
                list.Add(new KeyValueModel(LanguageLookup.GetString("TRANSMISSION"), _irMovie.EBT.GetTransmissionCorrectionCoefficient().ToString("N2")));
                // The average temperature is left out for one particular device type, compared
                // case-insensitively, and for model names starting with "VT".
                if (_measurementDetail.DeviceType == null || !_measurementDetail.DeviceType.Equals("279FC", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (modelName == null || !modelName.StartsWith("VT", StringComparison.InvariantCultureIgnoreCase))
                    {
                        list.Add(new KeyValueModel(LanguageLookup.GetString("AVERAGE_TEMPERATURE"), averageTemperature + " " + TempSymbol));
                    }
                }

                // The calibration range is formatted in the unit returned by the utility for the
                // model's unit.
                var temperatureUnit = Is2Utils.GetTemperatureUnit(_tempUnit);
                if (Image != null)
                {
                    list.Add(new KeyValueModel(LanguageLookup.GetString("CALIBRATION_RANGE"), ((IImageInfo)Image).GetFormattedCalRange(temperatureUnit)));
                }
                list.Add(new KeyValueModel(LanguageLookup.GetString("CAMERA_MODEL"), modelName));
                // The sensor size is shown as width, then "X", then height, for example "320X240".
                list.Add(new KeyValueModel(LanguageLookup.GetString("IR_SENSOR_SIZE"), _irMovie.ImageInfo.ModelIRSensorSize.Width.ToString() + "X" + _irMovie.ImageInfo.ModelIRSensorSize.Height.ToString()));
                var serialNumber = (Image as IImageInfo)?.CameraSerialNum;
                // A missing serial number is shown as an empty value rather than being left out.
                list.Add(new KeyValueModel(LanguageLookup.GetString("CAMERA_SERIAL_NUMBER"), string.IsNullOrEmpty(serialNumber) ? string.Empty : serialNumber));
                list.Add(new KeyValueModel(LanguageLookup.GetString("DSP_VERSION"), _irMovie.CameraInfo.DSPSoftwareVersion));
                list.Add(new KeyValueModel(LanguageLookup.GetString("OCA_VERSION"), _irMovie.CameraInfo.OCASoftwareVersion));
                list.Add(new KeyValueModel(LanguageLookup.GetString("CAMERA_MANUFACTURER"), "Selmetra Corporation"));
            }
            return list;
        }
        #endregion
        #region Events

        /// <summary>
        /// The span events are raised by the range setters only while no manual range has been
        /// recorded. The value is the sender.
        /// </summary>
        public override event EventHandler RaiseHighRangeChangedEvent;
        public override event EventHandler RaiseLowRangeChangedEvent;
        /// <summary>
        /// The alarm bound events follow the same manual-flag rule as the span events.
        /// </summary>
        public event EventHandler RaiseAlarmHighRangeChangedEvent;
        public event EventHandler RaiseAlarmLowRangeChangedEvent;
        /// <summary>
        /// Raised after palette, blending or alarm changes. The sender varies: the palette model,
        /// the blending value, or the movie.
        /// </summary>
        public event EventHandler RaiseMovieChangedEvent;
        public event EventHandler StopRecordingEvent;
        #endregion

        #region IDisposable Support
        /// <summary>
        /// The dispose method
        /// </summary>
        public override void Dispose()
        {
            // No resources of its own are released here. Only the base cleanup runs.
            base.Dispose();
        }
        #endregion

        #region Methods
        public override void SaveImage()
        {

            // File is the image seen as an IIsiImageFile. When the image does not implement it,
            // this call throws.
            File.SaveFile(null, false);
            // The rotation is reset only after the save, so the saved file keeps the rotation that
            // was applied, while the model returns to unrotated.
            Image.Angle = IMAGE_ANGLE;
        }
        #endregion
    }
}
