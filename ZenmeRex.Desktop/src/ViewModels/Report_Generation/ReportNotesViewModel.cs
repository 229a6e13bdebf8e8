/*
 * Holds the text notes for a report as an observable collection that starts empty and is dropped
 * on dispose.
 */
using System.Collections.ObjectModel;
using ZenmeRex.ModelEntities.Measurements;
using GalaSoft.MvvmLight;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportNotesViewModel : ReportOverflowItemsViewModel
    {
        private ObservableCollection<ITextNoteData> _notes;
        public ObservableCollection<ITextNoteData> Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                RaisePropertyChanged(nameof(Notes));
            }
        }

        protected override void OnDispose(bool disposing)
        {
            // The field is nulled directly, so no change notification is raised before the base
            // dispose runs.
            _notes = null;
            base.OnDispose(disposing);
        }

        public ReportNotesViewModel()
        {
            _notes = new ObservableCollection<ITextNoteData>();
        }
    }
}
