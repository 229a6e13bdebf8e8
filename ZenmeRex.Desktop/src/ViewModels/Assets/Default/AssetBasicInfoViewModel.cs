/*
 * Shows an asset's container path, description, number, type and serial number, all copied from
 * the selected AssetViewModel when the panel is built. EditClick opens a modal edit dialog. After
 * a save, the new values are written both to this panel and back into the shared AssetViewModel,
 * and RaiseOnAssetNameChanged is raised. The "Asset Tagging" toggle state is read once in the
 * constructor.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.Desktop.Views.Assets.AssetCrud;
using System;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetBasicInfoViewModel : AssetBasicInfoBaseViewModel
    {
        private readonly AssetViewModel _selectedModel;
        private readonly IUIVisualizerService _uiService;
        public event EventHandler RaiseOnAssetNameChanged;
        public ICommand EditClick { get; }
        private readonly IFeatureToggleService _featureToggleService;
        private bool _isFeatureToggleEnabled;
        public AssetBasicInfoViewModel(AssetViewModel selectedModel, IAssetHelper _helper)
        {
            _selectedModel = selectedModel;
            AssetContainerPath = selectedModel.AssetContainerPath;
            AssetDescription = selectedModel.AssetDisplayViewModelInstance.AssetDescription;
            AssetNumber = selectedModel.AssetDisplayViewModelInstance.AssetNumber;
            AssetType = _helper.GetResourceStringForAssetType(selectedModel.AssetType);
            EditClick = new RelayCommand(OnEditClick);
            _uiService=ServiceLocatorExtensions.ResolveType<IUIVisualizerService>(ServiceLocator.Default);
            AssetSerialNumber = selectedModel.AssetDisplayViewModelInstance.AssetSerialNumber;
            _featureToggleService= ServiceLocatorExtensions.ResolveType<IFeatureToggleService>(this.GetServiceLocator());
            // The flag is the negation of the service answer: it is true when the service says
            // "Asset Tagging" is not to be toggled.
            _isFeatureToggleEnabled = !_featureToggleService.IsFeatureToBeToggled("Asset Tagging");
        }
        public bool IsFeatureToggleEnabled
        {
            get
            {
                return _isFeatureToggleEnabled;
            }
            set
            {
                _isFeatureToggleEnabled = value;
                RaisePropertyChanged("IsFeatureToggleEnabled");
            }
        }
        private void OnEditClick(object obj)
        {
            // A new AssetHelper is created here because the helper passed to the constructor is
            // not kept in a field.
            IAssetHelper _helper = new AssetHelper();
            EditAssetBasicInfoUserControlViewModel viewModel = new EditAssetBasicInfoUserControlViewModel(_selectedModel, _helper);
            // The view is registered for the dialog view model just before showing and
            // unregistered right after, so the pairing lasts only for this one dialog.
            _uiService.Register<EditAssetBasicInfoUserControlViewModel, EditBasicInfoWindow>(true);
            _uiService.ShowDialog(viewModel);
            _uiService.Unregister(typeof(EditAssetBasicInfoUserControlViewModel).FullName);
            // Nothing changes unless the dialog reports a save; cancelling leaves both this panel
            // and the model as they were.
            if (viewModel.IsSavePerformed)
            {
                // The chained assignment updates the shared model's display data and this panel's
                // property with the same edited value.
                AssetDescription = _selectedModel.AssetDisplayViewModelInstance.AssetDescription = viewModel.AssetName;
                AssetSerialNumber = _selectedModel.AssetDisplayViewModelInstance.AssetSerialNumber = viewModel.AssetSerialNumber;
                // The displayed type is the resource string for the chosen type, while the model
                // keeps the raw type value set on the next line.
                AssetType = _helper.GetResourceStringForAssetType(viewModel.AssetTypeComboSelectedItem.AssetTypeValue);
                _selectedModel.AssetType = viewModel.AssetTypeComboSelectedItem.AssetTypeValue;
                // The sender passed to subscribers is the new description string, not this view
                // model.
                RaiseOnAssetNameChanged?.Invoke(AssetDescription, new EventArgs());
            }
        }
    }
}
