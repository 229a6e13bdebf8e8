/*
 * Wraps an assets main display view model so that a window can show it and close itself when the
 * display raises its close-assign event. The parameterless constructor builds the display from a
 * new container hierarchy and an empty-argument asset list, then subscribes to that event. CleanUp
 * removes the same subscription again.
 */
namespace ZenmeRex.Desktop.ViewModels
{
  using ZenmeRex.Base.Default;
  using ZenmeRex.Desktop.ViewModels.Assets;
  using ZenmeRex.Desktop.ViewModels.Assets.Default;
  using ZenmeRex.Desktop.ViewModels.Interface;
  using ZenmeRex.Utils;

  public class AssetAssignViewModel : ZenmeRexCatelViewModelBase, IAssetAssignViewModel
  {
    private AssetsMainDisplayUserControlViewModel assetsMainDisplayInstance;

    public AssetAssignViewModel() : base(null)
    {
      AssetContainerHeirarchyViewModel assetContainerHeirarchyInstance = new AssetContainerHeirarchyViewModel(true, AsyncUtilsSingleton.Instance);

      AssetListViewModel assetListInstance = new AssetListViewModel(null);

      this.AssetsMainDisplayInstance = new AssetsMainDisplayUserControlViewModel(assetContainerHeirarchyInstance, assetListInstance);
      this.AssetsMainDisplayInstance.CloseAssignAssetWindow += this.AssetsMainDisplayInstance_CloseAssignAssetWindow;
    }

    /// <summary>
    /// Uses the given display as it is and does not subscribe to its close event, so this instance
    /// never closes itself when that display signals.
    /// </summary>
    public AssetAssignViewModel(AssetsMainDisplayUserControlViewModel assetMainDisplayViewModel) : base(null)
    {
      this.AssetsMainDisplayInstance = assetMainDisplayViewModel;
    }

    public AssetsMainDisplayUserControlViewModel AssetsMainDisplayInstance
    {
      get
      {
        return this.assetsMainDisplayInstance;
      }

      set
      {
        this.assetsMainDisplayInstance = value;
        this.RaisePropertyChanged("AssetsMainDisplayInstance");
      }
    }

    public void CleanUp()
    {
      this.AssetsMainDisplayInstance.CloseAssignAssetWindow -= this.AssetsMainDisplayInstance_CloseAssignAssetWindow;
    }

    /// <summary>
    /// Closes this view model, passing true, when the display signals that assigning is finished.
    /// </summary>
    private void AssetsMainDisplayInstance_CloseAssignAssetWindow()
    {
      this.CloseViewModel(true);
    }
  }
}
