/*
 * Template record on IDataSkeleton with a read-only type and a DevExpress flag.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration
{
    public interface ITemplate : IDataSkeleton
    {
        TemplateType Type { get; }

        bool IsDevExpressTemplate { get; set; }
    }
}
