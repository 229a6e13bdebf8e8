using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using System.Windows.Input;
using ZenmeRex.ModelEntities;
using System;
using ZenmeRex.Utils;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    /// <summary>
    /// ViewModel class for TestPointsMovetreeUserControl. 
    /// It will fill the TestPoints Movetree based on the selected Asset Node. 
    /// </summary>
    public class AssetTestPointsMovetreeViewModel : AssetTestPointsTreeBaseViewModel
    {
        /// <summary>
        /// Runs on every tree selection; it records the target and enables Move only when the move
        /// is allowed.
        /// </summary>
        private void OnTreeviewSelectedItemChanaged(object obj)
        {
            var newObj = obj as AssetTestPointViewModel;
            TaregtAssetId = newObj.AssetId;

            // Move is disabled when the target is a descendant of the source or is already the
            // source's parent, which would make the move a no-op.
            if (_assetService.IsTestPointAncestorMovingtoDescended(SourceAssetId, TaregtAssetId) || 
                _assetService.GetParentAssetIdForGivenAsset(SourceAssetId) == TaregtAssetId)
            {
                IsEnabled = false;
            }
            else
            {
                IsEnabled = true;
            }
        }

        /// <summary>
        /// IsSavePerformed is set before closing, and the refresh event fires after the parent id
        /// is updated, so listeners see the new tree.
        /// </summary>
        private void OnMoveClick(object obj)
        {
            IsSavePerformed = true;
            _assetService.UpdateCurrentTestPointParentId(SourceAssetId, TaregtAssetId);
            CloseViewModel(true);
            RefreshTestPointTreeEvent?.Invoke(this, EventArgs.Empty);
        }

        private void OnCancelClick(object obj)
        {
            CloseViewModel(true);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AssetTestPointsMovetreeViewModel(string assetId, string name) : base(assetId)
        {
            SourceAssetName = name;
            TreeViewType = AssetTreeViewType.AssignAsset;
            SetSelectedItemCommand = new RelayCommand(OnTreeviewSelectedItemChanaged);
            StyleString = "AssignTestpointTreeStyle";
            MoveCommand = new RelayCommand(OnMoveClick);
            CancelCommand = new RelayCommand(OnCancelClick);
        }

        private bool _isEnabled;
        private string _sourceAssetName;

        /// <summary>
        /// Source Asset Description.
        /// </summary>
        public string SourceAssetName {
            // The getter returns the localized "MOVE_ASSET" text built from the stored name, not
            // the raw name.
            get
            {
                return LanguageLookup.GetString("MOVE_ASSET",  _sourceAssetName);
            }
            set
            {
                _sourceAssetName = value;
            }
        }

        /// <summary>
        /// This event will be fired when the selected testpoint in the tree view changes.
        /// </summary>
        public event TestPointSelectionDelegate TestPointSelectionChangedEvent;

        /// <summary>
        /// Used for property mapping.
        /// </summary>
        public ICommand SetSelectedItemCommand { get; }

        /// <summary>
        /// This will enable or disable Move testpoint action.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// This is used to confirm the save operation.
        /// </summary>
        public bool IsSavePerformed { get; set; }

        /// <summary>
        /// Used for property mapping
        /// </summary>
        public ICommand MoveCommand { get; }

        /// <summary>
        /// Used for property mapping
        /// </summary>
        public ICommand CancelCommand { get; }

        public string SourceAssetId { get; set; }

        public string TaregtAssetId { get; set; }

        public event EventHandler RefreshTestPointTreeEvent;
    }
}
