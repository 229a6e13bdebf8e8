/*
 * Base view model for asset views that show an image and may offer an add-image button. It
 * resolves the UI visualizer service at construction. It exposes an upload view model that only
 * derived classes can assign, through the protected field, because the public property has only a
 * getter.
 */
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels
{
    public class AssetImageBaseViewModel : ZenmeRexViewModelBase
    {
        #region Member

        private readonly IUIVisualizerService _uiService;

        private bool _addImageButtonVisibility;
        protected AssetImageUploadViewModel _assetImageUploadViewModel;

        #endregion
        /// <summary>
        /// Adds nothing to the base disposal; derived classes can override it to release their own
        /// resources.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }
        public AssetImageBaseViewModel(string assetId)
        {
            _uiService = this.GetServiceLocator().ResolveType<IUIVisualizerService>();
        }

        #region Properties


        /// <summary>
        /// to hide/show the add image button
        /// </summary>
        public bool AddImageButtonVisibility
        {
            get
            {
                return _addImageButtonVisibility;
            }
            set
            {
                _addImageButtonVisibility = value;
                RaisePropertyChanged(nameof(AddImageButtonVisibility));
            }
        }
        /// <summary>
        /// Stays null until a derived class sets the protected field.
        /// </summary>
        public AssetImageUploadViewModel AssetImageUploadViewModel
        {
            get
            {
                return _assetImageUploadViewModel;
            }
        }
        #endregion
    }
}
