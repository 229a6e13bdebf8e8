/*
 * Declares a tab view model's settable header text.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetInfoTabViewModel
    {
        string TabHeader { get; set; }
    }
}
