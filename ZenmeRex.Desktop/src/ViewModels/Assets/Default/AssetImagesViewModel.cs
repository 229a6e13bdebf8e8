/*
 * Shows an asset's images page by page. A virtualization framework view model does the fetching
 * with a page size of two, and AssetImagesList is that framework's collection object. The left and
 * right commands step through pages and set the arrow flags from the Page value each fetch
 * returns. Add, update, rename and delete each open a modal dialog: the view-model and view pair
 * is registered just before ShowDialog and unregistered right after. Afterwards the list is
 * reloaded from the first page or edited in place. The add-image button flag follows whether the
 * list, or the service's stored count, is empty.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Desktop.Properties;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.Desktop.Views.Assets.Asset_Info.Analysis.AssetImages;
using ZenmeRex.Desktop.Views.Assets.AssetCrud;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Utils;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using System.Windows.Threading;

#endregion

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetImagesViewModel : AssetImageBaseViewModel, IOptimalFrameworkClientViewModel
    {
        #region Fields

        private const int _pageSize = 2; // Bcz, we will be displaying images two at a time, we have set the page size to 2
        private readonly IAssetService _assetService;
        private readonly string _assetId;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IOptimalFrameworkViewModel<IAssetNamePathModel, AssetImageViewModel> _optimalFrameworkViewModel;
        private readonly IUIVisualizerService _uiVisualizerService;
        private bool _leftRepeatDisplay;
        private bool _rightRepeaterDisplay = true;
        /// <summary>
        /// This initial empty collection is replaced in the constructor by the framework's
        /// collection.
        /// </summary>
        private ObservableCollection<AssetImageViewModel> _assetImagesList = new ObservableCollection<AssetImageViewModel>();
        private int _selectedIndex;

        #endregion

        #region Constructor

        public AssetImagesViewModel(string assetId, IOptimalFrameworkViewModel<IAssetNamePathModel, AssetImageViewModel> optimalFrameworkViewModel) : base(assetId)
        {
            _assetId = assetId;
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _assetService = this.GetServiceLocator().ResolveType<IAssetService>();
            _uiVisualizerService = this.GetServiceLocator().ResolveType<IUIVisualizerService>();

            ShowAssetImage = new RelayCommand(param => ShowAssetImageMethod());
            AssetImagesLeftRepeatCommand = new RelayCommand(param => OnAssetImagesLeftRepeatExecute());
            AssetImagesRightRepeatCommand = new RelayCommand(param => OnAssetImagesRightRepeatExecute());

            _optimalFrameworkViewModel = optimalFrameworkViewModel;
            // The page size must be set before LoadImages requests the first page.
            _optimalFrameworkViewModel.PageSize = _pageSize;
            // AssetImagesList and VirtualizationCollection now refer to the same collection
            // object, so LoadImages' count check, the full-screen loop and any later removal all
            // act on the same items.
            AssetImagesList = _optimalFrameworkViewModel.VirtualizationCollection;
            // The first page is fetched at once, so the arrow and add-button flags are correct
            // before the view binds.
            LoadImages();


            SetDefaultCommand = new RelayCommand(OnSetDefault);
            RenameCommand = new RelayCommand(OnRename);
            DeleteCommand = new RelayCommand(OnDelete);
            AddImageCommand = new RelayCommand(OnAddImageCommand);
            UpdateImageCommand = new RelayCommand(OnUpdateImageCommand);
        }

        #endregion

        #region Method

        private void OnAddImageCommand(object obj)
        {

            // The dialog view model is kept in the inherited field before the shared add-or-update
            // flow runs.
            _assetImageUploadViewModel = new AssetImageUploadViewModel(_assetId);
            OnAddOrUpdateExecute(_assetImageUploadViewModel);
        }
        private void OnUpdateImageCommand(object obj)
        {
            // The command parameter is passed on as the image being updated.
            var updatedMageViewModel = new AssetImageUploadViewModel(_assetId, obj);
            OnAddOrUpdateExecute(updatedMageViewModel);
        }
        void OnAddOrUpdateExecute(AssetImageUploadViewModel assetImageUploadViewModel)
        {
            // Registration lasts only for this one dialog, and ShowDialog blocks until it closes,
            // so the checks below read the dialog's final state.
            _uiVisualizerService.Register(typeof(AssetImageUploadViewModel), typeof(AssetImageUploadView));

            _uiVisualizerService.ShowDialog(assetImageUploadViewModel);
            _uiVisualizerService.Unregister(typeof(AssetImageUploadViewModel).FullName);
            // A successful upload reloads from the first page, which also resets the arrows and
            // the add-button flag.
            if (assetImageUploadViewModel.IsImageAdded)
            {
                LoadImages();
            }
            // If nothing is listed after the dialog but it produced a composite model, a local
            // placeholder item is shown instead.
            if (!AssetImagesList.Any() && assetImageUploadViewModel.CompositeModel != null)
            {
                PrepareTemporaryImageList(assetImageUploadViewModel);
            }
        }

        private void PrepareTemporaryImageList(AssetImageUploadViewModel assetImageUploadViewModel)
        {
            // The placeholder has empty ids and its context menu dot turned off, which disables
            // its context menu command. An absolute LocalImagePath passes through
            // AssetImageViewModel's path combining unchanged.
            AssetImageViewModel assetImageViewModel = new AssetImageViewModel(string.Empty, assetImageUploadViewModel.CompositeModel.LocalImagePath, string.Empty, string.Empty)
            {
                ContextMenuDotVisibility = false
            };
            AssetImagesList.Add(assetImageViewModel);
            // One item is now visible, so the add button is hidden.
            AddImageButtonVisibility = false;
        }

        #region Override Methods
        /// <summary>
        /// Clearing here also empties the framework's VirtualizationCollection, because both
        /// references point to the same object.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            _assetImagesList?.Clear();
            _assetImagesList = null;
        }

        #endregion

        #region Fuliscreen method

        private void ShowAssetImageMethod()
        {
            // Every preview in the framework's collection is loaded into a bitmap. AssetPreview
            // holds a full file path, which new Uri needs, because a relative string makes the Uri
            // constructor throw.
            List<BitmapSource> imageList = new List<BitmapSource>();
            foreach (var item in _optimalFrameworkViewModel.VirtualizationCollection)
            {
                string source = item.AssetPreview;
                imageList.Add(new BitmapImage(new Uri(source)));
            }
            // The full-screen viewer opens at the first image, index 0.
            var fullScreenImageView = new AssetFullScreenImageViewModel(0, imageList);
            _uiVisualizerService.ShowDialog(fullScreenImageView);
            // The local list is cleared only after the modal viewer has closed.
            imageList.Clear();
        }

        #endregion

        /// <summary>
        /// Moving forward means a previous page now exists, so the left arrow is shown first. The
        /// right arrow is hidden only when the fetch reports Page.Last.
        /// </summary>
        private void OnAssetImagesRightRepeatExecute()
        {
            LeftRepeaterDisplay = true;
            if (_optimalFrameworkViewModel.RetrieveData(_assetId, DataSelection.Next) == Page.Last)
            {
                RightRepeaterDisplay = false;
            }
        }

        /// <summary>
        /// This mirrors the right command: the right arrow is shown, and the left arrow is hidden
        /// when the fetch reports Page.First.
        /// </summary>
        private void OnAssetImagesLeftRepeatExecute()
        {
            RightRepeaterDisplay = true;
            if (_optimalFrameworkViewModel.RetrieveData(_assetId, DataSelection.Previous) == Page.First)
            {
                LeftRepeaterDisplay = false;
            }
        }

        /// <summary>
        /// The command parameter must be an AssetImageViewModel, because its properties are read
        /// without a null check.
        /// </summary>
        private void OnDelete(object obj)
        {
            var imageVm = obj as AssetImageViewModel;

            DeleteAssetImageViewModel delAsset = new DeleteAssetImageViewModel(
                imageVm.AssetDescription,
               imageVm.CompositeViewId,
               imageVm.AssetId
                );
            _uiVisualizerService.Register(typeof(DeleteAssetImageViewModel), typeof(DeleteAssetImageView));

            _uiVisualizerService.ShowDialog(delAsset);
            _uiVisualizerService.Unregister(typeof(DeleteAssetImageViewModel).FullName);

            if (delAsset.IsDeletePerformed)
            {
                // Removal is local. Every listed item with the deleted image's CompositeViewId
                // goes, and the pages are not fetched again.
                CommonUtils.RemoveAll(AssetImagesList, x => x.CompositeViewId == imageVm.CompositeViewId);
            }
            // An empty page alone does not show the add button: SetAddImageButtonVisibility also
            // requires the service to report zero stored images for the asset.
            if (!AssetImagesList.Any()) //For setting addImage visibility
            {
                SetAddImageButtonVisibility();
            }
            
        } //END DELETE_FUNCTION

        /// <summary>
        /// This only ever turns the add button on. When images remain, the current flag is left
        /// unchanged.
        /// </summary>
        private void SetAddImageButtonVisibility()
        {
            if(_assetService.GetAssetImagesCount(_assetId) == 0)
            {
                AddImageButtonVisibility = true;
            }
        }

        /// <summary>
        /// Only the service is updated here; the displayed list is not reloaded.
        /// </summary>
        private void OnSetDefault(object obj)
        {
            var imageVm = obj as AssetImageViewModel;
            _assetService.MarkAssetImageAsDefault(imageVm.CompositeViewId, imageVm.AssetId);
        } //END SETDEFAULT_FUNCTION

        private void OnRename(object obj)
        {
            AssetImageRenameViewModel assetImageNameEdit = new AssetImageRenameViewModel(obj as AssetImageViewModel);
            _uiVisualizerService.Register(typeof(AssetImageRenameViewModel), typeof(AssetImageRenameView));

            _uiVisualizerService.ShowDialog(assetImageNameEdit);
            _uiVisualizerService.Unregister(typeof(AssetImageRenameViewModel).FullName);

            // The list is reloaded from the first page only when the dialog reports that a rename
            // happened.
            if (assetImageNameEdit.IsRenamePerformed)
            {
                LoadImages();
            }
        } //END RENAME_FUNCTION

        private void LoadImages()
        {
            // Every reload restarts at the first page, whatever page was showing before.
            Page page = _optimalFrameworkViewModel.RetrieveData(_assetId, DataSelection.First);
            LeftRepeaterDisplay = false;
            // When the first page is also the last, both arrow flags end up false; otherwise both
            // are set true.
            if (page == Page.Last)
            {
                RightRepeaterDisplay = false;
            }
            else
            {
                LeftRepeaterDisplay = true;
                RightRepeaterDisplay = true;
            }

            // The count is read after the fetch, so an asset with no images on its first page
            // shows the add button.
            if (AssetImagesList.Count == 0)
            {
                AddImageButtonVisibility = true;
            }
            else
            {
                AddImageButtonVisibility = false;
            }
        }
        #endregion

        #region Properties
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
            }
        }
        public ObservableCollection<AssetImageViewModel> AssetImagesList
        {
            get
            {
                return _assetImagesList;
            }

            set
            {
                _assetImagesList = value;
                RaisePropertyChanged(nameof(AssetImagesList));
            }
        }
        public bool LeftRepeaterDisplay
        {
            get
            {
                return _leftRepeatDisplay;
            }
            set
            {
                _leftRepeatDisplay = value;
                RaisePropertyChanged(nameof(LeftRepeaterDisplay));
            }
        }

        public bool RightRepeaterDisplay
        {
            get
            {
                return _rightRepeaterDisplay;
            }
            set
            {
                _rightRepeaterDisplay = value;
                RaisePropertyChanged(nameof(RightRepeaterDisplay));
            }
        }

        public ICommand SetDefaultCommand { get; }

        public ICommand RenameCommand { get; }

        public ICommand DeleteCommand { get; }

        public ICommand UploadNewImageCommand { get; }

        public ICommand ShowAssetImage { get; }

        public ICommand AssetImagesLeftRepeatCommand { get; }
        public ICommand AssetImagesRightRepeatCommand { get; }

        public ICommand AddImageCommand {get; }
        public ICommand UpdateImageCommand { get; }

        /// <summary>
        /// This is true when _assetId is neither null nor empty.
        /// </summary>
        public bool IsAssetIdEmpty => !string.IsNullOrEmpty(_assetId);
        #endregion
    }
}
