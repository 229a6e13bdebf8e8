/*
 * Holds the rows of an EEVE report Test Results table as an observable collection, together with
 * whether the table is shown.
 */
using System.Collections.ObjectModel;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    /// <summary>
    /// Class to hold values for TestResults table
    /// </summary>
    public class EeveeReportTestResusltsTableViewModel : ReportTemplateUtilizationViewModelBase
    {
        public EeveeReportTestResusltsTableViewModel(bool testResultsVisibility)
        {
            TableCellViewModels =
                new ObservableCollection
                    <EeveeReportTestResultsTableCellModel>();
            TestResultsVisibility = testResultsVisibility;
        }

        private ObservableCollection<EeveeReportTestResultsTableCellModel> _tableCellViewModels;

        /// <summary>
        /// Replacing the collection raises change notification, while adding rows relies on the
        /// collection's own events.
        /// </summary>
        public ObservableCollection<EeveeReportTestResultsTableCellModel> TableCellViewModels
        {
            get { return _tableCellViewModels; }
            set
            {
                _tableCellViewModels = value;
                RaisePropertyChanged(nameof(TableCellViewModels));
            }
        }
        /// <summary>
        /// Set by the constructor and raises no change notification.
        /// </summary>
        public bool TestResultsVisibility { get; set; }
    }
}
