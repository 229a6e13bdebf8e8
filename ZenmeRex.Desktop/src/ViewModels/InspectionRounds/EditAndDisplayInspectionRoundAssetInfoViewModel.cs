/*
 * Loads one inspection round's assets and test points, lets the user add or reorder them, and
 * sends the result back to the inspection round service. The constructor fetches asset details at
 * once to fix the initial asset order and build the selected-assets child view model. It also
 * starts a background task that loads the flat asset/parent map list and groups it into selection
 * containers. EditCommand turns on drag-and-drop. DoneCommand builds the round header, builds one
 * map model per asset and per test point, orders the assets by _selectedAssetOrder with test
 * points appended, and passes both to EditInspection. Map models come from the user's asset groups
 * when IsAssetsAdded is set; otherwise they come from the loaded map list, once the background
 * task has finished.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Catel.Services;
using Catel.IoC;
using Catel.Windows;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.Services.InspectionRounds.Interface;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.InspectionRounds.Interface;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenmeRex.Base.Interface;
using GalaSoft.MvvmLight;
using Catel.MVVM;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    /// <summary>
    /// Edit-and-display variant of the asset panel, reached through
    /// IEditAndDisplayInspectionRoundAssetInfoViewModel; the container view model sets
    /// IsAssetsAdded on it to choose which path DoneCommand takes.
    /// </summary>
    internal class EditAndDisplayInspectionRoundAssetInfoViewModel : InspectionRoundBaseAssetInfoViewModel, IEditAndDisplayInspectionRoundAssetInfoViewModel
    {
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        private readonly IInspectionRoundService _inspectionRoundService;
        private readonly IApplicationAuthenticationProvider _autherAuthenticationProvider;
        private readonly IEnumMappingService _enumMappingService;
        private string _inspectionId;
        private bool _isEditMode;
        /// <summary>
        /// Written by EditInspection and read by PrepareOrderedModelsAndCreateInspection, so
        /// EditInspection has to run first within DoneCommandExecute.
        /// </summary>
        private IIRDetails _irDetails;
        /// <summary>
        /// Background load started in the constructor; ProcessAddAssetsToInspection waits on it
        /// before anything reads _inspectionRoundAssetMapModelList.
        /// </summary>
        private Task _initialInspectionRoundSelectedAssetContainerTask;
        /// <summary>
        /// Starts as an empty list so reads before the load are safe to enumerate;
        /// GetAssetIdAndParentIdListForInspection replaces it with the service result on the
        /// background thread.
        /// </summary>
        private IList<IInspectionRoundAssetMapModel> _inspectionRoundAssetMapModelList = new List<IInspectionRoundAssetMapModel>();
        #region Constructor

        public EditAndDisplayInspectionRoundAssetInfoViewModel(IInspectionRoundViewModelCreator inspectionRoundViewModelCreator, string inspectionId,
            IAsyncUtilsSingleton asyncUtilsSingleton)
            : base(inspectionRoundViewModelCreator)
        {
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _autherAuthenticationProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            var fcServicesFactory = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _inspectionRoundService = fcServicesFactory.GetFcService<IInspectionRoundService>();
            _inspectionId = inspectionId;
            // The service is given the inspection id before any of its query methods are called
            // below.
            _inspectionRoundService.InspectionId = _inspectionId;
            EditCommand = new RelayCommand(EditCommandExecute);
            DoneCommand = new RelayCommand(DoneCommandExecute);

            var assetDetails = _inspectionRoundService.GetInspectionAssetDetailsByInspection(_inspectionId);
            // Holds asset ids in the order the service returned them; the same list object goes to
            // the child view model and later sets the output order in
            // PrepareOrderedModelsAndCreateInspection.
            _selectedAssetOrder = assetDetails.Select(x => x.AssetId).ToList();
            InspectionRoundSelectedAssetsViewModel = _inspectionRoundViewModelCreator.CreateEditInspectionRoundSelectedAssetsViewModel(
                assetDetails, _selectedAssetOrder);
            // Runs off the calling thread so the constructor returns without waiting for the
            // asset/parent map query.
            _initialInspectionRoundSelectedAssetContainerTask =
               _asyncUtilsSingleton.ExecuteAsync(() => { GetAssetIdAndParentIdListForInspection(_inspectionId); });
        }

        #endregion


        #region Properties

        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                _isEditMode = value;
                RaisePropertyChanged("IsEditMode");
            }
        }

        public ICommand EditCommand { get; set; }
        public ICommand DoneCommand { get; set; }



        #endregion

        #region Overrides of InspectionRoundBaseHeaderInfoViewModel

        /// <summary>
        /// Disposes the selected-assets child and clears the reference, so a second dispose call
        /// skips it.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (_inspectionRoundSelectedAssetsViewModel != null)
            {
                _inspectionRoundSelectedAssetsViewModel.Dispose();
                _inspectionRoundSelectedAssetsViewModel = null;
            }
        }

        #endregion

        #region Edit Command

        /// <summary>
        /// Switches into edit mode and lets assets be dropped onto the selected-assets list.
        /// </summary>
        private void EditCommandExecute(object obj)
        {
            IsEditMode = true;
            this.InspectionRoundSelectedAssetsViewModel.AllowDrop = true;
        }

        /// <summary>
        /// Header first, then map models, then the save call; drop is turned off only after the
        /// edit has been sent.
        /// </summary>
        private void DoneCommandExecute(object obj)
        {
            IsEditMode = false;
            // Must come before PrepareOrderedModelsAndCreateInspection, which sends the _irDetails
            // built here.
            EditInspection();

            IList<InspectionRoundAssetMapModel> assetMapModels = new List<InspectionRoundAssetMapModel>();
            var testpointMapModels = new List<InspectionRoundAssetMapModel>();
            // Added assets are rebuilt from the user's asset groups; a plain reorder reuses the
            // map list loaded in the background.
            if (IsAssetsAdded)
            {
                PrepareModelsOnAddingAssets(assetMapModels, testpointMapModels);
            }
            else
            {
                PrepareModelsOnReorderOfAssets(assetMapModels, testpointMapModels);
            }

            PrepareOrderedModelsAndCreateInspection(assetMapModels, testpointMapModels);
            this.InspectionRoundSelectedAssetsViewModel.AllowDrop = false;
        }

        /// <summary>
        /// Lays out assets in _selectedAssetOrder, then all test points. Example: order [A2, A1],
        /// asset models {A1, A2} and test point T1 give A2, A1, T1.
        /// </summary>
        private void PrepareOrderedModelsAndCreateInspection(IList<InspectionRoundAssetMapModel> assetMapModels, List<InspectionRoundAssetMapModel> testpointMapModels)
        {
            var orderedModels = new List<InspectionRoundAssetMapModel>();
            foreach (var id in _selectedAssetOrder)
            {
                // FirstOrDefault adds null to the list when no asset model carries this id.
                orderedModels.Add(assetMapModels.FirstOrDefault(x => x.AssetId.Equals(id)));
            }

            if (testpointMapModels.Any())
            {
                orderedModels.AddRange(testpointMapModels);
            }

            // The lists are cleared only after this call returns, since orderedModels is the list
            // handed to the service.
            _inspectionRoundService.EditInspection(_irDetails, orderedModels);

            assetMapModels.Clear();
            testpointMapModels.Clear();
            orderedModels.Clear();
        }

        /// <summary>
        /// One top-level model per selected asset in every group, with ParentId null and Id set to
        /// the inspection id. IsExpandable is true only when the asset has selected test points,
        /// and those test points are collected separately through CreateTestpointMapModel.
        /// </summary>
        private void PrepareModelsOnAddingAssets(IList<InspectionRoundAssetMapModel> assetMapModels, List<InspectionRoundAssetMapModel> testpointMapModels)
        {
            foreach (var assetGroup in _selectedAssetGroups)
            {
                foreach (var selectedAsset in assetGroup.SelectedAssets)
                {
                    var assetMapModel = new InspectionRoundAssetMapModel
                    {
                        AssetId = selectedAsset.Id,
                        Id = _inspectionId,
                        ParentId = null,
                        IsExpandable = selectedAsset.SelectedTestPoints.Any(),
                        IsSelected = selectedAsset.IsSelected,
                        AssetContainerId = assetGroup.Id
                    };

                    assetMapModels.Add(assetMapModel);
                    if (selectedAsset.SelectedTestPoints.Any())
                    {
                        var testpointModels = this.CreateTestpointMapModel(selectedAsset.Id, selectedAsset.SelectedTestPoints,
                            assetGroup.Id);
                        if (testpointModels.Any())
                        {
                            testpointMapModels.AddRange(testpointModels);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies each loaded entry into a new model, sending it to the asset list when ParentId is
        /// null or empty and to the test-point list otherwise. Test points are always written with
        /// IsExpandable false.
        /// </summary>
        private void PrepareModelsOnReorderOfAssets(IList<InspectionRoundAssetMapModel> assetMapModels, List<InspectionRoundAssetMapModel> testpointMapModels)
        {
            // Blocks until the background load has filled _inspectionRoundAssetMapModelList;
            // without this wait the loop could run over the initial empty list.
            ProcessAddAssetsToInspection();
            foreach (InspectionRoundAssetMapModel inspectionRoundAssetMapModel in _inspectionRoundAssetMapModelList)
            {
                if (string.IsNullOrEmpty(inspectionRoundAssetMapModel.ParentId))
                {
                    var assetMapModel = new InspectionRoundAssetMapModel
                    {
                        AssetId = inspectionRoundAssetMapModel.AssetId,
                        Id = inspectionRoundAssetMapModel.Id,
                        ParentId = null,
                        IsExpandable = inspectionRoundAssetMapModel.IsExpandable,
                        IsSelected = inspectionRoundAssetMapModel.IsSelected,
                        AssetContainerId = inspectionRoundAssetMapModel.AssetContainerId
                    };
                    assetMapModels.Add(assetMapModel);
                }
                else
                {
                    var testpointMapModel = new InspectionRoundAssetMapModel
                    {
                        AssetId = inspectionRoundAssetMapModel.AssetId,
                        Id = inspectionRoundAssetMapModel.Id,
                        ParentId = inspectionRoundAssetMapModel.ParentId,
                        IsExpandable = false,
                        IsSelected = inspectionRoundAssetMapModel.IsSelected,
                        AssetContainerId = inspectionRoundAssetMapModel.AssetContainerId
                    };
                    testpointMapModels.Add(testpointMapModel);
                }
            }
        }

        /// <summary>
        /// Builds the header saved with the edit: status Open, object status Assigned, data status
        /// New, with the current user and a UTC timestamp.
        /// </summary>
        private IIRDetails EditInspection()
        {
            // Counts selected entries in the loaded map list, for example 3 entries with 2
            // selected give 2, and gives 0 when the list is null.
            var numberOfSelectedAssetsOrTestPoints = _inspectionRoundAssetMapModelList?.Where(a => a.IsSelected).ToList().Count() ?? 0;
            _irDetails = new IRDetails()
            {
                Id = _inspectionId,
                Status = IRStatus.Open.ToString(),
                ModifiedBy = _autherAuthenticationProvider.CurrentUser.UserId,
                ModifiedOn = DateTime.UtcNow,
                ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Assigned),
                DataStatus = LocalDataStatus.New,
                TotalNumberOfAssetsOrTestPoints = IsAssetsAdded ? _totalAssetsAndTestpointsSelected : numberOfSelectedAssetsOrTestPoints
            };
            return _irDetails;
        }

        /// <summary>
        /// Turns each test point into a child model whose ParentId is the owning asset id and whose
        /// AssetId is the test point's own id, within the given container.
        /// </summary>
        private IList<InspectionRoundAssetMapModel> CreateTestpointMapModel(string assetId, IList<IIRTestPoint> tespoints, string containerId)
        {
            IList<InspectionRoundAssetMapModel> testpointMapModels = new List<InspectionRoundAssetMapModel>();
            foreach (var testpoint in tespoints)
            {
                var testpointModel = new InspectionRoundAssetMapModel
                {
                    AssetId = testpoint.Id,
                    Id = _inspectionId,
                    ParentId = assetId,
                    IsExpandable = false,
                    IsSelected = testpoint.IsSelected,
                    AssetContainerId = containerId
                };
                testpointMapModels.Add(testpointModel);
            }

            return testpointMapModels;
        }


        #endregion

        /// <summary>
        /// Blocks the calling thread, polling every 10 ms, until the initial load has finished. The
        /// loop ends when the task completes, faults or is cancelled.
        /// </summary>
        protected override void ProcessAddAssetsToInspection()
        {
            // Reached from DoneCommandExecute through PrepareModelsOnReorderOfAssets, so it is the
            // command handler's thread that waits here.
            while (!_initialInspectionRoundSelectedAssetContainerTask.IsCompleted)
            {
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs on the background task and reads _inspectionId. It makes one container per distinct
        /// AssetContainerId and stores the selected ids in it. Example: A1 (C1, selected), T1
        /// (parent A1, C1, selected) and A2 (C2, not selected) give C1 with pairs (A1,A1) and
        /// (T1,A1) and count 2, and C2 with no pairs and count 1.
        /// </summary>
        private void GetAssetIdAndParentIdListForInspection(string inspectionId)
        {
            var inspectionRoundSelectedAssetContainers = new List<IInspectionRoundSelectedAssetContainer>();
            _inspectionRoundAssetMapModelList = _inspectionRoundService.GetInspectionAssetAndParentByInspectionId(_inspectionId);
            if (_inspectionRoundAssetMapModelList.Any())
            {
                // Containers are created in the order their ids first appear in the map list.
                var containerGroup = _inspectionRoundAssetMapModelList.Select(m => m.AssetContainerId).ToList().Distinct();
                foreach (var assetGroupId in containerGroup)
                {
                    var inspectionRoundSelectedAssetContainer = new InspectionRoundSelectedAssetContainer
                    {
                        AssetContainerId = assetGroupId,
                        SelectedAssetsOrTestpoints = new List<KeyValuePair<string, string>>()
                    };
                    inspectionRoundSelectedAssetContainers.Add(inspectionRoundSelectedAssetContainer);
                }

                foreach (IInspectionRoundAssetMapModel inspectionRoundSelectedAsset in _inspectionRoundAssetMapModelList)
                {
                    // The cast expects every entry to be the concrete
                    // InspectionRoundAssetMapModel; any other implementation would throw
                    // InvalidCastException here.
                    var assetAndParent = (InspectionRoundAssetMapModel)inspectionRoundSelectedAsset;
                    foreach (InspectionRoundSelectedAssetContainer container in inspectionRoundSelectedAssetContainers)
                    {
                        if (container.AssetContainerId.Equals(assetAndParent.AssetContainerId))
                        {
                            if (assetAndParent.IsSelected)
                            {
                                // The key is the entry's own id; the value is its parent asset id,
                                // or its own id again when it is a top-level asset.
                                container.SelectedAssetsOrTestpoints.Add(
                                    new KeyValuePair<string, string>(assetAndParent.AssetId,
                                        string.IsNullOrEmpty(assetAndParent.ParentId) ? assetAndParent.AssetId : assetAndParent.ParentId));
                            }

                            // Counts every entry in the container, selected or not.
                            container.AssetOrTestpointCount++;
                        }
                    }
                }
            }

            // The field gets the fully built list in one assignment at the end, so it is never
            // seen half filled.
            _inspectionRoundSelectedAssetContainers = inspectionRoundSelectedAssetContainers;
        }


    }
}
