/*
 * Contract for an editable, cloneable view model of one annotation category, which keeps its
 * annotations in an observable list for UI binding.
 */
using System;
using System.Collections.ObjectModel;

namespace ThermalImaging.Plugin.ViewModels.Interface
{
    public interface IAnnotationCategoryViewModel : ICloneable
    {
        /// <summary>
        /// The identifier has no setter, unlike the name and the type.
        /// </summary>
        string CategoryId { get; }
        string CategoryName { get; set; }
        string CategoryType { get; set; }
        ObservableCollection<IAnnotationViewModel> AnnotationList { get; set; }
        IAnnotationCategoryViewModel PopulateAnnotation();
        bool InEditMode { get; set; }
    }
}
