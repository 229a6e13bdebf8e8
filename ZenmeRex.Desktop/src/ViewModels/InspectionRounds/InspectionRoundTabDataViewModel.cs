/*
 * Lists the organization's inspection rounds for the tab and handles the per-row commands. The
 * constructor resolves services, takes the organization and user ids from the current user and
 * starts a load through the async helper. That load wraps each round in an
 * InspectionRoundViewModel and appends the rows through the helper's UI-thread call. Create and
 * row-click requests are not handled here but raised as events for the owning tab control, which
 * calls AddNewInspectionToInspectionList after a save. Delete, duplicate, search and the more-menu
 * command change InspectionsList or its rows in place.
 */
using System;
using ZenmeRex.Base.Default;
using System.Linq;
using ZenmeRex.Base.Interface;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.Services.InspectionRounds.Interface;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.Language;
using Catel.Data;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.InspectionRounds.Interface;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Catel.IoC;
using Catel.Logging;
using Catel.Services;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System.Collections.Generic;
using ZenmeRex.ModelEntities.InspectionRounds.Default;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public class InspectionRoundTabDataViewModel : ZenmeRexViewModelBase, IInspectionRoundTabDataViewModel
    {
        #region Private members

        private readonly IApplicationAuthenticationProvider _applicationAuthenticationProvider;
        /// <summary>
        /// Fixed at construction from the current user; every load is scoped to this organization.
        /// </summary>
        private readonly string _organizationId;
        private readonly IInspectionRoundService _inspectionRoundService;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Current user's id, recorded as creator and modifier on duplicates and passed to the
        /// delete call.
        /// </summary>
        private readonly string _userId;
        private readonly IEnumMappingService _enumMappingService;
        /// <summary>
        /// Passed to a row's CanSendInspectionRoundToTool by the more-menu command.
        /// </summary>
        private bool _isInspectionToolConnected;
        private bool _moreMenuItemRequested;
        private readonly IApplicationMessageService _applicationMessageService;
        /// <summary>
        /// Backing field for IsSavedInspectionsAvailable.
        /// </summary>
        private bool _isSavedInspectionsAvailable;

        #endregion

        #region Commands

        /// <summary>
        /// Raises CreateInspectionEvent so the tab control can open a create container; with no
        /// subscriber nothing happens.
        /// </summary>
        private void OnCreateInspectionCommand(object obj)
        {
           
             if (CreateInspectionEvent != null)
             {
                CreateInspectionEvent();
             }
            
        }

        /// <summary>
        /// Loads every inspection round of _organizationId and wraps each one before switching
        /// threads, so only the collection changes go through the UI-thread call. Rows are appended
        /// after any already present. An empty result leaves InspectionsList unchanged and
        /// IsSavedInspectionsAvailable false.
        /// </summary>
        private void RetrieveInspections()
        {

           var irInspectionModels = _inspectionRoundService.RetrieveInspectionRoundsByOrganizationId(_organizationId);
            IList<InspectionRoundViewModel> InspectionRoundViewModels = new List<InspectionRoundViewModel>();
            foreach (var irInspectionModel in irInspectionModels)
            {
                InspectionRoundViewModels.Add(new InspectionRoundViewModel(irInspectionModel));
            }

            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                if (InspectionRoundViewModels.Any())
                {
                    IsSavedInspectionsAvailable = true;
                  
                    foreach (var item in InspectionRoundViewModels)
                    {
                        InspectionsList.Add(item);
                    }
                }
            });
        }

        /// <summary>
        /// Disposes each row view model before clearing, since this list created the rows it holds.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            foreach (var item in InspectionsList)
            {
                item.Dispose();
            }

            InspectionsList.Clear();
        }
        
        /// <summary>
        /// Deletes only after the user answers Yes and the service reports success, then removes
        /// the row whose Id equals the command parameter. If no row matches, Remove receives null
        /// and the list is unchanged.
        /// </summary>
        private void OnDeleteCommand(object data)
        {
            var isConfirmed = _applicationMessageService.Show(LanguageLookup.GetString("DELETE_CONFIRMATION"), LanguageLookup.GetString("DELETE_INSPECTION"), MessageButton.YesNo);

            if (isConfirmed.Result == MessageResult.Yes)
            {
                var id = data as string;
                if (_inspectionRoundService.DeleteInspectionRound(id, _userId))
                {
                    InspectionsList.Remove(InspectionsList.FirstOrDefault(x => x.Id.Equals(id)));
                }
            }
        }

        /// <summary>
        /// Copies the inspection whose id is the command parameter into a new record with a fresh
        /// GUID id, Ready status, the current user as creator and modifier, an active object status
        /// and LocalDataStatus.New. One UTC timestamp is used for both CreatedOn and ModifiedOn, so
        /// the two match exactly.
        /// </summary>
        private void OnDuplicateCommand(object data)
        {
            var id = data as string;
            var now = DateTime.UtcNow;
            var inspectionRoundDetail = new IRDetails()
            {
                Id = Guid.NewGuid().ToString(),
                Status = IRStatus.Ready.ToString(),
                CreatedBy = _userId,
                ModifiedBy = _userId,
                ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ModelEntities.ObjectStatus.Active),
                DataStatus = LocalDataStatus.New,
                CreatedOn = now,
                ModifiedOn = now
            };
            // Name and TotalNumberOfAssetsOrTestPoints are read from inspectionRoundDetail after
            // this call, so the new row shows whatever the service leaves in them.
            var success = _inspectionRoundService.CreateDuplicateInspection(id, inspectionRoundDetail);
            if (success)
            {
                // The row shows the modified time in local time and the current user's email as
                // the modifier.
                IInspectionRoundModel newInspectionModel = new InspectionRoundModel(inspectionRoundDetail.Id, 
                                                                            inspectionRoundDetail.Name, 
                                                                            inspectionRoundDetail.Status, 
                                                                            inspectionRoundDetail.TotalNumberOfAssetsOrTestPoints, 
                                                                            inspectionRoundDetail.ModifiedOn.ToLocalTime(), 
                                                                            _applicationAuthenticationProvider.CurrentUser.Email);
                // Inserted at index 0, so the copy appears at the top, as a newly saved inspection
                // does.
                InspectionsList.Insert(0,new InspectionRoundViewModel(newInspectionModel));
            }
            
        }

        private void OnSendInspectionCommand(object data)
        {
        }

        private void OnCompleteInspectionCommand(object data)
        {
        }

        /// <summary>
        /// Expects the id of a row in InspectionsList. Sets that row's send option from the tool
        /// connection flag; the row's own setter keeps the option false for a closed round.
        /// </summary>
        private void OnMoreMenuItemCommand(object data)
        {
            _moreMenuItemRequested = true;
            var id = data as string;
            InspectionsList.FirstOrDefault(x => x.Id.Equals(id)).CanSendInspectionRoundToTool = _isInspectionToolConnected;
        }

        /// <summary>
        /// Filters rows through IsVisible instead of removing them. Null, empty or whitespace-only
        /// text shows every row. Otherwise a row stays visible when its name contains the trimmed
        /// text, ignoring case under the current culture: " pump " becomes "pump", which matches
        /// "Main Pump Round" but not "Valve Check".
        /// </summary>
        private void OnSearchCommand(object data)
        {
            string searchText = data as string;
            searchText=searchText?.Trim();
            if (string.IsNullOrEmpty(searchText) || string.IsNullOrWhiteSpace(searchText))
            {
                // Parallel.ForEach sets IsVisible on several rows at once; each row raises its own
                // change notification only when its value actually changes.
                Parallel.ForEach(InspectionsList, x => x.IsVisible = true);
            }
            else
            {
                Parallel.ForEach(InspectionsList, x =>
                {
                     if (x.InspectionName.IndexOf(searchText, 0, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        x.IsVisible = true;
                    }
                    else
                    {
                        x.IsVisible = false; 
                    }
                });
            }
        }

        /// <summary>
        /// Raises EditInspectionEvent with the clicked row's id. A null argument is ignored, and an
        /// argument that is not an InspectionRoundViewModel is passed on as a null id.
        /// </summary>
        private void OnInspectionClickCommand(object obj)
        {
            if (obj != null)
            {
                var val = obj as InspectionRoundViewModel;
                EditInspectionEvent?.Invoke(val?.Id);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves services, commands and InspectionsList unset; only the constructor below prepares
        /// the view model for use.
        /// </summary>
        public InspectionRoundTabDataViewModel()
        {
        }
        /// <summary>
        /// Constructor with parameter.
        /// </summary>
        /// <param name="asyncUtilsSingleton"></param>
        public InspectionRoundTabDataViewModel(IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            _asyncUtilsSingleton = asyncUtilsSingleton;
            CreateInspectionCommand = new RelayCommand(OnCreateInspectionCommand);
            // The organization and user ids are read once here and stay fixed for the life of this
            // view model.
            _applicationAuthenticationProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _organizationId = _applicationAuthenticationProvider.CurrentUser.OrganizationId;
            _userId = _applicationAuthenticationProvider.CurrentUser.UserId;
            _enumMappingService = CatelServiceLocator.ResolveType<IEnumMappingService>();
            _applicationMessageService = CatelServiceLocator.ResolveType<IApplicationMessageService>();

            var fcServiceFactory = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _inspectionRoundService = fcServiceFactory.GetFcService<IInspectionRoundService>();

            // Created before the load is started, because RetrieveInspections appends to it.
            InspectionsList = new ObservableCollection<InspectionRoundViewModel>();

            // The rows are filled by RetrieveInspections through the async helper rather than in
            // the constructor itself.
            _asyncUtilsSingleton.ExecuteAsync(() => { RetrieveInspections(); });

            DeleteCommand = new RelayCommand(OnDeleteCommand);
            DuplicateCommand = new RelayCommand(OnDuplicateCommand);
            SendInspectionCommand = new RelayCommand(OnSendInspectionCommand);
            CompleteInspectionCommand = new RelayCommand(OnCompleteInspectionCommand);
            MoreMenuItemCommand = new RelayCommand(OnMoreMenuItemCommand);
            SearchCommand = new RelayCommand(OnSearchCommand);
            InspectionClickCommand = new RelayCommand(OnInspectionClickCommand);
        }

        #endregion

        #region Getters/Setters

        public ICommand SearchCommand { get; }
        public ICommand MoreMenuItemCommand { get; }
        public ICommand SendInspectionCommand { get; }
        public ICommand CompleteInspectionCommand { get; }
        public ICommand DeleteCommand { get; }
        public ICommand DuplicateCommand { get; }
        /// <summary>
        /// Tells the view whether any saved inspection was found; the load and
        /// AddNewInspectionToInspectionList only ever set it to true.
        /// </summary>
        public bool IsSavedInspectionsAvailable
        {
            get
            {
                return _isSavedInspectionsAvailable;
            }
            set
            {
                _isSavedInspectionsAvailable = value;
                RaisePropertyChanged("IsSavedInspectionsAvailable");
            }
        }

        /// <summary>
        /// Filled on load, after saves and after duplicates; this view model disposes its rows when
        /// it is disposed.
        /// </summary>
        public ObservableCollection<InspectionRoundViewModel> InspectionsList { get; set; }

        #endregion

        #region IInspectionRoundTabDataViewModel

        public ICommand CreateInspectionCommand { get; }

        /// <summary>
        /// Handled by the tab control, which swaps in a create container; EditInspectionEvent
        /// carries the id of the row to open.
        /// </summary>
        public event CreateInspectionClick CreateInspectionEvent;
        public event EditInspectionClick EditInspectionEvent;
        public ICommand InspectionClickCommand { get; }

        /// <summary>
        /// Called by the tab control after a save. Fetches the saved round by id through the async
        /// helper and, when it is found, inserts it at the top on the UI thread and marks saved
        /// inspections as available; a null result adds nothing.
        /// </summary>
        public void AddNewInspectionToInspectionList(string inspectionId)
        {
            _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                var newInspection = _inspectionRoundService.RetrieveInspectionRoundByInspectionId(inspectionId);
                if (newInspection != null)
                {
                    _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                    {
                        InspectionsList.Insert(0, new InspectionRoundViewModel(newInspection));
                        // Checked so the change notification is raised only when the flag actually
                        // flips from false to true.
                        if (!_isSavedInspectionsAvailable)
                        {
                            IsSavedInspectionsAvailable = true;
                        }
                    });
                }
            });
           
        }

        #endregion

    }
}
