/*
 * Extends the shared header contract for creation with a save-button event and a settable flag
 * recording whether assets were added.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface ICreateInspectionRoundHeaderInfoViewModel: IInspectionRoundBaseHeaderInfoViewModel, IDisposable
    {
        event CreateInspectionRoundHeaderSaveButtonClick CreateInspectionRoundHeaderSaveButtonEvent;

        bool IsAssetsAdded { get; set; }

    }
}
