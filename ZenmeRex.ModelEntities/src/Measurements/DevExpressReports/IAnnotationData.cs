/*
 * Holds the text of one annotation listed under an IAnnotationCategory.
 */
namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public interface IAnnotationData
    {
        string Annotation { get; set; }
    }
}
