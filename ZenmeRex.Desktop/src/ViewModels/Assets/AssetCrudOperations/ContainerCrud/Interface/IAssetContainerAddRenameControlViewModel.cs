namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud.Interface
{
    /// <summary>
    /// Adding or renaming an asset group, confirmed by the user.
    /// </summary>
    public interface IAssetContainerAddRenameControlViewModel : IAssetContainerCrudBaseViewModel
    {
    }
}
