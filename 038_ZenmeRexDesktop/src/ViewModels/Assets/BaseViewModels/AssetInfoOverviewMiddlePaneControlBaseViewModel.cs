using ZenmeRex.Base.Default;
using Catel.Logging;
using ZenmeRex.Logger;

namespace ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels {
    /// <summary>
    /// Base view model for the middle pane. It owns the status control view model and disposes it
    /// together with itself.
    /// </summary>
    public class AssetInfoOverviewMiddlePaneControlBaseViewModel : ZenmeRexViewModelBase {
        protected AssetInfoOverviewAssetStatusControlBaseViewModel _assetInfoOverviewAssetStatusControlBaseViewModel;

        protected override void OnDispose(bool disposing) {
            // This throws if the status view model was never assigned, because no null check is
            // made.
            AssetInfoOverviewAssetStatusControlBaseViewModel.Dispose();
            AssetInfoOverviewAssetStatusControlBaseViewModel = null;
        }

        public AssetInfoOverviewAssetStatusControlBaseViewModel AssetInfoOverviewAssetStatusControlBaseViewModel {
            get { return _assetInfoOverviewAssetStatusControlBaseViewModel; }
            set {
                _assetInfoOverviewAssetStatusControlBaseViewModel = value;
                RaisePropertyChanged(nameof(AssetInfoOverviewAssetStatusControlBaseViewModel));
            }
        }

    }
}
