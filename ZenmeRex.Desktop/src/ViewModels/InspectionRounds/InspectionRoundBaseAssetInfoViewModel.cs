/*
 * Backs the asset section of an inspection round screen and runs the add-assets dialog. The
 * current groups, containers and order are handed to the dialog view model. After a confirmed
 * dialog they are read back, the child view model for the selected assets is rebuilt, and
 * NewAssetsAddedEvent is raised. The public update and delete methods do nothing themselves; each
 * one forwards to a protected virtual hook that is empty here and is meant for derived classes to
 * override.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services.InspectionRounds.Interface;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.Desktop.Views.InspectionRounds;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    internal class InspectionRoundBaseAssetInfoViewModel : ZenmeRexViewModelBase, IInspectionRoundBaseAssetInfoViewModel, IDisposable
    {
        #region Protected Fields

        protected readonly IUIVisualizerService _uiVisualizerService;
        protected readonly IInspectionRoundViewModelCreator _inspectionRoundViewModelCreator;
        /// <summary>
        /// Replaced after every confirmed dialog that yields at least one asset, and the previous
        /// instance is disposed first.
        /// </summary>
        protected IInspectionRoundSelectedAssetsViewModel _inspectionRoundSelectedAssetsViewModel;

        #endregion

        #region Private Fields
        private bool _isAssetsAdded;
        /// <summary>
        /// Copied from the dialog view model after a confirmed dialog and exposed read-only through
        /// TotalAssetsAndTestPointsSelected.
        /// </summary>
        protected int _totalAssetsAndTestpointsSelected;
        /// <summary>
        /// Chooses the event message: the first confirmed selection reports ASSETS_ADDED, and every
        /// later one reports ASSETS_MODIFIED.
        /// </summary>
        private bool _isAssetsAddedFirstTime = true;
        /// <summary>
        /// Passed to the dialog and to the selected-assets view model creator, and swapped for the
        /// dialog's list after each confirmed dialog.
        /// </summary>
        protected List<string> _selectedAssetOrder;

        #endregion

        #region Protected Attributes

        /// <summary>
        /// Passed into each add-assets dialog and replaced with the dialog's collection when it is
        /// confirmed.
        /// </summary>
        protected IList<IInspectionRoundSelectedAssetContainer> _inspectionRoundSelectedAssetContainers = new List<IInspectionRoundSelectedAssetContainer>();
        protected IList<IIRAssetContainer> _selectedAssetGroups = new List<IIRAssetContainer>();

        #endregion

        #region Constructors

        public InspectionRoundBaseAssetInfoViewModel(
            IInspectionRoundViewModelCreator inspectionRoundViewModelCreator)
        {
            _selectedAssetOrder = new List<string>();
            _inspectionRoundViewModelCreator = inspectionRoundViewModelCreator;

            // Resolved from the Catel service locator rather than passed in, unlike the view model
            // creator.
            _uiVisualizerService = CatelServiceLocator.ResolveType<IUIVisualizerService>();

            AddAssetsCommand = new RelayCommand(OnAddAssetsButtonExecute);
        }
        #endregion

        #region Properties
        public List<string> SelectedAssetOrder => _selectedAssetOrder;

        public int TotalAssetsAndTestPointsSelected => _totalAssetsAndTestpointsSelected;

        public IList<IIRAssetContainer> SelectedAssetGroups => _selectedAssetGroups;

        /// <summary>
        /// This class only ever sets this to true; a later dialog that yields no assets does not
        /// clear it.
        /// </summary>
        public bool IsAssetsAdded
        {
            get { return _isAssetsAdded; }
            set
            {
                _isAssetsAdded = value;
                RaisePropertyChanged("IsAssetsAdded");
            }
        }

        public ICommand AddAssetsCommand { get; set; }
        public IInspectionRoundSelectedAssetsViewModel InspectionRoundSelectedAssetsViewModel 
        {
            get { return _inspectionRoundSelectedAssetsViewModel; }
            set 
            {
                _inspectionRoundSelectedAssetsViewModel = value;
                RaisePropertyChanged("InspectionRoundSelectedAssetsViewModel");
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised with true and a localized message after a confirmed dialog that selected at least
        /// one asset.
        /// </summary>
        public event NewAssetsAdded NewAssetsAddedEvent;
        #endregion

        #region Interface methods handlers
        public void UpdateAssetDetails(string assetId, string assetName)
        {
            OnUpdateAssetData(assetId, assetName);
        }
        public void DeleteSelectedAssets(List<string> assetIds)
        {
            OnDeleteSelectedAssets(assetIds);
        }
        public void UpdateTestPointDetails(string assetId, string testPointId, string testPointName)
        {
            OnUpdateTestPointDetails(assetId, testPointId, testPointName);
        }
        public void DeleteSelectedTestPoint(string assetId, string testPointId)
        {
            OnDeleteSelectedTestPoint(assetId, testPointId);
        }
        #endregion

        #region Overriden methods
        protected virtual void OnUpdateAssetData(string assetId, string assetName)
        {
        }
        protected virtual void OnDeleteSelectedAssets(List<string> assetIds)
        {
        }

        protected virtual void OnUpdateTestPointDetails(string assetId, string testPointId, string testPointName)
        {
        }

        protected virtual void OnDeleteSelectedTestPoint(string assetId, string testPointId)
        {
        }

        /// <summary>
        /// Runs before the dialog view model is created, so a derived class can adjust the shared
        /// collections first.
        /// </summary>
        protected virtual void ProcessAddAssetsToInspection()
        {
        }
        #endregion

        #region Private Methods
        private void OnAddAssetsButtonExecute(object obj)
        {
            ProcessAddAssetsToInspection();
			
            // Maps the dialog view model to its view for this call only; the mapping is undone by
            // Unregister at the end.
            _uiVisualizerService.Register(typeof(AddAssetsToInspectionViewModel), typeof(AddAssetsToInspectionView), true);
            var viewModel = _inspectionRoundViewModelCreator.CreateAddAssetsToInspectionViewModel();
            viewModel.SelectedAssetGroups = _selectedAssetGroups;
            viewModel.InspectionRoundSelectedAssetContainers = _inspectionRoundSelectedAssetContainers;
            viewModel.SelectedAssetOrder = _selectedAssetOrder;
            var result = _uiVisualizerService.ShowDialog(viewModel as ZenmeRexCatelViewModelBase);

            // A null dialog result counts as confirmed, so only an explicit false skips reading
            // the selection back.
            if (result ?? true)
            {
                // Must run before the properties below are read, because they are taken from the
                // dialog view model just after this call.
                viewModel.PrepareSelectedAssetsAndTestpoints();

                _selectedAssetGroups = viewModel.SelectedAssetGroups;
                _inspectionRoundSelectedAssetContainers = viewModel.InspectionRoundSelectedAssetContainers;
                _totalAssetsAndTestpointsSelected = viewModel.TotalAssetsAndTestPointsSelected;
                _selectedAssetOrder = viewModel.SelectedAssetOrder;

                // Flattens the assets of every group; for example, groups holding 2 and 0 selected
                // assets give 2 items, so Any is true.
                var selectedAssets = _selectedAssetGroups.SelectMany(item => item.SelectedAssets);
                if (selectedAssets.Any())
                {
                    IsAssetsAdded = true;
                    // Dispose the old child view model before its replacement is built from the
                    // new selection.
                    if (InspectionRoundSelectedAssetsViewModel != null)
                    {
                        InspectionRoundSelectedAssetsViewModel.Dispose();
                        InspectionRoundSelectedAssetsViewModel = null;
                    }
                    InspectionRoundSelectedAssetsViewModel = _inspectionRoundViewModelCreator.CreateInspectionRoundSelectedAssetsViewModel(selectedAssets, _selectedAssetOrder);
                    if(_isAssetsAddedFirstTime)
                    {
                        NewAssetsAddedEvent?.Invoke(true, Language.LanguageLookup.GetString("ASSETS_ADDED"));
                        _isAssetsAddedFirstTime = false;
                    }
                    else
                    {
                        NewAssetsAddedEvent?.Invoke(true, Language.LanguageLookup.GetString("ASSETS_MODIFIED"));
                    }
                }
            }
            // Runs for both confirmed and cancelled dialogs, so the dialog view model is disposed
            // every time.
            viewModel.Dispose();
            viewModel = null;
            // Uses the full type name as a string to undo the Register call made with the type.
            _uiVisualizerService.Unregister("ZenmeRex.Desktop.ViewModels.InspectionRounds.AddAssetsToInspectionViewModel");
        }
        #endregion
    }
}
