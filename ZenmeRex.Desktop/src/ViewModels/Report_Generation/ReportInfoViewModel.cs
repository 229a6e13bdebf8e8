/*
 * Holds the key/value rows chosen for an image-info widget and turns them into report options. The
 * rows live in an observable collection that is cleared on dispose. SetImageInfoParams walks the
 * rows and, using each row's ConstName, switches on the matching flag of an
 * AdvanceReportMeasurementOptions passed in by the caller.
 */
using ZenmeRex.Desktop.ViewModels.Report_Generation.Default;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using System.Collections.ObjectModel;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportInfoViewModel : ReportTemplateUtilizationViewModelBase
    {
        private ObservableCollection<KeyValueViewModel> _imageInfoViewModels;

        protected override void OnDispose(bool disposing)
        {
            // Clear empties the list without disposing its rows, then base disposal runs.
            _imageInfoViewModels.Clear();
            base.OnDispose(disposing);
        }
        public ReportInfoViewModel()
        {
            _imageInfoViewModels = new ObservableCollection<KeyValueViewModel>();
        }
        /// <summary>
        /// InfoType is a plain auto-property and raises no change notification.
        /// </summary>
        public string InfoType { get; set; }

        public ObservableCollection<KeyValueViewModel> ImageInfoViewModels
        {
            get
            {
                return _imageInfoViewModels;
            }
            set
            {
                _imageInfoViewModels = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only ever sets flags to true, so flags already set by earlier calls or by other widgets
        /// stay set. It does nothing when the options are null or the list is null or empty.
        /// </summary>
        public void SetImageInfoParams(AdvanceReportMeasurementOptions measurmentOptions) 
        {
            if (measurmentOptions != null && 
                ImageInfoViewModels != null && 
                ImageInfoViewModels.Count > 0)
            {
                foreach (var item in ImageInfoViewModels)
                {
                    // Matching uses the exact, case-sensitive ConstName text, and names not listed
                    // are ignored. For example, rows named "Emissivity" and "Camera Model" set
                    // Emissivity and CameraModel, while "emissivity" sets nothing.
                    switch (item.ConstName)
                    {
                        // Background Temperature maps to ImageInfoBackgroundTemperature, which is
                        // separate from the Background flag that ReportMarkerInfoViewModel sets.
                        case "Background Temperature":measurmentOptions.ImageInfoBackgroundTemperature = true; break;
                        case "Emissivity": measurmentOptions.Emissivity = true; break;
                        case "Transmission": measurmentOptions.Transmission = true; break;
                        case "Average Temperature": measurmentOptions.AverageTemperature = true; break;
                        case "Calibration Range": measurmentOptions.CalibrationRange = true; break;
                        case "Image Range": measurmentOptions.ImageRange = true; break;
                        case "Camera Model": measurmentOptions.CameraModel = true; break;
                        case "IR Sensor Size": measurmentOptions.IRSensorSize = true; break;
                        case "Camera Serial #": measurmentOptions.CameraSerialNumber = true; break;
                        case "DSP Version": measurmentOptions.DSPVersion = true; break;
                        case "OCA Version": measurmentOptions.OCAVersion = true; break;
                        case "Camera Manufacturer": measurmentOptions.CameraManufacturer = true; break;
                        case "Lens Description": measurmentOptions.LensDescription = true; break;
                        case "Lens Serial Number": measurmentOptions.LensSerialnumber = true; break; 
                        case "Image Time": measurmentOptions.ImageTime = true; break;
                        case "File Location": measurmentOptions.FileLocation = true; break;
                        case "File Resolution": measurmentOptions.FileResolution = true; break;
                        case "Severity": measurmentOptions.Severity = true; break;
                        case "GPS Information": measurmentOptions.GPSInformation = true; break;
                        case "Compass Information": measurmentOptions.CompassInformation = true; break;
                        case "Air Temperature Adjustment": measurmentOptions.AirTemperatureAdjustment = true; break;
                        case "Humidity Adjustment": measurmentOptions.Humidityadjustment = true; break;
                    }
                }
            }

        }
    }

}
