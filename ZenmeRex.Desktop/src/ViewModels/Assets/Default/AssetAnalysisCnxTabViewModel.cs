/*
 * A right-pane tab view model, headed "Ω", that joins a saved-measurements list with a top
 * container view. The list's selection notification is forwarded so the container redraws its
 * annotations for the selected item. On an asset change it copies the temperature unit setting
 * into the measurement service first, then asks the list and then the container to load for that
 * asset. Both constructors wire the same subscription, and OnDispose removes it.
 */
using Catel.IoC;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetAnalysisCnxTabViewModel : BaseAssetInfoAnalysisRightPaneTabViewModel, IAssetAnalysisRightPaneCnxTabViewModel
    {
        private readonly ICnxAssetAnalysisSavedMeasurementsViewModel _assetAnalysisAssignedMeasurementsControlViewModel;
        private readonly ICnxAssetAnalysisTopContainerViewModel _cnxAssetAnalysisTopContainerViewModel;
        /// <summary>
        /// Resolved through the services factory rather than the locator directly. It receives the
        /// current temperature unit before every load.
        /// </summary>
        private readonly ICnxMeasurementService _cnxMeasurementService;
        private readonly ISettingsManager _settingsManager;
        public AssetAnalysisCnxTabViewModel()
        {
            var services = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _cnxMeasurementService = services.GetFcService<ICnxMeasurementService>();
            _settingsManager = CatelServiceLocator.ResolveType<ISettingsManager>();
            _cnxAssetAnalysisTopContainerViewModel = new CnxAssetAnalysisTopContainerViewModel();
            _assetAnalysisAssignedMeasurementsControlViewModel = new CnxAssetAnalysisSavedMeasurementsViewModel();
            _assetAnalysisAssignedMeasurementsControlViewModel.MeasurementSelectionChanageNotificationEvent +=
                AssetAnalysisAssignedMeasurementsControlViewModel_MeasurementSelectionChanageNotificationEvent;
            TabHeader = "Ω";
        }

        /// <summary>
        /// Same wiring as the default constructor, but it uses the given children. The
        /// saved-measurements argument must not be null, because its event is subscribed at once,
        /// and a null top container fails only when the first notification or load reaches it.
        /// </summary>
        public AssetAnalysisCnxTabViewModel(ICnxAssetAnalysisTopContainerViewModel assetAnalysisGraphUserControlViewModel, ICnxAssetAnalysisSavedMeasurementsViewModel assetAnalysisAssignedMeasurementsControlViewModel)
        {
            var services = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _cnxMeasurementService = services.GetFcService<ICnxMeasurementService>();
            _settingsManager = CatelServiceLocator.ResolveType<ISettingsManager>();
            _cnxAssetAnalysisTopContainerViewModel = assetAnalysisGraphUserControlViewModel;
            _assetAnalysisAssignedMeasurementsControlViewModel = assetAnalysisAssignedMeasurementsControlViewModel;
            _assetAnalysisAssignedMeasurementsControlViewModel.MeasurementSelectionChanageNotificationEvent += AssetAnalysisAssignedMeasurementsControlViewModel_MeasurementSelectionChanageNotificationEvent;
            TabHeader = "Ω";
        }

        public ICnxAssetAnalysisSavedMeasurementsViewModel AssetAnalysisAssignedMeasurementsControlViewModel
        {
            get { return _assetAnalysisAssignedMeasurementsControlViewModel; }
        }

        public ICnxAssetAnalysisTopContainerViewModel CnxAssetAnalysisTopContainerViewModel
        {
            get { return _cnxAssetAnalysisTopContainerViewModel; }
        }

        /// <summary>
        /// Runs each time the list reports a new selection and hands the list's current
        /// SelectedItem straight to the top container.
        /// </summary>
        private void AssetAnalysisAssignedMeasurementsControlViewModel_MeasurementSelectionChanageNotificationEvent()
        {
            _cnxAssetAnalysisTopContainerViewModel.UpdateAnnotations(_assetAnalysisAssignedMeasurementsControlViewModel.SelectedItem);
        }

        public override void FetchMeasurementsOnSelectionChange(string assetId)
        {
            // The unit is set before either child loads, so measurements fetched during this call
            // go through the service with the unit from settings at this moment.
            _cnxMeasurementService.UnchangedTemparatureUnit = _settingsManager.SpecifiedTemparatureUnit;
            _assetAnalysisAssignedMeasurementsControlViewModel.FetchMeasurementsOnSelectionChange(assetId);
            _cnxAssetAnalysisTopContainerViewModel.NotifyMeasurementCollection(assetId);
        }

        /// <summary>
        /// Only the event subscription is undone here. The child view models are neither disposed
        /// nor released.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            _assetAnalysisAssignedMeasurementsControlViewModel.MeasurementSelectionChanageNotificationEvent -=
                AssetAnalysisAssignedMeasurementsControlViewModel_MeasurementSelectionChanageNotificationEvent;
        }
    }
}
