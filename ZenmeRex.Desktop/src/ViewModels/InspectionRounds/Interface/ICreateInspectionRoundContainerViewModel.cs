/*
 * Extends the shared inspection CRUD contract with events for the save process and for newly added
 * assets.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface ICreateInspectionRoundContainerViewModel : IInspectionRoundBaseCRUDViewModel, IDisposable
    {
       
        event InspectionSaveProcess InspectionSaveProcessEvent;

        event NewAssetsAdded NewAssetsAddedEvent;
    }
}
