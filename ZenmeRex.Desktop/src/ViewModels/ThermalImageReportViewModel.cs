/*
 * Builds the report preview for a chosen template and decides when that preview may close. The
 * constructor asks the report service for the template's report type. Insulation templates get an
 * insulation preview and a window title. Every other type gets a thermal preview, whose middle
 * pane receives data generation services keyed by measurement category and chosen by report type.
 * For non-insulation reports the constructor also keeps its arguments, so a "Reset" request from
 * the middle pane can dispose the preview and rebuild an equivalent one. A close event from the
 * preview closes this view model, and a bool sender skips the confirmation that ReportViewClosing
 * shows.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Reports;
using System.Collections.Generic;
using System;
using ZenmeRex.Language;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.Services.Default.NonThermalReport;
using ZenmeRex.Desktop.Services.Base.Interface;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using System.ComponentModel;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BasicInsulationReport;
using ZenmeRex.Desktop.Services.Default.AcousticReport.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalImageReportViewModel : ZenmeRexCatelViewModelBase, IDisposable
    {
        #region fields

        /// <summary>
        /// Resolved once in the constructor; supplies the report type for the template and, for
        /// acoustic reports, the measurement category info.
        /// </summary>
        private readonly IReportService _reportService;
        /// <summary>
        /// The preview currently shown; a reset replaces it, and Dispose disposes it and sets it to
        /// null.
        /// </summary>
        private BaseReportPreviewViewModel _homeViewModel;
        private IApplicationMessageService _messageService;
        /// <summary>
        /// Set only when the preview closes with a bool sender; ReportViewClosing then skips its
        /// prompt and clears the flag.
        /// </summary>
        private bool isViewCloseMessageTobeSuppressed;
        private string _reportWindowTitle;
        /// <summary>
        /// These fields are filled only in the constructor's non-insulation branch and exist so a
        /// reset can rebuild the same preview; for insulation reports they keep their defaults.
        /// </summary>
        private IList<string> _thermalMeasurementDetailIds;
        private IList<string> _nonThermalMeasurementDetailIds;
        private string _templateSelected;
        private bool _isForTestProcess;
        private ReportType _selectedReportType;
        private string _reportName = "";
        private string _reportId="";
        #endregion
        #region InitializationMethods
        /// <summary>
        /// Only the "Reset" option disposes the current preview and builds a new stack from the
        /// arguments kept by the constructor, so the same settings give a fresh preview.
        /// </summary>
        private void PreviewViewModel_OnReloadRequested(object sender, string option)
        {
            // Any other option is ignored, and the current preview stays as it is.
            if ("Reset".Equals(option))
            {
            // The old preview is disposed before its replacement is built, so the two never exist
            // together as the shown preview.
            _homeViewModel.Dispose();
            // The data services and, for acoustic reports, MeasurementCategoryInfo are set up as
            // in the constructor.
            Dictionary<MeasurementCategory, IImageMeasurementReportDataGenerationService> measurementsDataServices = new Dictionary<MeasurementCategory, IImageMeasurementReportDataGenerationService>();
                // The middle pane receives the services dictionary while it is still empty; its
                // entries are added just below according to the report type.
                var thermalReportMiddlePane = new ThermalReportSettingMiddlePaneViewModel(_thermalMeasurementDetailIds, _nonThermalMeasurementDetailIds, _templateSelected, _selectedReportType, measurementsDataServices,_isForTestProcess,_reportId);
                // AdvanceNTR uses only the non-thermal image service. Acoustic reports add image
                // and acoustic services plus category info. Every other type uses the thermal
                // image service.
                if (_selectedReportType == ReportType.AdvanceNTR)
                {
                    measurementsDataServices.Add(MeasurementCategory.Image, new NonThermalMeasurementReportDataGeneration());
                }
                else if (_selectedReportType == ReportType.DevExpress_BASIC_ACOUSTIC)
                {
                    measurementsDataServices.Add(MeasurementCategory.Image, new NonThermalMeasurementReportDataGeneration());
                    measurementsDataServices.Add(MeasurementCategory.AcousticMeasurement, new AcousticMeasurementReportDataGenerationService());
                    // The category lookup uses only the thermal measurement ids, exactly as the
                    // constructor does.
                    thermalReportMiddlePane.MeasurementCategoryInfo = _reportService.RetreiveMeasurementCategoryForMeasurements(_thermalMeasurementDetailIds);
                }
                else
                {
                    measurementsDataServices.Add(MeasurementCategory.ThermalImage, new ThermalReportDataGeneration());
                }
                // The right pane's constructor ignores its id, so the empty string has no effect.
                _homeViewModel = new ThermalReportPreviewViewModel(new ThermalReportToolBarViewModel(_reportName), new ThermalReportSettingsLeftPaneViewModel(_thermalMeasurementDetailIds, _nonThermalMeasurementDetailIds, _templateSelected, _selectedReportType,_isForTestProcess), thermalReportMiddlePane, new ThermalReportSettingsRightPaneViewModel(""), _templateSelected, _isForTestProcess);
            (_homeViewModel as ThermalReportPreviewViewModel).OnCloseViewModel += OnThermalReportCloseViewModel;
            ((ThermalReportSettingMiddlePaneViewModel)(_homeViewModel as ThermalReportPreviewViewModel).PreviewViewModel).OnReloadRequested += PreviewViewModel_OnReloadRequested;
            // Assigning through the property raises the change notification, so bindings switch to
            // the new preview; the field assignment above does not notify.
            HomeViewModel = _homeViewModel;
            }

        }

        /// <summary>
        /// Raised by the preview when it asks to close; this whole view model then closes.
        /// </summary>
        private void OnThermalReportCloseViewModel(object sender, EventArgs e)
        {
            // A bool sender marks a close that needs no confirmation; any other sender leaves
            // ReportViewClosing to prompt.
            if(sender is bool)
            {
                isViewCloseMessageTobeSuppressed = true;
            }
            CloseViewModel(true);
        }

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalImageReportViewModel"/> class.
        /// </summary>
        /// <param name="thermalMeasurementDetailIds">The thermal measurement detail ids.</param>
        /// <param name="nonThermalMeasurementDetailIds">The non thermal measurement detail ids.</param>
        /// <param name="templateSelected">The selected template id.</param>
        public ThermalImageReportViewModel(IList<string> thermalMeasurementDetailIds, IList<string> nonThermalMeasurementDetailIds, string templateSelected,bool isForTestProcess=false, string reportName="", string reportId="")
        {
            // The service locator must already have an IReportService registered, because the
            // report type is needed before any preview can be built.
            _reportService = ServiceLocator.ResolveType<IReportService>();
            _selectedReportType = _reportService.GetReportTypeOnTemplateId(templateSelected);
            // The insulation branch stores no reload arguments and subscribes no reload handler,
            // so "Reset" is not available for these reports.
            if (_selectedReportType == ReportType.BASIC_INSULATION)
            {
                ReportWindowTitle = LanguageLookup.GetString("NEW_INSULATION_TEST_REPORT");
                // Only this branch sets a window title; for other report types ReportWindowTitle
                // stays null.
                _homeViewModel = new InsulationReportPreviewViewModel(new ThermalReportToolBarViewModel(reportName), new InsulationReportSettingsLeftPaneViewModel(isForTestProcess), new InsulationReportSettingsMiddlePaneViewModel(thermalMeasurementDetailIds, nonThermalMeasurementDetailIds, templateSelected, AsyncUtilsSingleton.Instance, isForTestProcess,reportId), new ThermalReportSettingsRightPaneViewModel(""), templateSelected, isForTestProcess);
            }
            else
            {
                _thermalMeasurementDetailIds = thermalMeasurementDetailIds;
                _nonThermalMeasurementDetailIds = nonThermalMeasurementDetailIds;
                _templateSelected = templateSelected;
                _isForTestProcess = isForTestProcess;
                _reportName = reportName;
                _reportId = reportId;

                Dictionary<MeasurementCategory, IImageMeasurementReportDataGenerationService> measurementsDataServices = new Dictionary<MeasurementCategory, IImageMeasurementReportDataGenerationService>();
                var thermalReportMiddlePane = new ThermalReportSettingMiddlePaneViewModel(thermalMeasurementDetailIds, nonThermalMeasurementDetailIds, templateSelected, _selectedReportType, measurementsDataServices, isForTestProcess, reportId);
                if (_selectedReportType == ReportType.AdvanceNTR)
                {
                    measurementsDataServices.Add(MeasurementCategory.Image, new NonThermalMeasurementReportDataGeneration());
                }
                else if (_selectedReportType == ReportType.DevExpress_BASIC_ACOUSTIC)
                {
                    // The category info is fetched before the services are added; the reset path
                    // does it after, with the same result.
                    var measurementCategoryInfo = _reportService.RetreiveMeasurementCategoryForMeasurements(_thermalMeasurementDetailIds);
                    measurementsDataServices.Add(MeasurementCategory.Image, new NonThermalMeasurementReportDataGeneration());
                    measurementsDataServices.Add(MeasurementCategory.AcousticMeasurement, new AcousticMeasurementReportDataGenerationService());
                    thermalReportMiddlePane.MeasurementCategoryInfo = measurementCategoryInfo;
                }
                else
                {
                    measurementsDataServices.Add(MeasurementCategory.ThermalImage, new ThermalReportDataGeneration());
                    
                }
                // The reload handler is attached to the middle pane here, and Dispose detaches it
                // again.
                _homeViewModel = new ThermalReportPreviewViewModel(new ThermalReportToolBarViewModel(reportName), new ThermalReportSettingsLeftPaneViewModel(thermalMeasurementDetailIds, nonThermalMeasurementDetailIds, _templateSelected, _selectedReportType, isForTestProcess), thermalReportMiddlePane, new ThermalReportSettingsRightPaneViewModel(""), templateSelected, isForTestProcess);
                ((ThermalReportSettingMiddlePaneViewModel)(_homeViewModel as ThermalReportPreviewViewModel).PreviewViewModel).OnReloadRequested += PreviewViewModel_OnReloadRequested;
            }
       
            // The close handler is attached in both branches, so Dispose can always detach it
            // without a type check.
            _homeViewModel.OnCloseViewModel += OnThermalReportCloseViewModel;
            // If no message service resolves, ReportViewClosing gets a null result, which is not
            // Yes, so an unsuppressed close is cancelled.
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();

        }

        #endregion
        #endregion
        #region PorpertyChangeHandlers
        #endregion

        #region PublicData

        /// <summary>
        /// The view binds to this property; the setter notifies on every assignment, including one
        /// that reassigns the same preview.
        /// </summary>
        public BaseReportPreviewViewModel HomeViewModel
        {
            get
            {
                return _homeViewModel;
            }
            set
            {
                _homeViewModel = value;
                RaisePropertyChanged("HomeViewModel");
            }
        }
        public string ReportWindowTitle
        {
            get
            {
                return _reportWindowTitle;
            }
            set
            {
                _reportWindowTitle = value;
                RaisePropertyChanged("ReportWindowTitle");
            }
        }
        #endregion

        /// <summary>
        /// Cleans up managed resources
        /// </summary>
        public void Dispose()
        {
            // The reload handler exists only on a thermal preview whose middle pane is a
            // ThermalReportSettingMiddlePaneViewModel, so both types are checked before the cast.
            if (_homeViewModel is ThermalReportPreviewViewModel && _homeViewModel.PreviewViewModel is ThermalReportSettingMiddlePaneViewModel)
            {
                ((ThermalReportSettingMiddlePaneViewModel)(_homeViewModel as ThermalReportPreviewViewModel).PreviewViewModel).OnReloadRequested -= PreviewViewModel_OnReloadRequested;
            }
            _homeViewModel.OnCloseViewModel -= OnThermalReportCloseViewModel;
            // Disposing the preview hands cleanup down to its panes, for example the left pane's
            // settings view model.
            _homeViewModel.Dispose();
            _homeViewModel = null;
        }

        #region ReportViewClosing
        /// <summary>
        ///  Method to handle view closing evnet.
        /// </summary>
        /// <param name="sender">The instance containing the event data.</param>
        /// <param name="args">Event data.</param>
        public void ReportViewClosing(object sender, CancelEventArgs args)
        {
            // When the flag is not set, the user must answer Yes; any other answer cancels the
            // close and keeps the flag unchanged.
            if (!isViewCloseMessageTobeSuppressed)
            {
                var result = _messageService?.Show(LanguageLookup.GetString("VIEW_CLOSING_REPORT"), LanguageLookup.GetString("CLOSE_REPORT"), MessageButton.YesNo, MessageImage.None);
                if (result?.Result != MessageResult.Yes)
                {
                    args.Cancel = true;
                    return;
                }
            }
            // The flag is cleared after an allowed close, so a later close prompts again.
            isViewCloseMessageTobeSuppressed = false;
        }
        #endregion


    }
}
