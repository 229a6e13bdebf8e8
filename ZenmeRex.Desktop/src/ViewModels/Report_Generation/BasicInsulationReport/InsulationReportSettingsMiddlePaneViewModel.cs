/*
 * Builds the insulation report preview pages and exports them to PDF and/or DOCX through the
 * shared middle-pane base class. PrepareMeasurementData sends all measurement ids through the data
 * generation service and the page-break service, then appends the resulting pages to _viewModels
 * on the UI thread. The export methods open or prepare the processors, render the measurement
 * pages and then the cover page, and finally close the processors and rebind the grid. While
 * exporting, the live resistance graph is swapped for a static image and put back afterwards.
 * CancelPending is checked between these steps, and UI work goes through _asyncUtilsSingleton.
 */
using DevExpress.Data.Extensions;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using ZenmeRex.Desktop.Services.BasicInsulationReport;
using GalaSoft.MvvmLight;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BasicInsulationReport
{
    public class InsulationReportSettingsMiddlePaneViewModel : ReportSettingsMiddlePaneBaseViewModel
    {
        /// <summary>
        /// Both services are created in the constructor, so each instance of this view model has
        /// its own pair.
        /// </summary>
        private readonly InsulationReportPageBreakFactoryService _insulationReportPageBreakFactoryService;
        private readonly InsulationReportDataGenerationService _insulationReportDataGenerationService;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        
        protected override void OnDispose(bool disposing)
        {
            CleaupData();
            base.OnDispose(disposing);
        }

        /// <summary>
        /// Opens both a PDF and a DOCX processor and renders every step with downloadBoth set to
        /// true, so each page goes into both files. The finally block runs the close step even
        /// after an error or a cancellation.
        /// </summary>
        protected override void PrepareDocumentForSaveMeasurementData(string pdffilePath, DoWorkEventArgs e,
            string docxFilePath)
        {
            // Filled only with the cover page, if there is one, by
            // CreateStandardViewModelsForToolbarActions.
            List<ThermalReportPreviewContentBaseViewModel> tempviewModels = new List<ThermalReportPreviewContentBaseViewModel>();
            if (_grid != null)
            {
                BulkExportService.CreatePdfProcessor(_grid, pdffilePath);
            }
            if (_grid != null)
            {
                BulkExportService.CreateDocumentServer(_grid, docxFilePath);
            }
            try
            {
                // Only marks the event as cancelled; the render calls below still run and check
                // CancelPending again themselves.
                if (CancelPending)
                {
                    e.Cancel = true;
                }
                CreateMeasurementViewModelsForToolbarActions(e, ReportExportOptions.PDF, true);
                CreateStandardViewModelsForToolbarActions(tempviewModels , e, ReportExportOptions.PDF, true);
            }
            catch (Exception ex)
            {
                // A failure marks the report as unsuccessful and shows the error dialog on the UI
                // thread, because this method runs off it.
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                _isReportCreateSuccess = false;
                _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                {
                    _appMessageService.ShowError(LanguageLookup.GetString("ERROR_CREATING_REPORT"),
                        LanguageLookup.GetString("STR_ERROR"));
                });
            }
            finally
            {
                CloseDocumentAndPrepareIntialDataAfterPdfCreate(ReportExportOptions.PDF, true);
            }
        }
       
        /// <summary>
        /// The id passed in is the first measurement id, and it keys the pages produced. The data
        /// service fills the graph and table view models for every id in measurementIds. Any extra
        /// pages it returns are appended after the main pages. When no extra pages come back, a
        /// bold 12-point signature line is placed at X 20, Y 760 instead.
        /// </summary>
        private List<ThermalReportPreviewContentBaseViewModel> GenerateEeveReportPages(string id, List<string> measurementIds)
        {
            var viewModels = CreateMeasurementViewModelData();
            _insulationReportDataGenerationService.GetReportData(measurementIds, viewModels);
            var results = _insulationReportDataGenerationService.GetExtraPages();
            if (results.Count == 0)
            {
                var texts = new ReportTextViewModel
                {
                    DisplatText = "Signature...............................................................",
                    Height = 28,
                    Width = 500,
                    X = 20,
                    Y = 760,
                    TextFontSize = 12,
                    TextFontWeight = System.Windows.FontWeights.Bold
                };
                // The dictionary key is the same dotted text as the label; Add would throw if that
                // key were already present.
                viewModels.Add("Signature...............................................................", texts);
            }
            var reportPages = _insulationReportPageBreakFactoryService.GetReportPages(id, viewModels);
            if (results.Count > 0)
            {
                _insulationReportPageBreakFactoryService.AddToReportPages(results);
            }
            return reportPages;
        }
       
        /// <summary>
        /// Returns an empty dictionary unless a tag equals "Insulation Tables" exactly. The graph
        /// spans Y 10 to 357 and the table spans Y 367 to 852, which leaves a 10-unit gap between
        /// them. A second matching tag would make Add throw, because the keys repeat.
        /// </summary>
        private Dictionary<string, ReportTemplateUtilizationViewModelBase> CreateMeasurementViewModelData()
        {
            Dictionary<string, ReportTemplateUtilizationViewModelBase> viewModels = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();
            foreach (var tagItem in _tagItems)
            {
                if (tagItem.Tag == "Insulation Tables")
                {
                    viewModels.Add("Eevee report Resistance Grpah",
                        new EeveeResistanceGrpahViewModel(_measurementDetailIds, _reportService) { X = 3, Y = 10, Height = 347, Width = 675 });
                    viewModels.Add("Test Results", new EeveeReportTestResusltsTableViewModel(true) { X = 3, Y = 367, Height = 485, Width = 680 });
                }
            }
            return viewModels;
        }
        
        private void UpdateInsulationCurrentView(string page)
        {
            // Matches by substring, so the first page whose Id merely contains the text wins.
            int index = _viewModels.FindIndex(item => item.Id.Contains(page));
            if (index >= 0)
            {
                var viewmodel = _viewModels[index];
                // Clearing the row first makes the next assignment a real change, even when the
                // same row is selected again.
                FocusedRow = null;
                FocusedRow = viewmodel;
            }
        }

        /// <summary>
        /// All of this work runs on the UI thread. Only the first measurement data page is handled.
        /// Its resistance graph view model is replaced by an image built from GraphImage, keeping
        /// the graph's Y, width and height with X fixed at 3. The pages are then exported, and
        /// afterwards the image is removed and the graph view model is added back.
        /// </summary>
        private void ProcessEeveReportToolBarActions(DoWorkEventArgs e,
            ReportExportOptions exportOption, bool downloadBoth = false)
        {
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                EeveeResistanceGrpahViewModel resistanceViewModel = null;
                
                // Uses an exact type comparison, so subclasses of the measurement data view model
                // are left out.
                List<ThermalReportPreviewContentBaseViewModel> viewModels =
                    _viewModels.Where(x => x.GetType() == typeof(ThermalReportPreviewMeasurementDataViewModel))
                        .ToList();
                ReportImageViewModel thumbImageReport = null;
                var measVm = viewModels.FirstOrDefault(x =>
                    x.GetType() == typeof(ThermalReportPreviewMeasurementDataViewModel));
                if (measVm != null)
                {
                    resistanceViewModel = (measVm as ThermalReportPreviewMeasurementDataViewModel).ViewModels
                        ?.FirstOrDefault(x => x.GetType() == typeof(EeveeResistanceGrpahViewModel)) as
                        EeveeResistanceGrpahViewModel;

                    if (resistanceViewModel != null)
                    {
                        BitmapSource graphImage = null;

                        graphImage = resistanceViewModel.ViewModel.GraphImage;
                        thumbImageReport = new ReportImageViewModel
                        {
                            Source = graphImage,
                            X = 3,
                            Y = resistanceViewModel.Y,
                            Width = resistanceViewModel.Width,
                            Height = resistanceViewModel.Height,
                            ImageStretch = ImageStretchType.Uniform
                        };
                    }

                    (measVm as ThermalReportPreviewMeasurementDataViewModel).ViewModels?.RemoveAll(x =>
                        x.GetType() == typeof(EeveeResistanceGrpahViewModel));
                    if (thumbImageReport != null)
                    {
                        (measVm as ThermalReportPreviewMeasurementDataViewModel).ViewModels
                            ?.Add(thumbImageReport);
                    }
                }
                // On cancellation the local list is passed to ClearDataOnCloseAction, and
                // ProcessDownloadRequest is still called after that.
                if (CancelPending)
                {
                    ClearDataOnCloseAction(viewModels, e);
                }
                ProcessDownloadRequest(viewModels, exportOption, downloadBoth, true);
                // Clears only the local filtered list; the pages stay in _viewModels.
                viewModels.Clear();
                var imageThumbnil = _viewModels.FirstOrDefault(x =>
                    x.GetType() == typeof(ThermalReportPreviewMeasurementDataViewModel));
                if (imageThumbnil != null)
                {
                    var image = (imageThumbnil as ThermalReportPreviewMeasurementDataViewModel).ViewModels
                        ?.FirstOrDefault(x => x.GetType() == typeof(ReportImageViewModel)) as ReportImageViewModel;

                    (imageThumbnil as ThermalReportPreviewMeasurementDataViewModel).ViewModels?.RemoveAll(x =>
                    {
                        // Removes every ReportImageViewModel on that page, not only the one added
                        // above.
                        return x.GetType() == typeof(ReportImageViewModel);
                    });
                    // The graph is restored only when an image was found, which leaves the page in
                    // the same shape it had before the export.
                    if (image != null)
                    {
                        (measVm as ThermalReportPreviewMeasurementDataViewModel).ViewModels
                            ?.Add(resistanceViewModel);
                    }
                }
            });
        }
        
        private void CreateMeasurementViewModelsForToolbarActions(DoWorkEventArgs e,
            ReportExportOptions exportOption = ReportExportOptions.PDF, bool downloadBoth = false)
        {
            ProcessEeveReportToolBarActions(e, exportOption, downloadBoth);
        }
        
        /// <summary>
        /// The cover page is exported only when the first entry in _viewModels has the Id "Cover
        /// Page". The index therefore needs at least one page to exist. A cancellation empties the
        /// list, so nothing is written.
        /// </summary>
        private void CreateStandardViewModelsForToolbarActions(
            List<ThermalReportPreviewContentBaseViewModel> tempviewModels,
            DoWorkEventArgs e,
            ReportExportOptions exportOption = ReportExportOptions.PDF, bool downloadBoth = false)
        {
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                if (_viewModels[0].Id.Equals("Cover Page"))
                {
                    tempviewModels.Add(_viewModels[0]);
                }
            });

            if (CancelPending)
            {
                tempviewModels.Clear();
                e.Cancel = true;
            }

            if (tempviewModels.Count > 0)
            {
                _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                {
                    // The insulation flag is set only around these partial-document calls and is
                    // reset before the list is cleared.
                    BulkExportService.IsInsulationReport = true;
                    // downloadBoth writes both formats; otherwise exportOption picks PDF or DOCX
                    // alone.
                    if (downloadBoth)
                    {
                        if (_grid != null)
                        {
                            BulkExportService.CreatePartialDocumentForToolBar(_grid, tempviewModels);
                        }
                        if (_grid != null)
                        {
                            BulkExportService.CreateStandardDataPartialDocumentDocx(_grid, tempviewModels);
                        }
                    }
                    else if (exportOption == ReportExportOptions.PDF)
                    {
                        if (_grid != null)
                        {
                            BulkExportService.CreatePartialDocumentForToolBar(_grid, tempviewModels);
                        }
                    }
                    else
                    {
                        if (_grid != null)
                        {
                            BulkExportService.CreateStandardDataPartialDocumentDocx(_grid, tempviewModels);
                        }
                    }

                    BulkExportService.IsInsulationReport = false;
                    tempviewModels.Clear();
                });
            }
        }
        
        /// <summary>
        /// The base preparation runs first. The measurement pages are rendered in their own try
        /// block, so an error there is logged and reported but the cover page step still runs. The
        /// finally block closes only the processor that matches exportOption.
        /// </summary>
        protected override void PrepareDocumentForMeasurementData(string filePath, DoWorkEventArgs e,
            ReportExportOptions exportOption)
        {
           base.PrepareDocumentForMeasurementData(filePath, e, exportOption);
           List<ThermalReportPreviewContentBaseViewModel> tempviewModels = new List<ThermalReportPreviewContentBaseViewModel>();
            try
            {
                if (CancelPending)
                {
                    e.Cancel = true;
                }
                try
                {
                    CreateMeasurementViewModelsForToolbarActions(e, exportOption);
                }
                catch (Exception exp)
                {
                    ZenmeRexLogger.Logger.LogException("Exception", exp);
                    _isReportCreateSuccess = false;
                    _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                    {
                        _appMessageService.ShowError(ZenmeRex.Language.LanguageLookup.GetString("ERROR_CREATING_REPORT"),
                            ZenmeRex.Language.LanguageLookup.GetString("STR_ERROR"));
                    });
                }
                CreateStandardViewModelsForToolbarActions(tempviewModels, e , exportOption);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                _isReportCreateSuccess = false;
                _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                {
                    _appMessageService.ShowError(ZenmeRex.Language.LanguageLookup.GetString("ERROR_CREATING_REPORT"),
                        ZenmeRex.Language.LanguageLookup.GetString("STR_ERROR"));
                });
            }
            finally
            {
                CloseDocumentAndPrepareIntialDataAfterPdfCreate(exportOption);
            }
        }
       
        /// <summary>
        /// When a cancellation is pending, the processors are closed on the calling thread and the
        /// method returns early, without rebinding the grid or setting IsDataLoaded. Otherwise the
        /// close, the grid rebind, the focus on the first page and IsDataLoaded are all done on the
        /// UI thread. Errors there are only logged.
        /// </summary>
        private void CloseDocumentAndPrepareIntialDataAfterPdfCreate(ReportExportOptions exportOption = ReportExportOptions.PDF, bool downloadBoth = false)
        {
            if (CancelPending)
            {
                if (downloadBoth)
                {
                    if (_grid != null)
                    {
                        BulkExportService.ClosePdfProcessor(_grid);
                    }
                    BulkExportService.CloseDocProcessor(_grid);
                }
                else if (exportOption == ReportExportOptions.PDF)
                {
                    if (_grid != null)
                    {
                        BulkExportService.ClosePdfProcessor(_grid);
                    }
                }
                else
                {
                    BulkExportService.CloseDocProcessor(_grid);
                }
                return;
            }
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                try
                {
                    if (downloadBoth)
                    {
                        if (_grid != null)
                        {
                            BulkExportService.ClosePdfProcessor(_grid);
                        }
                        BulkExportService.CloseDocProcessor(_grid);
                    }
                    else if (exportOption == ReportExportOptions.PDF)
                    {
                        if (_grid != null)
                        {
                            BulkExportService.ClosePdfProcessor(_grid);
                        }
                    }
                    else
                    {
                        if (_grid != null)
                        {
                            BulkExportService.CloseDocProcessor(_grid);
                        }
                    }
                    _grid.ItemsSource = _viewModels;
                    FocusedRow = null;
                    // With no pages, FocusedRow stays null.
                    if (_viewModels.Count > 0)
                    {
                        FocusedRow = _viewModels[0];
                    }

                    // ViewModels is raised before IsDataLoaded becomes true, so listeners see the
                    // final list when loading ends.
                    RaisePropertyChanged(nameof(ViewModels));
                    IsDataLoaded = true;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                }
            });
        }
        
        /// <summary>
        /// Only the thermal ids become _measurementDetailIds. The report type is fixed to the basic
        /// insulation type.
        /// </summary>
        public InsulationReportSettingsMiddlePaneViewModel(IList<string> thermalMeasurementDetailIds, 
            IList<string> nonThermalMeasurementDetailIds,
            string templateId,
            IAsyncUtilsSingleton asyncUtilsSingleton, bool isForTestProcess=false,string reportId="")
        {
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _reportType = ModelEntities.ReportGeneration.ReportType.DevExpress_BASIC_INSULATION;

            _measurementDetailIds = thermalMeasurementDetailIds;
            _isForTestProcess = isForTestProcess;
            _templateId = templateId;
            _reportId = reportId;
            // IsNullOrWhiteSpace also covers the empty case; for a non-blank reportId,
            // isExistingRecord keeps whatever value it already holds.
            if (string.IsNullOrEmpty(_reportId) || string.IsNullOrWhiteSpace(_reportId))
            {
                isExistingRecord = false;
            }

            _insulationReportPageBreakFactoryService = new InsulationReportPageBreakFactoryService();
            _insulationReportDataGenerationService = new InsulationReportDataGenerationService();
        }

        /// <summary>
        /// Each set adds one to _measurementsPerPage for every tag containing "IR Image", without
        /// resetting it first. For example, setting a list with two such tags twice adds 4 in
        /// total. A null list throws in the loop.
        /// </summary>
        public override List<AdvanceReportTagItem> TagItems
        {
            get
            {
                return _tagItems;
            }
            set
            {
                _tagItems = value;
                foreach (var tagItem in _tagItems)
                {
                    if (tagItem.Tag.Contains("IR Image"))
                    {
                        _measurementsPerPage += 1;
                    }
                }
            }
        }
        
        /// <summary>
        /// Both named pages and any unlisted page text are searched by the page text itself.
        /// "Measurements" instead jumps to the page matching the first measurement id, which is the
        /// id that keys the generated pages.
        /// </summary>
        public override void UpdateCurrentViewModel(string page, bool isCheck = true)
        {
            if (page.Equals("Cover Page") || page.Equals("Table Of Contents1") || page.Equals("Report Summary"))
            {
                UpdateInsulationCurrentView(page);
            }
            else if (page.Equals("Measurements"))
            {
                // With no measurement ids, FirstOrDefault gives null and the focused row is left
                // unchanged.
                string selectedItem = _measurementDetailIds.FirstOrDefault();
                if (!string.IsNullOrEmpty(selectedItem))
                {
                    UpdateInsulationCurrentView(selectedItem);
                }
            }
            else
            {
                UpdateInsulationCurrentView(page);
            }
        }

        /// <summary>
        /// All measurement ids go into one report run keyed by the first id; the StringBuilder only
        /// carries that id. When pages were built and a cancellation is pending, e is dereferenced,
        /// so the caller must pass a non-null e in that case. The pages are added on the UI thread,
        /// followed by a single ViewModels change notification.
        /// </summary>
        public override void PrepareMeasurementData(DoWorkEventArgs e = null)
        {
            StringBuilder sb = new StringBuilder();
            
            var tempData = new List<ThermalReportPreviewContentBaseViewModel>();
            if (_measurementDetailIds.Count > 0)
            {
                sb.Append(_measurementDetailIds[0]);
                var data = GenerateEeveReportPages(sb.ToString(), _measurementDetailIds.ToList());
                tempData.AddRange(data);
                sb.Clear();
            }

            if (tempData.Count > 0)
            {
                if (CancelPending)
                {
                    e.Cancel = true;
                    return;
                }

                _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                {
                    foreach (var data in tempData)
                    {
                        _viewModels.Add(data);
                    }

                    RaisePropertyChanged(nameof(ViewModels));
                });
            }
        }
    }
}
