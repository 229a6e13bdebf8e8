using Selmetra.Thermography.IRAccess;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ZenmeRex.CommonServices.EnumMapping.Default
{
    /// <summary>
    /// A stored text id is its kind's prefix followed by the member name, as the stored rows read
    /// them (e.g. "StatusDeleted" for ObjectStatus.Deleted). Ids are matched ignoring case; an id
    /// that names no member gives the kind's unknown value.
    /// </summary>
    public class EnumMappingService : IEnumMappingService
    {
        private const string OBJECT_STATUS_PREFIX = "Status";
        private const string MEASUREMENT_CATEGORY_PREFIX = "Category";
        private const string DEVICE_TYPE_PREFIX = "Device";
        private const string ASSET_TYPE_PREFIX = "AssetType";
        private const string ASSET_SEVERITY_PREFIX = "Severity";
        private const string REPORT_TYPE_PREFIX = "ReportType";
        private const string ASSET_TRIAL_LICENSE = "FC Assets - Trial";

        private static readonly Dictionary<string, string> _measUnitDescriptions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"UnitCelsius", "°C"}, {"UnitFahrenheit", "°F"}, {"UnitKelvin", "K"},
            {"UnitVoltsAC", "V AC"}, {"UnitVoltsDC", "V DC"}, {"UnitAmpsAC", "A AC"}, {"UnitAmpsDC", "A DC"},
            {"UnitOhms", "Ω"}, {"UnitFarads", "F"}, {"UnitHertz", "Hz"}, {"UnitPercent", "%"}
        };

        private static string ToId<T>(string prefix, T value) where T : struct
        {
            return Enum.IsDefined(typeof(T), value) ? prefix + value : null;
        }

        /// <summary>
        /// Only a member name after the prefix matches; numbers and lists of names do not.
        /// </summary>
        private static T FromId<T>(string prefix, string id, T unknown) where T : struct
        {
            var name = id != null && id.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? id.Substring(prefix.Length) : null;
            return Enum.GetNames(typeof(T)).Any(n => n.Equals(name, StringComparison.OrdinalIgnoreCase))
                ? (T)Enum.Parse(typeof(T), name, true) : unknown;
        }

        public ObjectStatus GuessObjectStatusFromId(string objectStatusId)
        {
            return FromId(OBJECT_STATUS_PREFIX, objectStatusId, default(ObjectStatus));
        }

        public string GetObjectStatusIdFromObjectStatus(ObjectStatus objectStatus)
        {
            return ToId(OBJECT_STATUS_PREFIX, objectStatus);
        }

        public string GuessObjectStatusIdFromEnum(ObjectStatus objectStatus)
        {
            return ToId(OBJECT_STATUS_PREFIX, objectStatus);
        }

        public MeasurementCategory GuessMeasurementCategoryFromId(string measurementCategoryId)
        {
            return FromId(MEASUREMENT_CATEGORY_PREFIX, measurementCategoryId, default(MeasurementCategory));
        }

        public string GuessMeasurementCategoryIdFromEnum(MeasurementCategory measurementCategory)
        {
            return ToId(MEASUREMENT_CATEGORY_PREFIX, measurementCategory);
        }

        public DeviceType GuessDeviceTypeFromId(string deviceTypeId)
        {
            return FromId(DEVICE_TYPE_PREFIX, deviceTypeId, default(DeviceType));
        }

        public string GuessDeviceTypeIdFromEnum(DeviceType deviceType)
        {
            return ToId(DEVICE_TYPE_PREFIX, deviceType);
        }

        public AssetType GetAssetTypeFromId(string assetTypeId)
        {
            return FromId(ASSET_TYPE_PREFIX, assetTypeId, AssetType.Other);
        }

        /// <summary>
        /// Statuses and colours are declared in the same order, so each status has the colour at
        /// its own position (Good is green, Unassigned is white).
        /// </summary>
        public AssetSeverityColor GetAssetSeverityColorFromId(string assetSeverityColorId)
        {
            return (AssetSeverityColor)(int)GetAssetSeverityStatusFromId(assetSeverityColorId);
        }

        public AssetSeverityStatus GetAssetSeverityStatusFromId(string assetSeverityColorId)
        {
            return FromId(ASSET_SEVERITY_PREFIX, assetSeverityColorId, AssetSeverityStatus.Unassigned);
        }

        public string GetDescriptionFromMeasUnit(string measUnitId)
        {
            string description;
            return measUnitId != null && _measUnitDescriptions.TryGetValue(measUnitId, out description) ? description : string.Empty;
        }

        /// <summary>
        /// The code is the metadata's unit value (7 is Celsius); codes that are no temperature
        /// unit read as Celsius, the unit the metadata is stored in.
        /// </summary>
        public TemperatureUnit GetTemperatureUnitFromMetaData(int unit)
        {
            switch ((Unit)unit)
            {
                case Unit.BLE_READING_UNIT_DEGF:
                    return TemperatureUnit.Fahrenheit;
                case Unit.BLE_READING_UNIT_KELVIN:
                    return TemperatureUnit.Kelvin;
                default:
                    return TemperatureUnit.Celsius;
            }
        }

        public string GetAssetSeverityIdFromAssetSeverityStatus(AssetSeverityStatus status)
        {
            return ToId(ASSET_SEVERITY_PREFIX, status);
        }

        public string GetAssetTypeIdFromAssetTypeStatus(AssetType type)
        {
            return ToId(ASSET_TYPE_PREFIX, type);
        }

        public string GetProductSubscription(string productId)
        {
            return CommonConstants.ASSET_TRIAL_PRODUCT_ID.Equals(productId, StringComparison.OrdinalIgnoreCase) ? ProductSubscriptionType.trial.ToString() : null;
        }

        public string GetProductLicense(string productId)
        {
            return CommonConstants.ASSET_TRIAL_PRODUCT_ID.Equals(productId, StringComparison.OrdinalIgnoreCase) ? ASSET_TRIAL_LICENSE : null;
        }

        /// <summary>
        /// Production builds get the production project's token and every other build string
        /// (or none) the development one.
        /// </summary>
        public string GetMixpanelApiToken(bool mixpanel2, string build)
        {
            var deployment = CommonConstants.ZENMEREX_BUILD_PROD.Equals(build, StringComparison.OrdinalIgnoreCase) ? "PRODUCTION" : "DEVELOPMENT";
            return string.Format("MIXPANEL{0}_{1}_API_TOKEN", mixpanel2 ? "2" : string.Empty, deployment);
        }

        public List<Tuple<AssetSeverityStatus, AssetSeverityColor>> GetAllAssetStatusWithSeverityId()
        {
            return Enum.GetValues(typeof(AssetSeverityStatus)).Cast<AssetSeverityStatus>()
                .Select(status => Tuple.Create(status, (AssetSeverityColor)(int)status)).ToList();
        }

        public IList<string> GetLicenseAvailableCountries()
        {
            return new List<string> { CommonConstants.UNITED_STATES, CommonConstants.UNITED_KINGDOM, CommonConstants.GERMANY, CommonConstants.CANADA };
        }

        public string GetDefaultReportId(ReportType reportType)
        {
            return ToId(REPORT_TYPE_PREFIX, reportType);
        }

        public ReportType GetReportTypeFromReportTypeId(string reportTypeId)
        {
            return FromId(REPORT_TYPE_PREFIX, reportTypeId, default(ReportType));
        }

        /// <summary>
        /// The name is matched, ignoring case, against the member names and their descriptions
        /// ("Steam trap" no, "SteamTrap" or "STEAM_TRAP" yes); any other name is Other.
        /// </summary>
        public string RetrieveAssetTypeId(string assetType)
        {
            var type = Enum.GetValues(typeof(AssetType)).Cast<AssetType>().FirstOrDefault(value =>
                string.Equals(value.ToString(), assetType, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(GetDescription(value), assetType, StringComparison.OrdinalIgnoreCase));
            return GetAssetTypeIdFromAssetTypeStatus(type);
        }

        private static string GetDescription(AssetType value)
        {
            var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(typeof(AssetType).GetField(value.ToString()), typeof(DescriptionAttribute));
            return attribute?.Description;
        }
    }
}
