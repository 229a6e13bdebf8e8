/*
 * Backs the info panel for an acoustic measurement. It uses the parameterless base constructor, so
 * the base never loads a measurement detail or a selected measurement. Instead it builds a note
 * view model, an acoustic photo-notes view model and an image-info view model, keyed by the detail
 * id and group id. It also points Preview, CaptureDate and OriginalName at the acoustic
 * measurement view model. Edit and export are switched off, and HandleClose disposes the two
 * acoustic children before letting the base dispose the notes.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Media.Imaging;
using Catel.IoC;
using ZenmeRex.Desktop.ViewModels.Measurement.Default;
using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.MeasurementInfoBaseViewModel;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.Factory;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Membership;

namespace ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.AcousticMeasurementInfoViewModels
{
    public class AcousticMeasurementInfoControlViewModel : MeasurementInfoControlBaseViewModel
    {
        private readonly AcousticMeasurementViewModel _acousticMeasurementViewModel;
        private readonly IAcousticMeasurementService _acousticMeasurementService;
        private AcousticPhotoNotesViewModel _photoNoteViewModelInstance;
        private AcousticImageInfoViewModel _acousticImageInfoViewModelInstance;

        protected override void Dispose()
        {

            // The children are disposed and cleared before base.Dispose, which clears the preview
            // detail and disposes the notes view model.
            AcousticImageInfoViewModelInstance.Dispose();
            AcousticImageInfoViewModelInstance = null;
            _photoNoteViewModelInstance.Dispose();
            _photoNoteViewModelInstance = null;
            base.Dispose();
        }

        public override void HandleClose()
        {
            Dispose();
        }

        public AcousticMeasurementInfoControlViewModel(BaseMeasurementViewModel acousticMeasurementViewModel)
        {
            // The argument must be an AcousticMeasurementViewModel; any other type leaves this
            // field null and the calls below throw.
            _acousticMeasurementViewModel = acousticMeasurementViewModel as AcousticMeasurementViewModel;
            _acousticMeasurementService = this.GetServiceLocator().ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();
            string measurementGroupId = acousticMeasurementViewModel.MeasurementGroupId;

            // Tile data may lack a group id; the service then looks it up by detail id.
            if (string.IsNullOrEmpty(measurementGroupId))
            {
                measurementGroupId = _acousticMeasurementService.RetrieveAcousticMeasurementGroupId(_acousticMeasurementViewModel.MeasurementDetailId);
            }

            NotesViewModelInstance = new ThermalImaging.Plugin.ViewModels.NoteViewModel(acousticMeasurementViewModel.MeasurementDetailId, measurementGroupId, acousticMeasurementViewModel.MeasurementCategory);
            PhotoNoteViewModelInstance = new AcousticPhotoNotesViewModel(acousticMeasurementViewModel.MeasurementDetailId, _acousticMeasurementViewModel.Preview, _acousticMeasurementViewModel.FileName, measurementGroupId);
            AcousticImageInfoViewModelInstance = new AcousticImageInfoViewModel(acousticMeasurementViewModel.MeasurementDetailId);
            // With both flags false, the base edit and export commands report that they cannot
            // execute.
            CanEdit = false;
            CanExport = false;

            // Holds only the detail id, which is enough for the base delete command to report
            // which measurement to remove.
            _previewMeasurementDetail = new MeasurementDetail()
            {
                MeasDetailId = _acousticMeasurementViewModel.MeasurementDetailId
            };
        }

        public AcousticPhotoNotesViewModel PhotoNoteViewModelInstance
        {
            get
            {
                return _photoNoteViewModelInstance;
            }

            set
            {
                _photoNoteViewModelInstance = value;
                RaisePropertyChanged(() => PhotoNoteViewModelInstance);
            }
        }

        public override BitmapSource Preview
        {
            get
            {
                // Reuses the acoustic view model's cached image instead of the base detail's
                // preview.
                return _acousticMeasurementViewModel.Preview;
            }
        }

        public override DateTime? CaptureDate
        {
            get
            {
                // Returned as stored on the acoustic view model, without the local-time conversion
                // the base property applies.
                return _acousticMeasurementViewModel.CaptureDate;
            }
        }

        public override string OriginalName
        {
            get
            {
                return _acousticMeasurementViewModel.FileName;
            }
        }

        public AcousticImageInfoViewModel AcousticImageInfoViewModelInstance
        {
            get
            {
                return _acousticImageInfoViewModelInstance;
            }

            set
            {
                _acousticImageInfoViewModelInstance = value;
                RaisePropertyChanged(() => AcousticImageInfoViewModelInstance);
            }
        }

    }
}
