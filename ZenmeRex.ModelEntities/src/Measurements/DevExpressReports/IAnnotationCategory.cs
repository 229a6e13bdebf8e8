/*
 * Groups annotation entries under one name, with a list that can be replaced through its setter.
 */
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public interface IAnnotationCategory
    {
        string AnnotationName { get; set; }

        IList<IAnnotationData> AnnotationsData { get; set; }
    }
}   
