/*
 * Backs the dialog that creates an inspection round or edits its client details. In create mode a
 * new details record with a fresh Guid id is built up front, and on save the selected assets of
 * every container become root asset map records plus child records for their test points. The root
 * records are arranged by the supplied asset order, the test point records are appended, and the
 * list goes to the service's CreateInspection before an analytics event is logged and the dialog
 * closes with the result. The edit constructor reuses the record created by the chained
 * constructor and, on save, stores only name, client and site under the given inspection id.
 */
namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Catel.Collections;
    using Catel.IoC;
    using CommonServices.EnumMapping;
    using ZenmeRex.Base.Default;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.ModelEntities.Analytics.Default;
    using ZenmeRex.ModelEntities.InspectionRounds;
    using ZenmeRex.ModelEntities.InspectionRounds.Default;
    using ZenmeRex.ModelEntities.Membership;
    using ZenmeRex.Services.Analytics;
    using ZenmeRex.Services.Factory.Interface;
    using ZenmeRex.Services.InspectionRounds.Interface;
    using ZenmeRex.Services.MixPanelAnalytics;
    using ZenmeRex.Utils;
    using ViewModels.InspectionRounds.Interface;

    public class SaveInspectionViewModel : ZenmeRexCatelViewModelBase, ISaveInspectionViewModel
    {
        #region Fields

        private readonly IApplicationAuthenticationProvider _autherAuthenticationProvider;
        private readonly IInspectionRoundService _inspectionRoundService;
        private readonly IList<IIRAssetContainer> _assetData;
        private readonly IEnumMappingService _enumMappingService;
        private readonly IMixPanelAnalytics _mixPanelAnalytics;
        private readonly IMixPanelAnalyticsService _mixPanelAnalyticsService;
        private IIRDetails _irDetails;

        /// <summary>
        /// Passed in by the caller rather than counted here; it is stored on the details record and
        /// sent in the analytics event.
        /// </summary>
        private int _totalAssetsAndTestPointsSelected;
        private bool _isEditMode;
        private string _inspectionId;
        /// <summary>
        /// Asset ids in the order the root records must be sent to the service.
        /// </summary>
        private List<string> _selectedAssetOrder;
        #endregion Fields

        #region Constructor

        public SaveInspectionViewModel(IIRDetails irDetails, IList<IIRAssetContainer> assetData, int totalAssetsAndTestPointsSelected, List<string> selectedAssetOrder) : base(null)
        {
            // A null details argument selects create mode; the edit constructor always passes
            // null, so it runs through this branch as well.
            IsNew = irDetails == null;
            _assetData = assetData;
            _totalAssetsAndTestPointsSelected = totalAssetsAndTestPointsSelected;
            _selectedAssetOrder = selectedAssetOrder;
            _autherAuthenticationProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            var factory = ServiceLocator.ResolveType<IFcServicesFactory>();
            _inspectionRoundService = factory.GetFcService<IInspectionRoundService>();
            _enumMappingService = ServiceLocator.ResolveType<IEnumMappingService>();
            _mixPanelAnalytics = ServiceLocator.ResolveType<IMixPanelAnalytics>();
            _mixPanelAnalyticsService = factory.GetFcService<IMixPanelAnalyticsService>();
            // Must come after the resolutions above, because CreateNewInspection reads the current
            // user from the authentication provider and maps the object status through the enum
            // service.
            _irDetails = IsNew ? CreateNewInspection() : irDetails;
        }

        /// <summary>
        /// For editing the client details
        /// </summary>
        /// <param name="inspectionId"></param>
        /// <param name="clientDetail"></param>
        public SaveInspectionViewModel(string inspectionId, IInspectionClientDetail clientDetail) : this(null, null, 0, null)
        {
            // The chained call left a new record with a generated Guid id; this id replaces it
            // only when the edit is saved, and the null asset data and order are never read on the
            // edit path.
            _inspectionId = inspectionId;
            _isEditMode = true;
            // These setters write straight into the details record and raise change notifications,
            // so the dialog opens showing the stored values.
            Name = clientDetail.Name;
            ClientName = clientDetail.ClientName;
            SiteName = clientDetail.SiteName;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// In edit mode this returns the generated Guid until a save copies the stored inspection
        /// id into the record.
        /// </summary>
        public string InspectionId => _irDetails.Id;

        public bool IsNew { get; set; }


        public ICommand SaveInspection
        {
            // A new command is created on every read; its can-execute check asks whether Name is
            // still non-blank.
            get { return new RelayCommand(obj => OnSaveInspection(), obj => CanExecuteSaveInspection()); }
        }

        public ICommand CancelInspection
        {
            get { return new RelayCommand(obj => OnCancelInspection()); }
        }

        /// <summary>
        /// Inspection name
        /// </summary>
        public string Name
        {
            // No backing field: the value lives on the details record, so edits in the dialog
            // change the object that is later saved.
            get => _irDetails.Name;
            set
            {
                _irDetails.Name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Client Name
        /// </summary>
        public string ClientName
        {
            get => _irDetails.ClientName;
            set
            {
                _irDetails.ClientName = value;
                RaisePropertyChanged("ClientName");
            }
        }

        /// <summary>
        /// Site Name
        /// </summary>
        public string SiteName
        {
            get => _irDetails.SiteName;
            set
            {
                _irDetails.SiteName = value;
                RaisePropertyChanged("SiteName");
            }
        }

        #endregion Properties

        #region Methods

        private void OnCancelInspection()
        {
            // Closes with a false result, and nothing is sent to the service.
            CloseViewModel(false);
        }

        private IIRDetails CreateNewInspection()
        {
            // A new inspection starts as Ready, Active and locally New, created and modified by
            // the current user; its timestamps are only set when it is saved.
            return new IRDetails()
            {
                Id = Guid.NewGuid().ToString(),
                Status = IRStatus.Ready.ToString(),
                CreatedBy = _autherAuthenticationProvider.CurrentUser.UserId,
                ModifiedBy = _autherAuthenticationProvider.CurrentUser.UserId,
                ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active),
                DataStatus = LocalDataStatus.New
            };
        }

        private void OnSaveInspection()
        {
            // Edit mode skips building asset map records entirely and saves only the client
            // fields.
            if (_isEditMode)
            {
                EditClientDetails();
                return;
            }

            // Both timestamps get the same UTC instant, so a new inspection starts with equal
            // created and modified times.
            _irDetails.CreatedOn = _irDetails.ModifiedOn = DateTime.UtcNow;
            _irDetails.TotalNumberOfAssetsOrTestPoints = _totalAssetsAndTestPointsSelected;
            IList<InspectionRoundAssetMapModel> assetMapModels = new List<InspectionRoundAssetMapModel>();
            var testpointMapModels = new List<InspectionRoundAssetMapModel>();
            // Needs the asset data given to the first constructor; this loop runs only in create
            // mode.
            foreach (var assetData in _assetData)
            {
                foreach (var selectedAsset in assetData.SelectedAssets)
                {
                    // Root record: Id is the inspection id, AssetId the asset, ParentId null, and
                    // IsExpandable true exactly when the asset has test points.
                    var inspetionRoundAssetMapModelModel = new InspectionRoundAssetMapModel()
                    {
                        AssetId = selectedAsset.Id,
                        Id = _irDetails.Id,
                        ParentId = null,
                        IsExpandable = selectedAsset.SelectedTestPoints.Any(),
                        IsSelected = selectedAsset.IsSelected,
                        AssetContainerId = assetData.Id
                    };

                    assetMapModels.Add(inspetionRoundAssetMapModelModel);

                    if (selectedAsset.SelectedTestPoints.Any())
                    {
                        // Builds one child record per test point, with the asset's id as ParentId
                        // so that the parent can be found when the records are read back.
                        IList<InspectionRoundAssetMapModel> selectedTestPointMapModels =
                            CreateTestpointMapModel(selectedAsset.Id, selectedAsset.SelectedTestPoints, assetData.Id);

                        if (selectedTestPointMapModels.Any())
                        {
                            testpointMapModels.AddRange(selectedTestPointMapModels);
                        }
                    }
                }
            }

            PrepareOrderedModelsAndCreateInspection(assetMapModels, testpointMapModels);
        }

        private void PrepareOrderedModelsAndCreateInspection(IList<InspectionRoundAssetMapModel> assetMapModels,
            List<InspectionRoundAssetMapModel> testpointMapModels)
        {
            List<InspectionRoundAssetMapModel> orderedModels = new List<InspectionRoundAssetMapModel>();

            // Root records follow the given order, for example order [B, A] over records built as
            // A then B gives [B, A]; ids that have no record are looked up with FirstOrDefault.
            foreach (var id in _selectedAssetOrder)
            {
                orderedModels.Add(assetMapModels.FirstOrDefault(x => x.AssetId.Equals(id)));
            }

            if (testpointMapModels.Any())
            {
                // Test point records follow all root records, in the order containers and assets
                // were visited.
                orderedModels.AddRange(testpointMapModels);
            }

            // The boolean result is passed on as the dialog result below.
            var result = _inspectionRoundService.CreateInspection(_irDetails, orderedModels);

            // The event is built from the details record and the selected count as they are after
            // the create call.
            _mixPanelAnalytics.LogAsync(LogTypes.CREATE_INSPECTION, GetLogTrack());
            assetMapModels.Clear();
            testpointMapModels.Clear();
            orderedModels.Clear();
            CloseViewModel(result);
        }

        private IList<InspectionRoundAssetMapModel> CreateTestpointMapModel(string assetId, IList<IIRTestPoint> tespoints, string containerId)
        {
            IList<InspectionRoundAssetMapModel> assetMapModels = new List<InspectionRoundAssetMapModel>();
            // Test point records are never expandable and share the container id of their asset.
            foreach (var testpoint in tespoints)
            {
                var inspetionRoundAssetMapModelModel = new InspectionRoundAssetMapModel()
                {
                    AssetId = testpoint.Id,
                    Id = _irDetails.Id,
                    ParentId = assetId,
                    IsExpandable = false,
                    IsSelected = testpoint.IsSelected,
                    AssetContainerId = containerId
                };

                assetMapModels.Add(inspetionRoundAssetMapModelModel);
            }
            return assetMapModels;
        }


        /// <summary>
        /// Get the logtrack object with all the informations that are needed.
        /// </summary>
        /// <returns>Logtrack object</returns>
        private LogTrack GetLogTrack()
        {
            // The event properties are merged from the service's general and product information
            // and this inspection's own fields.
            var logTrack = new LogTrack { Event = "Create Inspection" };
            var logDictionary = new Dictionary<string, object>();
            logDictionary.AddRange(_mixPanelAnalyticsService.GetSuperSetInformation(false));
            logDictionary.AddRange(_mixPanelAnalyticsService.GetProductInformation());
            logDictionary.AddRange(GetInspectionInformation());
            logTrack.Properties = logDictionary;
            return logTrack;
        }

        /// <summary>
        /// Data to be inserted into Mixed Panel analytics
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetInspectionInformation()
        {
            return new Dictionary<string, object>
            {
                { "Inspection Name",  _irDetails.Name },
                { "Number of Assets/Test Points",  _totalAssetsAndTestPointsSelected },
                { "Client Name",  _irDetails.ClientName },
                { "Site Name",  _irDetails.SiteName },
            };

        }

        /// <summary>
        /// returns the flag to check whether save inspection command can be executed
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteSaveInspection()
        {
            // A name that is empty or only whitespace keeps the save command disabled.
            return !string.IsNullOrWhiteSpace(_irDetails.Name);
        }

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Save the client details to the database
        /// </summary>
        private void EditClientDetails()
        {
            // Swaps the generated Guid for the stored inspection id so that the service edits the
            // existing inspection, which is marked Modified with a fresh modified time.
            _irDetails.Id = _inspectionId;
            _irDetails.ModifiedOn = DateTime.UtcNow;
            _irDetails.Name = Name;
            _irDetails.ClientName = ClientName;
            _irDetails.SiteName = SiteName;
            _irDetails.DataStatus = LocalDataStatus.Modified;
            var result = _inspectionRoundService.EditClientDetailsForInspection(_irDetails);
            // The flag is cleared before the dialog closes with the service's result.
            _isEditMode = false;
            CloseViewModel(result);
        }

        #endregion Methods
    }
}
