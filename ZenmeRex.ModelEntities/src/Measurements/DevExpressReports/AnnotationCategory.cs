/*
 * Groups a named category with its list of annotation entries; nothing fills or checks the list.
 */
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class AnnotationCategory : IAnnotationCategory
    {
        public string AnnotationName { get; set; }
        public IList<IAnnotationData> AnnotationsData { get; set; }
    }
}
