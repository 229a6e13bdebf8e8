/*
 * Shows an asset's audit trail in the overview's right pane. The constructor subscribes to the
 * shared client communication channel's server response event and posts a LogData download request
 * for this organization and asset. It then binds AuditTrailList to the feed framework's
 * virtualized collection. When the server answers a LogData operation, the feed is reloaded from
 * the start and the paging flags are reset. After that, the fetch command pages up or down and
 * uses the returned page marker to set IsFirstPage and IsLastPage, so the view can stop asking
 * past either end. On dispose, the class leaves the shared event and clears the list.
 */
using Catel.IoC;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetInfoOverviewRightPaneControlViewModel : AssetInfoOverviewRightPaneControlBaseViewModel, IAssetInfoOverviewRightPaneControl
    {
        #region Fields
        private readonly string _assetId = string.Empty;
        private readonly string _organizationId = string.Empty;
        private readonly IAssetService _assetService;
        private readonly IFrameworkViewModel<IAssetFeedModel, AssetFeedViewModel> _frameworkViewModel;
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Filled by the constructor with a new empty collection, then replaced by the framework's
        /// VirtualizationCollection through AuditTrailList.
        /// </summary>
        private ObservableCollection<AssetFeedViewModel> _audtitTrailList;

        private bool _isFirstPage = false;
        private bool _isLastPage = false;
        private bool _isLoadedEnough = false;
        #endregion

        #region Private methods

        /// <summary>
        /// Writes a channel value with the organization, asset and LogData operation, then opens
        /// the server connection. The server's reply comes back through
        /// ClientCommunicationChanelInstance_ServerResponseEvent.
        /// </summary>
        private void SendAuditTrailDownloadRequest()
        {
            _assetService.UpdateClientServiceChanel(_organizationId, _assetId, AssetOperationType.LogData.ToString(), 1);
            ClientCommunicationChanel.ClientCommunicationChanelInstance.OpenServerConnection();
        }

        /// <summary>
        /// The command parameter is the direction string, "DOWN" or "UP". Any other value, or a
        /// request past a known end, skips the data fetch and leaves page at its zero value for the
        /// switch below.
        /// </summary>
        private void OnFetcMoreAuditTrail(object obj)
        {
            var action = obj as string;
            Page page = 0;

            if (action == "DOWN")
            {
                if (!IsLastPage)
                {
                    // Example: "DOWN" while IsLastPage is false fetches the next page. If that
                    // returns Page.Last, IsLastPage becomes true and the next "DOWN" is skipped.
                    page = _frameworkViewModel.RetrieveData(_assetId, DataSelection.DOWN_PAGING, SortType.NONE, null, null);
                }
            }
            else if (action == "UP")
            {
                if (!IsFirstPage)
                {
                    page = _frameworkViewModel.RetrieveData(_assetId, DataSelection.UP_PAGING, SortType.NONE, null, null);
                }
            }
            // The flags are bound, so they are set on the UI thread. Page.First and Page.Last set
            // only their own flag, and only Page.NONE clears both.
            AsyncUtils.ExecuteOnUIThread(() =>
            {
                switch (page)
                {
                    case Page.NONE:
                        IsFirstPage = false;
                        IsLastPage = false;
                        break;
                    case Page.First:
                        IsFirstPage = true;
                        break;
                    case Page.Last:
                        IsLastPage = true;
                        break;
                    default:
                        break;
                }
            });

        }
        /// <summary>
        /// Every subscriber to the shared channel receives each server response, so the operation
        /// type is checked to ignore answers that are not LogData. A null channel value is not
        /// filtered and still reloads.
        /// </summary>
        private void ClientCommunicationChanelInstance_ServerResponseEvent(object sender, System.EventArgs e)
        {
            try
            {
                var client = _assetService?.ReadClientServiceChanelValue(_organizationId);
                if (client != null)
                {
                    if (client.OperationType != AssetOperationType.LogData.ToString())
                    {
                        return;
                    }
                }
                // TRIGGER reloads the feed from the start, so the flags below return to the
                // top-of-list state: first page true, last page false, not loaded enough.
                _frameworkViewModel.RetrieveData(_assetId, DataSelection.TRIGGER, SortType.NONE, string.Empty, null);
                AsyncUtils.ExecuteOnUIThread(() =>
                {
                    IsFirstPage = true;
                    IsLastPage = false;
                    IsLoadedEnough = false;
                });
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed reload does not escape into the
                // channel's event raise.
                ZenmeRexLogger.Logger.LogException("Exception in ClientCommunicationChanelInstance_ServerResponseEvent", ex);
            }
        }

        protected override void OnDispose(bool disposing)
        {
            // The channel is a shared singleton. Without this unsubscription it would keep this
            // instance alive and keep calling the handler after disposal.
            ClientCommunicationChanel.ClientCommunicationChanelInstance.ServerResponseEvent -= ClientCommunicationChanelInstance_ServerResponseEvent;
            AuditTrailList.Clear();
            base.OnDispose(disposing);
        }

        #endregion

        #region Public Properties

        public ICommand FetchMoreAuditTrailDataCommand { get; set; }


        public ObservableCollection<AssetFeedViewModel> AuditTrailList { get { return _audtitTrailList; } set { _audtitTrailList = value; RaisePropertyChanged(); } }


        public bool IsFirstPage
        {
            get { return _isFirstPage; }
            set { _isFirstPage = value; RaisePropertyChanged(); }
        }

        public bool IsLastPage 
        {
            get { return _isLastPage; }
            set { _isLastPage = value; RaisePropertyChanged(); }
        }

        public bool IsLoadedEnough 
        {
            get { return _isLoadedEnough; }
            set { _isLoadedEnough = value; RaisePropertyChanged(); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The service parameter is named like the field, so this._assetService is needed when
        /// assigning it. The organization id comes from the signed-in user, so CurrentUser must be
        /// set before this pane is built.
        /// </summary>
        public AssetInfoOverviewRightPaneControlViewModel(string assetId, IAssetService _assetService, IFrameworkViewModel<IAssetFeedModel, AssetFeedViewModel> frameworkViewModel)
        {
            _assetId = assetId;
            var authenticationProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            this._settingsManager = CatelServiceLocator.ResolveType<ISettingsManager>();
            this._audtitTrailList = new ObservableCollection<AssetFeedViewModel>();

            this._assetService = _assetService;
            _organizationId = authenticationProvider.CurrentUser.OrganizationId;
            // Subscribed before the request is sent, so the reply to that request reaches this
            // instance.
            ClientCommunicationChanel.ClientCommunicationChanelInstance.ServerResponseEvent += ClientCommunicationChanelInstance_ServerResponseEvent;

            SendAuditTrailDownloadRequest();
            FetchMoreAuditTrailDataCommand = new RelayCommand(OnFetcMoreAuditTrail);
            _frameworkViewModel = frameworkViewModel;

            // AuditTrailList is bound to the framework's collection, so pages fetched through
            // RetrieveData show without copying.
            AuditTrailList = _frameworkViewModel.VirtualizationCollection;
        }
        #endregion

    }
}
