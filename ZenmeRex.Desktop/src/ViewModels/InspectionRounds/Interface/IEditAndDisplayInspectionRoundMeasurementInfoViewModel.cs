/*
 * Extends the shared measurement-info contract with a settable inspection name and an event that
 * passes an inspection name when client details are edited.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IEditAndDisplayInspectionRoundMeasurementInfoViewModel : IInspectionRoundBaseMeasurementInfoViewModel, IDisposable
    {
        event OnEditInspectionClientDetails OnEditInspectionClientDetailsEvent;

        string InspectionName { get; set; }
    }
}
