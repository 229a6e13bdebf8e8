namespace ZenmeRex.Desktop.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using ZenmeRex.Desktop.Services;
    using ZenmeRex.Desktop.ViewModels.Report_Generation;
    using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;

    /// <summary>
    /// Defines the <see cref="ThermalReportAddPagePreviewViewModel" />
    /// </summary>
    public class ThermalReportAddPagePreviewViewModel : ThermalReportPreviewContentBaseViewModel
    {
        /// <summary>
        /// Defines the _viewModels
        /// </summary>
        private ObservableCollection<ReportTemplateUtilizationViewModelBase> _viewModels;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalReportAddPagePreviewViewModel"/> class.
        /// </summary>
        /// <param name="id">The id<see cref="string"/></param>
        /// <param name="title">The title<see cref="string"/></param>
        /// <param name="viewModels">The viewModels<see cref="IEnumerable{ReportTemplateUtilizationViewModelBase}"/></param>
        public ThermalReportAddPagePreviewViewModel(string id, string title, IEnumerable<ReportTemplateUtilizationViewModelBase> viewModels)
            : base(id, NEW_PAGE_ALLOWED_IDS)
        {
            // The base constructor has already received NEW_PAGE_ALLOWED_IDS, so the id list is
            // set before the title and widgets.
            Title = title;
            // Copies the given sequence into a new collection, so later changes to the caller's
            // list do not reach this page.
            ViewModels = new ObservableCollection<ReportTemplateUtilizationViewModelBase>(viewModels);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalReportAddPagePreviewViewModel"/> class.
        /// </summary>
        /// <param name="id">The id<see cref="string"/></param>
        /// <param name="title">The title<see cref="string"/></param>
        /// <param name="viewModels">The viewModels<see cref="List{ReportTemplateUtilizationViewModelBase}"/></param>
        /// <param name="templateEditorService">The templateEditorService<see cref="IDynamicTemplateEditorService"/></param>
        public ThermalReportAddPagePreviewViewModel(string id, string title, List<ReportTemplateUtilizationViewModelBase> viewModels, IDynamicTemplateEditorService templateEditorService)
            : this(id, title, viewModels)
        {
            // The service is set only by this overload; pages built with the three-argument
            // constructor keep whatever value the base class gives it.
            _dynamicTemplateEditorService = templateEditorService;
        }

        /// <summary>
        /// Gets or sets the ViewModels
        /// </summary>
        public override ObservableCollection<ReportTemplateUtilizationViewModelBase> ViewModels
        {
            get
            {
                return _viewModels;
            }

            set
            {
                // Replacing the whole collection raises a change for ViewModels; changes to items
                // inside it are reported by the ObservableCollection itself.
                _viewModels = value;
                RaisePropertyChanged("ViewModels");
            }
        }

        /// <summary>
        /// The OnDispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected override void OnDispose(bool disposing)
        {
            // Clears the shared collection before base disposal; this throws if ViewModels was
            // ever set to null.
            _viewModels.Clear();
            base.OnDispose(disposing);
        }

        /// <summary>
        /// The GetPage
        /// </summary>
        /// <returns>The <see cref="ReportPageBase"/></returns>
        protected override ReportPageBase GetPage()
        {
            // Added pages are built as appendix pages in the generated report.
            return new AdvancedReportAppendix();
        }

        /// <summary>
        /// The NEW_PAGE_ALLOWED_IDS
        /// </summary>
        private static readonly List<string> NEW_PAGE_ALLOWED_IDS = new List<string>
        {
            TemplateConstants.IMAGE_ID,
            TemplateConstants.OTHER,
            TemplateConstants.PAGE_HEADER,
            TemplateConstants.PAGE_FOOTER,
            TemplateConstants.REPORT_DATE,
            TemplateConstants.DIVIDER_ID,
        };
    } //// End class
} //// End namespace
