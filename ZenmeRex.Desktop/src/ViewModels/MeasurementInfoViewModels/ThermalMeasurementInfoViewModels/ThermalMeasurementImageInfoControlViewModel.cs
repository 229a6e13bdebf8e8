/*
 * Shows the details of one thermal image measurement. On top of the shared thermal info logic it
 * adds three things: a preview that is rebuilt when settings change, an Image property bound to
 * the loaded image, and an export of this one measurement. The constructor subscribes to the
 * settings manager's change event and to the base class's image-refresh event, and Dispose removes
 * both.
 */
using Catel.IoC;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.Language;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Settings;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.ThermalMeasurementInfoViewModels
{
    public class ThermalMeasurementImageInfoControlViewModel : ThermalMeasurementInfoControlViewModel
    {
        private readonly ISettingsManager _settingsManager;

        public ThermalMeasurementImageInfoControlViewModel(MeasurementViewModel measurementViewModel,IIsiImageWrapper isiImageWrapper) : base(measurementViewModel, isiImageWrapper)
        {
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            _settingsManager.SettingsChangedEvent += SettingsManager_SettingsChangedEvent;
            base.MeasurementHeading = LanguageLookup.GetString("THERMALIMAGE");
            // The base class raises this event from RefreshMeasurementDetails after each edit, so
            // bindings to Image re-read the reloaded image.
            RaiseImagePropertiesEvent += ThermalMeasurementImageInfoControlViewModel_UpdateImage;
        }

        private void ThermalMeasurementImageInfoControlViewModel_UpdateImage(object sender, EventArgs e)
        {
            RaisePropertyChanged("Image");
        }
        protected override void Dispose()
        {
            RaiseImagePropertiesEvent -= ThermalMeasurementImageInfoControlViewModel_UpdateImage;
            // Both handlers are detached before the base cleanup, which unloads and disposes the
            // image wrapper.
            _settingsManager.SettingsChangedEvent -= SettingsManager_SettingsChangedEvent;
            base.Dispose();
        }
        private void SettingsManager_SettingsChangedEvent()
        {
            // Rebuilds the preview for the current measurement detail and copies it onto the
            // preview detail, then notifies bindings under the name Preview.
            _selectedMeasurement.UpdatePreview(_selectedMeasurement.MeasurementDetailId);
            _previewMeasurementDetail.Preview = _selectedMeasurement.Preview;
            RaisePropertyChanged("Preview");
        }
        public IsiImage Image
        {
            get
            {
                return _thermalImageWrapper.IsiImage;
            }
            set
            {
                _thermalImageWrapper.IsiImage = value;
            }
        }

        public override void OnExportOneMeasurements()
        {

            var filteredMeasurementDetails = new List<string>();
            filteredMeasurementDetails.Add(_previewMeasurementDetail.MeasDetailId);
            // The export list holds only the previewed measurement's detail id, and the export
            // view model is disposed once the modal dialog returns.
            var exportViewModel = new ExportMeasurementViewModel(filteredMeasurementDetails, new ZenmeRex.Services.ExportMeasurement.Default.ExportMeasurement(), true);
            _uiVisualizerService.ShowDialog(exportViewModel);
            exportViewModel.Dispose();
        }
    }
}
