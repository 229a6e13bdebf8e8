/*
 * Wraps a single annotation text behind IAnnotationData.
 */
namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class AnnotationData : IAnnotationData
    {
        public string Annotation { get; set; }
    }
}
