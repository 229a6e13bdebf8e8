/*
 * Empty implementation of IAddAssetViewModel that adds no members.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AddAssetViewModel : IAddAssetViewModel
    {
    }
}
