/*
 * Builds an electromechanical report record from an existing thermal measurement. The constructor
 * copies the thermal fields, Annotations included, and mirrors several into report-specific names,
 * while the equipment, load and action fields start null for the caller to fill. Arrays and lists
 * are shared with the source rather than copied, so content changes through either object show in
 * both. ComparisonMeasurementData holds this type in its two lists.
 */
using System;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class ElectromechanicalMeasurementData : ThermalMeasurementData, IElectromechanicalMeasurementData
    {
        /// <summary>
        /// Only runs the base cleanup, so the properties declared in this class keep their values
        /// after Dispose.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
        }

        public ElectromechanicalMeasurementData(IThermalMeasurementData thermalMeasurementData)
        {
            // A null source leaves every property at its default, InspectionDate included.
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
                Annotations = thermalMeasurementData.Annotations;
                Transmission = thermalMeasurementData.Transmission;
                // Each chained assignment sets two properties to one value; ReflectedTemperature,
                // Camera, Location and InspectionCameraManufacturer are filled the same way.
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
                // Only CompassInformation is set here, since this class has no separate compass
                // property to mirror into.
                CompassInformation = thermalMeasurementData.CompassInformation;
                // Construction time in local time, independent of CaptureDate.
                InspectionDate = DateTime.Now.ToLocalTime();
                AssetPathContainer = thermalMeasurementData.AssetPathContainer;
                SelectedMeasurements = thermalMeasurementData.SelectedMeasurements;
                IsAssetTrendingSupported = thermalMeasurementData.IsAssetTrendingSupported;
                // IRPhotoNotes, IsDewPointSelected and DewPointValue are not copied and keep their
                // defaults.
                SecondaryReadings = thermalMeasurementData.SecondaryReadings;
            }
        }

        /// <summary>
        /// Apart from InspectionDate and the five mirrored properties, everything declared below
        /// stays null until the caller sets it.
        /// </summary>
        public DateTime InspectionDate { get; set; }
        public string Location { get; set; }
        public string InspectionEmissivity { get; set; }
        public string InspectionCameraManufacturer { get; set; }
        public string WindSpeed { get; set; }
        public string RepairPriority { get; set; }
        public string ReflectedTemperature { get; set; }
        public string Camera { get; set; }
        public string Equipment { get; set; }
        public string AmbientAirTemperature { get; set; }
        public string Load { get; set; }
        public string ExceptionTemperature { get; set; }
        public string RecommendedAction { get; set; }
        public string EquipmentName { get; set; }
        public string MaxRatedLoad { get; set; }
        public string PotentialProblem { get; set; }
    }
}
