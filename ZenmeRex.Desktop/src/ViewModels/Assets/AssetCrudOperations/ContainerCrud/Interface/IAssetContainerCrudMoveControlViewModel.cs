namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud.Interface
{
    /// <summary>
    /// Moving an asset group to another place in the hierarchy.
    /// </summary>
    public interface IAssetContainerCrudMoveControlViewModel
    {
    }
}
