/*
 * Declares a back-button event and a settable back command, shared by both inspection header
 * contracts.
 */
using System;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IInspectionRoundBaseHeaderInfoViewModel : IDisposable
    {
        event InspectionBackButtonClick InspectionBackButtonEvent;

        ICommand BackCommand { get; set; }
    }
}
