/*
 * Base view model for thermal measurement info panels. It loads the measurement's image from its
 * file path through the injected image wrapper and builds description, notes and photo-note child
 * view models around it. The edit command and the edit requests raised by the notes and photo
 * notes all run the same sequence: unload the image, run the selected measurement's edit window,
 * reload the image from the same path, then refresh the details. RefreshMeasurementDetails fires
 * RaiseImagePropertiesEvent as a signal to subscribers. HandleClose and Dispose release the image,
 * the event handlers and the child view models.
 */
using Catel;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.MeasurementInfoBaseViewModel;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using System;
using System.Windows.Input;
using ThermalImaging.Plugin.ViewModels;

namespace ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.ThermalMeasurementInfoViewModels
{
    public class ThermalMeasurementInfoControlViewModel : MeasurementInfoControlBaseViewModel
    {

        private MeasurementDescriptionViewModel _measurementDescriptionViewModelInstance;
        private PhotoNoteViewModel _photoNoteViewModelInstance;
        /// <summary>
        /// Shared with derived classes, which read IsiImage from it; it is loaded in the
        /// constructor and loaded again after every edit.
        /// </summary>
        protected IIsiImageWrapper _thermalImageWrapper;
        public ThermalMeasurementInfoControlViewModel(MeasurementViewModel measurementViewModel, IIsiImageWrapper isiImageWrapper) : base(measurementViewModel)
        {
            _thermalImageWrapper = isiImageWrapper;
            _thermalImageWrapper.LoadImage(_previewMeasurementDetail.MeasFilePath);
            if (_thermalImageWrapper != null)
            {
                // The description view model is built from the image that was just loaded, so the
                // load has to come first.
                MeasurementDescriptionViewModelInstance = new MeasurementDescriptionViewModel(_thermalImageWrapper.IsiImage, measurementViewModel.MeasurementDetailId);
                NotesViewModelInstance.MeasurementCategory = measurementViewModel.MeasurementCategory;
                NotesViewModelInstance.RaiseOpenEditWindow += NotesViewModelInstance_RaiseOpenEditWindow;
            }
            OpenPhotoNotesCommand = new RelayCommand(param => OpenPhotoNotesMethod());
        }

        public override void HandleClose()
        {
            Dispose();
        }
        protected override void Dispose()
        {
            _thermalImageWrapper.UnLoadImage();
            NotesViewModelInstance.RaiseOpenEditWindow -= NotesViewModelInstance_RaiseOpenEditWindow;
            // The photo-note view model exists only after OpenPhotoNotesCommand has run, so its
            // handler is detached only in that case.
            if (PhotoNoteViewModelInstance != null)
            {
                PhotoNoteViewModelInstance.RaiseOpenEditWindow -= PhotoNoteViewModelInstance_RaiseOpenEditWindow;
            }
            if (_thermalImageWrapper != null)
            {
                _thermalImageWrapper.Dispose();
                MeasurementDescriptionViewModelInstance?.Dispose();
                PhotoNoteViewModelInstance?.Dispose();
                // Setting the references to null raises PropertyChanged, so bound views drop the
                // disposed child view models.
                MeasurementDescriptionViewModelInstance = null;
                PhotoNoteViewModelInstance = null;

            }
            base.Dispose();
        }


        protected override void OnEditMeasurementExecute()
        {
            // The image is released before the edit window runs and loaded again afterwards from
            // the preview detail's file path, so the refresh that follows reads the file as the
            // edit left it.
            UnloadImage();
            if (_selectedMeasurement != null)
            {
                _selectedMeasurement.OnEditMeasurementExecute();
            }
            ReloadImage();
            RefreshMeasurementDetails();
        }

        protected override void RefreshMeasurementDetails()
        {
            // Raised with a null sender and null arguments; subscribers only treat it as a signal
            // to re-read the image.
            RaiseImagePropertiesEvent?.Invoke(null, null);
            if (PhotoNoteViewModelInstance != null)
            {
                PhotoNoteViewModelInstance.RefreshPhotoNotes();
            }
            // The description details are rebuilt from the reloaded image before the base refresh
            // runs.
            MeasurementDescriptionViewModelInstance.RefreshImageInfoDetails(_thermalImageWrapper.IsiImage);
            base.RefreshMeasurementDetails();
        }

        private void OpenPhotoNotesMethod()
        {
            // Creates the photo-note view model once; after that, _photoNotesLoaded stops later
            // commands from creating a second instance and a second subscription.
            if (!_photoNotesLoaded && _thermalImageWrapper != null)
            {

                PhotoNoteViewModelInstance = new PhotoNoteViewModel(_thermalImageWrapper);
                PhotoNoteViewModelInstance.RaiseOpenEditWindow += PhotoNoteViewModelInstance_RaiseOpenEditWindow;
                _photoNotesLoaded = true;
            }
        }

        private void PhotoNoteViewModelInstance_RaiseOpenEditWindow(object sender, EventArgs e)
        {
            UnloadImage();
            // Same unload, edit, reload and refresh sequence as the edit command, but the edit
            // window opens on its photo notes tab.
            _selectedMeasurement.OnEditMeasurementExecute(EditWindowTabSelection.PhotoNotes);
            ReloadImage();
            RefreshMeasurementDetails();
        }

        private void NotesViewModelInstance_RaiseOpenEditWindow(object sender, EventArgs e)
        {
            UnloadImage();
            // Same sequence again, with the edit window opening on its notes tab.
            _selectedMeasurement.OnEditMeasurementExecute(EditWindowTabSelection.Notes);
            ReloadImage();
            RefreshMeasurementDetails();
        }

        private void ReloadImage()
        {
            _thermalImageWrapper.LoadImage(_previewMeasurementDetail.MeasFilePath);
        }

        private void UnloadImage()
        {
            _thermalImageWrapper?.UnLoadImage();
            _thermalImageWrapper?.Dispose();
        }

        public MeasurementDescriptionViewModel MeasurementDescriptionViewModelInstance
        {
            get
            {
                return _measurementDescriptionViewModelInstance;
            }
            set
            {
                _measurementDescriptionViewModelInstance = value;
                RaisePropertyChanged("MeasurementDescriptionViewModelInstance");
            }
        }

        /// <summary>
        /// PhotoNoteViewModel for the Thermal Measurement.
        /// </summary>
        public PhotoNoteViewModel PhotoNoteViewModelInstance
        {
            get
            {
                return _photoNoteViewModelInstance;
            }
            set
            {
                _photoNoteViewModelInstance = value;
                RaisePropertyChanged("PhotoNoteViewModelInstance");
            }
        }

        /// <summary>
        /// Command to handle the opening of the photo notes window.
        /// </summary>
        public ICommand OpenPhotoNotesCommand { get; }
        /// <summary>
        /// Raised by RefreshMeasurementDetails; the image subclass answers it by raising change
        /// notification for Image.
        /// </summary>
        public event EventHandler RaiseImagePropertiesEvent;
    }
}
