/*
 * Extends the shared header contract for editing and display with a settable inspection name.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IEditAndDisplayInspectionRoundHeaderInfoViewModel : IInspectionRoundBaseHeaderInfoViewModel, IDisposable
    {
         string InspectionName { get; set; }
    }
}
