/*
 * Preview view model for a report's table-of-contents page. It passes the base class the page id
 * plus a fixed list of template ids allowed on this page. It keeps the section view models in an
 * observable collection. When the base asks for a page, it supplies a new AdvanceReportTOC tagged
 * TocPageId. A template editor service can be injected through the second constructor, and
 * disposal empties the collection before the base cleanup runs.
 */
using Catel.Collections;
using Catel.Data;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportToCPreviewViewModel : ThermalReportPreviewContentBaseViewModel
    {
        private bool _isExcludeFooter;
        private ObservableCollection<ReportTemplateUtilizationViewModelBase> _viewModels;
        /// <summary>
        /// Template ids allowed on the TOC page: its content, the page header and the page footer.
        /// </summary>
        private static readonly List<string> TOC_ALLOED_IDS = new List<string>
        {
            TemplateConstants.TOC_CONTENT,
            TemplateConstants.PAGE_HEADER,
            TemplateConstants.PAGE_FOOTER
        };

        protected override void OnDispose(bool disposing)
        {
            // When the collection is the one built in the constructor, it is a copy, so clearing
            // it leaves the caller's list intact.
            _viewModels.Clear();
            base.OnDispose(disposing);
        }
        public ThermalReportToCPreviewViewModel(string id, List<ReportTemplateUtilizationViewModelBase> viewModels)
            : base(id, TOC_ALLOED_IDS)
        {
            // Copies the caller's list into a new observable collection.
            ViewModels = new ObservableCollection<ReportTemplateUtilizationViewModelBase>(viewModels);
        }

        public ThermalReportToCPreviewViewModel(string id, List<ReportTemplateUtilizationViewModelBase> viewModels, IDynamicTemplateEditorService templateEditorService)
            : this(id, viewModels)
        {
            // Set after the chained constructor has run; the field belongs to the base class.
            _dynamicTemplateEditorService = templateEditorService;
        }

        public bool IsExcludeFooter
        {
            get { return _isExcludeFooter; }
            set
            {
                _isExcludeFooter = value;
                RaisePropertyChanged(nameof(IsExcludeFooter));
            }
        }

        public override ObservableCollection<ReportTemplateUtilizationViewModelBase> ViewModels
        {
            get => _viewModels;
            set
            {
                _viewModels = value;
                RaisePropertyChanged(nameof(ViewModels));
            }
        }

        protected override ReportPageBase GetPage()
        {
            // Builds a new page on every call, tagged with the fixed id TocPageId.
            var page = new AdvanceReportTOC
            {
                Tag = "TocPageId"
            };

            return page;
        }
    }
}
