/*
 * Describes one annotation by name, with its check state exposed as a string.
 */
namespace ThermalImaging.Plugin.Model.Interface
{
    public interface IAnnotation
    {
        string Checked { get; }
        string AnnotationName { get; }
    }
}
