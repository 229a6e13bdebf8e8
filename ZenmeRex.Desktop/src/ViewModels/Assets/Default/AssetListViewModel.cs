/*
 * Handles a click on an asset in the list: it fetches test point ids for the asset and, when one
 * equals the asset's own id, opens a dialog for assigning test points. If the dialog then reports
 * its assign button status as true, the chosen test point and its path are stored and the assign
 * window is asked to close.
 */
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using System.Linq;
using System.Windows;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    /// <summary>
    /// Assert list view model class
    /// </summary>
    public class AssetListViewModel : BaseAssetListViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetListViewModel"/> class.
        /// </summary>
        /// <param name="frameworkViewModel">FrameworkViewModel instance</param>
        public AssetListViewModel(IFrameworkViewModel<IAsset, AssetViewModel> frameworkViewModel) : base(frameworkViewModel)
        {
        }

        /// <summary>
        /// Invoked on asset click command
        /// </summary>
        /// <param name="obj">Command parameter</param>
        protected override void OnAssetClickCommandExecute(object obj)
        {
            if (obj == null)
            {
                return;
            }

            _selectedAsset = obj as AssetViewModel;

            if (_selectedAsset == null)
                return;

            var testPointIds = _assetService.GetAssetTestPointIds(_selectedAsset?.AssetId, 0, 1000);

            if (testPointIds == null || (testPointIds != null && testPointIds.Count == 0))
            {
                return;
            }

            // FirstOrDefault gives null when no id equals the asset id, so the dialog opens only
            // when the asset's own id is among the returned test point ids.
            var _selectedTestpointId = testPointIds.FirstOrDefault(x => x == _selectedAsset.AssetId);

            if (!string.IsNullOrEmpty(_selectedTestpointId))
            {
                var _vm = new AssignTestPointsViewModel(_selectedTestpointId);
                _uiService.ShowDialog(_vm);
                // When this returns false, nothing is stored and no close event is raised.
                if (_vm.GetAssignButtonStatus())
                {
                    SelectedTestPoint = _vm.GetCurrentSelectedAsset();
                    SelectedTestPointPath = _vm.SelectedPath;

                    // The selected test point and path are set first, so they already hold the new
                    // values when handlers of this event run.
                    RaiseCloseAssetAssignWindowEvent();
                }
            }
        }
    }
}
