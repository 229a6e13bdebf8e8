/*
 * Runs the add-asset dialog. The constructor builds the three-pane overview control and resolves
 * the messaging, authentication, enum-mapping, asset, cloud and connectivity services. Save first
 * collects the basic-info, status and image-upload view models from the panes and rejects a blank
 * name. A blank serial number creates the asset directly; otherwise the serial is checked against
 * the local store and then the cloud before creating. CreateAsset writes the asset and its
 * severity together, links any uploaded image, sets IsSavePerformed and raises
 * NotifyNewAssetCreationEvent. Cancel disposes the overview and raises the close event.
 */
using System.Windows.Input;
using Catel.Data;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Factory;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using System;
using System.Net;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class AssetAddControlViewModel : ZenmeRexViewModelBase, IAssetAddControlViewModel, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Built in the constructor. Holds the panes from which OnSaveCommand collects the user's
        /// input.
        /// </summary>
        private readonly IAddAssetInfoOverviewControlViewModel _assetInfoOverviewControl;

        private readonly IApplicationMessageService _applicationMessageService;

        private readonly IApplicationAuthenticationProvider _authProvider;

        private readonly IEnumMappingService _enumMappingService;

        private readonly IAssetService _assetService;

        private readonly string _containerId;

        private readonly string _containerPath;

        /// <summary>
        /// This and the next two fields are filled only at the start of OnSaveCommand. CreateAsset
        /// and the two model builders depend on that having run first.
        /// </summary>
        private AddAssetBasicInfoViewModel _assetBasicInfoViewModelInstance;

        private AddAssetInfoOverviewAssetStatusControlViewModel _addAssetStatusControlViewModel;

        private AssetImageUploadViewModel _assetImageUploadViewModel;

        private readonly IAssetCloudService _assetCloudService;

        private readonly IInternetConnectivityService _internetConnectivityService;

        #endregion // Private Fields

        #region Public Events

        public event CloseAssetInfoViewDelegate CloseAssetInfoViewEevent;
        public event NotifyNewAssetCreation NotifyNewAssetCreationEvent;
        #endregion // Public Events

        #region Public Properties

        public IAddAssetInfoOverviewControlViewModel AddAssetInfoOverviewControlViewModel => _assetInfoOverviewControl;

        /// <summary>
        /// Set only in CreateAsset, just before the new-asset event is raised.
        /// </summary>
        public bool IsSavePerformed { get; set; }

        #endregion // Public Properties

        #region Command Callbacks

        public ICommand CancelCommand { get; private set; }
        public ICommand SaveCommand { get; private set; }

        #endregion // Command Callbacks

        #region Private Methods

        /// <summary>
        /// Disposing the overview also disposes its panes, which clears the asset type list. The
        /// view model is closed by the close event that follows.
        /// </summary>
        private void OnCancelCommand(object obj)
        {      
            (_assetInfoOverviewControl as AddAssetInfoOverviewControlViewModel).Dispose();
            CloseAssetInfoViewEevent?.Invoke();
        }

        /// <summary>
        /// A new top-level asset is its own root, so AssetId and RootAssetId share one Guid. The
        /// type, name and serial number come from the basic-info pane, and the organization comes
        /// from the current user.
        /// </summary>
        private IAsset CreateAssetModel()
        {
            var assetId = Guid.NewGuid().ToString();
            var newAsset = new Asset
            {
                AssetId = assetId,
                RootAssetId = assetId,
                OrganizationId = _authProvider.CurrentUser.OrganizationId,
                ContainerId = _containerId,
                AssetTypeId = _enumMappingService.GetAssetTypeIdFromAssetTypeStatus(_assetBasicInfoViewModelInstance.AssetTypeComboSelectedItem.AssetTypeValue),
                ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active),
                AdminDesc = _assetBasicInfoViewModelInstance.AssetDescription,
                AssetNum = 0,
                PhaseNum = 0,
                CreatedDate = DateTime.UtcNow,
                ModifiedDate = DateTime.UtcNow,
                DataStatus = LocalDataStatus.New,
                SerialNumber = _assetBasicInfoViewModelInstance.AssetSerialNumber
            };
            return newAsset;
        }

        /// <summary>
        /// One UtcNow value is used for the created, entry and modified times, so all three match.
        /// The severity and note come from the status pane.
        /// </summary>
        private IAssetSeverity CreateAssetSeverityModel(string assetId)
        {
            var createdDate = DateTime.UtcNow;
            var assetSeverity = new AssetSeverity
            {
                AssetId = assetId,
                AssetSeverityId = Guid.NewGuid().ToString(),
                SeverityId = _enumMappingService.GetAssetSeverityIdFromAssetSeverityStatus(_addAssetStatusControlViewModel.AssetStatusSelectedItem.SeverityStatus),
                CreatedBy = _authProvider.CurrentUser.UserId,
                ModifiedBy = _authProvider.CurrentUser.UserId,
                CreatedDate = createdDate,
                EntryDate = createdDate,
                ModifiedDate = createdDate,
                Note = _addAssetStatusControlViewModel.AssetStatusDescription,
                ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active),
                OrganizationId = _authProvider.CurrentUser.OrganizationId
            };
            return assetSeverity;
        }

        private void OnSaveCommand(object obj)
        {
            // The null-conditional is needed because the images view model exists only after the
            // images section has been expanded. If it was never expanded, this is null and
            // CreateAsset skips the image step.
            _assetImageUploadViewModel = _assetInfoOverviewControl.AddAssetInfoOverviewLeftPaneControlViewModel.AssetImagesViewModelInstance?.AssetImageUploadViewModel;
            _assetBasicInfoViewModelInstance = _assetInfoOverviewControl.AddAssetInfoOverviewLeftPaneControlViewModel.AssetBasicInfoViewModelInstance as AddAssetBasicInfoViewModel;
            _addAssetStatusControlViewModel = _assetInfoOverviewControl.AddAssetInfoOverviewMiddlePaneControl.AssetInfoOverviewAssetStatusControlBaseViewModel as AddAssetInfoOverviewAssetStatusControlViewModel;

            // A blank or whitespace-only name shows an error and returns before anything is
            // written. The button chosen in the message box is ignored.
            if (string.IsNullOrWhiteSpace(_assetBasicInfoViewModelInstance.AssetDescription))
            {
                _applicationMessageService.Show(LanguageLookup.GetString("ASSET_NAME_CANNOT_BE_EMPTY"), $"{LanguageLookup.GetString("STR_ERROR")}!", MessageButton.OKCancel, MessageImage.None);
                return;
            }

            // With no serial number there is nothing to check for duplicates, so the asset is
            // created at once.
            if (string.IsNullOrWhiteSpace(_assetBasicInfoViewModelInstance.AssetSerialNumber))
            {
                CreateAsset();
            }
            else
            {
                // Both duplicate lookups run only when the connectivity check passes. Otherwise
                // the user is offered a save without a serial number.
                if (_internetConnectivityService.CheckForInternetConnection())
                {
                    // The local store is checked first, by organization and serial number. A
                    // non-null result means the serial is already in use, which leads to the
                    // "already exists" message below.
                    if (_assetService.GetAssetDetailsBasedOnSerialNumber(_authProvider.CurrentUser.OrganizationId, _assetBasicInfoViewModelInstance.AssetSerialNumber) == null)
                    {
                        // The cloud lookup returns a tuple: Item3 is the HTTP status and Item1 is
                        // checked for an existing match. For example, OK with an empty Item1
                        // creates the asset, OK with a non-empty Item1 reports it as existing, and
                        // any other status shows ASSETID_ERROR and saves nothing.
                        var assetDetails = _assetCloudService.GetAssetDetailsBasedOnSerialNumber(_assetBasicInfoViewModelInstance.AssetSerialNumber, _authProvider.CurrentUser);
                        if (assetDetails.Item3 == HttpStatusCode.OK)
                        {
                            if (string.IsNullOrEmpty(assetDetails.Item1))
                            {
                                CreateAsset();
                            }
                            else
                            {
                                _applicationMessageService.Show(LanguageLookup.GetString("ASSET_ALREADY_EXISTS"), LanguageLookup.GetString("ADD_ASSET"), MessageButton.OKCancel, MessageImage.Error);
                            }
                        }
                        else
                        {
                            _applicationMessageService.Show(LanguageLookup.GetString("ASSETID_ERROR"), LanguageLookup.GetString("ADD_ASSET"), MessageButton.OKCancel, MessageImage.Error);
                        }

                    }
                    else
                    {
                        _applicationMessageService.Show(LanguageLookup.GetString("ASSET_ALREADY_EXISTS"), LanguageLookup.GetString("ADD_ASSET"), MessageButton.OKCancel, MessageImage.Error);
                    }
                }
                else
                {
                    // Offline, only Yes saves. It first clears the serial number, so the asset is
                    // stored without one. No or Cancel leaves the dialog open with nothing
                    // written.
                    var messageResult = _applicationMessageService.Show(LanguageLookup.GetString("INTERNET_CONNECTIVITY_NOT_AVAILABLE"), LanguageLookup.GetString("SAVE_CHANGES"), MessageButton.YesNoCancel, MessageImage.Error);
                    if (messageResult.Result == MessageResult.Yes)
                    {
                        _assetBasicInfoViewModelInstance.AssetSerialNumber = string.Empty;
                        CreateAsset();
                    }
                   
                }

            }
        }

        /// <summary>
        /// Requires that OnSaveCommand has filled the pane fields. The asset and its severity go to
        /// the service in a single call before any image is linked.
        /// </summary>
        private void CreateAsset()
        {
            var assetModel = CreateAssetModel();
            // The severity record is tied to the new asset through the asset's generated id.
            var assetServerityModel = CreateAssetSeverityModel(assetModel.AssetId);
            _assetService.UpdateDbOnNewAssetCreation(assetModel, assetServerityModel);

            // An image is recorded only when an upload view model exists and holds a composite
            // model. It is linked by the id of the asset just written.
            if (_assetImageUploadViewModel != null && _assetImageUploadViewModel.CompositeModel != null)
            {
                _assetService.AddDbChangesOnAssetImageUpload(_assetImageUploadViewModel.CompositeModel, assetModel.AssetId);
            }
            var newAssetViewModel = new AssetViewModel(assetModel) { AssetContainerPath = _containerPath };
            // Set before the event is raised, so handlers already see the save as done.
            IsSavePerformed = true;
            NotifyNewAssetCreationEvent?.Invoke(newAssetViewModel);

        }

        #endregion // Private Methods

        #region Constructor

        public AssetAddControlViewModel(string containerPath, string containerId)
        {
            _containerPath = containerPath;
            _containerId = containerId;
            // Created before the services are resolved. The container path reaches the basic-info
            // pane through it.
            _assetInfoOverviewControl = new AddAssetInfoOverviewControlViewModel(containerPath);
            _applicationMessageService = ServiceLocator.Default.ResolveType<IApplicationMessageService>();
            _authProvider = ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>();
            _enumMappingService = ServiceLocator.Default.ResolveType<IEnumMappingService>();
            _assetService = ServiceLocator.Default.ResolveType<IAssetService>();
            CancelCommand = new RelayCommand(OnCancelCommand);
            // SaveCommand has no can-execute check, so the button stays enabled and all validation
            // happens inside OnSaveCommand.
            SaveCommand = new RelayCommand(OnSaveCommand);
            var fcServicesFactory = this.GetServiceLocator().ResolveType<IFcServicesFactory>();
            // The cloud and connectivity services come from the services factory rather than
            // directly from the service locator.
            _assetCloudService = fcServicesFactory.GetFcService<IAssetCloudService>();
            _internetConnectivityService =
                fcServicesFactory.GetFcService<IInternetConnectivityService>();
        }

        #endregion // Constructor
    }
}
