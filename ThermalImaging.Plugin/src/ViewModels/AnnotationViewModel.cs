/*
 * Wraps one annotation, a name and a checked flag, as a bindable view model that raises a property
 * change each time either value is set, can be filled from an IAnnotation and can copy itself.
 */
using System;
using Catel;
using Catel.MVVM;
using ThermalImaging.Plugin.Model.Interface;
using ThermalImaging.Plugin.ViewModels.Interface;

namespace ThermalImaging.Plugin.ViewModels
{
    public class AnnotationViewModel : ThermalImagingPluginViewModelBase, IAnnotationViewModel, IDisposable, ICloneable
    {
        #region Private fields

        private bool _isChecked;

        private string _annotationName = string.Empty;

        #endregion //Private fields
        #region constructor
        public AnnotationViewModel()
        {

        }

        public AnnotationViewModel(IAnnotation annotation)
            : this()
        {
            // Convert.ToBoolean turns the model's Checked value into a bool; a value it cannot
            // convert throws, so construction fails rather than falling back to unchecked.
            IsChecked = Convert.ToBoolean(annotation.Checked);
            AnnotationName = annotation.AnnotationName;
        }
        #endregion // constructor 
        #region Public fields

        public bool IsChecked
        {
            get => _isChecked;
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        public string AnnotationName
        {
            get => _annotationName;
            set
            {
                _annotationName = value;
                RaisePropertyChanged(nameof(AnnotationName));
            }
        }

        #endregion //Public fields

        /// <summary>
        /// Creates a copy of this annotation with the same name and checked state
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The copy shares no mutable state with this instance, so edits to it leave the
            // original untouched; both setters still raise notifications on the new object.
            IAnnotationViewModel OutAnnotationViewModel =
                new AnnotationViewModel
                {
                    AnnotationName = AnnotationName,
                    IsChecked = IsChecked
                };
            return OutAnnotationViewModel;
        }

        /// <summary>
        /// Performs any additional disposal of members.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
