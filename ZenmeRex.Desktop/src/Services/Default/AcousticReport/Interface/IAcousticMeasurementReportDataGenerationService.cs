using ZenmeRex.Desktop.Services.Base.Interface;

namespace ZenmeRex.Desktop.Services.Default.AcousticReport.Interface
{
    /// <summary>
    /// Builds the data of an acoustic image report.
    /// </summary>
    public interface IAcousticMeasurementReportDataGenerationService : IImageMeasurementReportDataGenerationService
    {
    }
}
