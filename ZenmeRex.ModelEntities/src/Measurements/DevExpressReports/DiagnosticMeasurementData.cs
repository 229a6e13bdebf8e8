/*
 * Builds a diagnostic report record from an existing thermal measurement. The constructor copies
 * the thermal fields and mirrors several of them into diagnostic-specific names, while the
 * remaining diagnostic text fields start null for the caller to fill. Copied arrays and lists are
 * the same instances as in the source, so changing their contents through either object shows in
 * both. Disposal goes through the base class, which clears only inherited members.
 */
using System;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class DiagnosticMeasurementData : ThermalMeasurementData, IDiagnosticMeasurementData
    {
        /// <summary>
        /// Adds nothing to the base cleanup, so the diagnostic text fields keep their values after
        /// Dispose.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
        }

        public DiagnosticMeasurementData(IThermalMeasurementData thermalMeasurementData)
        {
            // With a null source every property keeps its default, including InspectionDate, which
            // is set only inside this branch.
            if (thermalMeasurementData != null)
            {
                MeasurementId = thermalMeasurementData.MeasurementId;
                Title = thermalMeasurementData.Title;
                CreatedDate = thermalMeasurementData.CreatedDate;
                ModifiedDate = thermalMeasurementData.ModifiedDate;
                CaptureDate = thermalMeasurementData.CaptureDate;
                Preview = thermalMeasurementData.Preview;
                PreviewWithScale = thermalMeasurementData.PreviewWithScale;
                MarkerDetails = thermalMeasurementData.MarkerDetails;
                TemperatureUnit = thermalMeasurementData.TemperatureUnit;
                VisibleLightImage = thermalMeasurementData.VisibleLightImage;
                TextNotes = thermalMeasurementData.TextNotes;
                PhotoNotes = thermalMeasurementData.PhotoNotes;
                Transmission = thermalMeasurementData.Transmission;
                // The chained assignment gives both properties the same value; the same pattern
                // fills ReflectedTemperature, Camera, Location, InspectionCameraManufacturer and
                // Compass from their thermal counterparts.
                Emissivity = InspectionEmissivity = thermalMeasurementData.Emissivity;
                BackgroundTemperature = ReflectedTemperature = thermalMeasurementData.BackgroundTemperature;
                AverageTemperature = thermalMeasurementData.AverageTemperature;
                Severity = thermalMeasurementData.Severity;
                CalibrationRange = thermalMeasurementData.CalibrationRange;
                ImageRange = thermalMeasurementData.ImageRange;
                CameraModel = Camera = thermalMeasurementData.CameraModel;
                IRSensorSize = thermalMeasurementData.IRSensorSize;
                CameraSerialNumber = thermalMeasurementData.CameraSerialNumber;
                DSPVersion = thermalMeasurementData.DSPVersion;
                OCAVersion = thermalMeasurementData.OCAVersion;
                GPSInformation = Location = thermalMeasurementData.GPSInformation;
                CameraManufacturer = InspectionCameraManufacturer = thermalMeasurementData.CameraManufacturer;
                LensDescription = thermalMeasurementData.LensDescription;
                LensSerialNumber = thermalMeasurementData.LensSerialNumber;
                FileResolution = thermalMeasurementData.FileResolution;
                AirTemperatureAdjustment = thermalMeasurementData.AirTemperatureAdjustment;
                HumidityAdjustment = thermalMeasurementData.HumidityAdjustment;
                CompassInformation = Compass = thermalMeasurementData.CompassInformation;
                // Records when this object is built, not when the image was captured; CaptureDate
                // keeps the capture time.
                InspectionDate = DateTime.Now.ToLocalTime();
                AssetPathContainer = thermalMeasurementData.AssetPathContainer;
                SelectedMeasurements = thermalMeasurementData.SelectedMeasurements;
                IsAssetTrendingSupported = thermalMeasurementData.IsAssetTrendingSupported;
                // Annotations, IRPhotoNotes, IsDewPointSelected and DewPointValue are not copied,
                // so they stay at their defaults.
                SecondaryReadings = thermalMeasurementData.SecondaryReadings;
            }
        }

        /// <summary>
        /// InspectionDate and the six mirrored properties are set by the constructor; every other
        /// property declared below stays null until the caller sets it.
        /// </summary>
        public DateTime InspectionDate { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public string IndoorAirTemperature { get; set; }
        public string IndoorRelativeHumidity { get; set; }
        public string DewPointInside { get; set; }
        public string Problem { get; set; }
        public string InspectionEmissivity { get; set; }
        public string InspectionCameraManufacturer { get; set; }
        public string Area { get; set; }
        public string Compass { get; set; }
        public string WeatherConditions { get; set; }
        public string OutdoorAirTemperature { get; set; }
        public string OutdoorRelativeHumidity { get; set; }
        public string WindSpeed { get; set; }
        public string RepairPriority { get; set; }
        public string ReflectedTemperature { get; set; }
        public string Camera { get; set; }
    }
}
