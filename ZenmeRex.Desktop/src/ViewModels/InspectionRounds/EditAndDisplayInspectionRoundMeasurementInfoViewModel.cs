/*
 * Shows an inspection round's client name, site name and inspection name, and edits them through a
 * modal dialog. EditClientDetailsCommand copies the current values into the shared client detail
 * object and builds the save-inspection view model through the view model creator. It shows that
 * view model as a dialog and takes the edited values back only when the dialog returns true. After
 * a save it raises OnEditInspectionClientDetailsEvent with the new name, which the container view
 * model passes on to the header panel. The inspection service, authentication provider and enum
 * mapping service are resolved in the constructor.
 */
using System.Windows.Input;
using Catel.Services;
using Catel.IoC;
using Catel.MVVM;
using Catel.Windows;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.Services.InspectionRounds.Interface;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.InspectionRounds.Interface;
using GalaSoft.MvvmLight;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    /// <summary>
    /// Measurement panel of the edit-and-display screen; it is built around one
    /// IInspectionClientDetail object, which is kept and updated in place.
    /// </summary>
    internal class EditAndDisplayInspectionRoundMeasurementInfoViewModel : InspectionRoundBaseMeasurementInfoViewModel,
        IEditAndDisplayInspectionRoundMeasurementInfoViewModel
    {
        protected readonly IUIVisualizerService _uiVisualizerService;
        private readonly IInspectionRoundViewModelCreator _inspectionRoundViewModelCreator;
        private readonly IInspectionRoundService _inspectionRoundService;
        private readonly IApplicationAuthenticationProvider _autherAuthenticationProvider;
        private readonly IEnumMappingService _enumMappingService;
        private string _inspectionId;
        private IInspectionClientDetail _inspectionClientDetail;
        #region Constructor

        public EditAndDisplayInspectionRoundMeasurementInfoViewModel(IInspectionRoundViewModelCreator inspectionRoundViewModelCreator, string inspectionId, IInspectionClientDetail clientDetail)
        {
            _autherAuthenticationProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            var fcServicesFactory = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _inspectionRoundService = fcServicesFactory.GetFcService<IInspectionRoundService>();
            _inspectionId = inspectionId;
            _inspectionRoundViewModelCreator = inspectionRoundViewModelCreator;
            _uiVisualizerService = this.GetServiceLocator().ResolveType<IUIVisualizerService>();
            EditClientDetailsCommand = new RelayCommand(EditClientDetailsCommandExecute);
            _inspectionClientDetail = clientDetail;
            // The field is assigned directly rather than through InspectionName, so no change
            // notification is raised during construction.
            _inspectionName = clientDetail.Name;
            ClientName = clientDetail.ClientName;
            SiteName = clientDetail.SiteName;
        }

        #endregion

        #region Properties

        private string _clientName = string.Empty;
        private string _siteName = string.Empty;

        private string _inspectionName = string.Empty;

        public ICommand EditClientDetailsCommand { get; set; }

        public string ClientName
        {
            get { return _clientName; }
            set
            {
                _clientName = value;
                RaisePropertyChanged("ClientName");
            }
        }
        public string SiteName
        {
            get { return _siteName; }
            set
            {
                _siteName = value;
                RaisePropertyChanged("SiteName");
            }
        }

        public string InspectionName
        {
            get { return _inspectionName; }
            set
            {
                _inspectionName = value;
                RaisePropertyChanged("InspectionName");
            }
        }

        #endregion

        public event OnEditInspectionClientDetails OnEditInspectionClientDetailsEvent;

        #region Overrides of InspectionRoundBaseMeasurementInfoViewModel

        protected override void OnDispose(bool disposing)
        {
        }

        #endregion

        #region Edit Client Details

        /// <summary>
        /// Keeps the dialog's lifetime inside this method: the view is registered, the dialog is
        /// shown, its view model is disposed and the view is unregistered, whatever the result.
        /// </summary>
        private void EditClientDetailsCommandExecute(object obj)
        {
            // Maps SaveInspectionViewModel to SaveInspectionView so the visualizer can find the
            // view; the matching Unregister at the end keeps the mapping from outliving this call.
            _uiVisualizerService.Register(typeof(SaveInspectionViewModel), typeof(Views.InspectionRounds.SaveInspectionView));
            // Writes any values changed in the panel back into the shared detail object, so the
            // dialog opens with what is shown now.
            _inspectionClientDetail.ClientName = ClientName;
            _inspectionClientDetail.SiteName = SiteName;
            _inspectionClientDetail.Name = InspectionName;
            var saveInspectionviewModel = _inspectionRoundViewModelCreator.CreateEditClientDetailInspectionViewModel(_inspectionId, _inspectionClientDetail);
            bool? dialogResult = _uiVisualizerService.ShowDialog((object)saveInspectionviewModel as ZenmeRexCatelViewModelBase);
            // A null result counts as cancel, the same as false, and leaves the panel unchanged.
            if (dialogResult.GetValueOrDefault())
            {
                this.ClientName = saveInspectionviewModel.ClientName;
                this.SiteName = saveInspectionviewModel.SiteName;
                this.InspectionName = saveInspectionviewModel.Name;
                // Raised only on a saved dialog, carrying the new inspection name.
                OnEditInspectionClientDetailsEvent?.Invoke(InspectionName);
            }
            // Disposed on both the save and the cancel path, after its values have been read.
            saveInspectionviewModel.Dispose();
            _uiVisualizerService.Unregister(typeof(SaveInspectionViewModel));
        }

        #endregion
    }
}
