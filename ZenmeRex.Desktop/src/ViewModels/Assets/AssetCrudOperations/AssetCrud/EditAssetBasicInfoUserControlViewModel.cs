/*
 * Backs the basic-information tab of the asset edit view, where the user changes an asset's name,
 * type and serial number. The constructor loads the current values, builds one combo entry per
 * AssetType value, and keeps the starting values so a rejected save can restore them.
 * OnSaveCommand checks the name, then saves directly if the serial number is unchanged. A changed
 * serial number is checked for duplicates first locally and then in the cloud. Offline, saving
 * needs the user's consent to keep the old number. Every accepted save ends in UpdateAssetDetails,
 * which sets IsSavePerformed and closes the view model.
 */
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.ModelEntities;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.ModelEntities.Membership;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
using Catel.Services;
using Newtonsoft.Json.Bson;
using System;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Language;
using ZenmeRex.Utils;
namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    /// <summary>
    /// This class represents the Edit Asset Info, i.e (basic info) tab on the AssetEdit view.
    /// </summary>
    public class EditAssetBasicInfoUserControlViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// Starting values captured by the constructor. They decide whether the serial number has
        /// changed, and they are restored after a duplicate-asset rejection.
        /// </summary>
        private readonly string _previousSerialNumber;
        private readonly IInternetConnectivityService _internetConnectivityService;
        private readonly IEnumMappingService _enumMappingService;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly AssetViewModel _selectedModel;
        private readonly IAssetService _assetService;
        private readonly IAssetCloudService _assetCloudService;
        private readonly IApplicationMessageService _applicationMessageService;
        private readonly string _previousAssetName;
        private readonly AssetTypeComboboxViewModel _previousAssetTypeComboSelectedItem;
        private readonly IFeatureToggleService _featureToggleService;
        #region Constructor
        /// <summary>
        /// Services come from the service locator with no null checks, so each must be registered
        /// before this view model is built. The connectivity and cloud asset services come from the
        /// services factory instead.
        /// </summary>
        public EditAssetBasicInfoUserControlViewModel(AssetViewModel selectedModel, IAssetHelper _assetHelper) : base(null)
        {
            _selectedModel = selectedModel;
            LocationPath = _selectedModel.AssetContainerPath;

            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _assetService = this.GetServiceLocator().ResolveType<IAssetService>();
            _applicationMessageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();

            // The name is read from the asset service by id rather than taken from selectedModel,
            // so the dialog starts from the stored value.
            AssetName = _assetService.GetAssetDescriptionByAssetId(selectedModel.AssetId);
            // Enum.GetValues returns the values sorted by their underlying numbers, so the combo
            // lists the types in that order, with labels from the asset helper.
            var allTypes = (AssetType[])System.Enum.GetValues(typeof(AssetType));
            AssetTypes = new List<AssetTypeComboboxViewModel>();

            foreach (var assetType in allTypes)
            {
                var item = new AssetTypeComboboxViewModel(_assetHelper.GetResourceStringForAssetType(assetType), assetType);
                AssetTypes.Add(item);
            }

            // The predicate calls GetAssetTypeByAssetId for each entry until one matches. If none
            // matches, FirstOrDefault leaves the selection null, and UpdateAssetDetails reads
            // AssetTypeValue from this selection.
            AssetTypeComboSelectedItem = AssetTypes.FirstOrDefault(x => x.AssetTypeValue == _assetService.GetAssetTypeByAssetId(_selectedModel.AssetId));

            //CommandHandlers
            SaveCommand = new RelayCommand(OnSaveCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);

            // Without an AssetDisplayViewModelInstance, both the serial number and its saved
            // original stay null. OnSaveCommand counts that as unchanged only while the field
            // stays null.
            if (_selectedModel.AssetDisplayViewModelInstance != null)
            {
                AssetSerialNumber = _selectedModel.AssetDisplayViewModelInstance.AssetSerialNumber;
                _previousSerialNumber = _selectedModel.AssetDisplayViewModelInstance.AssetSerialNumber;
            }

            _previousAssetName = AssetName;
            _previousAssetTypeComboSelectedItem = AssetTypeComboSelectedItem;
            var _fluekServicesFactory = this.GetServiceLocator().ResolveType<IFcServicesFactory>();
            _internetConnectivityService = _fluekServicesFactory.GetFcService<IInternetConnectivityService>();
            _assetCloudService = _fluekServicesFactory.GetFcService<IAssetCloudService>();
            _featureToggleService = this.GetServiceLocator().ResolveType<IFeatureToggleService>();
            // The flag is the negation of IsFeatureToBeToggled for the named feature, so it is
            // true when the service reports no toggle for it.
            _isFeatureToggleEnabled = !_featureToggleService.IsFeatureToBeToggled("Asset Tagging");
        }
        #endregion

        private void OnCancelCommand(object obj)
        {
            CloseViewModel(true);
        }

        /// <summary>
        /// Rejects a save whose serial number belongs to another asset. It keeps IsSavePerformed
        /// false, shows an error, and restores name, type and serial number to their starting
        /// values while the dialog stays open.
        /// </summary>
        private void ShowExitingAssetMessage()
        {
            IsSavePerformed = false;
            _applicationMessageService.Show(LanguageLookup.GetString("ASSET_ALREADY_EXISTS"), LanguageLookup.GetString("SAVE_CHANGES"), MessageButton.OK,
                    MessageImage.Error);
            AssetSerialNumber = _previousSerialNumber;
            AssetName = _previousAssetName;
            AssetTypeComboSelectedItem = _previousAssetTypeComboSelectedItem;
        }

        private void OnSaveCommand(object obj)
        {
            // A blank or whitespace-only name stops the save before any serial number check or
            // database write.
            if (string.IsNullOrWhiteSpace(AssetName))
            {
                _applicationMessageService.Show(LanguageLookup.GetString("ASSET_NAME_CANNOT_BE_EMPTY"), LanguageLookup.GetString("STR_ERROR") + "!", MessageButton.OK, MessageImage.None);
                return;
            }
            // The comparison trims both sides, so " 123 " and "123" count as the same number:
            // whitespace-only edits skip the duplicate checks and save directly. Null on both
            // sides also counts as unchanged.
            if (_previousSerialNumber?.Trim() == AssetSerialNumber?.Trim())
            {
                UpdateAssetDetails();
            }
            else
            {
                if (_internetConnectivityService.CheckForInternetConnection())
                {
                    // The local lookup by organization and serial number runs first. A non-null
                    // result means a stored asset already has this number, and the cloud is not
                    // queried.
                    var tempAssetId = _assetService.GetAssetDetailsBasedOnSerialNumber(_authProvider.CurrentUser.OrganizationId, AssetSerialNumber);
                    if (tempAssetId == null)
                    {
                        Tuple<string, string, HttpStatusCode>
                            AssetIdBasedOnSerialNumber = _assetCloudService.GetAssetDetailsBasedOnSerialNumber(AssetSerialNumber, _authProvider.CurrentUser);
                        // Any status other than OK shows an error and stops without a write,
                        // leaving the edited fields as they are.
                        if (AssetIdBasedOnSerialNumber.Item3 != HttpStatusCode.OK)
                        {
                            _applicationMessageService.Show(LanguageLookup.GetString("ASSETID_ERROR"), LanguageLookup.GetString("SAVE_CHANGES"), MessageButton.OK, MessageImage.Error);

                            return;
                        }

                        // An empty asset id from the cloud means no asset there has this serial
                        // number, so the save goes ahead; any id there means a duplicate.
                        if (string.IsNullOrEmpty(AssetIdBasedOnSerialNumber.Item1))
                        {
                            UpdateAssetDetails();
                        }
                        else
                        {
                            ShowExitingAssetMessage();
                        }
                    }
                    else
                    {
                        ShowExitingAssetMessage();
                    }
                }
                else
                {
                    // Offline, the serial number cannot be checked. OK saves the name and type
                    // with the original serial number, while Cancel returns and leaves the dialog
                    // open for editing.
                    var res = _applicationMessageService.Show(LanguageLookup.GetString("INTERNET_CONNECTIVITY_NOT_AVAILABLE"), LanguageLookup.GetString("SAVE_CHANGES"),
                        MessageButton.OKCancel,
                        MessageImage.Error);

                    if (res.Result == MessageResult.OK)
                    {
                        AssetSerialNumber = _previousSerialNumber;
                        UpdateAssetDetails();
                    }
                }
            }
        }

        /// <summary>
        /// The single write path for every accepted save. It maps the selected AssetType to its id
        /// through the enum mapping service, then sends the name, type id, asset id and serial
        /// number to the asset service before closing.
        /// </summary>
        private void UpdateAssetDetails()
        {
            IsSavePerformed = true;
            _assetService.UpdateAssetBasicInfoDetails(AssetName, _enumMappingService.GetAssetTypeIdFromAssetTypeStatus(AssetTypeComboSelectedItem.AssetTypeValue), _selectedModel.AssetId, AssetSerialNumber);
            CloseViewModel(true);
        }

        #region Properties

        private string _locationPath;
        // For Addition Path addition
        public string LocationPath
        {
            get
            {
                return _locationPath;
            }
            set
            {
                _locationPath = value;
                RaisePropertyChanged("LocationPath");
            }
        }

        private string _assetName;
        public string AssetName
        {
            get
            {
                return _assetName;
            }
            set
            {
                _assetName = value;
                RaisePropertyChanged("AssetName");
            }
        }

        private List<AssetTypeComboboxViewModel> _assetTypes;
        public List<AssetTypeComboboxViewModel> AssetTypes
        {
            get
            {
                return _assetTypes;
            }
            set
            {
                _assetTypes = value;
            }
        }

        private AssetTypeComboboxViewModel _assetTypeComboSelectedItem;
        public AssetTypeComboboxViewModel AssetTypeComboSelectedItem
        {
            get
            {
                return _assetTypeComboSelectedItem;
            }
            set
            {
                _assetTypeComboSelectedItem = value;
                RaisePropertyChanged("AssetTypeComboSelectedItem");
            }
        }

        private string _assetSerialNumber;
        public string AssetSerialNumber
        {
            get { return _assetSerialNumber; }
            set
            {
                _assetSerialNumber = value;
                RaisePropertyChanged("AssetSerialNumber");
            }
        }

        /// <summary>
        /// This is used to confirm the save operation.
        /// </summary>
        public bool IsSavePerformed { get; set; }


        //Used for property mapping.
        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }
        private bool _isFeatureToggleEnabled;

        /// <summary>
        /// Exposes the flag that the constructor computed from the feature toggle service, for
        /// binding.
        /// </summary>
        public bool IsFeatureToggleEnabled
        {
            get => _isFeatureToggleEnabled;
            set
            {
                _isFeatureToggleEnabled = value;
                RaisePropertyChanged("IsFeatureToggleEnabled");
            }
        }
        #endregion Properties
    }
}
