/*
 * Composes the edit-and-display inspection round screen from header, asset and measurement view
 * models passed to the base CRUD view model. It relays child events: a new inspection name from
 * the measurement panel goes to the header panel. Asset-added notices from the asset panel are
 * stored on that panel as IsAssetsAdded and then re-raised as this view model's
 * NewAssetsAddedEvent. Subscriptions are made in the constructor and removed on dispose.
 */
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public class EditAndDsiplayInspectionRoundContainerViewModel : InspectionRoundBaseCRUDViewModel, IEditAndDsiplayInspectionRoundContainerViewModel
    {
        private IEditAndDisplayInspectionRoundHeaderInfoViewModel _editAndDisplayInspectionRoundHeaderInfoViewModel;
        private IEditAndDisplayInspectionRoundAssetInfoViewModel _editAndDisplayInspectionRoundAssetInfoViewModel;
        private IEditAndDisplayInspectionRoundMeasurementInfoViewModel _editAndDisplayInspectionRoundMeasurementInfoViewModel;

        /// <summary>
        /// This constructor leaves all three child fields unset and subscribes to no events.
        /// </summary>
        public EditAndDsiplayInspectionRoundContainerViewModel()
        {
        }
        
        public event NewAssetsAdded NewAssetsAddedEvent;

        #region Constructor

        public EditAndDsiplayInspectionRoundContainerViewModel(IEditAndDisplayInspectionRoundHeaderInfoViewModel
            editAndDisplayInspectionRoundHeaderInfoViewModel,
            IEditAndDisplayInspectionRoundAssetInfoViewModel
                editAndDisplayInspectionRoundAssetInfoViewModel,
            IEditAndDisplayInspectionRoundMeasurementInfoViewModel
                editAndDisplayInspectionRoundMeasurementInfoViewModel)
            : base(editAndDisplayInspectionRoundHeaderInfoViewModel,
                editAndDisplayInspectionRoundAssetInfoViewModel,
                editAndDisplayInspectionRoundMeasurementInfoViewModel)
        {
            _editAndDisplayInspectionRoundHeaderInfoViewModel = editAndDisplayInspectionRoundHeaderInfoViewModel;
            _editAndDisplayInspectionRoundAssetInfoViewModel = editAndDisplayInspectionRoundAssetInfoViewModel;
            _editAndDisplayInspectionRoundMeasurementInfoViewModel =
                editAndDisplayInspectionRoundMeasurementInfoViewModel;
            // Both subscriptions are removed again in OnDispose.
            _editAndDisplayInspectionRoundMeasurementInfoViewModel.OnEditInspectionClientDetailsEvent +=
                EditAndDisplayInspectionRoundMeasurementInfoViewModel_OnEditInspectionClientDetailsEvent;
            _editAndDisplayInspectionRoundAssetInfoViewModel.NewAssetsAddedEvent +=
                EditAndDisplayInspectionRoundAssetInfoViewModel_NewAssetsAddedEvent;
        }

        #endregion

        #region Overrides of InspectionRoundBaseCRUDViewModel

        /// <summary>
        /// Detaches both handlers and disposes the asset panel, which in turn disposes its
        /// selected-assets child.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            _editAndDisplayInspectionRoundAssetInfoViewModel.NewAssetsAddedEvent -=
                EditAndDisplayInspectionRoundAssetInfoViewModel_NewAssetsAddedEvent;
            _editAndDisplayInspectionRoundAssetInfoViewModel.Dispose();
            _editAndDisplayInspectionRoundMeasurementInfoViewModel.OnEditInspectionClientDetailsEvent -=
                EditAndDisplayInspectionRoundMeasurementInfoViewModel_OnEditInspectionClientDetailsEvent;
        }

        #endregion

        /// <summary>
        /// IsAssetsAdded is set before the notice is forwarded, so the asset panel's DoneCommand
        /// later picks the added-assets path instead of the reorder path.
        /// </summary>
        private void EditAndDisplayInspectionRoundAssetInfoViewModel_NewAssetsAddedEvent(bool isAssetsAdded, string assetsAddInfo)
        {
            _editAndDisplayInspectionRoundAssetInfoViewModel.IsAssetsAdded = isAssetsAdded;
            NewAssetsAddedEvent?.Invoke(isAssetsAdded, assetsAddInfo);
        }

        /// <summary>
        /// Keeps the header title the same as the name saved in the client details dialog.
        /// </summary>
        private void EditAndDisplayInspectionRoundMeasurementInfoViewModel_OnEditInspectionClientDetailsEvent(string inspectionName)
        {
            _editAndDisplayInspectionRoundHeaderInfoViewModel.InspectionName = inspectionName;
        }
    }
}
