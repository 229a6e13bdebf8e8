using Selmetra.Thermography.IRAccess;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration;
using System;
using System.Collections.Generic;

namespace ZenmeRex.CommonServices.EnumMapping
{
    /// <summary>
    /// Converts stored text identifiers to typed values and back, so callers compare enums rather
    /// than raw strings.
    /// </summary>
    public interface IEnumMappingService
    {
        /// <summary> maps object status strings to ModelEntities.ObjectStatus </summary>
        ZenmeRex.ModelEntities.ObjectStatus GuessObjectStatusFromId(string objectStatusId);

        /// <summary> maps ModelEntities.ObjectStatus to object status strings </summary>
        string GetObjectStatusIdFromObjectStatus(ZenmeRex.ModelEntities.ObjectStatus objectStatus);

        /// <summary> maps ModelEntities.ObjectStatus to object status strings </summary>
        string GuessObjectStatusIdFromEnum(ZenmeRex.ModelEntities.ObjectStatus objectStatus);

        MeasurementCategory GuessMeasurementCategoryFromId(string measurementCategoryId);

        string GuessMeasurementCategoryIdFromEnum(MeasurementCategory measurementCategory);

        DeviceType GuessDeviceTypeFromId(string deviceTypeId);

        string GuessDeviceTypeIdFromEnum(DeviceType deviceType);

        AssetType GetAssetTypeFromId(string assetTypeId);

        AssetSeverityColor GetAssetSeverityColorFromId(string assetSeverityColorId);

        AssetSeverityStatus GetAssetSeverityStatusFromId(string assetSeverityColorId);

        string GetDescriptionFromMeasUnit(string measUnitId);

        /// <summary>
        /// Unlike the other lookups, this takes an integer unit code from image metadata, not a
        /// text identifier.
        /// </summary>
        TemperatureUnit GetTemperatureUnitFromMetaData(int unit);

        string GetAssetSeverityIdFromAssetSeverityStatus(AssetSeverityStatus status);

        string GetAssetTypeIdFromAssetTypeStatus(AssetType type);

        string GetProductSubscription(string productId);

        string GetProductLicense(string productId);

        /// <summary>
        /// The token depends on both the mixpanel2 flag and the build string, so every combination
        /// a caller passes needs a mapping.
        /// </summary>
        string GetMixpanelApiToken(bool mixpanel2, string build);

        /// <summary>
        /// Returns each status paired with its colour in one list, so callers need not call the two
        /// separate lookups per entry.
        /// </summary>
        List<Tuple<AssetSeverityStatus, AssetSeverityColor>> GetAllAssetStatusWithSeverityId();

        IList<string> GetLicenseAvailableCountries();

        string GetDefaultReportId(ReportType reportType);

        /// <summary>
        /// Reverse of GetDefaultReportId, which maps a report type to a report identifier.
        /// </summary>
        ReportType GetReportTypeFromReportTypeId(string reportTypeId);

        /// <summary>
        /// Retrieves the asset type ID based on the given asset type name.
        /// </summary>
        /// <param name="assetType">The name of the asset type.</param>
        /// <returns>The ID of the asset type.</returns>
        string RetrieveAssetTypeId(string assetType);
    }
}
