/*
 * Exposes the basic-info and image view models held by a left overview pane; both can be replaced
 * through their setters.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels.Interfaces
{
    public interface IAssetInfoOverviewLeftPaneControlBaseViewModel
    {
        AssetBasicInfoBaseViewModel AssetBasicInfoViewModelInstance { get; set; }

        AssetImageBaseViewModel AssetImagesViewModelInstance { get; set; }
    }
}
