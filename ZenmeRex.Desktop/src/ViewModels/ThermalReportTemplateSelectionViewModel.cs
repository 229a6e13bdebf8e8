/*
 * Dialog view model that lists report templates for the user to choose from. Construction resolves
 * the template data controller and the feature toggle service and loads all templates
 * synchronously. It filters them by the given template types when any are given, puts default
 * templates first, and wraps each one, skipping multi-test-point templates and insulation
 * templates whose feature is toggled. Continue is enabled only once TemplateSelected is set; it
 * sets CanContinue and closes. Cancel closes with CanContinue left false, so callers read
 * CanContinue to learn the outcome.
 */
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ZenmeRex.Services.FeatureToggle;
using System.Linq;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportTemplateSelectionViewModel : ZenmeRexCatelViewModelBase
    {
        #region private

        private List<Report_Generation.ThermalReportSelectionIndividualTemplateViewModel> _templates;
        private Report_Generation.ThermalReportSelectionIndividualTemplateViewModel _selctedTemplate;
        ZenmeRex.Services.DataAccess.Default.ITemplateAccessController<ITemplate> _dataController;
        private List<TemplateType> _templateTypes;
        #endregion
        #region InitializationMethods
        /// <summary>
        /// Handles continue command.
        /// </summary>
        /// <param name="obj"></param>
        private void OnContinueCommand(object obj)
        {
            // CanContinue is the only signal that separates continue from cancel, because both
            // commands close with the same argument.
            CanContinue = true;
            CloseViewModel(true);
        }
        /// <summary>
        /// Handles cancel command.
        /// </summary>
        /// <param name="obj"></param>
        private void OnCancelCommand(object obj)
        {
            CloseViewModel(true);
        }

        /// <summary>
        /// Initializes data.
        /// </summary>
        private void InitializeData()
        {
            // The relay command asks CanContinueCommand whether Continue is enabled.
            ContinueCommand = new RelayCommand(OnContinueCommand, CanContinueCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);
            ThermalReportTemplates = new List<Report_Generation.ThermalReportSelectionIndividualTemplateViewModel>();
            _dataController = ServiceLocator.ResolveType<ZenmeRex.Services.DataAccess.Default.ITemplateAccessController<ITemplate>>();
            var featureToggle = ServiceLocator.ResolveType<IFeatureToggleService>();
            // Reading Result blocks the constructor until the template query finishes.
            var templates = _dataController.GetRecordsWithObjScope().Result;
            // With null or no templates, ThermalReportTemplates stays an empty list.
            if (templates != null && templates.Count() > 0)
            {
                // A null or empty type list means no filtering; for example, [BASIC_INSULATION]
                // keeps only insulation templates.
                if (_templateTypes != null && _templateTypes.Any())
                {
                    templates = templates.Where((x) => _templateTypes.Exists((templateType) => templateType == x.Type));
                }
                // Sorting a bool in descending order puts default templates (true) first;
                // OrderByDescending keeps the source order among equal keys.
                foreach (var template in templates.OrderByDescending(x => x.IsDefaultTemplate))
                {
                    Report_Generation.ThermalReportSelectionIndividualTemplateViewModel thermalReportTemplateVM = new Report_Generation.ThermalReportSelectionIndividualTemplateViewModel(template);
                    // The check uses the wrapper's Type; insulation templates are dropped only
                    // when the toggle service reports the "Basic Insulation Report" feature as
                    // toggled.
                    if (thermalReportTemplateVM.Type == TemplateType.BASIC_INSULATION && featureToggle.IsFeatureToBeToggled("Basic Insulation Report"))
                        continue;
                    if (thermalReportTemplateVM.Type == TemplateType.Advance_Multi_TestPoint)
                        continue;
                    ThermalReportTemplates.Add(thermalReportTemplateVM);
                }

            }
            
        }
        /// <summary>
        /// Return true if items has been selected from the template list.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanContinueCommand(object obj)
        {
            if (TemplateSelected == null)
                return false;
            return true;
        }
        #region Constructor


        /// <summary>
        /// A null list gives the same result as the parameterless constructor, because
        /// InitializeData treats null as no filter.
        /// </summary>
        public ThermalReportTemplateSelectionViewModel(List<TemplateType> templateTypes)
        {
            _templateTypes = templateTypes;
            InitializeData();
        }
        public ThermalReportTemplateSelectionViewModel()
        {
            InitializeData();
        }
        #endregion

        #endregion
        #region PublicData

        public Report_Generation.ThermalReportSelectionIndividualTemplateViewModel TemplateSelected
        {
            get
            {
                return _selctedTemplate;
            }
            set
            {
                // The setter raises no change notification; Continue is enabled by the command's
                // own can-execute check, not by a property change.
                _selctedTemplate = value;
            }
        }


        public List<Report_Generation.ThermalReportSelectionIndividualTemplateViewModel> ThermalReportTemplates
        {
            get
            {
                return _templates;
            }
            set
            {
                _templates = value;
                RaisePropertyChanged("ThermalReportTemplates");
            }
        }
        public ICommand ContinueCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public bool CanContinue { get; set; }
        #endregion
    }

}
