/*
 * Declares the settable AssetId a test point view model exposes.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetTestPointViewModel
    {
        string AssetId { get; set; }
    }
}
