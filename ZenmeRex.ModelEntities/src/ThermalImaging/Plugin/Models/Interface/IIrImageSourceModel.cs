namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Selmetra.Thermography.IRAccess;
    using Selmetra.Thermography.IRAccess.OAImageImplementation;
    using Selmetra.Thermography.IRAccess.ProtocolBuffers;
    using Selmetra.Thermography.IRAccess.Streaming;
    using Selmetra.Thermography.SmartView.Components;

    using ZenmeRex.ModelEntities.Measurements;
    using ZenmeRex.ModelEntities.ReportGeneration.Default;
    using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
    using ZenmeRex.Utils;

    using MarkersCollection = Selmetra.Thermography.IRAccess.MarkersCollection;
    using Marker = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker;

    /// <summary>
    /// Interface for Ir Image Source Model
    /// </summary>
    public interface IIrImageSourceModel
    {
        /// <summary>
        /// The first frame has been loaded into the image
        /// </summary>
        event EventHandler FirstFrameLoaded;

        /// <summary>
        /// The automatic scale changed
        /// </summary>
        event EventHandler RaiseAutoscaleChangedEvent;

        /// <summary>
        /// Occurs when the background temp changed.
        /// </summary>
        event EventHandler RaiseBackgroundTempChangedEvent;

        /// <summary>
        /// The emissivity changed
        /// </summary>
        event EventHandler RaiseEmissivityChangedEvent;

        /// <summary>
        /// Occurs when the High Range value changed.
        /// </summary>
        event EventHandler RaiseHighRangeChangedEvent;

        /// <summary>
        /// Occurs when the Low Range value changed.
        /// </summary>
        event EventHandler RaiseLowRangeChangedEvent;

        /// <summary>
        /// Occurs when the Palette value changed.
        /// </summary>
        event EventHandler RaisePaletteChangedEvent;

        /// <summary>
        /// Occurs when the Satuate value changed.
        /// </summary>
        event EventHandler RaiseSaturationChangedEvent;

        /// <summary>
        /// Occurs when the Ultra value changed.
        /// </summary>
        event EventHandler RaiseUltraContrastChangedEvent;

        /// <summary>
        /// Occurs when [render frame received].
        /// </summary>
        event IrImageSourceModel.RenderFrameReceivedHandler RenderFrameReceived;

        /// <summary>
        /// Occurs when [render visible frame received].
        /// </summary>
        event IrImageSourceModel.RenderVisibleFrameReceivedHandler RenderVisibleFrameReceived;

        /// <summary>
        /// The Dew Point value.
        /// </summary>
        double DewPointValue { get; set; }

        /// <summary>
        /// The Ambient Temperature
        /// </summary>
        double AmbientTemperature { get; set; }

        /// <summary>
        /// The Relatie Humidity
        /// </summary>
        double RelativeHumidity { get; set; }

        /// <summary>
        /// The alarm color for the alarm
        /// </summary>
        Color AlarmColor { get; set; }

        /// <summary>
        /// The alarm high range value
        /// </summary>
        double AlarmHighRange { get; set; }

        /// <summary>
        /// The alarm low range value
        /// </summary>
        double AlarmLowRange { get; set; }

        /// <summary>
        /// The angle of the image in degrees.
        /// </summary>
        float Angle { get; }

        /// <summary>
        /// Gets or sets the Auto focus flag. Pass 1 if set Auto focus.
        /// </summary>
        int AutoFocus { get; set; }

        /// <summary>
        /// The average temperature of the markers
        /// </summary>
        double AverageTemp { get; }

        /// <summary>
        /// The background temperature
        /// </summary>
        double BackgroundTemp { get; set; }

        /// <summary>
        /// The current blend level
        /// </summary>
        double BlendingLevel { get; set; }

        /// <summary>
        /// The calibration range settings
        /// </summary>
        string CalibrationRange { get; set; }

        /// <summary>
        /// Gets the calibration ranges.
        /// </summary>
        IEnumerable<string> CalibrationRanges { get; }

        /// <summary>
        /// The camera family
        /// </summary>
        IR_CAMERA_FAMILY CameraFamily { get; }

        /// <summary>
        /// The current streaming mode
        /// </summary>
        StreamingMode CurrentStreamingMode { get; set; }

        /// <summary>
        /// The current stream mode
        /// </summary>
        StreamMode CurrentStreamMode { get; set; }

        /// <summary>
        /// The emissivity
        /// </summary>
        double Emissivity { get; set; }

        /// <summary>
        /// Gets or sets the focus distance.
        /// </summary>
        /// <value>The focus distance.</value>
        string FocusDistance { get; set; }

        /// <summary>
        /// Set focus enabled only if distance is > 0
        /// </summary>
        bool FocusEnabled { get; }

        /// <summary>
        /// Gets or sets the focus distance.
        /// </summary>
        /// <value>The focus distance.</value>
        int FocusValue { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        double Height { get; set; }

        /// <summary>
        /// The high range value
        /// </summary>
        double HighRange { get; set; }

        /// <summary>
        /// Gets or sets the high limit range.
        /// </summary>
        /// <value>The high limit range.</value>
        double HighRangeLowerLimit { get; set; }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        IsiImage Image { get; set; }

        /// <summary>
        /// The IRImg object for the image.
        /// </summary>
        IRImg IrImg { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is automatic scale.
        /// </summary>
        bool IsAutoScale { get; set; }

        /// <summary>
        /// Indicates if the image is calibrated with the camera.
        /// </summary>
        bool IsCalibrated { get; set; }

        /// <summary>
        /// The cursor info on image will display min and max marker data, <see cref="IRImg.DisplayCursorInfo"/> does this job for the current on going version,
        /// where as the new add-on feature is  @SavedMinMaxMarkers
        /// </summary>
        bool IsDisplayMarker { get; set; }

        /// <summary>
        /// Is Option for fusion attr
        /// </summary>
        bool IsFusion { get; }

        /// <summary>
        /// Gets or Sets the flag to determine if we have to use MultiSharp capture in dual frame capture coding or not.
        /// </summary>
        bool IsMultiSharpCapture { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is PipMode set.
        /// </summary>
        bool IsPipModeSet { get; set; }

        /// <summary>
        /// The low range value
        /// </summary>
        double LowRange { get; set; }

        /// <summary>
        /// Gets or sets the low limit range.
        /// </summary>
        /// <value>The high limit range.</value>
        double LowRangeHigherLimit { get; set; }

        /// <summary>
        /// Gets the marker data intervals.
        /// </summary>
        IEnumerable<MarkerDataInterval> MarkerDataIntervals { get; }

        /// <summary>
        /// The markers added to the image
        /// </summary>
        ObservableCollection<Marker> Markers { get; set; }

        /// <summary>
        /// Indicates whether the markers have changed
        /// </summary>
        bool MarkersChanged { get; set; }

        /// <summary>
        /// The calibration range top
        /// </summary>
        double MaxCalibrationRange { get; }

        /// <summary>
        /// The high range of input range values
        /// </summary>
        double MaxRange { get; set; }

        /// <summary>
        /// Gets the measuremetn info of image.
        /// </summary>
        IMeasurementDetail MeasurementDetail { get; }

        /// <summary>
        /// Gets the measurement detail id.
        /// </summary>
        /// <value>The measurement detail identifier.</value>
        string MeasurementDetailId { get; }

        /// <summary>
        /// The calibration range bottom
        /// </summary>
        double MinCalibrationRange { get; }

        /// <summary>
        /// The low range of input range values
        /// </summary>
        double MinRange { get; set; }

        /// <summary>
        /// The palette settings for the image
        /// </summary>
        ImageSourcePaletteModel Palette { get; set; }

        /// <summary>
        /// Gets the palettes.
        /// </summary>
        IEnumerable<ImageSourcePaletteModel> Palettes { get; }

        /// <summary>
        /// The saturation setting for the image
        /// </summary>
        Saturation Saturation { get; set; }

        /// <summary>
        /// A list of saturation values
        /// </summary>
        IEnumerable<Saturation> Saturations { get; }

        /// <summary>
        /// The IrDataFrame created with the camera currently connected
        /// </summary>
        IRDataFrame SavedIrDataFrame { get; }

        /// <summary>
        /// The VisibleDataFrame created with the camera currently connected
        /// </summary>
        VisibleDataFrame SavedVisibleDataFrame { get; }

        /// <summary>
        /// The currently selected severity
        /// </summary>
        SeverityType SelectedSeverity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [should enable blend level].
        /// </summary>
        bool ShouldEnableBlendLevel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether should enable Pip.
        /// </summary>
        bool ShouldEnablePip { get; set; }

        /// <summary>
        /// The actual image being displayed
        /// </summary>
        ImageSource Source { get; set; }

        /// <summary>
        /// A list of supported streaming modes
        /// </summary>
        IEnumerable<StreamingMode> StreamingModes { get; }

        /// <summary>
        /// Does the image support the built in autocapture feature
        /// </summary>
        bool SupportsAutocapture { get; }

        /// <summary>
        /// Option for autofocus attr
        /// </summary>
        bool SupportsFocus { get; }

        /// <summary>
        /// Indicates whether the camera supports internal blending
        /// </summary>
        bool SupportsIRFusionBlending { get; }

        /// <summary>
        /// Indicates whether the camera supports internal blending
        /// Used for internal config checks
        /// DO NOT USE IN XAML
        /// </summary>
        bool SupportsIRFusionBlending_Internal { get; }

        /// <summary>
        /// Does the image support the built in live streaming feature
        /// </summary>
        bool SupportsLiveStreaming { get; }

        /// <summary>
        /// Do we have the relevant license to support MultiSharp
        /// </summary>
        bool SupportsMultiSharpCapture { get; }

        /// <summary>
        /// Indicates whether the camera supports Sub-Window/Regions
        /// </summary>
        bool SupportsSubWindow { get; }

        /// <summary>
        /// The selected value of the temperature alarm
        /// </summary>
        TemperatureAlarm TemperatureAlarm { get; set; }

        /// <summary>
        /// The values for the selected temperature alarm ranage
        /// </summary>
        TemperatureAlarmRange TemperatureAlarmRange { get; set; }

        /// <summary>
        /// A list of all the temperature alarm ranges
        /// </summary>
        IEnumerable<TemperatureAlarmRange> TemperatureAlarmRanges { get; }

        /// <summary>
        /// A list of all the temperature alarms
        /// </summary>
        IEnumerable<TemperatureAlarm> TemperatureAlarms { get; }

        /// <summary>
        /// A string that defines the Temperature Symbol ex: F or C
        /// </summary>
        string TempSymbol { get; }

        /// <summary>
        /// A TEMP_UNIT indicating the teemperature unit
        /// </summary>
        TEMP_UNIT TempUnit { get; }

        /// <summary>
        /// Transmission of the image
        /// </summary>
        double Transmission { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [ultra contrast enabled].
        /// </summary>
        bool UltraContrastEnabled { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        double Width { get; set; }

        /// <summary>
        /// Aligns the visible or IR image in the specified direction.
        /// </summary>
        /// <param name="direction">The direction</param>
        void Align(FusionAdjustmentDirection direction);

        /// <summary>
        /// Clips the temperature alarm
        /// </summary>
        void ClipTemperatureAlarm(string updatedRange = null);

        /// <summary>
        /// v8726: Resource Management
        /// Primarily intended to remove EventHandlers from IMS in a clean way
        /// </summary>
        void Dispose();

        /// <summary>
        /// Gets details for marker when marker is created or appears on screen when Image has IRZoom enabled.
        /// </summary>
        /// <param name="irMarker">The ir marker.</param>
        /// <param name="marker">The marker.</param>
        /// <param name="frameIndex">Index of the frame.</param>
        /// <param name="tempUnit">The temperature unit.</param>
        void GetDetailsForMarker(
            IRMarker irMarker,
            Marker marker,
            int frameIndex = 0,
            TEMP_UNIT tempUnit = TEMP_UNIT.Celsius);

        /// <summary>
        /// Gets the details of user defined marker.
        /// </summary>
        /// <param name="irMarker">The ir marker.</param>
        /// <param name="marker">The marker.</param>
        /// <param name="frameIndex">Index of the frame.</param>
        /// <param name="tempUnit">The temperature unit.</param>
        void GetDetailsOfUserDefinedMarker(
            IRMarker irMarker,
            Marker marker,
            int frameIndex = 0,
            TEMP_UNIT tempUnit = TEMP_UNIT.Celsius);

        /// <summary>
        /// The get img info.
        /// </summary>
        /// <returns>
        /// The <see cref="List{T}"/>.
        /// </returns>
        List<KeyValueModel> GetImagInfo();

        /// <summary>
        /// Gets the local filepath of the video annotation
        /// </summary>
        /// <returns>The video file path on the user's computer</returns>
        string GetLocalVideoFilePath();

        /// <summary>
        /// Gets the collection of markers from the model
        /// </summary>
        /// <returns></returns>
        MarkersCollection GetMarkersCollection();

        /// <summary>
        /// Gets the markers from the ISI image.
        /// </summary>
        void GetMarkersFromIsi(float rotationAngle);

        /// <summary>
        /// <para>When libraries are referenced to build the project using MultiShapr, then always captured dual frame is MultiSharp(6X). </para>
        /// <para>Option &amp; Feature (HighSensitivityCampture) are obsolete, so we have to save captured frames as IrDataFrame collection. </para>
        /// <para>This method is called, only when IsMultiSharpCapture is true.</para>
        /// </summary>
        IRDataFrame[] GetMultiSharpIRDataFrames();

        /// <summary>
        /// Saves the image to the destination
        /// </summary>
        void SaveImage();

        /// <summary>
        /// For IR-PRO there is no markercollection available, require to convert the existing markercollection to IsiAttr structure and assign to Attr and IsiMarkersCollection
        /// </summary>
        void SaveMarkersColors();

        /// <summary>
        /// Saves the thermal image
        /// </summary>
        /// <param name="isImageLoadRequired">
        /// If the Image is already loaded with an image, no need to load the image again,
        /// Only used for refreshing the Markers.
        /// </param>
        /// <param name="isiImage">The ISIImage</param>
        /// <returns>Thermal image as bitmap source.</returns>
        BitmapSource SaveThermalImage(
            bool isTempValuesToBeShown = false,
            bool isImageLoadRequired = true,
            IsiImage isiImage = null);

        /// <summary>
        /// Sets the angle of the image
        /// </summary>
        /// <param name="rotationAngle">The angle</param>
        void SetImageAngle(float rotationAngle);

        /// <summary>
        /// Generates a marker name if not present.
        /// </summary>
        /// <param name="marker">The marker.</param>
        string GenerateNewNameForMarker(Marker marker);

        /// <summary>
        /// When images are moved (panning) around Workspace, delta region should be re-saved.
        /// </summary>
        void SaveDeltaChangesToImage();

        /// <summary>
        /// Updates the color and label text of marker.
        /// </summary>
        void UpdateAllMarkerLabel(MarkerNotificationHelperEventArgs args);

        /// <summary>
        /// Returns a bool reporting the result of applying DewPointValue, AmbientTemperature and
        /// RelativeHumidity.
        /// </summary>
        bool ApplyDewPointValues();
    }
}
