/*
 * Hosts the inspection-round tab by switching one displayed child view model between the
 * inspection list, a create container and an edit-and-display container. The list raises create
 * and edit events, and the handlers build the matching container through the injected creator,
 * hook its events and assign it to ViewModel. Saving a new inspection replaces the create
 * container with an edit container for the saved id. The back event tears down whichever container
 * is active and shows the list again, first reloading the stored inspection when one was added or
 * edited. The back and dispose paths check the create container before the edit container, and the
 * asset and test point calls reach only the create container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.Services.InspectionRounds.Interface;
using ZenmeRex.Desktop.ViewModels.Assets;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.InspectionRounds.Interface;
using Catel.Collections;
using Catel.Data;
using Catel.IoC;
using Catel.Logging;
using Catel.Services;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public class InspectionRoundTabControlViewModel : ZenmeRexViewModelBase, IInspectionRoundTabControlViewModel
    {
        #region Private Variables
        /// <summary>
        /// Builds the list view model and both container view models; held for the life of this
        /// view model.
        /// </summary>
        private readonly IInspectionRoundViewModelCreator _inspectionRoundViewModelCreator;
        /// <summary>
        /// Loads inspection rounds and client details by inspection id; resolved through the
        /// service factory in the constructor.
        /// </summary>
        private readonly IInspectionRoundService _inspectionRoundService;
        /// <summary>
        /// Created once in the constructor and shown whenever no container is active; its create
        /// and edit events drive all switching.
        /// </summary>
        private IInspectionRoundTabDataViewModel _inspectionRoundTabDataViewModel;
         
        /// <summary>
        /// Non-null only while a create container exists; the back, dispose and asset forwarding
        /// paths test this field to know it is active.
        /// </summary>
        private ICreateInspectionRoundContainerViewModel _createInspectionRoundContainerViewModel;
        private ZenmeRexViewModelBase _viewModel;
        /// <summary>
        /// Non-null only while an edit-and-display container exists; set after a save or an edit
        /// click, and cleared on back or dispose.
        /// </summary>
        private IEditAndDsiplayInspectionRoundContainerViewModel _editAndDsiplayInspectionRoundContainerViewModel;
        private IAssetCrudOperationConfirmationControlViewModel _assetCrudOperationConfirmationControlViewModel;


        /// <summary>
        /// Id of the inspection last saved or opened for edit; RefreshInspection reloads this id
        /// when the tab returns to the list.
        /// </summary>
        private string _inspectionId;
        /// <summary>
        /// Set when returning to the list should reload the inspection with _inspectionId; reset
        /// right after that refresh.
        /// </summary>
        private bool _inspectionAddedOrEdited;
        #endregion

        #region Inherited Members
        /// <summary>
        /// Unhooks the list's events and disposes the active container, checking the create
        /// container before the edit container, so no handler stays attached to a disposed view
        /// model.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (_inspectionRoundTabDataViewModel != null)
            {
                _inspectionRoundTabDataViewModel.CreateInspectionEvent -= InspectionRoundTabDataViewModel_CreateInspectionEvent;
                _inspectionRoundTabDataViewModel.EditInspectionEvent -= InspectionRoundTabDataViewModel_EditInspectionEvent;
            }

            if (_createInspectionRoundContainerViewModel != null)
            {
                ClearCreateInspectionRoundViewModel();
            }
            else if (_editAndDsiplayInspectionRoundContainerViewModel != null)
            {
                _editAndDsiplayInspectionRoundContainerViewModel.InspectionBackButtonEvent -= InspectionRoundBaseCRUDViewModel_InspectionBackButtonEvent;
                _editAndDsiplayInspectionRoundContainerViewModel.Dispose();
                _editAndDsiplayInspectionRoundContainerViewModel = null;
            }
        }
        #endregion

        #region Private  methods
        /// <summary>
        /// Returns to the list from either container. A create container that was never saved is
        /// discarded with no refresh, while leaving an edit container always sets the flag, so the
        /// list entry for _inspectionId is reloaded before the list is shown.
        /// </summary>
        private void InspectionRoundBaseCRUDViewModel_InspectionBackButtonEvent()
        {
            if (_createInspectionRoundContainerViewModel != null)
            {
                ClearCreateInspectionRoundViewModel();
            }
            else if (_editAndDsiplayInspectionRoundContainerViewModel != null)
            {
                // A visit to the edit container may have changed the inspection, so its list entry
                // is reloaded below.
                _inspectionAddedOrEdited = true;
                // Unhooked before disposal so the disposed container no longer references this
                // handler.
                _editAndDsiplayInspectionRoundContainerViewModel.InspectionBackButtonEvent -= InspectionRoundBaseCRUDViewModel_InspectionBackButtonEvent;
                _editAndDsiplayInspectionRoundContainerViewModel.Dispose();
                _editAndDsiplayInspectionRoundContainerViewModel = null;
            }

            // When new Inspection is created/edited update list in Tab Data Control
            if (_inspectionAddedOrEdited)
            {
                RefreshInspection();
                _inspectionAddedOrEdited = false;
            }

            // Assigned last, after any refresh, so the list appears with the reloaded entry
            // already in place.
            ViewModel = _inspectionRoundTabDataViewModel as InspectionRoundTabDataViewModel;
        }

        /// <summary>
        /// Reloads the inspection with _inspectionId and puts a new InspectionRoundViewModel at the
        /// same list position, keeping the order. When no entry has that id, FirstOrDefault gives
        /// null, IndexOf returns -1 and the list is left unchanged.
        /// </summary>
        private void RefreshInspection()
        {
            var updateInspection = _inspectionRoundService.RetrieveInspectionRoundByInspectionId(_inspectionId);

            InspectionRoundViewModel tempInspectionRoundViewModel = _inspectionRoundTabDataViewModel.InspectionsList.FirstOrDefault(i => i.Id.Equals(_inspectionId));
            var index = _inspectionRoundTabDataViewModel.InspectionsList.IndexOf(tempInspectionRoundViewModel);
            tempInspectionRoundViewModel = new InspectionRoundViewModel(updateInspection);
            if (index > -1)
            {
                // Setting by index raises a collection Replace notification, so the view redraws
                // only that row.
                _inspectionRoundTabDataViewModel.InspectionsList[index]=tempInspectionRoundViewModel;
            }
          }

        /// <summary>
        /// Opens a fresh create container for each request; its back, save and new-assets events
        /// are hooked here and unhooked together in ClearCreateInspectionRoundViewModel.
        /// </summary>
        private void InspectionRoundTabDataViewModel_CreateInspectionEvent()
        {
            _createInspectionRoundContainerViewModel = _inspectionRoundViewModelCreator.CreateInspectionRoundContainerViewModel();
            _createInspectionRoundContainerViewModel.InspectionBackButtonEvent += InspectionRoundBaseCRUDViewModel_InspectionBackButtonEvent;
            _createInspectionRoundContainerViewModel.InspectionSaveProcessEvent += InspectionRoundBaseCRUDViewModel_InspectionSaveProcessEvent;
            _createInspectionRoundContainerViewModel.NewAssetsAddedEvent += InspectionRoundBaseCRUDViewModel_NewAssetsAddedEvent;
            ViewModel = _createInspectionRoundContainerViewModel as CreateInspectionRoundContainerViewModel;
        }

        /// <summary>
        /// Shows a confirmation with the text supplied by the create container; the isAssetsAdded
        /// flag is not read.
        /// </summary>
        private void InspectionRoundBaseCRUDViewModel_NewAssetsAddedEvent(bool isAssetsAdded, string assetsAddInfo)
        {
            AssetCrudOperationConfirmationControlViewModel =
                new AssetCrudOperationConfirmationControlViewModel(assetsAddInfo);
        }

        /// <summary>
        /// Runs after the create container saves. The create container is cleared first, so the
        /// create-only forwarding calls stop reaching it. The list is then asked to add the new id
        /// at the top, and an edit container for the same id takes over, with the flag set so that
        /// going back refreshes that entry.
        /// </summary>
        private void InspectionRoundBaseCRUDViewModel_InspectionSaveProcessEvent(string inspectionId, IInspectionClientDetail inspectionClientDetail)
        {
            _inspectionId = inspectionId;
            ClearCreateInspectionRoundViewModel();
            _inspectionRoundTabDataViewModel.AddNewInspectionToInspectionList(inspectionId);
            _inspectionAddedOrEdited = true;
            _editAndDsiplayInspectionRoundContainerViewModel =
                _inspectionRoundViewModelCreator.CreateEditAndDsiplayInspectionRoundContainerViewModel(inspectionId, inspectionClientDetail);
            _editAndDsiplayInspectionRoundContainerViewModel.InspectionBackButtonEvent += InspectionRoundBaseCRUDViewModel_InspectionBackButtonEvent;
            // Shows a localized confirmation that includes the client name from
            // inspectionClientDetail.
            AssetCrudOperationConfirmationControlViewModel = new AssetCrudOperationConfirmationControlViewModel(LanguageLookup.GetString("INSPECTION_HAS_BEEN_CREATED", inspectionClientDetail.Name));
            ViewModel = _editAndDsiplayInspectionRoundContainerViewModel as EditAndDsiplayInspectionRoundContainerViewModel;
        }

        /// <summary>
        /// Expects _createInspectionRoundContainerViewModel to be non-null, which callers check
        /// first. Unhooks all three events before disposing, then nulls the field, which the other
        /// paths test to see that no create container is active.
        /// </summary>
        private void ClearCreateInspectionRoundViewModel()
        {
            _createInspectionRoundContainerViewModel.InspectionBackButtonEvent -= InspectionRoundBaseCRUDViewModel_InspectionBackButtonEvent;
            _createInspectionRoundContainerViewModel.InspectionSaveProcessEvent -= InspectionRoundBaseCRUDViewModel_InspectionSaveProcessEvent;
            _createInspectionRoundContainerViewModel.NewAssetsAddedEvent -= InspectionRoundBaseCRUDViewModel_NewAssetsAddedEvent;

            _createInspectionRoundContainerViewModel.Dispose();
            _createInspectionRoundContainerViewModel = null;
        }

        /// <summary>
        /// Opens the edit container for an inspection clicked in the list, loading its client
        /// details from the service first; _inspectionId is stored so that going back reloads that
        /// entry.
        /// </summary>
        private void InspectionRoundTabDataViewModel_EditInspectionEvent(string inspectionId)
        {
            _inspectionId = inspectionId;
            var inspectionClientDetail = _inspectionRoundService.GetInspectionClientDetailsByInspectionId(inspectionId);

            _editAndDsiplayInspectionRoundContainerViewModel =
                _inspectionRoundViewModelCreator.CreateEditAndDsiplayInspectionRoundContainerViewModel(inspectionId, inspectionClientDetail);
            _editAndDsiplayInspectionRoundContainerViewModel.InspectionBackButtonEvent += InspectionRoundBaseCRUDViewModel_InspectionBackButtonEvent;

            ViewModel = _editAndDsiplayInspectionRoundContainerViewModel as EditAndDsiplayInspectionRoundContainerViewModel;
        }

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="inspectionRoundViewModelCreator">Instance of view model creater.</param>
        public InspectionRoundTabControlViewModel(IInspectionRoundViewModelCreator inspectionRoundViewModelCreator)
        {

            // The service comes from the factory in the Catel service locator, not from the
            // constructor parameters.
            var fcServiceFactory = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _inspectionRoundService = fcServiceFactory.GetFcService<IInspectionRoundService>();

            _inspectionRoundViewModelCreator = inspectionRoundViewModelCreator;
            // The list view model is made once here and reused each time the tab returns to the
            // list.
            _inspectionRoundTabDataViewModel = _inspectionRoundViewModelCreator.CreateInspectionRoundTabDataViewModel();

            _inspectionRoundTabDataViewModel.CreateInspectionEvent += InspectionRoundTabDataViewModel_CreateInspectionEvent;
            _inspectionRoundTabDataViewModel.EditInspectionEvent += InspectionRoundTabDataViewModel_EditInspectionEvent;

            // The as casts here and in the handlers need the creator to return these concrete view
            // model types; any other implementation makes the cast null and leaves ViewModel
            // empty.
            ViewModel = _inspectionRoundTabDataViewModel as InspectionRoundTabDataViewModel; 

        }

        /// <summary>
        /// Each assignment replaces the previous confirmation and raises a change, so the view
        /// shows the new message.
        /// </summary>
        public IAssetCrudOperationConfirmationControlViewModel AssetCrudOperationConfirmationControlViewModel
        {
            get { return _assetCrudOperationConfirmationControlViewModel; }
            set
            {
                _assetCrudOperationConfirmationControlViewModel = value;
                RaisePropertyChanged("AssetCrudOperationConfirmationControlViewModel");
            }
        }

        /// <summary>
        /// The child view model the tab currently displays; every switch between list, create and
        /// edit goes through this setter and its change notification.
        /// </summary>
        public ZenmeRexViewModelBase ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                RaisePropertyChanged("ViewModel");
            }
        }

        /// <summary>
        /// Forwards to the create container only while one exists; with no container, or while the
        /// edit container is shown, the call does nothing. The delete and test point methods below
        /// follow the same rule.
        /// </summary>
        public void UpdateAssetDetails(string assetId, string assetName)
        {
            if (_createInspectionRoundContainerViewModel != null)
            {
                _createInspectionRoundContainerViewModel.UpdateAssetDetails(assetId, assetName);
            }
           
        }

        public void DeleteSelectedAssets(List<string> assetIds)
        {
            if (_createInspectionRoundContainerViewModel != null)
            {
                _createInspectionRoundContainerViewModel.DeleteSelectedAssets(assetIds);
            }
            
        }

        public void UpdateTestPointDetails(string assetId, string testPointId, string testPointName)
        {
            if (_createInspectionRoundContainerViewModel != null)
            {
                _createInspectionRoundContainerViewModel.UpdateTestPointDetails(assetId, testPointId, testPointName);
            }
        }

        public void DeleteSelectedTestPoint(string assetId, string testPointId)
        {
            if (_createInspectionRoundContainerViewModel != null)
            {
                _createInspectionRoundContainerViewModel.DeleteSelectedTestPoint(assetId, testPointId);
            }
        }
    }
}
