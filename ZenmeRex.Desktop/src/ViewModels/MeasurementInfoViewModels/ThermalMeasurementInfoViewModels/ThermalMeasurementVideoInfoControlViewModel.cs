/*
 * Thermal video variant of the measurement info panel. It sets the THERMAL_VIDEO heading and
 * replaces single export with a video export dialog. It unloads the inherited thermal image
 * wrapper before the dialog and loads the measurement file into it again afterwards.
 */
using System.Collections.Generic;
using Catel.MVVM;

using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.ThermalMeasurementInfoViewModels;
using ZenmeRex.Language;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.ExportMeasurement.Default;

namespace ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.ThermalMeasurementInfoViewModels
{
    public class ThermalMeasurementVideoInfoControlViewModel : ThermalMeasurementInfoControlViewModel
    {
        private void LoadImage()
        {
            // Both helpers do nothing when no wrapper was supplied.
            if (_thermalImageWrapper != null)
            {
                _thermalImageWrapper.LoadImage(_previewMeasurementDetail.MeasFilePath);
            }
        }

        private void UnloadImage()
        {
            if (_thermalImageWrapper != null)
            {
                _thermalImageWrapper.UnLoadImage();
                _thermalImageWrapper.Dispose();
            }
        }

        #region Methods

        public ThermalMeasurementVideoInfoControlViewModel(MeasurementViewModel measurementViewModel, IIsiImageWrapper isiImageWrapper)
            : base(measurementViewModel, isiImageWrapper)
        {
            MeasurementHeading = LanguageLookup.GetString("THERMAL_VIDEO");
        }

        public override void OnExportOneMeasurements()
        {
            UnloadImage();
            // Only one id is ever placed in the list, so detailIds[0] is this panel's detail.
            List<string> detailIds = new List<string> { _previewMeasurementDetail.MeasDetailId };

            ExportMeasurementViewModel exportVideoMeasurementViewModel = new ExportVideoMeasurementViewModel(detailIds[0], new ExportVideoMeasurement(), false);
            _uiVisualizerService.ShowDialog(exportVideoMeasurementViewModel);
            exportVideoMeasurementViewModel.Dispose();
            // Reloads from the preview detail's MeasFilePath once the export dialog has closed and
            // its view model is disposed.
            LoadImage();
        }
        #endregion Methods
    }
}
