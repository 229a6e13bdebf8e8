/*
 * Lists the fields that every report measurement row shares: detail id, modification date, type as
 * text and as an enum, original name and asset name. Derived interfaces add data for their own
 * type.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default
{
    using System;

    using ZenmeRex.Utils;

    public interface IReportMeasurementsBaseData
    {
        string MeasurementDetailId { get; set; }
        DateTime DateModified { get; set; }
        string Type { get; set; }
        string OriginalName { get; set; }
        MeasurementTypeVariants MeasurementType { get; set; }
        string AssetName { get; set; }
    }
}
