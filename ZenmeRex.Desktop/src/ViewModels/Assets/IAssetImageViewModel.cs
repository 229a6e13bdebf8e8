/*
 * Declares an asset's editable description and preview strings.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetImageViewModel
    {
        string AssetDescription { get; set;}
        string AssetPreview { get; set; }
    }
}
