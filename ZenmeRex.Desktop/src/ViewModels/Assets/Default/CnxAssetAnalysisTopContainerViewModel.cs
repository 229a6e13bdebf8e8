/*
 * Hosts the graph for one asset's measurements and rebuilds it whenever the asset or the
 * compensated-resistance toggle changes. The services are resolved once in the constructor and
 * handed to each new graph view model. NotifyMeasurementCollection stores the asset id, and both
 * it and the toggle setter dispose the current graph, then create and load a new one. Annotation
 * updates are forwarded to whichever graph is current.
 */
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Services.Factory.Interface;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class CnxAssetAnalysisTopContainerViewModel : ZenmeRexViewModelBase, ICnxAssetAnalysisTopContainerViewModel
    {
        private readonly IAssetService _assetService;
        private readonly ICnxMeasurementService _cnxMeasurementService;

        public CnxAssetAnalysisTopContainerViewModel()
        {
            _assetService = CatelServiceLocator.ResolveType<IAssetService>();
            var fcServices = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _cnxMeasurementService = fcServices.GetFcService<ICnxMeasurementService>();
        }

        public bool CompensatedResistanceToggle
        {
            get => _compensatedResistanceToggle;
            set
            {
                // Each set rebuilds the graph, even if the value is unchanged, before the change
                // notification is raised.
                _compensatedResistanceToggle = value;
                UpdateMeasurementCollection();
                RaisePropertyChanged(nameof(CompensatedResistanceToggle));
            }
        }
        private bool _compensatedResistanceToggle;
        public ICnxAssetAnalysisGraphViewModel CnxAssetAnalysisGraphViewModel
        {
            get => _cnxAssetAnalysisGraphViewModel; 
            set
            {
                _cnxAssetAnalysisGraphViewModel = value;
                RaisePropertyChanged(nameof(CnxAssetAnalysisGraphViewModel));
            }
        }
        private ICnxAssetAnalysisGraphViewModel _cnxAssetAnalysisGraphViewModel;
        private string _assetId;

        public void NotifyMeasurementCollection(string assetId)
        {
            _assetId = assetId;
            UpdateMeasurementCollection();
        }

        private void UpdateMeasurementCollection()
        {
            if (_cnxAssetAnalysisGraphViewModel != null)
            {
                // The replaced graph is disposed before its replacement is created.
                _cnxAssetAnalysisGraphViewModel.Dispose();
            }
            // Assigning through the property notifies the view of the new graph; the load call
            // then goes through the field, which now holds the same instance.
            CnxAssetAnalysisGraphViewModel = new CnxAssetAnalysisGraphViewModel(_assetService, _cnxMeasurementService);
            _cnxAssetAnalysisGraphViewModel.NotifyMeasurementCollection(_assetId, _compensatedResistanceToggle);
        }

        public void UpdateAnnotations(IAssetAnalysisSavedCnxMeasurementViewModel assetAnalysisSavedCnxMeasurementViewModel)
        {
            // Before the first graph exists, annotation updates are ignored.
            if (_cnxAssetAnalysisGraphViewModel != null)
            {
                _cnxAssetAnalysisGraphViewModel.UpdateAnnotations(assetAnalysisSavedCnxMeasurementViewModel);
            }
        }
    }
}
