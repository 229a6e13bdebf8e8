/*
 * Holds one thermal image measurement for report output as settable properties, with camera, lens
 * and environment details kept as strings. Dispose calls the virtual OnDispose, which the derived
 * report types override, so all cleanup goes through that one hook.
 */
using ZenmeRex.ModelEntities.Assets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class ThermalMeasurementData : IThermalMeasurementData
    {
        /// <summary>
        /// Drops the references to the preview images, the visible-light image, the marker details
        /// and the text notes, while PhotoNotes, IRPhotoNotes, Annotations and SelectedMeasurements
        /// keep theirs. The lists are not cleared, so other objects sharing them are unaffected.
        /// </summary>
        protected virtual void OnDispose()
        {
            Preview = null;
            PreviewWithScale = null;
            VisibleLightImage = null;
            MarkerDetails = null;
            TextNotes = null;
            MarkerDetails = null;
        }

        public string MeasurementId { get; set; }
        public string Title { get; set; }
        public byte[] VisibleLightImage { get; set; }
        public byte[] PreviewWithScale { get; set; }
        public IList<IMarkerDetails> MarkerDetails { get; set; }
        public IList<ITextNoteData> TextNotes { get; set; }
        public string TemperatureUnit { get; set; }
        public IList<IPhotoNoteData> PhotoNotes { get; set; }
        public IList<IIRPhotoNoteData> IRPhotoNotes { get; set; }
        public IList<IAnnotationCategory> Annotations { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime CaptureDate { get; set; }
        public byte[] Preview { get; set; }
        public string Transmission { get; set; }
        public string Emissivity { get; set; }
        public string BackgroundTemperature { get; set; }
        public string AverageTemperature { get; set; }
        public string Severity { get; set; }
        public string CalibrationRange { get; set; }
        public string ImageRange { get; set; }
        public string CameraModel { get; set; }
        public string IRSensorSize { get; set; }
        public string CameraSerialNumber { get; set; }
        public string DSPVersion { get; set; }
        public string OCAVersion { get; set; }
        public string CameraManufacturer { get; set; }
        public string LensDescription { get; set; }
        public string LensSerialNumber { get; set; }
        public string FileResolution { get; set; }
        public string AirTemperatureAdjustment { get; set; }
        public string HumidityAdjustment { get; set; }
        public string CompassInformation { get; set; }
        public string GPSInformation { get; set; }
        /// <summary>
        /// Derived from ModifiedDate, not CaptureDate, and excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public DateTime PreviewDate => ModifiedDate;
        /// <summary>
        /// IsDewPointSelected and DewPointValue are independent, and nothing here ties the value to
        /// the flag.
        /// </summary>
        public bool IsDewPointSelected { get; set; }
        public string DewPointValue { get; set; }

        public IAssetPathContainer AssetPathContainer { get; set; }

        public IList<ISelectedMeasurement> SelectedMeasurements { get; set; }

        public bool IsAssetTrendingSupported { get; set; }

        /// <summary>
        /// Follows Title, with no setter of its own.
        /// </summary>
        public string TitleBookmark => Title;
        public string SecondaryReadings { get; set; }

        /// <summary>
        /// Overrides of OnDispose in derived types run through this call; repeat calls only assign
        /// null again.
        /// </summary>
        public void Dispose()
        {
            OnDispose();
        }
    }
}
