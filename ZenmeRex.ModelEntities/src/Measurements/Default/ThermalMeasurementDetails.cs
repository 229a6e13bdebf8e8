/*
 * Plain data holders for thermal image measurements: selected-measurement previews, photo notes in
 * two parallel forms, per-unit marker and image-info strings, camera metadata and rendered
 * previews. Each class links back to its measurement detail through MeasurementDetailId, an
 * unchecked string. Image data is carried as raw byte arrays that these classes neither decode nor
 * validate. None of the types share state or need calls in any particular order.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    /// <summary>
    /// Adds raw preview bytes to the shared selected-measurement data.
    /// </summary>
    public class ThermalSelectedMeasurements : SelectedMeasurements, IThermalSelectedMeasurements
    {
        /// <summary>
        /// These are raw bytes, unlike the BitmapSource Preview on MeasurementDetail, and they are
        /// not decoded here.
        /// </summary>
        public byte[] Preview { get; set; }
    }

    /// <summary>
    /// This has the same members as ThermalImageIRPhotoNotes below and differs only in the
    /// interface it implements, so adding or changing a field means changing both classes.
    /// </summary>
    public class ThermalImagePhotoNotes : IThermalImagePhotoNotes
    {
        public ThermalImagePhotoNotes() { }

        public string MeasurementDetailId { get; set; }

        public string PhotoNoteId { get; set; }
        public string PhotoNoteName { get; set; }
        public byte[] PhotoNotePreview { get; set; }
    }

    public class ThermalImageIRPhotoNotes : IThermalImageIRPhotoNotes
    {
        public ThermalImageIRPhotoNotes() { }

        public string MeasurementDetailId { get; set; }

        public string PhotoNoteId { get; set; }
        public string PhotoNoteName { get; set; }
        public byte[] PhotoNotePreview { get; set; }
    }

    /// <summary>
    /// Marker and image-info details are held as separate strings for each temperature unit:
    /// Celsius, Fahrenheit and Kelvin.
    /// </summary>
    public class ThermalImageDetails : IThermalImageDetails
    {
        public ThermalImageDetails() { }

        public string ImageDetailId { get; set; }
        public string Annotations { get; set; }
        public string MeasurementDetailId { get; set; }
        /// <summary>
        /// Nothing here derives one unit's string from another, so each one is read and written on
        /// its own.
        /// </summary>
        public string CelsiusMarkerDetails { get; set; }
        public string FahrenheitMarkerDetails { get; set; }
        public string KelvinMarkerDetails { get; set; }
        public string CelsiusImageInfoDetails { get; set; }
        public string FahrenheitImageInfoDetails { get; set; }
        public string KelvinImageInfoDetails { get; set; }
        /// <summary>
        /// This is a single string, not split by unit like the marker and image-info fields above.
        /// </summary>
        public string SecondaryReadings { get; set; }
    }

    /// <summary>
    /// Camera and capture metadata, all kept as strings, including the numeric values.
    /// </summary>
    public class ThermalImageInfoDetails : IThermalImageInfoDetails
    {
        public ThermalImageInfoDetails() { }

        public string GPSInformation { get; set; }
        public string AirTemperatureAdjustment { get; set; }
        public string AverageTemperature { get; set; }
        public string BackgroundTemperature { get; set; }
        public string CalibrationRange { get; set; }
        public string CameraManfacturer { get; set; }
        public string CameraModel { get; set; }
        public string CameraSerialNumber { get; set; }
        public string CompassInformation { get; set; }
        public string DSPVersion { get; set; }
        public string Emissivity { get; set; }
        public string FileResolution { get; set; }
        public string HumidityAdjustment { get; set; }
        public string ImageInfoDetailId { get; set; }
        public string ImageRange { get; set; }
        public string IRSensorSize { get; set; }
        public string LensDescription { get; set; }
        public string LensSerialNumber { get; set; }
        public string MeasurementDetailId { get; set; }
        public string OCAVersion { get; set; }
        public string Severity { get; set; }
        public string Transmission { get; set; }
        /// <summary>
        /// This is the only member that is not a string. DewPointValue is still text, so the type
        /// does not tie the flag and the value together.
        /// </summary>
        public bool IsDewPointSelected { get; set; }
        public string DewPointValue { get; set; }
    }

    /// <summary>
    /// One preview per temperature unit, with and without the scale, plus the visible-light image.
    /// </summary>
    public class ThermalImagePreviewDetails : IThermalImagePreviewDetails
    {
        /// <summary>
        /// Every array starts as null and is set independently, so a reader must check the
        /// particular unit and scale variant it needs.
        /// </summary>
        public string PreviewDetailId { get; set; }
        public string MeasurementDetailId { get; set; }
        public byte[] CelsiusPreview { get; set; }
        public byte[] FahrenheitPreview { get; set; }
        public byte[] KelvinPreview { get; set; }
        public byte[] CelsiusPreviewWithScale { get; set; }
        public byte[] FahrenheitPreviewWithScale { get; set; }
        public byte[] KelvinPreviewWithScale { get; set; }
        public byte[] VisibleLightImage { get; set; }
    }
}
