/*
 * Holds one annotation's name and its checked state, both kept as plain strings.
 */
namespace ThermalImaging.Plugin.Model
{
    public class Annotation : Interface.IAnnotation
    {
		#region Interface     

		public string Checked { get; set; }

		public string AnnotationName { get; set; }

		#endregion Interface
	}
}
