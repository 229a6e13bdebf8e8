using ZenmeRex.Desktop.Services.Base.Interface;

namespace ZenmeRex.Desktop.Services.Default.NonThermalReport.Interface
{
    /// <summary>
    /// Builds the data of a non-thermal image report.
    /// </summary>
    public interface INonThermalMeasurementReportDataGeneration : IImageMeasurementReportDataGenerationService
    {
    }
}
