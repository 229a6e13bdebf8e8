/*
 * Declares a confirmation control's settable visibility flag and its displayed text.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations
{
    public interface IAssetCrudOperationConfirmationControlViewModel
    {
        bool WindowVisibility { get; set; }
        string ConfirmationText { get; set; }
    }
}
