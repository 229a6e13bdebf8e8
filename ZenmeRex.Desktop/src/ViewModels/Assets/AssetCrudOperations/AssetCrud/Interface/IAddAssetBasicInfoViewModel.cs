namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface
{
    /// <summary>
    /// The basic information entered for a new asset.
    /// </summary>
    public interface IAddAssetBasicInfoViewModel
    {
    }
}
