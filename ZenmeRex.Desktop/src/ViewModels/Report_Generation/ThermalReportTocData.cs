/*
 * One table-of-contents row for the report grid, carrying a measurement id, name, combiner and
 * page number on top of the shared widget position fields.
 */
namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ThermalReportTocData : ReportTemplateUtilizationViewModelBase
    {
        private string _pageNumber;

        #region Constructors
        public ThermalReportTocData()
        {
        }

        #endregion

        #region Properties

        public string MeasurementId { get; set; }

        public string Name { get; set; }

        public string Combiner { get; set; }

        /// <summary>
        /// Only PageNumber raises change notification when set.
        /// </summary>
        public string PageNumber
        {
            get => _pageNumber;
            set
            {
                _pageNumber = value;
                RaisePropertyChanged();
            }
        }

        #endregion
    }
}
