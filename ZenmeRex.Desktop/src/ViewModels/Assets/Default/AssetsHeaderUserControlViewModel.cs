/*
 * Backs the assets tab header with two commands: a refresh command that can run only while the
 * connectivity service reports a connection, and a command that shows the asset coach-mark dialog.
 * The constructor seeds the refresh flag from the current connectivity and follows later changes
 * through the service event, which OnDispose unsubscribes. Refreshing only raises RefreshEvent,
 * which the tab view model handles by passing the request to the main display.
 */
using System;
using System.Windows.Input;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetsHeaderUserControlViewModel : ZenmeRexViewModelBase, IAssetsHeaderUserControlViewModel, IDisposable
    {
        #region Fields
        private bool _isEnabled = true;
        /// <summary>
        /// Read by CanRefresh for RefreshCommand and overwritten on each connectivity change.
        /// </summary>
        private bool _canRefresh = false;
        private IInternetConnectivityService _internetConnectivityService;
        private readonly IAsyncUtilsSingleton _asyncUtils;
        private readonly IUIVisualizerService _uiVisualizerService;
        private AssetTabCoachMarkControlViewModel _assetTabCoachMarkControlViewModel;
        #endregion
        #region Constructors
        public AssetsHeaderUserControlViewModel(IAsyncUtilsSingleton asyncUtils)
        {
            _asyncUtils = asyncUtils;
            var factory = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _internetConnectivityService = factory.GetFcService<IInternetConnectivityService>();
            _uiVisualizerService = CatelServiceLocator.ResolveType<IUIVisualizerService>();
            _canRefresh = _internetConnectivityService.IsInternetConnected;
            RefreshCommand = new RelayCommand(OnRefresh, CanRefresh);
            _internetConnectivityService.InternetConnectionChanged += InternetConnectivityService_ConnectionChangedEvent;
            AssetCoachMarkCommand = new RelayCommand(OpenAssetCoachMark);
        }

        

        #endregion Constructors
        #region Destructor
        /// <summary>
        /// Removing the handler stops the connectivity service from holding a reference to this
        /// view model after disposal.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (disposing)
            {
                _internetConnectivityService.InternetConnectionChanged -= InternetConnectivityService_ConnectionChangedEvent;
            }
        }
        #endregion Destructor
        #region Interface Members
        public event EventHandler<EventArgs> RefreshEvent;

        #endregion

        #region Command

        public ICommand RefreshCommand { get; set; }

        public ICommand AssetCoachMarkCommand { get; }

        #endregion

        #region Propeties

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
        #endregion
        #region methods
        /// <summary>
        /// Shows the dialog on every invocation, unlike the tab view model's version, which shows
        /// it only while the user's coach-mark count is zero. The field is set to null again after
        /// ShowDialog is called.
        /// </summary>
        private void OpenAssetCoachMark(object obj)
        {
            _asyncUtils.ExecuteAsyncOnUIThread(() =>
                                                 {
                                                     _assetTabCoachMarkControlViewModel = new AssetTabCoachMarkControlViewModel();
                                                     _uiVisualizerService.ShowDialog(_assetTabCoachMarkControlViewModel);
                                                     _assetTabCoachMarkControlViewModel = null;

                                                 });
        }

        private void OnRefresh(object obj)
        {
            // Does nothing when no handler is subscribed.
            RefreshEvent?.Invoke(this, new EventArgs());
        }

        bool CanRefresh(object obj)
        {
            return _canRefresh;
        }
        #endregion
        #region event handlers
        /// <summary>
        /// Receives the connection state as a bool and keeps it for the next CanRefresh check.
        /// </summary>
        private void InternetConnectivityService_ConnectionChangedEvent(bool connection)
        {
            _canRefresh = connection;
        }
        #endregion
    }
}
