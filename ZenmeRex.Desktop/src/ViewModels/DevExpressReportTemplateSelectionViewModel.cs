/*
 * Builds the list of report templates a user can pick from, and reports whether the user confirmed
 * a choice. The constructor stores the requested template types, a creation flag and a fixed list
 * of titles, then calls InitializeData. InitializeData loads the regular templates, drops those
 * with a listed title, and appends the DevExpress templates. It then filters by type, puts default
 * templates first and wraps each one for display. Continue sets CanContinue and closes, Cancel
 * closes without setting it, and Continue is enabled only once TemplateSelected is set.
 */
using Catel.IoC;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.CommonServices;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services;
using ZenmeRex.Services.DataAccess.Default;
using ZenmeRex.Services.FeatureToggle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class DevExpressReportTemplateSelectionViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// Filled only by InitializeData. It is replaced once with an empty list and then added to,
        /// so the single RaisePropertyChanged fires before any items exist.
        /// </summary>
        private List<ThermalReportSelectionIndividualTemplateViewModel> _templates;
        private ThermalReportSelectionIndividualTemplateViewModel _selctedTemplate;
        /// <summary>
        /// Regular templates whose Title exactly matches an entry here are removed before the
        /// DevExpress templates are appended. DevExpress templates with these titles are not
        /// filtered.
        /// </summary>
        private List<string> _templatesDisplayedOnDevExpressToggle;
        private ITemplateAccessController<ITemplate> _templateDataController;
        private IDevExpressTemplateAccessController<ITemplate> _devExpressTemplateAccessController;
        private List<TemplateType> _templateTypes;
        /// <summary>
        /// When true, the DevExpress controller's default records are loaded instead of its full
        /// record set.
        /// </summary>
        private bool _isTemplateCreation;

        /// <summary>
        /// CanContinueCommand reads this to enable Continue; the setter raises no change
        /// notification.
        /// </summary>
        public ThermalReportSelectionIndividualTemplateViewModel TemplateSelected
        {
            get { return _selctedTemplate; }
            set { _selctedTemplate = value; }
        }

        public List<ThermalReportSelectionIndividualTemplateViewModel> ThermalReportTemplates
        {
            get { return _templates; }
            set
            {
                _templates = value;
                RaisePropertyChanged(nameof(ThermalReportTemplates));
            }
        }

        public ICommand ContinueCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Stays false unless Continue ran, so after the dialog closes it tells a confirmed choice
        /// from a cancel.
        /// </summary>
        public bool CanContinue { get; set; }

        /// <summary>
        /// A null or empty templateTypes list means no type filtering is applied.
        /// </summary>
        public DevExpressReportTemplateSelectionViewModel(List<TemplateType> templateTypes, bool isTemplateCreation = false) : base()
        {
            _isTemplateCreation = isTemplateCreation;
            _templateTypes = templateTypes;

            _templatesDisplayedOnDevExpressToggle = new List<string>()
            {
                "Basic Thermal imaging",
                "Basic Non Thermal",
                "Basic Acoustic",
                "Basic Insulation Report",
                "Basic Building Diagnostic",
                "Basic Electromechanical",
                "Comparison Report"
            };

            // Must run after the title list is built, because InitializeData filters on it.
            InitializeData();
        }

        private void OnContinueCommand(object obj)
        {
            CanContinue = true;
            CloseViewModel(true);
        }

        private void OnCancelCommand(object obj)
        {
            CloseViewModel(true);
        }

        private void InitializeData()
        {
            ContinueCommand = new RelayCommand(OnContinueCommand, CanContinueCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);

            ThermalReportTemplates = new List<ThermalReportSelectionIndividualTemplateViewModel>();

            _templateDataController = ServiceLocator.ResolveType<ITemplateAccessController<ITemplate>>();
            _devExpressTemplateAccessController = ServiceLocator.ResolveType<IDevExpressTemplateAccessController<ITemplate>>();
            var _featureToggleService = ServiceLocator.ResolveType<IFeatureToggleService>();

            // .Result blocks the calling thread until the controller's query completes.
            var templates = _templateDataController.GetRecordsWithObjScope().Result;
            var responseTemplatesList = templates.ToList();
            responseTemplatesList.RemoveAll(x => _templatesDisplayedOnDevExpressToggle.Contains(x.Title));
            templates = responseTemplatesList;
            // Both branches block on .Result.
            IEnumerable<ITemplate> devExpressTemplates = _isTemplateCreation ? _devExpressTemplateAccessController.GetDefaultRecordsWithObjScope().Result : _devExpressTemplateAccessController.GetRecordsWithObjScope().Result;
            // A null DevExpress result leaves only the filtered regular templates.
            if (devExpressTemplates != null)
            {
                List<ITemplate> templatesList = templates.ToList();
                templatesList.AddRange(devExpressTemplates);
                templates = templatesList;
            }

            if (templates != null && templates.Count() > 0)
            {
                if (_templateTypes != null && _templateTypes.Any())
                {
                    // Keeps a template only if its Type equals one of the requested types; for
                    // example, requesting only BASIC_ACOUSTIC drops every other type.
                    templates = templates.Where(x =>
                    {
                        return _templateTypes.Exists(templateType => templateType == x.Type);
                    });
                }
                // OrderByDescending on a bool puts IsDefaultTemplate == true first, and within
                // each group LINQ's stable sort keeps the merged order.
                foreach (ITemplate template in templates.OrderByDescending(x => x.IsDefaultTemplate))
                {
                    ThermalReportSelectionIndividualTemplateViewModel templateViewModel = new ThermalReportSelectionIndividualTemplateViewModel(template);
                    // A BASIC_ACOUSTIC template is added only when the feature toggle check for
                    // the given key returns false; templates of any other type are always added.
                    if (templateViewModel.Type != TemplateType.BASIC_ACOUSTIC || !_featureToggleService.IsFeatureToBeToggled("Basic Insulation Report"))
                    {
                        ThermalReportTemplates.Add(templateViewModel);
                    }
                }
            }
        }

        private bool CanContinueCommand(object obj)
        {
            if (TemplateSelected == null)
                return false;

            return true;
        }
    }
}
