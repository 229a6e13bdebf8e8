/*
 * Declares the base container CRUD contract: one event carrying confirmation text.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud.Interface
{
    public interface IAssetContainerCrudBaseViewModel
    {
        event RaiseConfirmationEvent ConfirmationEvent;

    }


}
