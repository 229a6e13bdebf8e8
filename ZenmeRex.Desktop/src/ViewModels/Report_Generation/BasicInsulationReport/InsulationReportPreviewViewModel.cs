/*
 * Builds the preview for an insulation report from a selected template. The constructor stores the
 * toolbar, left, middle and right pane view models, then runs IntializeData either directly on the
 * calling thread (test process) or through BGProcess. IntializeData runs in a fixed order: base
 * setup, cover page, right-pane registration, measurements, AddPreviewViewModelData, then pointing
 * the info pane at the cover page and asking the middle pane to prepare measurement data. The
 * cover-page and measurement steps read visibility from _advanceReportBasic, always add a
 * left-pane menu entry, and only build content when that part is visible. The cover page becomes
 * one preview page appended to _previewViewModelData.
 */
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.Services.Reports;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BasicInsulationReport
{
    public class InsulationReportPreviewViewModel : BaseReportPreviewViewModel
    {
        private bool _isMeasurementPageVisible;
        private bool _isCoverPageVisible;
        private InsulationReportCoverPageViewModel _coverPageViewModel;

        /// <summary>
        /// _coverPageViewModel is null whenever the cover page was hidden, hence the null check.
        /// The middle and right panes are set in the constructor, so they are always present here.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
            _coverPageViewModel?.Dispose();
            _previewViewModel.Dispose();
            _infoViewModel.Dispose();
        }

        /// <summary>
        /// Must run after PrepareCoverPageData, because that step assigns _coverPageViewModel. When
        /// the cover page is hidden, the "Cover Page" entry is registered with a null view model.
        /// </summary>
        private void CreateRightPaneViewModel()
        {
            _rightPaneViewModels.Add("Cover Page", _coverPageViewModel);
            // Measurements gets a key but no view model of its own; its content lives in the
            // middle pane instead.
            _rightPaneViewModels.Add("Measurements", null);
        }


        protected override void IntializeData(string templateSelected, bool isActualTemplate = true, DoWorkEventArgs e = null)
        {
            base.IntializeData(templateSelected, isActualTemplate, e);

            // Cover page comes before measurements, so the cover preview page is added to
            // _previewViewModelData first.
            PrepareCoverPageData();
            CreateRightPaneViewModel();
            PrepareMeasurmentsData();

            AddPreviewViewModelData();

            // With the cover page hidden, the info pane keeps whatever view model it already had.
            if (_isCoverPageVisible)
            {
                _infoViewModel.ViewModel = _rightPaneViewModels["Cover Page"];
            }

            // e is null on the test-process path, where the constructor calls this method
            // directly.
            _previewViewModel.PrepareMeasurementData(e);
        }

        /// <summary>
        /// _isCoverPageVisible stays at its current value (false on a fresh instance) when the
        /// template has no CoverPage section. The menu entry is created in both branches with the
        /// current flag, so a hidden cover page still appears in the left pane, unticked.
        /// </summary>
        private void PrepareCoverPageData()
        {
            if (_advanceReportBasic.CoverPage != null)
            {
                _isCoverPageVisible = _advanceReportBasic.CoverPage.IsVisible;
            }
            if (!_isCoverPageVisible)
            {
                _editorSettingsViewModel.ViewModel.CreateMenuViewModel("Cover Page",
                    ZenmeRex.Language.LanguageLookup.GetString("COVER_PAGE"), _isCoverPageVisible);
                return;
            }

            _editorSettingsViewModel.ViewModel.CreateMenuViewModel("Cover Page",
                ZenmeRex.Language.LanguageLookup.GetString("COVER_PAGE"), _isCoverPageVisible);

            PopulateCoverPageViewModels();
        }
        /// <summary>
        /// Turns each cover-page tag of the template into a positioned widget, collects the widgets
        /// in a dictionary keyed by role, and wraps their values in one preview page. Tags that
        /// match no case are ignored.
        /// </summary>
        private void PopulateCoverPageViewModels()
        {
            Dictionary<string, ReportTemplateUtilizationViewModelBase> viewModelsForPreview = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();
            ReportTextViewModel reportTextViewModel;
            // Holds the last "Company Logo" widget built. After the loop it is loaded into the
            // right-pane cover page view model; the "Selmetra Logo" widget uses a separate local
            // and never lands here.
            ReportImageViewModel ReportImageViewModel = null;
            foreach (AdvanceReportTagItem tagElement in _advanceReportBasic.CoverPage.TagItems)
            {
                switch (tagElement.Tag)
                {
                    case "Company Logo":
                       
                            ReportImageViewModel = new ReportImageViewModel();
                            GenerateReportImageViewModel(tagElement, ref ReportImageViewModel);
                            // Dictionary.Add throws on a duplicate key, so a template with two
                            // logo or title tags fails here.
                            viewModelsForPreview.Add("Company Logo", ReportImageViewModel);
                        break;

                    case "Report Title":
                        var textStyle = tagElement.Styles?.TextFontFamilyName;
                        reportTextViewModel = new ReportTextViewModel(textStyle, tagElement.Styles?.ObjectColor, tagElement.Styles?.TextDecorator);
                        // This shifts the template's own tag item down by 20, so running the
                        // method again over the same tag objects shifts the title another 20.
                        tagElement.RelativeY += 20;
                        GenerateReportTextViewModel(tagElement, ref reportTextViewModel);

                        viewModelsForPreview.Add("Report Title", reportTextViewModel);
                        break;

                    case "Divider":
                       
                            ReportDividerViewModel reportDividerViewModel = new ReportDividerViewModel();
                            tagElement.RelativeY += 20;
                            GenerateRepoteDividerViewModel(tagElement, ref reportDividerViewModel);
                            // Appending the current count makes divider keys unique. For example,
                            // a divider after a logo and a title gets the key "Divider2", so any
                            // number of dividers can coexist.
                            viewModelsForPreview.Add(tagElement.Tag + viewModelsForPreview.Count, reportDividerViewModel);
                       
                        break;
                    case "Selmetra Logo":
                        ReportImageViewModel logoImageViewModel = new ReportImageViewModel();
                        GenerateReportImageViewModel(tagElement, ref logoImageViewModel);
                        viewModelsForPreview.Add("Selmetra Logo", logoImageViewModel);
                        break;

                    case "Insulation Tables":
                        // Both tables use fixed page coordinates, not the tag's position, and sit
                        // one below the other (Y 151 and Y 470).
                        viewModelsForPreview.Add("Test Details", new EeveeReportTestDetailsTableViewModel() { X = 10, Y = 151, Width = 671, Height = 235 });
                        viewModelsForPreview.Add("Environment Details", new EeveReportEnvironmentDetailsTableViewModel() { X = 10, Y = 470, Width = 671, Height = 144 });
                        break;
                    default:
                        break;
                }
            }

            // A blank 100×100 text widget stands in when no tag produced a widget, so the preview
            // page is never built from an empty list.
            if (viewModelsForPreview.Count == 0)
            {
                reportTextViewModel = new ReportTextViewModel();
                reportTextViewModel.DisplatText = "";
                reportTextViewModel.Width = 100;
                reportTextViewModel.Height = 100;
                reportTextViewModel.X = 10;
                reportTextViewModel.Y = 10;
                reportTextViewModel.IsVisible = true;
                viewModelsForPreview.Add("Empty", reportTextViewModel);
            }
            // A new right-pane view model is created on every call; the previous instance, if any,
            // is not disposed here.
            _coverPageViewModel = new InsulationReportCoverPageViewModel();

            ThermalReportCoverPagePreviewViewModel ThermalReportCoverPagePreviewViewModel = new ThermalReportCoverPagePreviewViewModel("Cover Page", viewModelsForPreview.Values.ToList());
            if (ReportImageViewModel != null)
            {
                _coverPageViewModel.LoadDataFromSelectedWidget(ReportImageViewModel, "Cover Page");
            }
            // Widgets on the cover preview page cannot be selected by the user.
            ThermalReportCoverPagePreviewViewModel.IsAllowToSelect = false;
            _previewViewModelData.Add(ThermalReportCoverPagePreviewViewModel);
        }


        /// <summary>
        /// Mirrors PrepareCoverPageData: read the visibility, always add the menu entry, then act
        /// only when the section is visible. When it is visible, the template's measurement tag
        /// items go to the middle pane, which later reads them in PrepareMeasurementData.
        /// </summary>
        private void PrepareMeasurmentsData()
        {
            if (_advanceReportBasic.Measurments != null)
            {
                _isMeasurementPageVisible = _advanceReportBasic.Measurments.IsVisible;
            }
            if (!_isMeasurementPageVisible)
            {
                _editorSettingsViewModel.ViewModel.CreateMeasurementMenuViewModel("Measurements",
                    ZenmeRex.Language.LanguageLookup.GetString("MEASUREMENTS"), _isMeasurementPageVisible);
                return;
            }
            _editorSettingsViewModel.ViewModel.CreateMeasurementMenuViewModel("Measurements",
                    ZenmeRex.Language.LanguageLookup.GetString("MEASUREMENTS"), _isMeasurementPageVisible);

            _previewViewModel.TagItems = _advanceReportBasic.Measurments.TagItems;
        }


        /// <summary>
        /// The base constructor receives three of the panes, and the same references are also
        /// stored in the fields used by this class. Passing isForTestProcess true builds everything
        /// synchronously before the constructor returns.
        /// </summary>
        public InsulationReportPreviewViewModel(ThermalReportToolBarViewModel toolBarViewModel,
            InsulationReportSettingsLeftPaneViewModel editorSettingsViewModel,
            InsulationReportSettingsMiddlePaneViewModel previewViewModel, ThermalReportSettingsRightPaneViewModel infoViewModel, string templateSelected, bool isForTestProcess) :
            base(toolBarViewModel, previewViewModel, editorSettingsViewModel)
        {
            _toolBarViewModel = toolBarViewModel;
            _editorSettingsViewModel = editorSettingsViewModel;
            _previewViewModel = previewViewModel;
            _infoViewModel = infoViewModel;
            _isForTestProcess = isForTestProcess;

            if (_isForTestProcess)
            {
                IntializeData(templateSelected, true, null);
            }
            else
            {
                BGProcess(templateSelected, true);
            }

        }
    }
}
