/*
 * Left pane of the add-asset overview. It creates the basic-information view model at construction
 * and creates the images view model only on first expand, reusing the image framework view model
 * passed in. It also exposes a test-point visibility flag that raises change notifications.
 */
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities.Assets;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class AddAssetInfoOverviewLeftPaneControlViewModel : AssetInfoOverviewLeftPaneControlBaseViewModel, IAddAssetInfoOverviewLeftPaneControlViewModel
    {
        #region Private Fields
         
        /// <summary>
        /// Kept so that the images view model can be created later with the same framework instance
        /// that the overview control built.
        /// </summary>
        private readonly IOptimalFrameworkViewModel<IAssetNamePathModel, AssetImageViewModel>
            _optimalFrameworkViewModel;

        private bool _isTestPointVisible;

        #endregion //Private Fields
     

        #region Protected Methods		

        /// <summary>
        /// Creates the images view model only on the first expand. Later expands keep the same
        /// instance, so an upload chosen earlier is still there at save. If the section is never
        /// expanded, the instance stays null, and the save path then sees no image upload.
        /// </summary>
        protected override void OnAssetImagesExpandExecute()
        {              
            if (AssetImagesViewModelInstance == null)
            {
                AssetImagesViewModelInstance = new AssetImagesViewModel(string.Empty, _optimalFrameworkViewModel);
            }
        }
        #endregion // Protected Methods    

        #region Constructor

        public AddAssetInfoOverviewLeftPaneControlViewModel(IAssetHelper _assetHelper,string containerPath,
            IOptimalFrameworkViewModel<IAssetNamePathModel, AssetImageViewModel> optimalFrameworkViewModel)
        {
            _optimalFrameworkViewModel = optimalFrameworkViewModel;
            // The helper and container path are passed straight through to the basic-information
            // constructor.
            AssetBasicInfoViewModelInstance = new AddAssetBasicInfoViewModel(_assetHelper,containerPath);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Nothing in this class sets the flag. The setter raises a notification on every
        /// assignment.
        /// </summary>
        public bool IsTestPointVisible
        {
            get => _isTestPointVisible;
            set
            {
                _isTestPointVisible = value;
                RaisePropertyChanged("IsTestPointVisible");
            }
        }

        #endregion
    }
}
