/*
 * Lets a user save a designed report as a named custom template. The constructor resolves the
 * dialog, report and message services from the service locator and wires the save command. Report
 * and TemplateReportType are set from outside and read when saving. Saving runs through the
 * SaveCustomTemplate command: it shows a naming dialog and, if the user confirms, passes the
 * report, its type and the chosen name to the report service. ShowHasChangesMessage asks before
 * running that same command, while ShowNoChangesMessage only informs.
 */
using DevExpress.XtraReports.UI;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using System.Windows;
using System.Windows.Input;
using Catel.IoC;
using Catel.Services;

namespace ZenmeRex.Desktop.ViewModels
{
    public class DevExpressTemplateDesignerViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// The report being designed; it is handed to the report service as it stands when saved.
        /// </summary>
        private XtraReport _report;

        private IUIVisualizerService _uiVisualizerService;
        private IDevExpressReportService _devExpressReportService;
        private IApplicationMessageService _messageService;

        public DevExpressTemplateDesignerViewModel() : base()
        {
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            // The report service is obtained through the services factory, not straight from the
            // locator.
            _devExpressReportService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IDevExpressReportService>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            SaveCustomTemplate = new RelayCommand(OnSaveCustomTemplate);
        }

        /// <summary>
        /// Chooses which report type the saved template is stored under.
        /// </summary>
        private ReportType _templateReportType;

        public XtraReport Report
        {
            get { return _report; }
            set 
            { 
                _report = value;
                RaisePropertyChanged("Report");
            }
        }

        public ReportType TemplateReportType
        {
            get
            {
                return _templateReportType;
            }
            set
            {
                _templateReportType = value;
                RaisePropertyChanged("TemplateReportType");
            }
        }

        /// <summary>
        /// Assigned once in the constructor; ShowHasChangesMessage executes it with a null
        /// parameter, which OnSaveCustomTemplate does not read.
        /// </summary>
        public ICommand SaveCustomTemplate { get; }

        #region Private Methods
        private void OnSaveCustomTemplate(object obj)
        {
            // The dialog asks for a template name; nothing is saved unless the user confirms it.
            ThermalReportPreviewSaveViewModel thermalReportPreviewSaveViewModel = new ThermalReportPreviewSaveViewModel(SaveReportTemplateOptions.ShowTemplateName);
            _uiVisualizerService.ShowDialog(thermalReportPreviewSaveViewModel);
            if (thermalReportPreviewSaveViewModel.SaveReport)
            {
                SaveTemplateWithProgress(thermalReportPreviewSaveViewModel.ReportName);
            }
        }

        private void SaveTemplateWithProgress(string templateName)
        {
            // Saves the current report under the chosen name for the current report type.
            _devExpressReportService.SaveCustomTemplate(_report,TemplateReportType, templateName);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Informational only; nothing is saved and no answer is read.
        /// </summary>
        public void ShowNoChangesMessage() 
        {
            _messageService.Show(LanguageLookup.GetString("NO_CHANGES_MADE_TO_TEMPLATE"), LanguageLookup.GetString("SAVE_TEMPLATE"), MessageButton.OK, MessageImage.Information);
        }

        public void ShowHasChangesMessage()
        {
            // Blocks on the task result until the user answers; only Yes goes on to the save flow,
            // which still asks for a name.
            MessageResult messageResult = _messageService.ShowCloseDialog(LanguageLookup.GetString("DO_YOU_WANT_TO_SAVE_CHANGES"), LanguageLookup.GetString("SAVE_CHANGES"), MessageButton.YesNo, MessageImage.Warning).Result;
            if (messageResult == MessageResult.Yes)
            {
                // Going through the command reuses the same naming dialog as the save button.
                SaveCustomTemplate.Execute(null);
            }
        }
        #endregion

    }
}
