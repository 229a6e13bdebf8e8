/*
 * Wraps one selected measurement for a list row. It shows the capture date and time in local time,
 * a preview bitmap decoded from the measurement's bytes, and one temperature string. The graph
 * type picks the center, cold or hot point value, and GetTemperature formats it in the unit chosen
 * in settings. The constructor order matters: the measurement and settings manager must be set
 * before the temperature is computed, because GetTemperature reads both.
 */
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Media.Imaging;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetSelectedMeasurementViewModel : ZenmeRexViewModelBase
    {
        #region Fields
        private readonly BitmapSource _measurementPreview;
        private readonly ISettingsManager _settingManager;
        private readonly ISelectedMeasurement _measurement;

        private string _captureDate;
        private string _captureTime;
        private string _temperature;
        private bool _isSelected;

        /// <summary>
        /// AVERAGE shows the center point value, not a mean. Any graph type not listed leaves
        /// Temperature null.
        /// </summary>
        private void DecideMinMaxCenterTemperatureType(AssetSelectedGraphType graphType)
        {
            switch (graphType)
            {
                case AssetSelectedGraphType.AVERAGE:
                    Temperature = GetTemperature(_measurement.CenterPointTemperature);
                    break;
                case AssetSelectedGraphType.Minimum:
                    Temperature = GetTemperature(_measurement.ColdPointTemperature);
                    break;
                case AssetSelectedGraphType.Maximum:
                    Temperature = GetTemperature(_measurement.HotPointTemperature);
                    break;
                default:
                    break;
            }

            
        }
        
        protected override void OnDispose(bool disposing)
        {
            (_measurementPreview as BitmapImage)?.StreamSource?.Dispose();
            base.OnDispose(disposing);
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// CacheOption.OnLoad makes EndInit decode the whole image at once, so the memory stream
        /// can be disposed when the using block ends. A null or empty Preview returns an
        /// uninitialized BitmapImage rather than null.
        /// </summary>
        private BitmapSource GetPreviewImage()
        {
            BitmapImage image = new BitmapImage();

            if (_measurement.Preview != null && _measurement.Preview.Length > 0)
            {
                using (var ms = new MemoryStream(_measurement.Preview))
                {
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.EndInit();
                }
            }
            return image;
        }

        /// <summary>
        /// Stored values are treated as Celsius: the Celsius case only rounds, and the other cases
        /// first convert through Is2Utils with Celsius as one of the units. The value is rounded to
        /// one decimal and formatted with the invariant culture, so the decimal mark is always a
        /// period. For example, 23.46 in Celsius gives "23.5" plus a space and the localized
        /// symbol. A unit not listed returns an empty string.
        /// </summary>
        private string GetTemperature(double temperature)
        {
            string temperatureValue = string.Empty;
            switch (_settingManager.SpecifiedTemparatureUnit)
            {
                case TemparatureUnit.FAHRENHEIT:
                    temperatureValue = Math.Round(
                            Is2Utils.ConvertTemperatureUnits(
                                Selmetra.Thermography.IRAccess.TemperatureUnit.FAHRENHEIT,
                                Selmetra.Thermography.IRAccess.TemperatureUnit.CELSIUS,
                                temperature),
                            1).ToString(CultureInfo.InvariantCulture)
                   + " " + Language.LanguageLookup.GetString("UNIT_SYMBOL_F ");

                    break;
                case TemparatureUnit.KELVIN:

                    temperatureValue = Math.Round(
                            Is2Utils.ConvertTemperatureUnits(
                                Selmetra.Thermography.IRAccess.TemperatureUnit.KELVIN,
                                Selmetra.Thermography.IRAccess.TemperatureUnit.CELSIUS,
                                temperature),
                            1).ToString(CultureInfo.InvariantCulture)
                   + " " + Language.LanguageLookup.GetString("UNIT_SYMBOL_K ");
                    break;
                case TemparatureUnit.CELSIUS:

                    temperatureValue = Math.Round(
                            temperature,
                        1).ToString(CultureInfo.InvariantCulture)
                             + " " + Language.LanguageLookup.GetString("UNIT_SYMBOL_C ");

                    break;
                default:
                    break;
            }

            return temperatureValue;
        }

        #endregion

        #region Public Properties 
        public string CaptureDate
        { 
            get { return _captureDate; }
            set { _captureDate = value; RaisePropertyChanged(); }
        }

        public string CaptureTime 
        {
            get { return _captureTime; }
            set { _captureTime = value; RaisePropertyChanged(); }
        }

        public string Temperature 
        {
            get { return _temperature; }
            set { _temperature = value; RaisePropertyChanged(); }
        }
        public BitmapSource MeasurementPreview { get { return _measurementPreview; } }
        public bool IsSelected 
        {
            get { return _isSelected; }
            set { _isSelected = value; RaisePropertyChanged(); }
        }

        public ISelectedMeasurement Measurement
        {
            get { return _measurement; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The date and time strings are fixed here from ModifiedDateTime and converted to local
        /// time. They do not update if the measurement changes later.
        /// </summary>
        public AssetSelectedMeasurementViewModel(ISelectedMeasurement measurement
                                                    , AssetSelectedGraphType graphType)
        {
            _measurement = measurement;
            this._settingManager = CatelServiceLocator.ResolveType<ISettingsManager>();
            this._captureDate = measurement.ModifiedDateTime.ToLocalTime().ToShortDateString();
            this._captureTime = measurement.ModifiedDateTime.ToLocalTime().ToShortTimeString();
            // Computed once: the preview field is readonly and has no change notification.
            _measurementPreview = GetPreviewImage();
            DecideMinMaxCenterTemperatureType(graphType);
        }
        #endregion
    }
}
