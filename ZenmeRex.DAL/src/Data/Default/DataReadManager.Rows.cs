using System;
using System.Data.Common;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Data.Default
{
    /// <summary>
    /// Row readers of RetrieveData: each reads the columns its query selects, by name.
    /// </summary>
    public partial class DataReadManager
    {
        /// <summary>
        /// One detail row of the measurement list (the detail, insulation and acoustic UNION).
        /// </summary>
        private MeasurementBaseData ReadReportMeasurementBaseData(DbDataReader reader, TemparatureUnit temparatureUnit)
        {
            return new MeasurementBaseData
            {
                MeasurementGroupId = SafelyGetString(reader, "MeasurementHeaderId"),
                MeasurementDetailId = SafelyGetString(reader, "MeasurementDetailId"),
                MeasurementTypeId = SafelyGetString(reader, "MeasurementTypeId"),
                MeasurementFileName = SafelyGetFileName(reader, "OriginalName"),
                ModelName = SafelyGetString(reader, "DeviceType"),
                DateCaptured = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue),
                DateModified = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue)
            };
        }

        /// <summary>
        /// One group row of the report selection (measurement and acoustic groups).
        /// </summary>
        private ReportMeasurementsBaseData ReadMeasurementsBaseData(DbDataReader reader)
        {
            return new ReportMeasurementsBaseData
            {
                MeasurementDetailId = SafelyGetString(reader, "MeasurementGroupId"),
                OriginalName = SafelyGetString(reader, "GroupName"),
                Type = SafelyGetString(reader, "MeasurementTypeId"),
                AssetName = SafelyGetString(reader, "DeviceType")
            };
        }
    }

    /// <summary>
    /// Localized text of an enum member: the text of its ResourceValue attribute, or its name.
    /// </summary>
    internal static class EnumLocalization
    {
        public static string GetValueLocalized(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (ResourceValueAttribute)Attribute.GetCustomAttribute(field, typeof(ResourceValueAttribute));
            return attribute == null ? value.ToString() : attribute.Value;
        }
    }
}
