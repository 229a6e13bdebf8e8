/*
 * Contract for the view model that edits saved annotation categories. It exposes a current
 * selection, commands for adding, editing, updating, cancelling, deleting and clearing categories
 * and annotations, and an XML rendering of the data. A pending-changes flag lets callers either
 * save the edits or undo them.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ThermalImaging.Plugin.ViewModels.Interface
{
    public interface IAnnotationsViewModel : IDisposable
    {
        string XmlAnnotationData { get; }
        IAnnotationCategoryViewModel SelectedCategoryViewModel { get; set; }
        ObservableCollection<IAnnotationCategoryViewModel> SavedAnnotationCategoryViewModelList { get; set; }
       
        ICommand AddAnnotationCategoryCommand { get; }
        ICommand ClearAnnotationCategoryCommand { get; }
        ICommand AddAnnotationCommand { get; }
        ICommand DeleteAnnotationCommand { get; }
        ICommand DeleteAnnotationInEditModeCommand { get; }
        ICommand EditCategoryCommand { get; }
        ICommand DeleteCategoryCommand { get; }
        ICommand AddAnnotationInEditModeCommand { get; }
        ICommand CancelAnnotationCategoryCommand { get; }
        ICommand UpdateAnnotationCategoryCommand { get; }

        /// <summary>
        /// Takes the category list as an argument, so it can render any collection of categories as
        /// XML, not only the saved list.
        /// </summary>
        string GenerateXmlDataForAnnotation(ObservableCollection<IAnnotationCategoryViewModel> annotationCategoryViewModelList);
        bool HasPendingChanges { get; set; }
        void SaveMethod();
        void UndoPendingChangesIfAny();
    }
}
