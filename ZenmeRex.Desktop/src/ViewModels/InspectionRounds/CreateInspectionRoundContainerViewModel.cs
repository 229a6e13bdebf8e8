/*
 * Coordinates the create-inspection-round screen, holding the header, asset and measurement step
 * view models it receives and passes on to the base class. The header's save button opens a
 * SaveInspectionView dialog built from the asset step's selections. A confirmed save is passed
 * outward as InspectionSaveProcessEvent, carrying the new inspection's id and client details. When
 * the asset step reports added assets, the header's IsAssetsAdded is updated, which its save
 * command checks, and the report is re-raised to this class's own listeners. OnDispose detaches
 * both handlers before disposing the three children.
 */
using Catel;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services.InspectionRounds.Interface;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.Desktop.Views.InspectionRounds;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;


namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public class CreateInspectionRoundContainerViewModel : InspectionRoundBaseCRUDViewModel, ICreateInspectionRoundContainerViewModel
    {
        #region -Construcors-
        public CreateInspectionRoundContainerViewModel()
        {
        }
        public CreateInspectionRoundContainerViewModel(IInspectionRoundViewModelCreator inspectionRoundViewModelCreator, ICreateInspectionRoundHeaderInfoViewModel createInspectionRoundHeaderInfoViewModel, ICreateInspectionRoundAssetInfoViewModel createInspectionRoundAssetInfoViewModel, ICreateInspectionRoundMeasurementInfoViewModel createInspectionRoundMeasurementInfoViewModel) : base(createInspectionRoundHeaderInfoViewModel, createInspectionRoundAssetInfoViewModel, createInspectionRoundMeasurementInfoViewModel)
        {
            _inspectionRoundViewModelCreator = inspectionRoundViewModelCreator;
            // The dialog service comes from the Catel service locator, not from the constructor
            // parameters.
            _uiVisualizerService = CatelServiceLocator.ResolveType<IUIVisualizerService>();
            _createInspectionRoundHeaderInfoViewModel = createInspectionRoundHeaderInfoViewModel;
            _createInspectionRoundHeaderInfoViewModel.CreateInspectionRoundHeaderSaveButtonEvent += CreateInspectionRoundHeaderInfoViewModel_CreateInspectionRoundHeaderSaveButtonEvent;
            _createInspectionRoundAssetInfoViewModel = createInspectionRoundAssetInfoViewModel;
            _createInspectionRoundAssetInfoViewModel.NewAssetsAddedEvent += CreateInspectionRoundAssetInfoViewModel_NewAssetsAddedEvent;
            _createInspectionRoundMeasurementInfoViewModel = createInspectionRoundMeasurementInfoViewModel;
        }
        #endregion

        #region -Events-

        public event InspectionSaveProcess InspectionSaveProcessEvent;
        public event NewAssetsAdded NewAssetsAddedEvent;

        #endregion

        #region - Properties -

        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IInspectionRoundViewModelCreator _inspectionRoundViewModelCreator;
        private ICreateInspectionRoundHeaderInfoViewModel _createInspectionRoundHeaderInfoViewModel;
        private ICreateInspectionRoundAssetInfoViewModel _createInspectionRoundAssetInfoViewModel;
        private ICreateInspectionRoundMeasurementInfoViewModel _createInspectionRoundMeasurementInfoViewModel;
        
        #endregion

        #region - Events And Methods -

        private void CreateInspectionRoundHeaderInfoViewModel_CreateInspectionRoundHeaderSaveButtonEvent()
        {         
            // The mapping from view model to view is registered just for this dialog and removed
            // again below once it closes, whatever the result.
            _uiVisualizerService.Register(typeof(SaveInspectionViewModel), typeof(SaveInspectionView), true);
            // The first argument is passed as null. The selected groups, total count and asset
            // order come from the asset step as they stand at the moment of the click.
            var saveInspectionViewModel = _inspectionRoundViewModelCreator.CreateSaveInspectionViewModel(null, _createInspectionRoundAssetInfoViewModel.SelectedAssetGroups, _createInspectionRoundAssetInfoViewModel.TotalAssetsAndTestPointsSelected, _createInspectionRoundAssetInfoViewModel.SelectedAssetOrder);                                   

            var result = _uiVisualizerService.ShowDialog(saveInspectionViewModel as ZenmeRexCatelViewModelBase);

            // ShowDialog returns a nullable bool, so both false and null skip the save
            // notification.
            if (result == true)
            {
                IInspectionClientDetail inspectionClientDetails = new InspectionClientDetail()
                {
                    Name = saveInspectionViewModel.Name,
                    ClientName = saveInspectionViewModel.ClientName,
                    SiteName = saveInspectionViewModel.SiteName,
                };


               // Listeners get the id the dialog holds after it closes, together with the name,
               // client and site it collected.
               InspectionSaveProcessEvent?.Invoke(saveInspectionViewModel.InspectionId, inspectionClientDetails);
            }

            saveInspectionViewModel.Dispose();
            _uiVisualizerService.Unregister(typeof(SaveInspectionViewModel).FullName);
        }

        protected override void OnDispose(bool disposing)
        {
            _createInspectionRoundHeaderInfoViewModel.CreateInspectionRoundHeaderSaveButtonEvent -= CreateInspectionRoundHeaderInfoViewModel_CreateInspectionRoundHeaderSaveButtonEvent;
            _createInspectionRoundHeaderInfoViewModel.Dispose();

            _createInspectionRoundAssetInfoViewModel.NewAssetsAddedEvent -= CreateInspectionRoundAssetInfoViewModel_NewAssetsAddedEvent;
            _createInspectionRoundAssetInfoViewModel.Dispose();

            _createInspectionRoundMeasurementInfoViewModel.Dispose();
        }

        private void CreateInspectionRoundAssetInfoViewModel_NewAssetsAddedEvent(bool isAssetsAdded, string assetsAddInfo)
        {
            // The header is updated before outer listeners hear of the change, so its save command
            // already reflects the new state.
            _createInspectionRoundHeaderInfoViewModel.IsAssetsAdded = isAssetsAdded;
            NewAssetsAddedEvent?.Invoke(isAssetsAdded,assetsAddInfo);
        }
        #endregion

    }
}
