/*
 * Groups annotations under a named, typed category; all its properties can be set freely.
 */
using System;
using System.Collections.Generic;

namespace ThermalImaging.Plugin.Model
{
    public class AnnotationCategory : Interface.IAnnotationCategory
    {
		#region Interface

		public string Name { get; set; }

		public string Type { get; set; }

		/// <summary>
		/// Starts as an empty list, so a new category yields no annotations rather than null.
		/// </summary>
		public IEnumerable<Model.Interface.IAnnotation> Annotations { get; set; } = new List<Model.Interface.IAnnotation>();

		#endregion Interface        
	}
}
