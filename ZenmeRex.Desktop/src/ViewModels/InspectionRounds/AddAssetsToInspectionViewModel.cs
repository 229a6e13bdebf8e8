/*
 * Backs a dialog for picking assets and test points to add to an inspection round, combining a
 * container-hierarchy child view model with an asset-list-selection child. Picking a container in
 * the hierarchy reloads the list for that container. The list reports back through NotifyParent,
 * which toggles IsAddInspectionEnabled. Callers seed the dialog through the SelectedAssetGroups,
 * InspectionRoundSelectedAssetContainers and SelectedAssetOrder setters, which copy into the list
 * child, and they read the outcome after PrepareSelectedAssetsAndTestpoints pulls the child's
 * lists back. Dispose detaches both event handlers and releases both children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Assets;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public class AddAssetsToInspectionViewModel : ZenmeRexCatelViewModelBase, IAddAssetsToInspectionViewModel
    {
        #region - Methods -

        #region - Button Command Execution -

        private void OnAddAssetToInspection()
        {
            // Closes with a true result, so the caller of the dialog can tell a confirmed add from
            // a cancel, which passes false.
            CloseViewModel(true);
        }

        private void OnCancelAssetToInspection()
        {
            CloseViewModel(false);
        }

        /// <summary>
        /// Runs when the hierarchy reports a new container. The list title takes the container
        /// name, the list reloads for its ContainerId, and the bool the reload returns is handed
        /// back to the hierarchy as IsAvailableInDb.
        /// </summary>
        private void AssetConatinerHeirarchyViewModel_OnAssetContainerChanged(object sender, AssetContainerViewModel assetContainer)
        {
            AssetListSelectionViewModel.AssetContainerTitle = assetContainer.Name;
            AssetConatinerHeirarchyViewModel.IsAvailableInDb = AssetListSelectionViewModel.UpdateAssetListByContainer(assetContainer.ContainerId);
        }

        private bool CanExecuteAddAssetToInspection()
        {
            return AssetListSelectionViewModel.TotalAssetsAndTestPointsSelected > 0;
        }

        #endregion

        #endregion

        #region - Constructors-

        public AddAssetsToInspectionViewModel(IAssetListSelectionViewModel assetListSelectionViewModel,
        IAssetConatinerHeirarchyViewModel assetConatinerHeirarchyViewModel)
        {
            AssetListSelectionViewModel = assetListSelectionViewModel;
            AssetConatinerHeirarchyViewModel = assetConatinerHeirarchyViewModel;

            AssetConatinerHeirarchyViewModel.OnAssetContainerChanged += AssetConatinerHeirarchyViewModel_OnAssetContainerChanged;

            AssetListSelectionViewModel.NotifyParent += AssetListSelectionViewModel_NotifyParent;            
        }


        private void AssetListSelectionViewModel_NotifyParent(object sender, EventArgs e)
        {
            // The sender is the enabled state itself, boxed as a bool, not the sending object; a
            // sender of any other type makes this cast throw InvalidCastException.
            IsAddInspectionEnabled = (bool) sender;
        }

        #endregion

        #region - Properties -

        private IList<IIRAssetContainer> _selectedAssetGroups;
        private bool _isAddInspectionEnabled;
        private IList<IInspectionRoundSelectedAssetContainer> _inspectionRoundSelectedAssetContainers;
        private List<string> _selectedAssetOrder;

        #region - ICommands -

        public System.Windows.Input.ICommand AddAssetToInspection =>
                  new RelayCommand((Param) => this.OnAddAssetToInspection());

        public System.Windows.Input.ICommand CancelAssetToInspection =>
            new RelayCommand((Param) => OnCancelAssetToInspection());

        #endregion

        public IAssetConatinerHeirarchyViewModel AssetConatinerHeirarchyViewModel { get; }        
        public IAssetListSelectionViewModel AssetListSelectionViewModel { get; }               

        public IList<IIRAssetContainer> SelectedAssetGroups
        {
            get => _selectedAssetGroups;
            set
            {
                _selectedAssetGroups = value;
                AssetListSelectionViewModel.SelectedAssetGroups = new List<IIRAssetContainer>();

                // The incoming list must not be null, since the loop reads it. Each item goes into
                // a fresh child list through Clone, so the child holds its own list rather than
                // the one passed in, while _selectedAssetGroups keeps the caller's list.
                foreach (var iRAssetContainer in value)
                {                  
                    AssetListSelectionViewModel.SelectedAssetGroups.Add((IIRAssetContainer)iRAssetContainer.Clone());
                }
            }
        }

        public IList<IInspectionRoundSelectedAssetContainer> InspectionRoundSelectedAssetContainers
        {
            get => _inspectionRoundSelectedAssetContainers;
            set
            {
                _inspectionRoundSelectedAssetContainers = value;               

                // Entries are appended to the child's existing list, which must already exist and
                // is not cleared here. Each copy gets a new SelectedAssetsOrTestpoints list, and
                // because the KeyValuePair items are structs they are copied by value.
                foreach (var assetContainer in _inspectionRoundSelectedAssetContainers)
                {
                    IInspectionRoundSelectedAssetContainer selectedAssetContainer = new InspectionRoundSelectedAssetContainer();
                    selectedAssetContainer.AssetContainerId = assetContainer.AssetContainerId;
                    selectedAssetContainer.AssetOrTestpointCount = assetContainer.AssetOrTestpointCount;
                    selectedAssetContainer.SelectedAssetsOrTestpoints = new List<KeyValuePair<string, string>>();
                    selectedAssetContainer.SelectedAssetsOrTestpoints.AddRange(assetContainer.SelectedAssetsOrTestpoints);
                    AssetListSelectionViewModel.InspectionRoundSelectedAssetContainers.Add(selectedAssetContainer);
                }               
            }
        }

        public bool IsAddInspectionEnabled
        {
            get => _isAddInspectionEnabled;
            set
            {
                _isAddInspectionEnabled = value;
                RaisePropertyChanged("IsAddInspectionEnabled");
            }
        }

        public int TotalAssetsAndTestPointsSelected
        {
            get => AssetListSelectionViewModel.TotalAssetsAndTestPointsSelected;
        }

        public List<string> SelectedAssetOrder
        {
            get => _selectedAssetOrder;
            set
            {
                _selectedAssetOrder = value;
                AssetListSelectionViewModel.SelectedAssetOrder = new List<string>();
                // Copies the ids one by one into a new list, so the child does not share the
                // caller's list; a null value makes this line throw.
                _selectedAssetOrder.ForEach(x => AssetListSelectionViewModel.SelectedAssetOrder.Add(x));
            }
        }
        #endregion

        #region - Methods -

        public void PrepareSelectedAssetsAndTestpoints()
        {
            // The child must prepare its selections first. The three backing fields then take the
            // child's lists directly, bypassing the setters so nothing is copied back into the
            // child.
            AssetListSelectionViewModel.PrepareSelectedAssetsAndTestpoints();
            _selectedAssetGroups = AssetListSelectionViewModel.SelectedAssetGroups;
            _inspectionRoundSelectedAssetContainers = AssetListSelectionViewModel.InspectionRoundSelectedAssetContainers;
            _selectedAssetOrder = AssetListSelectionViewModel.SelectedAssetOrder;
        }

        public void OnClosing(object sender, CancelEventArgs e)
        {
            // Hands the child whichever list _selectedAssetGroups holds at closing: the caller's
            // list from the setter, or the child's own list once
            // PrepareSelectedAssetsAndTestpoints has run.
            AssetListSelectionViewModel.SelectedAssetGroups = _selectedAssetGroups;           
        }

        #endregion


        #region IDisposable Support

        public void Dispose()
        {
            AssetConatinerHeirarchyViewModel.OnAssetContainerChanged -= AssetConatinerHeirarchyViewModel_OnAssetContainerChanged;
            AssetConatinerHeirarchyViewModel.PerformCleanUp(false);
            AssetListSelectionViewModel.NotifyParent -= AssetListSelectionViewModel_NotifyParent;
            AssetListSelectionViewModel.Dispose();           
        }
        #endregion
    }
}
