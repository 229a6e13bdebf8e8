/*
 * Describes a category, with a name and a type, that holds a read-only sequence of annotations.
 */
using System.Collections.Generic;

namespace ThermalImaging.Plugin.Model.Interface
{
    public interface IAnnotationCategory 
    {
        string Name { get; }
    
        string Type { get; }
        IEnumerable<IAnnotation> Annotations { get; }
    }

}
