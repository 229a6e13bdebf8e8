/*
 * Base for the middle pane of the asset overview. It holds the asset status view model and
 * disposes it along with itself.
 */
using ZenmeRex.Base.Default;
using Catel.Logging;
using ZenmeRex.Logger;

namespace ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels {
    public class AssetInfoOverviewMiddlePaneControlBaseViewModel : ZenmeRexViewModelBase {
        /// <summary>
        /// Backs the status view model property that OnDispose disposes and clears.
        /// </summary>
        protected AssetInfoOverviewAssetStatusControlBaseViewModel _assetInfoOverviewAssetStatusControlBaseViewModel;

        protected override void OnDispose(bool disposing) {
            // The status view model may never have been assigned, so it is only disposed when
            // present.
            AssetInfoOverviewAssetStatusControlBaseViewModel?.Dispose();
            // Clearing the property raises a change notification, so bindings drop the disposed
            // view model.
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
