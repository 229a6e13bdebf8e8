/*
 * Preview content for the report summary page. The base class receives the page id together with a
 * fixed list of template element ids allowed on a summary page. The page's child view models are
 * held in an observable collection that is cleared on dispose. GetPage produces an
 * AdvanceReportSummary tagged "SummaryPageID", the same group id that the settings panel selects
 * for "Report Summary".
 */
using Catel.Data;
using Catel.IoC;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.Services.DataAccess;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportSummaryPreviewViewModel : ThermalReportPreviewContentBaseViewModel
    {
        #region InitializationMethods
        /// <summary>
        /// Invoked when the view model is disposing.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c>, the view model is disposing.</param>
        protected override void OnDispose(bool disposing)
        {
            // The collection is only cleared here; its items are not disposed by this class.
            _viewModels.Clear();
            base.OnDispose(disposing);
        }
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalReportSummaryPreviewViewModel"/> class.
        /// </summary>
        /// <param name="id">The page id.</param>
        /// <param name="viewModels">The view models shown on the page.</param>
        public ThermalReportSummaryPreviewViewModel(string id, List<ReportTemplateUtilizationViewModelBase> viewModels) : base(id, SUMMARY_ALLOED_IDS)
        {
            // The ObservableCollection constructor copies the list's items, so later changes to
            // the caller's list do not reach the page.
            ViewModels = new ObservableCollection<ReportTemplateUtilizationViewModelBase>(viewModels);
        }

        /// <summary>
        /// This overload runs the first constructor and then also keeps a template editor service
        /// in the inherited field.
        /// </summary>
        public ThermalReportSummaryPreviewViewModel(string id, List<ReportTemplateUtilizationViewModelBase> viewModels, IDynamicTemplateEditorService templateEditorService) : this(id, viewModels)
        {
            _dynamicTemplateEditorService = templateEditorService;
        }

        #endregion
        #endregion
        #region PorpertyChangeHandlers
        #endregion
        #region PrivateData
        private bool _isExcludeFooter;
        /// <summary>
        /// The list is static so it can be passed in the base constructor call, where instance
        /// members cannot be referenced; it allows page header, page footer, report summary, other
        /// and divider elements.
        /// </summary>
        private static readonly List<string> SUMMARY_ALLOED_IDS = new List<string>
        {
            TemplateConstants.PAGE_HEADER,
            TemplateConstants.PAGE_FOOTER,
            TemplateConstants.REPORT_SUMMARY_ID,
            TemplateConstants.OTHER,
            TemplateConstants.DIVIDER_ID
        };
        private ObservableCollection<ReportTemplateUtilizationViewModelBase> _viewModels;
        #endregion

        #region PublicData
        /// <summary>
        /// The IsExcludeFooter
        /// </summary>
        public bool IsExcludeFooter
        {
            get
            {
                return _isExcludeFooter;
            }
            set
            {
                _isExcludeFooter = value;
                RaisePropertyChanged("IsExcludeFooter");
            }
        }

        /// <summary>
        /// Replacing the collection raises a change notification; changes inside the collection are
        /// reported by the collection itself.
        /// </summary>
        public override ObservableCollection<ReportTemplateUtilizationViewModelBase> ViewModels
        {
            get
            {
                return _viewModels;
            }
            set
            {
                _viewModels = value;
                RaisePropertyChanged("ViewModels");
            }
        }

        /// <summary>
        /// A new summary page object is built on every call.
        /// </summary>
        protected override ReportPageBase GetPage()
        {
            AdvanceReportSummary reportSummary = new AdvanceReportSummary();
            reportSummary.Tag = "SummaryPageID";           
            return reportSummary;
        }
        #endregion
    }
}
