/*
 * Contract for the view model of one annotation entry, which is disposable and cloneable.
 */
using System;

namespace ThermalImaging.Plugin.ViewModels.Interface
{
    public interface IAnnotationViewModel : IDisposable , ICloneable 
    {
        /// <summary>
        /// A bool here, while the model-side IAnnotation exposes Checked as a string.
        /// </summary>
        bool IsChecked { get; set; }
        string AnnotationName { get; set; }
    }
}
