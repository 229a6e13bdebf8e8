namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud.Interface
{
    /// <summary>
    /// Deleting an asset group, confirmed by the user.
    /// </summary>
    public interface IAssetContainerCrudDeleteControlViewModel : IAssetContainerCrudBaseViewModel
    {
    }
}
