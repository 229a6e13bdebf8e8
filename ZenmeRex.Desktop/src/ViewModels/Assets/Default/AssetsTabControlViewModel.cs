/*
 * Coordinates the assets tab. It holds the header and a main display built from the container
 * hierarchy and the asset list, and switches between that list and an add or info panel through
 * two visibility flags. Events flow upward: header refreshes and imports that created assets reach
 * the main display, while test point renames and deletions, asset name changes and asset deletions
 * are re-raised through this class's own events. Adding an asset runs as a chain: notification,
 * add panel, info panel with a confirmation and an analytics log, then a refresh when the info
 * panel closes.
 */
using System.Collections.Generic;
using Catel.Collections;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Factory;
using ZenmeRex.Language;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Assets.Default;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.MixPanelAnalytics;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetsTabControlViewModel : ZenmeRexViewModelBase, IAssetTabControlViewModel
    {
        /// <summary>
        /// Created by the first constructor or supplied to the second; it receives the refresh,
        /// container-load and list-refresh calls from this class.
        /// </summary>
        private readonly IAssetsMainDisplayUserControlViewModel _assetMainDisplayUserControlViewModel;

        #region Fields

        private readonly IAssetsHeaderUserControlViewModel _assetHeaderUserControlViewModel;

        private readonly IImportService _importService;
        private bool _isSelected;
        private bool _shouldShowLoading;
        private string _progressStatus;
        private bool _isEnabled;
        private IAssetInfoControl _assetInfoControlViewModel;
        private IAssetAddControlViewModel _assetAddControlViewModel;
        private bool _isAssetViewControlVisible;
        /// <summary>
        /// Set from the add panel's IsSavePerformed when it reports a new asset. The info panel's
        /// close handler reads it to choose a full list refresh over a details refresh, then resets
        /// it.
        /// </summary>
        private bool _isNewAssetAdded;
        /// <summary>
        /// The same instance is handed to the main display; its deletions are re-raised through
        /// AssetDeletedEvent.
        /// </summary>
        private IAssetEditListViewModel assetListViewModel;

        private readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IAsyncUtilsSingleton _asyncUtils;
        private readonly IUIVisualizerService _uiVisualizerService;
        /// <summary>
        /// Holds the coach-mark dialog's view model only while the UI-thread action in
        /// OpenAssetCoachMark runs.
        /// </summary>
        private AssetTabCoachMarkControlViewModel _assetTabCoachMarkControlViewModel;
        /// <summary>
        /// Starts true so the asset list is shown before any add or info panel opens.
        /// </summary>
        private bool _isAssetListControlVisible = true;
        /// <summary>
        /// Captured once at construction; the coach-mark count is incremented on this object after
        /// being persisted.
        /// </summary>
        private readonly IUser _currentUser;
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        private readonly IDataAccessLayer _dataAccessLayer;

        #endregion

        /// <summary>
        /// Acts only while the user's coach-mark count is 0. The dialog is handed to _asyncUtils
        /// for the UI thread, and the count is updated in the data layer and in memory within this
        /// call. So with a starting count of 0, the first tab selection shows the dialog and raises
        /// the count to 1, and later selections skip it.
        /// </summary>
        private void OpenAssetCoachMark()
        {
            if(_currentUser.AssetCoachMarkCount == 0)
            {
                _asyncUtils.ExecuteAsyncOnUIThread(() =>
                {
                    _assetTabCoachMarkControlViewModel = new AssetTabCoachMarkControlViewModel();
                    _uiVisualizerService.ShowDialog(_assetTabCoachMarkControlViewModel);
                    _assetTabCoachMarkControlViewModel = null;
                });
                _dataAccessLayer.UpdateUserAssetCoachMarkCount(_currentUser.UserId);
                _currentUser.AssetCoachMarkCount++;
            }
        }

        #region Constructors

        /// <summary>
        /// Builds its own children: the header from the passed async helper, a container hierarchy
        /// given AsyncUtilsSingleton.Instance, an asset list, and the main display over both. The
        /// add and info panels stay null until their events arrive, so no handlers are attached to
        /// them here.
        /// </summary>
        public AssetsTabControlViewModel(IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            _asyncUtils = asyncUtilsSingleton;
            _assetHeaderUserControlViewModel = new AssetsHeaderUserControlViewModel(_asyncUtils);
            _assetHeaderUserControlViewModel.RefreshEvent += AssetHeaderUserControlViewModel_AssetRefreshEvent;

             var factory = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = factory.GetFcService<IMixPanelAnalyticsService>();
            _analyticsService = (IMixPanelAnalytics)CatelServiceLocator.ResolveType(typeof(IMixPanelAnalytics));
            
           AssetContainerHeirarchyViewModel assetContainerHeirarchyViewModel = new AssetContainerHeirarchyViewModel(false,AsyncUtilsSingleton.Instance);
          
           assetListViewModel = new AssetEditListViewModel(null);
            assetListViewModel.AssetDeletedEvent += AssetListViewModel_AssetDeletedEvent;

            _assetMainDisplayUserControlViewModel = new AssetsMainDisplayUserControlViewModel(assetContainerHeirarchyViewModel, assetListViewModel);
            _assetMainDisplayUserControlViewModel.AssetListSelectionChangedEvent += AssetMainDisplayUserControlViewModel_OpenAssetAddorInfoWindowEvent;
                _assetMainDisplayUserControlViewModel.AddAssetNotificationEvent += AssetMainDisplayUserControlViewModel_AddAssetNotificationEvent;

            _importService = CatelServiceLocator.ResolveType<IImportService>();
            // The import service comes from the locator, and OnDispose removes this handler again.
            _importService.DownloadCompleted += ImportServiceDownloadCompleted;
            _uiVisualizerService = CatelServiceLocator.ResolveType<IUIVisualizerService>();

            var databaseaccessfactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = databaseaccessfactory.GetDataAccessLayer<IDataAccessLayer>();

            _authenticationProvider = (IApplicationAuthenticationProvider)CatelServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider));
            _currentUser = _authenticationProvider.CurrentUser;
        }

        /// <summary>
        /// Takes prebuilt child view models and, like the other constructor, resolves the data
        /// layer, the dialog service and the current user from the locator.
        /// </summary>
        public AssetsTabControlViewModel(IAssetsMainDisplayUserControlViewModel assetsMainDisplayUserControlViewModel, IAssetsHeaderUserControlViewModel assetsHeaderUserControlViewModel, IAssetEditListViewModel assetListViewModel, IAssetAddControlViewModel assetAddControlViewModel, IAssetInfoControl assetInfoControlViewModel,IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            _asyncUtils = asyncUtilsSingleton;
            var factory = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = factory.GetFcService<IMixPanelAnalyticsService>();
            _analyticsService = (IMixPanelAnalytics)CatelServiceLocator.ResolveType(typeof(IMixPanelAnalytics));
            _assetHeaderUserControlViewModel = assetsHeaderUserControlViewModel;

            _assetMainDisplayUserControlViewModel = assetsMainDisplayUserControlViewModel;
            this.assetListViewModel = assetListViewModel;
            this.assetListViewModel.AssetDeletedEvent += AssetListViewModel_AssetDeletedEvent;
            _assetMainDisplayUserControlViewModel.AssetListSelectionChangedEvent += AssetMainDisplayUserControlViewModel_OpenAssetAddorInfoWindowEvent;
            _assetMainDisplayUserControlViewModel.AddAssetNotificationEvent += AssetMainDisplayUserControlViewModel_AddAssetNotificationEvent;
            _assetHeaderUserControlViewModel.RefreshEvent += AssetHeaderUserControlViewModel_AssetRefreshEvent;
            _importService = CatelServiceLocator.ResolveType<IImportService>();
            _importService.DownloadCompleted += ImportServiceDownloadCompleted;
            _uiVisualizerService = CatelServiceLocator.ResolveType<IUIVisualizerService>();

            var databaseaccessfactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = databaseaccessfactory.GetDataAccessLayer<IDataAccessLayer>();

            _authenticationProvider = (IApplicationAuthenticationProvider)CatelServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider));
            _currentUser = _authenticationProvider.CurrentUser;
            // The supplied add and info panels are subscribed at once, so both must be non-null
            // with this constructor.
            AssetAddControlViewModel = assetAddControlViewModel;
            AssetAddControlViewModel.NotifyNewAssetCreationEvent += AssetAddControlViewModel_NotifyNewAssetCreationEvent;
            AssetAddControlViewModel.CloseAssetInfoViewEevent += AssetAddControlViewModel_CloseAssetInfoViewEevent;

            this.AssetInfoControlViewModel = assetInfoControlViewModel;
            this.AssetInfoControlViewModel.CloseAssetInfoViewEevent += AssetInfoMainUserControlViewModel_CloseAssetinfoViewEevent;
            this.AssetInfoControlViewModel.AssetNameChangedEvent += AssetInfoControlViewModel_AssetNameChangedEvent;
            this.AssetInfoControlViewModel.TestPointRenamedEvent += AssetInfoControlViewModel_TestPointRenamedEvent;
            this.AssetInfoControlViewModel.TestPointDeletedEvent += AssetInfoControlViewModel_TestPointDeletedEvent;

        }

        #endregion

        /// <summary>
        /// Header refreshes pass true to NotifyRefresh, while completed imports pass false.
        /// </summary>
        private void AssetHeaderUserControlViewModel_AssetRefreshEvent(object sender, EventArgs e)
        {
            _assetMainDisplayUserControlViewModel.NotifyRefresh(true);
        }
        #region Destructor

        #region IAssetUserControlViewModel Interface Members

        public IAssetsMainDisplayUserControlViewModel AssetsMainDisplayUserControlViewModel
        {
            get
            {
                return _assetMainDisplayUserControlViewModel;
            }
        }

        public IAssetsHeaderUserControlViewModel AssetsHeaderUserControlViewModel
        {
            get
            {
                return _assetHeaderUserControlViewModel;
            }
        }

        public event TestPointDeleted TestPointDeletedEvent;

        public event TestPointRenamed TestPointRenamedEvent;

        public event RaiseAssetNameChanged AssetNameChangedEvent;
        public event AssetDeleted AssetDeletedEvent;


        /// <summary>
        /// Detaches from the import service and from the header and main display events, then
        /// disposes the header, the main display and the asset list. The main display is disposed
        /// only when it is an AssetsMainDisplayUserControlViewModel and is otherwise left alone.
        /// base.OnDispose runs last.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            _importService.DownloadCompleted -= ImportServiceDownloadCompleted;
            _assetMainDisplayUserControlViewModel.AssetListSelectionChangedEvent -= AssetMainDisplayUserControlViewModel_OpenAssetAddorInfoWindowEvent;
            _assetMainDisplayUserControlViewModel.AddAssetNotificationEvent -= AssetMainDisplayUserControlViewModel_AddAssetNotificationEvent;
            _assetHeaderUserControlViewModel.RefreshEvent -= AssetHeaderUserControlViewModel_AssetRefreshEvent;
            _assetHeaderUserControlViewModel.Dispose();

            (_assetMainDisplayUserControlViewModel as AssetsMainDisplayUserControlViewModel)?.Dispose();
            
            assetListViewModel.AssetDeletedEvent -= AssetListViewModel_AssetDeletedEvent;
            assetListViewModel.Dispose();
            base.OnDispose(disposing);
        }

       
        #endregion
        #endregion

        #region event and handler

        /// <summary>
        /// The failure dictionary is not used. The main display refreshes only when the import
        /// created new assets, and the refresh is dispatched through _asyncUtils to the UI thread.
        /// </summary>
        private void ImportServiceDownloadCompleted(object sender, Dictionary<AddMeasurementFailureReason, List<string>> e)
        {
            if(_importService.IsNewAssetsCreated)
            {
                _asyncUtils?.ExecuteAsyncOnUIThread(() => { _assetMainDisplayUserControlViewModel.NotifyRefresh(false); });
            }
            
         }

        /// <summary>
        /// Hides the list, shows the panel and creates a fresh add view model for the chosen
        /// container path and id, wiring its creation and close events.
        /// </summary>
        private void AssetMainDisplayUserControlViewModel_AddAssetNotificationEvent(string containerPath, string containerId)
        {
            IsAssetViewControlVisible = true;
            IsAssetListControlVisible = false;
            AssetAddControlViewModel = new AssetAddControlViewModel(containerPath, containerId);
            AssetAddControlViewModel.NotifyNewAssetCreationEvent += AssetAddControlViewModel_NotifyNewAssetCreationEvent;
            AssetAddControlViewModel.CloseAssetInfoViewEevent += AssetAddControlViewModel_CloseAssetInfoViewEevent;
        }

        /// <summary>
        /// Selecting an asset in the list opens the info panel for it.
        /// </summary>
        private void AssetMainDisplayUserControlViewModel_OpenAssetAddorInfoWindowEvent(AssetViewModel selectedAsset)
        {
            CreateAssetInforControl(selectedAsset);
        }

        /// <summary>
        /// Order matters here. Handlers are detached and IsSavePerformed is read before the add
        /// view model is disposed and cleared, and only then is the info panel created, so the
        /// confirmation goes to the new info view model. LogAsync is called without awaiting its
        /// result.
        /// </summary>
        private void AssetAddControlViewModel_NotifyNewAssetCreationEvent(AssetViewModel asset)
        {
            if(AssetAddControlViewModel != null)
            {
                AssetAddControlViewModel.NotifyNewAssetCreationEvent -= AssetAddControlViewModel_NotifyNewAssetCreationEvent;
                AssetAddControlViewModel.CloseAssetInfoViewEevent -= AssetAddControlViewModel_CloseAssetInfoViewEevent;
                _isNewAssetAdded = AssetAddControlViewModel.IsSavePerformed;
                AssetAddControlViewModel.Dispose();
                AssetAddControlViewModel = null;
            }

            CreateAssetInforControl(asset);
            this.AssetInfoControlViewModel.CreateConfirmationWindow(PrepareConfirmationText(asset));
            var log = GetLogTrack(asset.AssetId);
            _analyticsService.LogAsync(LogTypes.CrewNotify, log);
        }

        /// <summary>
        /// Builds an Add Asset event whose properties merge the general super-set information first
        /// and the asset-specific information second.
        /// </summary>
        private LogTrack GetLogTrack(string assetId)
        {
            var log = new LogTrack { Event = "Add Asset" };          
            var properties = new Dictionary<string, object>();
            properties.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            properties.AddRange(_mixPanelService.GetAssetInformation(assetId), true);
            log.Properties = properties;
            return log;
        }

        /// <summary>
        /// Each call creates a new info view model and attaches four handlers, which the info close
        /// handler detaches again.
        /// </summary>
        private void CreateAssetInforControl(AssetViewModel asset)
        {
            IsAssetViewControlVisible = true;
            IsAssetListControlVisible = false;
            this.AssetInfoControlViewModel = new AssetInfoControlViewModel(asset);
            this.AssetInfoControlViewModel.AssetNameChangedEvent += AssetInfoControlViewModel_AssetNameChangedEvent;
            this.AssetInfoControlViewModel.CloseAssetInfoViewEevent += AssetInfoMainUserControlViewModel_CloseAssetinfoViewEevent;
            this.AssetInfoControlViewModel.TestPointRenamedEvent += AssetInfoControlViewModel_TestPointRenamedEvent;
            this.AssetInfoControlViewModel.TestPointDeletedEvent += AssetInfoControlViewModel_TestPointDeletedEvent;
        }

        /// <summary>
        /// This handler and the next two only re-raise the info panel's event with the same
        /// arguments; with no subscriber nothing happens.
        /// </summary>
        private void AssetInfoControlViewModel_TestPointDeletedEvent(string assetId, string testPointId)
        {
            TestPointDeletedEvent?.Invoke(assetId, testPointId);
        }

        private void AssetInfoControlViewModel_TestPointRenamedEvent(string assetId, string testPointId, string testPointName)
        {
            TestPointRenamedEvent?.Invoke(assetId, testPointId, testPointName);
        }

        private void AssetInfoControlViewModel_AssetNameChangedEvent(string assetId, string assetName)
        {
            AssetNameChangedEvent?.Invoke(assetId, assetName);
        }

        /// <summary>
        /// The localized text and the container path are joined without a separator, so any spacing
        /// must be part of the localized string.
        /// </summary>
        private string PrepareConfirmationText(AssetViewModel asset)
        {
            var confirmationText = string.Empty;
            return LanguageLookup.GetString("ASSET_HAS_BEEN_ADDED_UNDER") + asset.AssetContainerPath;

        }

        /// <summary>
        /// Cancelling the add panel disposes and clears it and brings the list back; no list
        /// refresh is requested here.
        /// </summary>
        private void AssetAddControlViewModel_CloseAssetInfoViewEevent()
        {
            AssetAddControlViewModel.CloseAssetInfoViewEevent -= AssetInfoMainUserControlViewModel_CloseAssetinfoViewEevent;
            AssetAddControlViewModel.Dispose();
            AssetAddControlViewModel = null;
            IsAssetListControlVisible = true;
        }

        /// <summary>
        /// Handlers are removed while the reference is still set. If _isNewAssetAdded is true, as
        /// after saving a new asset, the whole list is refreshed and the flag reset. Otherwise, as
        /// when the panel was opened by selecting an existing asset, only the selected asset's
        /// details are refreshed. Any leftover add view model is then disposed and both panel
        /// references cleared.
        /// </summary>
        private void AssetInfoMainUserControlViewModel_CloseAssetinfoViewEevent()
        {
            this.AssetInfoControlViewModel.TestPointRenamedEvent -= AssetInfoControlViewModel_TestPointRenamedEvent;
            this.AssetInfoControlViewModel.TestPointDeletedEvent -= AssetInfoControlViewModel_TestPointDeletedEvent;
            this.AssetInfoControlViewModel.AssetNameChangedEvent -= AssetInfoControlViewModel_AssetNameChangedEvent;
            this.AssetInfoControlViewModel.CloseAssetInfoViewEevent -= AssetInfoMainUserControlViewModel_CloseAssetinfoViewEevent;
            IsAssetListControlVisible = true;
            if(_isNewAssetAdded)
            {
                _assetMainDisplayUserControlViewModel.RefreshAssetList();
                _isNewAssetAdded = false;
            }
            else
            {
                _assetMainDisplayUserControlViewModel.RefreshSelectedAssetDetails();
            }            
            AssetAddControlViewModel?.Dispose();
            AssetAddControlViewModel = null;
            this.AssetInfoControlViewModel = null;
        }

        /// <summary>
        /// Re-raises the list's deletions unchanged; does nothing when no handler is subscribed.
        /// </summary>
        private void AssetListViewModel_AssetDeletedEvent(List<string> assetIds)
        {
            AssetDeletedEvent?.Invoke(assetIds);
        }
        #endregion
        #region Properties

        /// <summary>
        /// Every switch to true reloads the asset containers and checks the coach mark, while false
        /// only stores the value. The change notification is raised before the loading starts.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
                if(value)
                {
                    _assetMainDisplayUserControlViewModel.LoadAssetContainers();
                    OpenAssetCoachMark();
                }
            }
        }

        /// <summary>
        /// The add and info flows set this true while hiding the list; the close handlers only set
        /// the list flag back to true.
        /// </summary>
        public bool IsAssetViewControlVisible
        {
            get { return _isAssetViewControlVisible; }
            set
            {
                _isAssetViewControlVisible = value;
                RaisePropertyChanged("IsAssetViewControlVisible");
            }
        }
        public bool IsAssetListControlVisible
        {
            get { return _isAssetListControlVisible; }
            set
            {
                _isAssetListControlVisible = value;
                RaisePropertyChanged("IsAssetListControlVisible");
            }
        }

        public bool ShouldShowLoading
        {
            get
            {
                return _shouldShowLoading;
            }
            set
            {
                _shouldShowLoading = value;
                RaisePropertyChanged("ShouldShowLoading");
            }

        }

        public string ProgressStatus
        {
            get
            {
                return _progressStatus;
            }
            set
            {
                _progressStatus = value;
                RaisePropertyChanged("ProgressStatus");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }
       
        public IAssetInfoControl AssetInfoControlViewModel
        {
            get
            {
                return _assetInfoControlViewModel;
            }
            set
            {
                _assetInfoControlViewModel = value;
                RaisePropertyChanged("AssetInfoControlViewModel");
            }
        }

        public IAssetAddControlViewModel AssetAddControlViewModel
        {
            get
            {
                return _assetAddControlViewModel;
            }
            set
            {
                _assetAddControlViewModel = value;
                RaisePropertyChanged("AssetAddControlViewModel");
            }
        }

        public static bool ShowNewCoachMark { get; set; }

        #endregion

        #region functions
        /// <summary>
        /// Sets both values, loading flag first, each raising its own change notification.
        /// </summary>
        public void ShowProgresss(bool inProgress, string staus)
        {
            ShouldShowLoading = inProgress;
            ProgressStatus = staus;
        }

        #endregion

    }
}
