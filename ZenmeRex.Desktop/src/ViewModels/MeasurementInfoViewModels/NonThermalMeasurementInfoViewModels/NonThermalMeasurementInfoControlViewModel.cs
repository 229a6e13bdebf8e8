/*
 * Info panel for non-thermal measurements, adding export through a modal export dialog and edit
 * through the selected measurement's own edit action.
 */
using System.Collections.Generic;

using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.MeasurementInfoBaseViewModel;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.ExportMeasurement.Default;

namespace ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.NonThermalMeasurementInfoViewModels
{
    public class NonThermalMeasurementInfoControlViewModel : MeasurementInfoControlBaseViewModel
    {
        /// <summary>
        /// Disposes through the base directly, which clears the preview detail and the notes view
        /// model.
        /// </summary>
        public override void HandleClose()
        {
            base.Dispose();
        }
        #region Constructors

        public NonThermalMeasurementInfoControlViewModel(MeasurementViewModel measurementViewModel)
            : base(measurementViewModel)
        {
        }

        #endregion Constructors

        #region Methods

        public override void OnExportOneMeasurements()
        {
            var detailIds = new List<string> { _previewMeasurementDetail.MeasDetailId };
            var exportMeasurementViewModel = new ExportMeasurementViewModel(detailIds, new ExportMeasurement(),
                false);
            _uiVisualizerService.ShowDialog(exportMeasurementViewModel);
            // Disposed right after ShowDialog returns, once the dialog has closed.
            exportMeasurementViewModel.Dispose();
        }

        protected override void OnEditMeasurementExecute()
        {
            if (_selectedMeasurement != null)
            {
                // Opens the edit window with no particular tab selected; without a selected
                // measurement, nothing happens.
                _selectedMeasurement.OnEditMeasurementExecute(EditWindowTabSelection.None, null);
                return;
            }
        }

        #endregion Methods
    }
}
