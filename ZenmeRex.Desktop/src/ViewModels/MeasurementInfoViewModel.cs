/*
 * Hosts the information panel for one measurement. It picks a child view model suited to the
 * measurement's category and forwards that child's delete requests to the parent measurements tab.
 * Thermal image and video children receive the shared IsiImageWrapper instance, while non-thermal
 * and acoustic children receive only the measurement. On close, the child is told first, then the
 * base close runs, and finally the wrapper's image is unloaded and the wrapper is disposed.
 */
using System.Collections.Generic;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.MeasurementInfoBaseViewModel;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.ThermalMeasurementInfoViewModels;
using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.NonThermalMeasurementInfoViewModels;
using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.AcousticMeasurementInfoViewModels;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MeasurementInfoViewModel : ZenmeRexCatelViewModelBase
    {
        private MeasurementInfoControlBaseViewModel _measurementInfoControlViewModel;
        /// <summary>
        /// Kept from the constructor so the delete handler can route acoustic deletions separately.
        /// </summary>
        private MeasurementCategory _measurementCategory;
        /// <summary>
        /// Taken from the singleton instance for every category. It is therefore unloaded and
        /// disposed on close even when the chosen child never received it.
        /// </summary>
        private IIsiImageWrapper _thermalImageWrapper;

        protected override void OnClosed(bool? result)
        {
            _measurementInfoControlViewModel.HandleClose();
            base.OnClosed(result);
            _thermalImageWrapper.UnLoadImage();
            _thermalImageWrapper.Dispose();
        }

        public MeasurementInfoViewModel(BaseMeasurementViewModel measurementViewModel)
            : base(null)
        {
            _measurementCategory = measurementViewModel.MeasurementCategory;
            _thermalImageWrapper = IsiImageWrapper.Instance;
            ;
            // Thermal and non-thermal children receive the measurement cast to
            // MeasurementViewModel, which is null for any other subtype. The acoustic child
            // receives the base type unchanged.
            switch (measurementViewModel.MeasurementCategory)
            {
                case MeasurementCategory.ThermalImage:
                    MeasurementInfoControlViewModel =
                        new ThermalMeasurementImageInfoControlViewModel(
                            measurementViewModel as MeasurementViewModel, _thermalImageWrapper);
                    break;
                case MeasurementCategory.Video:
                    MeasurementInfoControlViewModel =
                        new ThermalMeasurementVideoInfoControlViewModel(
                            measurementViewModel as MeasurementViewModel, _thermalImageWrapper);
                    break;
                case MeasurementCategory.NonThermalVideo:
                    MeasurementInfoControlViewModel =
                        new NonThermalMeasurementVideoInfoControlViewModel(
                            measurementViewModel as MeasurementViewModel);
                    break;
                case MeasurementCategory.Image:
                    MeasurementInfoControlViewModel =
                        new NonThermalMeasurementImageInfoControlViewModel(
                            measurementViewModel as MeasurementViewModel);
                    break;
                
                case MeasurementCategory.AcousticMeasurement:
                        MeasurementInfoControlViewModel = new
                       AcousticMeasurementInfoControlViewModel(measurementViewModel);
                    break;
            }
            MeasurementInfoControlViewModel.OnDeleteMeasurements +=
                 MeasurementInfoControlViewModel_OnDeleteMeasurements;
        }

        private void MeasurementInfoControlViewModel_OnDeleteMeasurements(object sender, List<string> e)
        {
            // The cast throws InvalidCastException if the parent is some other type.
            var viewModel = (MeasurementsTabViewModel) ParentViewModel;  
            viewModel.PreviewMeasurement = null; //By setting this to null when a measurement is deleted. will close main image if open.

            // Acoustic measurements use the acoustic delete only outside tile view. In tile view
            // they go through the same single-measurement delete as every other category.
            if (_measurementCategory == MeasurementCategory.AcousticMeasurement && !viewModel.IsTileViewSelected)
            {
                viewModel.DeleteAcousticSingleMeasurement(e);
               
            }
            else
            {
                viewModel.DeleteSingleMeasurementOnCommandExecute(e);
            }
        }

        public MeasurementInfoControlBaseViewModel MeasurementInfoControlViewModel
        {
            get { return _measurementInfoControlViewModel; }
            set
            {
                _measurementInfoControlViewModel = value;
                RaisePropertyChanged(nameof(MeasurementInfoControlViewModel));
            }
        }
    }
}
