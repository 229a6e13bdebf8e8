/*
 * A right-pane "Thermal" tab view model that loads an asset's selected measurements, sorted by
 * modified time, and hands them to a measurement list and a graph. Three events drive it: a graph
 * type change from the graph, a selection change in the list, and a settings change, which reloads
 * everything for the last stored asset id. The graph type and asset id are fields shared by these
 * handlers. Each load resets the type to CenterPoint and clears the list's selection. The selected
 * measurement is marked on the graph at its local modified time and at a temperature picked by
 * graph type and rounded to one decimal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catel.IoC;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetAnalysisThermalTabViewModel : BaseAssetInfoAnalysisRightPaneTabViewModel, IAssetAnalysisRightPaneThermalTabViewModel
    {
        private readonly IAssetAnalysisAssignedMeasurementsControl _assetAnalysisAssignedMeasurementsControl;
        private readonly IAssetAnalysisGraphUserControl _assetAnalysisGraphUserControl;

        private readonly IAssetService _assetService;
        private readonly ISettingsManager _settingsManager;

        /// <summary>
        /// Starts as an empty list and is replaced, never appended to, on each fetch.
        /// </summary>
        private IList<ISelectedMeasurement> _selectedMeasurements;

        /// <summary>
        /// Read by GetSelectedMeasurementAnnotation to choose the Y value. It is reset to
        /// CenterPoint on every load.
        /// </summary>
        private AssetSelectedGraphType _selectedGraphType;

        /// <summary>
        /// Remembered so that a settings change can reload the same asset. It is null until the
        /// first FetchMeasurementsOnSelectionChange.
        /// </summary>
        private string _assetId;

        private double GetTemperature(double temperature)
        {
            double convert = 0;
            switch (_settingsManager.SpecifiedTemparatureUnit)
            {
                case TemparatureUnit.Celsius:
                    // The stored value is in Celsius, as the chart's, so in the Celsius setting it
                    // is only rounded, e.g. 36.64 becomes 36.6.
                    convert = Math.Round(temperature, 1);
                    break;
                // Kelvin and Fahrenheit go through Is2Utils with the unit pair shown and are then
                // rounded like Celsius. A unit not listed in this switch returns 0.
                case TemparatureUnit.Kelvin:
                    convert = Is2Utils.ConvertTemperatureUnits(Selmetra.Thermography.IRAccess.TemperatureUnit.Kelvin, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, temperature);
                    convert = Math.Round(convert, 1);
                    break;
                case TemparatureUnit.Fahrenheit:
                    convert = Is2Utils.ConvertTemperatureUnits(Selmetra.Thermography.IRAccess.TemperatureUnit.Fahrenheit, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, temperature);
                    convert = Math.Round(convert, 1);
                    break;
            }
            return convert;
        }

        private void GetSelectedMeasurementAnnotation()
        {
            AssetSelectedMeasurementViewModel selectedItem = _assetAnalysisAssignedMeasurementsControl.SelectedItem;
            // The annotation is hidden when nothing is selected or the selection has no
            // measurement. Otherwise X is the modified time in local time.
            if (selectedItem != null && selectedItem.Measurement != null)
            {
                _assetAnalysisGraphUserControl.IsSelectedMeasurementAnnotationHidden = false;
                _assetAnalysisGraphUserControl.XIndex = selectedItem.Measurement.ModifiedDateTime.ToLocalTime();
                // If the graph type is none of the three handled here, YIndex keeps its previous
                // value while X still moves.
                if (_selectedGraphType == AssetSelectedGraphType.CenterPoint)
                    _assetAnalysisGraphUserControl.YIndex = GetTemperature(selectedItem.Measurement.CenterPointTemperature);
                else if (_selectedGraphType == AssetSelectedGraphType.Maximum)
                    _assetAnalysisGraphUserControl.YIndex = GetTemperature(selectedItem.Measurement.HotPointTemperature);
                else if (_selectedGraphType == AssetSelectedGraphType.Minimum)
                    _assetAnalysisGraphUserControl.YIndex = GetTemperature(selectedItem.Measurement.ColdPointTemperature);
            }
            else
            {
                _assetAnalysisGraphUserControl.IsSelectedMeasurementAnnotationHidden = true;
            }
        }

        private void AssetAnalysisGraphUserControl_TemperatureChanageNotificationEvent(AssetSelectedGraphType selectedGraphType)
        {
            // The field must be stored before the annotation is rebuilt, because
            // GetSelectedMeasurementAnnotation reads it. The list is told about the new type
            // first.
            _selectedGraphType = selectedGraphType;
            _assetAnalysisAssignedMeasurementsControl.SelectedGraphChanged(selectedGraphType);
            GetSelectedMeasurementAnnotation();
        }

        private void SettingsManager_SettingsChangedEvent()
        {
            // Any settings change triggers a full reload, which resets the graph type and clears
            // the selection, so annotations and values pick up a new temperature unit.
            LoadAssetMeasurementsAndAnalysisData();
        }

        private void AssetAnalysisAssignedMeasurementsControl_MeasurementSelectionChanageNotificationEvent()
        {
            GetSelectedMeasurementAnnotation();
        }

        private void FetchMeasurements(string assetId)
        {
            // Sorted ascending by ModifiedDateTime, and equal times keep the service's order.
            // ToList takes a snapshot that both children share.
            _selectedMeasurements = _assetService.GetSelectedMeasurementsForAsset(assetId).OrderBy(x => x.ModifiedDateTime).ToList();
        }

        protected override void OnDispose(bool disposing)
        {
            // The settings manager comes from the service locator and can outlive this tab.
            // Without these removals its event would keep the instance reachable and reloading.
            _assetAnalysisGraphUserControl.TemperatureChanageNotificationEvent -= AssetAnalysisGraphUserControl_TemperatureChanageNotificationEvent;
            _assetAnalysisAssignedMeasurementsControl.MeasurementSelectionChanageNotificationEvent -= AssetAnalysisAssignedMeasurementsControl_MeasurementSelectionChanageNotificationEvent;
            (_assetAnalysisAssignedMeasurementsControl as AssetAnalysisAssignedMeasurementsControlViewModel)?.Dispose();
            (_assetAnalysisGraphUserControl as AssetAnalysisGraphUserControlViewModel)?.Dispose();
            _settingsManager.SettingsChangedEvent -= SettingsManager_SettingsChangedEvent;
            base.OnDispose(disposing);
        }

        private void LoadAssetMeasurementsAndAnalysisData()
        {
            FetchMeasurements(_assetId);
            // The reset happens before the collections are passed on, so both children receive the
            // new data while CenterPoint is in effect.
            _selectedGraphType = AssetSelectedGraphType.CenterPoint;
            _assetAnalysisAssignedMeasurementsControl.UpdateGrpahTypeToCenterPointOnSelectionChange();
            // The list receives the collection unconditionally, while the graph receives it only
            // when it is non-null.
            _assetAnalysisAssignedMeasurementsControl.NotifyMeasurementCollection(_selectedMeasurements);
            if (_selectedMeasurements != null)
            {
                _assetAnalysisGraphUserControl.NotifyMeasurementCollection(_selectedMeasurements);
            }
			// Clearing the selection last means no measurement from the previous asset stays
			// selected over the new data.
			_assetAnalysisAssignedMeasurementsControl.SelectedItem = null;
        }

		public AssetAnalysisThermalTabViewModel()
        {
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            _assetAnalysisAssignedMeasurementsControl = new AssetAnalysisAssignedMeasurementsControlViewModel();
            _assetAnalysisGraphUserControl = new AssetAnalysisGraphUserControlViewModel();
            _assetService = CatelServiceLocator.ResolveType<IAssetService>();
            _assetAnalysisGraphUserControl.TemperatureChanageNotificationEvent +=
                AssetAnalysisGraphUserControl_TemperatureChanageNotificationEvent;
            _assetAnalysisAssignedMeasurementsControl.MeasurementSelectionChanageNotificationEvent +=
                AssetAnalysisAssignedMeasurementsControl_MeasurementSelectionChanageNotificationEvent;
            _selectedMeasurements = new List<ISelectedMeasurement>();
            TabHeader = "Thermal";
            _settingsManager.SettingsChangedEvent += SettingsManager_SettingsChangedEvent;
        }
       

		/// <summary>
		/// Same as the default constructor, but with the given children. Both must be non-null,
		/// because their events are subscribed immediately.
		/// </summary>
		public AssetAnalysisThermalTabViewModel(IAssetAnalysisGraphUserControl assetAnalysisGraphUserControlViewModel, IAssetAnalysisAssignedMeasurementsControl assetAnalysisAssignedMeasurementsControlViewModel)
        {
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            _assetAnalysisAssignedMeasurementsControl = assetAnalysisAssignedMeasurementsControlViewModel;
            _assetAnalysisGraphUserControl = assetAnalysisGraphUserControlViewModel;
            _assetService = CatelServiceLocator.ResolveType<IAssetService>();
            _assetAnalysisGraphUserControl.TemperatureChanageNotificationEvent +=
                AssetAnalysisGraphUserControl_TemperatureChanageNotificationEvent;
            _assetAnalysisAssignedMeasurementsControl.MeasurementSelectionChanageNotificationEvent +=
                AssetAnalysisAssignedMeasurementsControl_MeasurementSelectionChanageNotificationEvent;
            _selectedMeasurements = new List<ISelectedMeasurement>();
            TabHeader = "Thermal";
            _settingsManager.SettingsChangedEvent += SettingsManager_SettingsChangedEvent;
        }

        public IAssetAnalysisAssignedMeasurementsControl AssetAnalysisAssignedMeasurementsControlViewModel
        {
            get { return _assetAnalysisAssignedMeasurementsControl; }
        }

        public IAssetAnalysisGraphUserControl AssetAnalysisGraphUserControlViewModel
        {
            get { return _assetAnalysisGraphUserControl; }
        }

        public override void FetchMeasurementsOnSelectionChange(string assetId)
        {
            // Stored before loading because LoadAssetMeasurementsAndAnalysisData reads only the
            // field.
            _assetId = assetId;
            LoadAssetMeasurementsAndAnalysisData();
        }
	}
}
