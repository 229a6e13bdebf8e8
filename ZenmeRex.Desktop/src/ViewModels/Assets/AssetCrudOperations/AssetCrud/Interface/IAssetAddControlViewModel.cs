/*
 * Declares a disposable add-asset view model that raises new-asset and close events. A settable
 * flag records whether a save was performed.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface
{
    public interface IAssetAddControlViewModel:IDisposable
    {
        event NotifyNewAssetCreation NotifyNewAssetCreationEvent;

        event CloseAssetInfoViewDelegate CloseAssetInfoViewEevent;
        bool IsSavePerformed { get; set; }
    }
}
