using ZenmeRex.Desktop.Services.Base.Interface;

namespace ZenmeRex.Desktop.Services.Default
{
    /// <summary>
    /// Builds the data of a thermal image report.
    /// </summary>
    public interface IThermalReportDataGeneration : IImageMeasurementReportDataGenerationService
    {
    }
}
