/*
 * Base for the left pane of the asset overview. It holds the basic-info and image child view
 * models, and each one raises a change notification when replaced. Its images-expanded command
 * calls a virtual hook that does nothing here. Derived classes override the hook to react when the
 * images section is expanded.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels.Interfaces;
using ZenmeRex.ModelEntities;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels
{
    /// <summary>
    /// Derived classes fill the two child view model properties.
    /// </summary>
    public class AssetInfoOverviewLeftPaneControlBaseViewModel : ZenmeRexViewModelBase, IAssetInfoOverviewLeftPaneControlBaseViewModel
    {
        #region Members

        /// <summary>
        /// Protected so that derived classes can reach the basic-info view model directly.
        /// </summary>
        protected AssetBasicInfoBaseViewModel _assetBasicInfoViewModelInstance;
        private AssetImageBaseViewModel _assetImagesViewModelInstance;

        #endregion

        #region Constructor

        public AssetInfoOverviewLeftPaneControlBaseViewModel()
        {
            // The command parameter is ignored, and each execution calls
            // OnAssetImagesExpandExecute.
            AssetImagesExpandedCommand = new RelayCommand((param) => OnAssetImagesExpandExecute());
        }

        #endregion

        #region Presentation Members

        /// <summary>
        /// Asset Basic Info VM
        /// </summary>
        public AssetBasicInfoBaseViewModel AssetBasicInfoViewModelInstance
        {
            get { return _assetBasicInfoViewModelInstance; }
            set
            {
                _assetBasicInfoViewModelInstance = value;
                RaisePropertyChanged(nameof(AssetBasicInfoViewModelInstance));
            }
        }

        /// <summary>
        /// Asset Images VM
        /// </summary>
        public AssetImageBaseViewModel AssetImagesViewModelInstance
        {
            get { return _assetImagesViewModelInstance; }
            // Replacing the images view model raises a change notification so the bound view
            // updates.
            set { _assetImagesViewModelInstance = value; RaisePropertyChanged(nameof(AssetImagesViewModelInstance)); }
        }
        public ICommand AssetImagesExpandedCommand { get; set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Required only when there is resize behaviour is needed based on expander changes
        /// </summary>
        protected virtual void OnAssetImagesExpandExecute()
        {

        }

        #endregion
    }
}
