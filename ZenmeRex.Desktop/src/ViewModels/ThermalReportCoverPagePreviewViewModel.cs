namespace ZenmeRex.Desktop.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using ZenmeRex.Desktop.Services;
    using ZenmeRex.Desktop.ViewModels.Report_Generation;
    using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport; 
    using GalaSoft.MvvmLight;

    /// <summary>
    /// Defines the <see cref="ThermalReportCoverPagePreviewViewModel" />
    /// </summary>
    public class ThermalReportCoverPagePreviewViewModel : ThermalReportPreviewContentBaseViewModel
    {
        /// <summary>
        /// Defines the _viewModels
        /// </summary>
        private ObservableCollection<ReportTemplateUtilizationViewModelBase> _viewModels;

        /// <summary>
        /// Defines the _isExcludeFooter
        /// </summary>
        private bool _isExcludeFooter;

        /// <summary>
        /// Passes COVER_PAGE_ALLOED_IDS to the base so that only those widget ids are offered on
        /// the cover page. The list is copied into a new collection.
        /// </summary>
        public ThermalReportCoverPagePreviewViewModel(string id, List<ReportTemplateUtilizationViewModelBase> viewModels)
            : base(id, COVER_PAGE_ALLOED_IDS)
        {
            ViewModels = new ObservableCollection<ReportTemplateUtilizationViewModelBase>(viewModels);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalReportCoverPagePreviewViewModel"/> class.
        /// </summary>
        /// <param name="id">The id<see cref="string"/></param>
        /// <param name="viewModels">The viewModels<see cref="List{ReportTemplateUtilizationViewModelBase}"/></param>
        /// <param name="templateEditorService">The templateEditorService<see cref="IDynamicTemplateEditorService"/></param>
        public ThermalReportCoverPagePreviewViewModel(string id, List<ReportTemplateUtilizationViewModelBase> viewModels, IDynamicTemplateEditorService templateEditorService)
            : this(id, viewModels)
        {
            // Set only by this overload; the two-argument constructor leaves the service as the
            // base class leaves it.
            _dynamicTemplateEditorService = templateEditorService;
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsExcludeFooter
        /// </summary>
        public bool IsExcludeFooter
        {
            get
            {
                return _isExcludeFooter;
            }

            set
            {
                // Only stored and announced here; nothing in this class reads it when the page is
                // built.
                _isExcludeFooter = value;
                RaisePropertyChanged("IsExcludeFooter");
            }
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
                // Raises a change for the property name so bindings to ViewModels refresh when the
                // collection is replaced.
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
            // Clears the collection before base disposal; this throws if ViewModels was set to
            // null.
            _viewModels.Clear();
            base.OnDispose(disposing);
        }

        /// <summary>
        /// The GetPage
        /// </summary>
        /// <returns>The <see cref="ReportPageBase"/></returns>
        protected override ReportPageBase GetPage()
        {
            // Tags the page with COVER_PAGE_ID so that code reading the Tag can tell the cover
            // page from other pages.
            return new AdvanceReportCoverPage() { Tag = TemplateConstants.COVER_PAGE_ID};
        }

        /// <summary>
        /// The COVER_PAGE_ALLOED_IDS
        /// </summary>
        private static readonly List<string> COVER_PAGE_ALLOED_IDS = new List<string>
        {
            TemplateConstants.IMAGE_ID,
            TemplateConstants.PAGE_HEADER,
            TemplateConstants.PAGE_FOOTER,
            TemplateConstants.REPORT_DATE,
            TemplateConstants.OTHER,
            TemplateConstants.DIVIDER_ID,
        };
    } //// End class
} //// End namespace
