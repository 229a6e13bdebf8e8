/*
 * Middle pane of the add-asset overview. The constructor sets up the add-mode status control with
 * the shared async and creator singletons, and the pane exposes a visibility flag for that
 * control.
 */
using Catel.Data;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class AddAssetInfoOverviewMiddlePaneControlViewModel : AssetInfoOverviewMiddlePaneControlBaseViewModel, IAddAssetInfoOverviewMiddlePaneControl
    {
        #region Private Fields

        private bool _assetStatusControlVisibility;

        #endregion // Private Fields

        #region Constructor

        public AddAssetInfoOverviewMiddlePaneControlViewModel()
        {
            // AssetAddControlViewModel later casts this property back to
            // AddAssetInfoOverviewAssetStatusControlViewModel to read the status selection.
            // Assigning any other type here would make that cast yield null.
            AssetInfoOverviewAssetStatusControlBaseViewModel = new AddAssetInfoOverviewAssetStatusControlViewModel(AsyncUtilsSingleton.Instance, Default.AssetsViewModelCreator.Instance);
        }

        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// The setter raises a change notification on every assignment.
        /// </summary>
        public bool AssetStatusControlVisibility
        {
            get => _assetStatusControlVisibility;
            set
            {
                _assetStatusControlVisibility = value;
                RaisePropertyChanged("AssetStatusControlVisibility");
            }
        }

        #endregion // Public Properties
    }
}
