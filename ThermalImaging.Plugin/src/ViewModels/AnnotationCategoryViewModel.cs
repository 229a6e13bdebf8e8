/*
 * Wraps an annotation category model for binding. The constructor that takes a model copies its
 * name and type and keeps its annotations, and PopulateAnnotation later turns those annotations
 * into AnnotationViewModel items in AnnotationList. Each instance starts with a new GUID as
 * CategoryId, and the property setters raise change notifications for bound views. Clone builds a
 * separate instance with the same id, name, type and edit flag. It also clones each annotation
 * item into a new list, so the copy and the original do not share that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Catel.MVVM;
using ThermalImaging.Plugin.ViewModels.Interface;
using ThermalImaging.Plugin.Model.Interface;

namespace ThermalImaging.Plugin.ViewModels
{
    /// <summary>
    /// AnnotationCategoryViewModel set the annotation category viewmodel.
    /// </summary>
    /// <seealso cref="ThermalImagingPluginViewModelBase" />
    /// <seealso cref="ICloneable" />
    /// <seealso cref="IAnnotationCategoryViewModel" />
    public class AnnotationCategoryViewModel : ThermalImagingPluginViewModelBase, IAnnotationCategoryViewModel, ICloneable
    {
        #region Private Fields
        private readonly IEnumerable<IAnnotation> _categoryAnnotations;
        private string _categoryName = string.Empty;
        /// <summary>
        /// Default type when no category model is given or the model is null.
        /// </summary>
        private string _categoryType = "one";
        private bool _inEditMode;
        ObservableCollection<IAnnotationViewModel> _annotationList = new ObservableCollection<IAnnotationViewModel>();
        #endregion

        #region Constructors
        public AnnotationCategoryViewModel()
        {
            CategoryId = Guid.NewGuid().ToString();
        }

        public AnnotationCategoryViewModel(IAnnotationCategory annotationCategory) : this()
        {
            if (annotationCategory != null)
            {
                _categoryName = annotationCategory.Name;
                // A model type of "user" is shown as "many". Any other value, including null, is
                // kept as is, so "one" stays "one".
                _categoryType = annotationCategory.Type == "user" ? "many" : annotationCategory.Type;
                // Kept by reference and read only when PopulateAnnotation runs, so no annotation
                // is wrapped during construction.
                _categoryAnnotations = annotationCategory.Annotations;
            }
            _annotationList = new ObservableCollection<IAnnotationViewModel>();
        }
        #endregion

        #region Public Properties
        public string CategoryId { get; set; }
        public string CategoryName
        {
            get => _categoryName;
            set
            {
                _categoryName = value;
                RaisePropertyChanged(nameof(CategoryName));
            }
        }

        public string CategoryType
        {
            get => _categoryType;
            set
            {
                _categoryType = value;
                RaisePropertyChanged(nameof(CategoryType));
            }
        }

        public ObservableCollection<IAnnotationViewModel> AnnotationList
        {
            get => _annotationList;
            set
            {
                _annotationList = value;
                RaisePropertyChanged(nameof(AnnotationList));
            }
        }

        public bool InEditMode
        {
            get { return _inEditMode; }
            set
            {
                _inEditMode = value;
                RaisePropertyChanged(nameof(InEditMode));
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Appends one AnnotationViewModel per stored annotation and returns this so calls can be
        /// chained. Nothing is cleared first, so a second call adds the same annotations again.
        /// With no model, or with null annotations, the list is left unchanged.
        /// </summary>
        public IAnnotationCategoryViewModel PopulateAnnotation()
        {
            if (_categoryAnnotations != null)
            {
                foreach (var item in _categoryAnnotations)
                {
                    AnnotationList.Add(new AnnotationViewModel(item));
                }
            }
            return this;
        }

        public object Clone()
        {
            // The copy's fresh GUID is replaced by the original CategoryId, and its setters raise
            // change notifications on the new instance.
            IAnnotationCategoryViewModel otherAnnotationCategoryViewModel = new AnnotationCategoryViewModel()
            {
                CategoryId = CategoryId,
                CategoryName = CategoryName,
                CategoryType = CategoryType,
                InEditMode = InEditMode
            };

            // With an empty source list, the copy keeps the empty collection that its own
            // constructor created.
            if (AnnotationList.Any()) // Check empty
            {
                otherAnnotationCategoryViewModel.AnnotationList = new ObservableCollection<IAnnotationViewModel>();
                foreach (var item in AnnotationList)
                {
                    // Each item clones itself, so the copy holds new annotation view models rather
                    // than references to the originals.
                    var temporaryAnnotationclone = item.Clone();
                    otherAnnotationCategoryViewModel.AnnotationList.Add(temporaryAnnotationclone as IAnnotationViewModel);
                }                
            }
            return otherAnnotationCategoryViewModel;
        }

        #endregion    
    }
}
