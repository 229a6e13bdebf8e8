/*
 * Declares the inspection list tab. It holds an observable list of inspection view models, an
 * availability flag, a method that adds one inspection by id, and a create command. It raises a
 * create event and an edit event, and the edit event passes an inspection id.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IInspectionRoundTabDataViewModel: IDisposable
    {
        ICommand CreateInspectionCommand { get; }

        event CreateInspectionClick CreateInspectionEvent;

        ObservableCollection<InspectionRoundViewModel> InspectionsList { get; set; }

        bool IsSavedInspectionsAvailable { get; set; }

        void AddNewInspectionToInspectionList(string inspectionId);

        event EditInspectionClick EditInspectionEvent;
    }
}
