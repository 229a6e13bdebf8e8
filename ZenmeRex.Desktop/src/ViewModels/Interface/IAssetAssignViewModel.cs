/*
 * Exposes a settable main asset display view model and a CleanUp method.
 */
using ZenmeRex.Desktop.ViewModels.Assets.Default;

namespace ZenmeRex.Desktop.ViewModels.Interface
{
    public interface IAssetAssignViewModel
    {
        AssetsMainDisplayUserControlViewModel AssetsMainDisplayInstance { get; set; }

        void CleanUp();
    }
}
