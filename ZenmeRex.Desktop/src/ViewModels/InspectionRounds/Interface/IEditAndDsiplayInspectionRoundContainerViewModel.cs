/*
 * Extends the shared inspection CRUD contract with an event for newly added assets.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IEditAndDsiplayInspectionRoundContainerViewModel: IInspectionRoundBaseCRUDViewModel, IDisposable
    {
        event NewAssetsAdded NewAssetsAddedEvent;

    }
}
