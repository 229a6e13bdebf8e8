/*
 * Report record on IDataSkeleton adding file and Docx paths, Docx bytes, a template id and
 * measurement detail ids held in one string.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration
{
    public interface IReport : IDataSkeleton
    {
        string FilePath { get; set; }

        ReportType Type { get; }

        string Details { get; set; }

        string TemplateId { get; set; }

        string MeasurementDetailIds { get; set; }

        string DocxFilePath { get; set; }

        byte[] DocxContent { get; set; }
    }
}
