/*
 * Builds a checkbox tree of asset nodes from a flat asset list, and every node carries the ID of
 * the root asset it was built under. A node's children are the assets whose ParentAssetId equals
 * its asset ID, and each child is filled recursively before it is added. Checking a node raises a
 * static event with the node's ID, the root ID and the new state, so one listener can follow every
 * node.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZenmeRex.ModelEntities.Assets;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
  public class AssetTestPointSelectionViewModel : AssetTestPointViewModel
  {
    #region Event

    public static event TestPointSelectionChanged OnAssetTestPointSelectionChanged;
    
    #endregion Event

    #region Constructor

    /// <summary>
    /// Creates a root node with no asset; calling PopulateChildren on it with no ID picks the
    /// assets that have no parent.
    /// </summary>
    public AssetTestPointSelectionViewModel(string rootAssetId)
    {
      _rootAssetId = rootAssetId;
      Children = new ObservableCollection<AssetTestPointSelectionViewModel>();
    }

    public AssetTestPointSelectionViewModel(IAsset asset, AssetTestPointSelectionViewModel parent, string rootAssetId)
      : base(asset, parent)
    {
      _rootAssetId = rootAssetId;
      Children = new ObservableCollection<AssetTestPointSelectionViewModel>();
      Parent = parent;
      UpdateImagePath();
    }
    #endregion Constructor

    #region Public Method

    public void PopulateChildren(IList<IAsset> assets, string AssetId = "")
    {
      IList<IAsset> childrenList = null;
      if (!string.IsNullOrEmpty(AssetId))
      {
        // Example: with A having no parent, B under A and C under B, the root takes A, A takes B
        // and B takes C; the whole list is scanned for each node.
        childrenList = assets.Where(item => !string.IsNullOrEmpty(item.ParentAssetId) && item.ParentAssetId.Equals(AssetId)).ToList();
      }
      else
      {
        childrenList = assets.Where(item => string.IsNullOrEmpty(item.ParentAssetId)).ToList();
      }

      if (childrenList != null && childrenList.Any())
      {
        foreach (IAsset childAsset in childrenList)
        {
          var childAssetTestPointSelectionViewModel = new AssetTestPointSelectionViewModel(childAsset, this, _rootAssetId);
          childAssetTestPointSelectionViewModel.PopulateChildren(assets, childAsset.AssetId);
          this.Children.Add(childAssetTestPointSelectionViewModel);
        }
      }
    }
    #endregion Public Method

    #region ViewModel Properties

    public bool IsChecked
    {
      get { return _isChecked; }
      set
      {
        _isChecked = value;
        RaisePropertyChanged("IsChecked");
        // Only this node's state changes here; its children and parent are not updated.
        OnAssetTestPointSelectionChanged?.Invoke(this.AssetId, _rootAssetId, _isChecked);
      }
    }

    public ObservableCollection<AssetTestPointSelectionViewModel> Children
    {
      get;
    }

    public AssetTestPointSelectionViewModel Parent
    {
      get;
    }

    #endregion ViewModel Properties

    #region Class Variables

    private bool _isChecked;
    private string _rootAssetId;
    
    #endregion Class Variables

    #region Private Methods

    /// <summary>
    /// Every node gets the same test point icon.
    /// </summary>
    protected override void UpdateImagePath()
    {
      base.AssetTestPointPropertiesViewModelInstance.ImagePath = "/ZenmeRex.UserControls;component/Themes/Icons/test-point@2x.png";
    }

    #endregion Private Methods
  }
}
