/*
 * Adds a thermal report row's preview image as raw bytes and a local file path.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default
{
    public interface IThermalReportMeasurementData : IReportMeasurementsBaseData
    {
        byte[] Preview { get; set; }

        string LocalFilePath { get; set; }
    }
}
