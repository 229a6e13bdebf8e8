/*
 * Builds the list of labelled rows that describe a thermal measurement's capture settings and
 * camera, shown next to its image or video. The constructor stores the image and measurement id,
 * resolves the measurement and settings services, subscribes to settings changes and builds the
 * rows once. A settings change or a call to RefreshImageInfoDetails rebuilds the whole list, so
 * temperatures follow the unit the user has chosen. Rows come from the loaded object behind the
 * image, with one branch for video and one for still images, plus lookups through the measurement
 * service by id. Disposal clears the list and removes the settings subscription.
 */
using Catel.IoC;
using Catel.Logging;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.Services;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.Measurements;
using System.Collections.Generic;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.Settings;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MeasurementDescriptionViewModel : ZenmeRexViewModelBase
    {
        private readonly IMeasurementService _measurementService;
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Refreshed from settings at the start of each rebuild. TempSymbol and every temperature
        /// value read it, so it has to be set before any row is formatted.
        /// </summary>
        private TEMP_UNIT _tempUnit = TEMP_UNIT.TEMP_UNIT_CELSIUS;
        private IsiImage _isiImage;
        private string _measId;
        private List<KeyValueModel> _imageInfoDetail;
        public string TempSymbol => CommonHelperFunctions.GetUnitAbbreviation(_tempUnit);
        public List<KeyValueModel> ImageInfoDetail
        {
            // Never returns null. A null backing field, including the one left after disposal sets
            // it to null, is replaced on read with a new empty list.
            get
            {
                if (_imageInfoDetail == null)
                    _imageInfoDetail = new List<KeyValueModel>();

                return _imageInfoDetail;
            }
            set
            {
                _imageInfoDetail = value;
                RaisePropertyChanged(nameof(ImageInfoDetail));
            }
        }

        /// <summary>
        /// Replaces the image but keeps the measurement id given to the constructor, so the
        /// device-type and asset lookups still use that id.
        /// </summary>
        public void RefreshImageInfoDetails(IsiImage isiImage)
        {
            _isiImage = isiImage;
            ImageInfoDetail = GetImageInfoDetailsForMeasurement();
        }

        private List<KeyValueModel> GetImageInfoDetailsForMeasurement()
        {
            // The unit is read once up front, so every row in a single rebuild uses the same unit.
            _tempUnit = GetTemperature();
            var imageInfoDetail = new List<KeyValueModel>();

            double backgroundTempValue = 0;
            string cameraModelName = string.Empty;


            // This is null when the image is not an OANemesisImage, and the average-temperature
            // row then shows only the unit symbol.
            var averageTemperature = GetAverageTemperature(_isiImage as OANemesisImage, _tempUnit);
            var calTemperatureScale = _tempUnit.ToTemperatureUnit();
            // This is null when the image does not implement IImageInfo. The serial-number row
            // then shows an empty string.
            var cameraSerialNum = (_isiImage as IImageInfo)?.CameraSerialNum;

            // With no image, the method returns an empty list.
            if (_isiImage != null)
            {
                // The device type is looked up by measurement id and is used only to decide
                // whether the average-temperature row appears.
                string model = _measurementService.GetDeviceTypeByMeasurementDetailId(_measId);

                // The video and still-image branches add the same rows in the same order, and only
                // the still-image branch adds asset rows. If the loaded object is not of the
                // expected type, the branch adds nothing, and only the manufacturer row and the
                // wireless-device update follow.
                if (_isiImage is IrVideo)
                {// logic is same for both thermal video and thermal image
                    if (_isiImage.LoadableObject is IRImageCommonAttributes irVideo)
                    {
                        cameraModelName = irVideo.CameraInfo?.ModelName;
                        backgroundTempValue = irVideo.EBT.GetBackgroundTemp(_tempUnit);
                        // The background temperature is formatted with N1, so 23.46 becomes 23.5
                        // followed by the unit symbol. Emissivity and transmission below are
                        // formatted with N2, so 0.951 becomes 0.95.
                        KeyValueModel kvm1 = new KeyValueModel(LanguageLookup.GetString("BACKGROUND_TEMPERATURE"), $"{backgroundTempValue.ToString("N1")} {TempSymbol}");
                        imageInfoDetail.Add(kvm1);

                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("EMISSIVITY"), irVideo.EBT?.GetEmissivity().ToString("N2")));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("TRANSMISSION"), irVideo.EBT?.GetTransmissionCorrectionCoefficient().ToString("N2")));
                        // The average row is added only when the device type is not 279FC and the
                        // camera model name does not start with VT, both compared
                        // case-insensitively. A null device type or model name counts as no match,
                        // so the row is shown.
                        if (!(model != null && model.Equals("279FC", System.StringComparison.InvariantCultureIgnoreCase)))
                        {
                            if (!(cameraModelName != null && cameraModelName.StartsWith("VT", System.StringComparison.InvariantCultureIgnoreCase)))
                            {
                                //Average temperature is not shown for the Selmetra 279 FC and for VT cameras
                                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("AVERAGE_TEMPERATURE"), $"{averageTemperature} {TempSymbol}"));
                            }
                        }
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("CALIBRATION_RANGE"), _isiImage?.GetFormattedCalRange(calTemperatureScale)));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("CAMERA_MODEL"), cameraModelName));
                        // Rendered as width, then X, then height. For example, a 320 by 240 sensor
                        // shows as 320X240.
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("IR_SENSOR_SIZE"), $"{irVideo.ImageInfo?.ModelIRSensorSize.Width}X{irVideo.ImageInfo.ModelIRSensorSize.Height}"));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("CAMERA_SERIAL_NUMBER"), string.IsNullOrEmpty(cameraSerialNum) ? string.Empty : cameraSerialNum));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("DSP_VERSION"), irVideo.CameraInfo?.DSPSoftwareVersion));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("OCA_VERSION"), irVideo.CameraInfo?.OCASoftwareVersion));
                    }
                }
                else
                {
                    // Still images carry their data as IRImg. Any other loadable type adds no rows
                    // in this branch.
                    if (_isiImage.LoadableObject is IRImg irImage)
                        {
                        cameraModelName = irImage.CameraInfo?.ModelName;
                        backgroundTempValue = irImage.EBT.GetBackgroundTemp(_tempUnit);
                        KeyValueModel kvm1 = new KeyValueModel(LanguageLookup.GetString("BACKGROUND_TEMPERATURE"), $"{backgroundTempValue.ToString("N1")} {TempSymbol}");
                        imageInfoDetail.Add(kvm1);

                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("EMISSIVITY"), irImage.EBT?.GetEmissivity().ToString("N2")));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("TRANSMISSION"), irImage.EBT?.GetTransmissionCorrectionCoefficient().ToString("N2")));
                        if (!(model != null && model.Equals("279FC", System.StringComparison.InvariantCultureIgnoreCase)))
                        {
                            if (!(cameraModelName != null && cameraModelName.StartsWith("VT", System.StringComparison.InvariantCultureIgnoreCase)))
                            {
                                //Average temperature is not shown for the Selmetra 279 FC and for VT cameras
                                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("AVERAGE_TEMPERATURE"), $"{averageTemperature} {TempSymbol}"));
                            }
                        }
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("CALIBRATION_RANGE"), _isiImage?.GetFormattedCalRange(calTemperatureScale)));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("CAMERA_MODEL"), cameraModelName));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("IR_SENSOR_SIZE"), $"{irImage.ImageInfo?.ModelIRSensorSize.Width}X{irImage.ImageInfo.ModelIRSensorSize.Height}"));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("CAMERA_SERIAL_NUMBER"), string.IsNullOrEmpty(cameraSerialNum) ? string.Empty : cameraSerialNum));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("DSP_VERSION"), irImage.CameraInfo?.DSPSoftwareVersion));
                        imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("OCA_VERSION"), irImage.CameraInfo?.OCASoftwareVersion));
                        // Asset rows are added only when the service returns a container with a
                        // non-empty asset name. The group row then shows that container's complete
                        // path.
                        IAssetPathContainer assetPath = _measurementService.PrepareAssetPathContiner(_measId);
                        if (assetPath != null && !string.IsNullOrEmpty(assetPath.AssetName))
                        {
                            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("ASSET_NAME"), assetPath.AssetName));
                            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("ASSET_GROUP"), assetPath.CompeltePath));
                        }
                    }
                }
                // Added for every non-null image, whichever branch ran and whether or not it added
                // rows.
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("CAMERA_MANUFACTURER"), "Selmetra Corporation"));
                // Runs last and receives the list as it has been built so far.
                CommonHelperFunctions.UpdateSelmetraWirelessDeviceMeasurements(_isiImage, imageInfoDetail);
            }
            return imageInfoDetail;
        }

        private string GetAverageTemperature(OANemesisImage isiImage, TEMP_UNIT temperatureUnit)
        {
            // Starts as Celsius text, so a unit outside the three cases below still yields
            // Celsius. Every result is null when the image is null.
            string averageTemperature = isiImage?.AverageTemp.Celsius.ToString("N1");

            switch (temperatureUnit)
            {
                case TEMP_UNIT.TEMP_UNIT_CELSIUS:
                    averageTemperature = isiImage?.AverageTemp.Celsius.ToString("N1");
                    break;
                case TEMP_UNIT.TEMP_UNIT_KELVIN:
                    averageTemperature = isiImage?.AverageTemp.Kelvin.ToString("N1");
                    break;
                case TEMP_UNIT.TEMP_UNIT_FAHRENHEIT:
                    averageTemperature = isiImage?.AverageTemp.Fahrenheit.ToString("N1");
                    break;
            }

            return averageTemperature;
        }

        /// <summary>
        /// Celsius and Fahrenheit settings map directly to their matching units, and any other
        /// setting falls back to Kelvin.
        /// </summary>
        private TEMP_UNIT GetTemperature()
        {
            var unit = _settingsManager.SpecifiedTemparatureUnit;
            if (unit == TemparatureUnit.Celsius)
                return TEMP_UNIT.TEMP_UNIT_CELSIUS;
            return unit == TemparatureUnit.Fahrenheit ? TEMP_UNIT.TEMP_UNIT_FAHRENHEIT : TEMP_UNIT.TEMP_UNIT_KELVIN;
        }

        /// <summary>
        /// Removing the handler here means settings changes no longer rebuild rows after disposal.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            ImageInfoDetail = null;
            _settingsManager.SettingsChangedEvent -= SettingsManager_SettingsChangedEvent;
            base.OnDispose(disposing);
        }

        private void SettingsManager_SettingsChangedEvent()
        {
            ImageInfoDetail = GetImageInfoDetailsForMeasurement();
        }

        

        public MeasurementDescriptionViewModel(IsiImage isiImage, string measId)
        {

            _isiImage = isiImage;
            _measId = measId;
            _measurementService = CatelServiceLocator.ResolveType<IMeasurementService>();
            _settingsManager = CatelServiceLocator.ResolveType<ISettingsManager>();
            // The handler is subscribed before the first build, and OnDispose removes it.
            _settingsManager.SettingsChangedEvent += SettingsManager_SettingsChangedEvent;
            ImageInfoDetail = GetImageInfoDetailsForMeasurement();
        }
    }
}
