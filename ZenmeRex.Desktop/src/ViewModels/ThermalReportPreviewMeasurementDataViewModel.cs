/*
 * Defines the measurement page of a thermal report preview, which accepts only the listed
 * measurement widgets. On serialization, the base class builds the page and its tag items from the
 * placed widgets. This class then derives an AdvanceReportMeasurementOptions object from the
 * widget ids: some widgets set flags, and others write their own parameters into the same options
 * object. The result tells the report which measurement sections to include.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportPreviewMeasurementDataViewModel : ThermalReportPreviewContentBaseViewModel
    {
        /// <summary>
        /// Passed to the base constructor as the exact ids that may be dropped on this page;
        /// header, footer, comments and divider come from TemplateConstants.
        /// </summary>
        private static readonly List<string> MEASUREMENT_ALLOED_IDS = new List<string> { TemplateConstants.PAGE_HEADER, TemplateConstants.PAGE_FOOTER, "IR Image", "Visible Light Image", TemplateConstants.COMMENTS, "Basic", "ImageInfo", "MarkerInfo", TemplateConstants.DIVIDER_ID, "Measurement Titles", "Photo Notes Image"};

        /// <summary>
        /// Backs the overridden ViewModels property; base-class code reaches it through the virtual
        /// property.
        /// </summary>
        private ObservableCollection<ReportTemplateUtilizationViewModelBase> _viewModels;

        protected override ReportPageBase GetPage()
        {
            // The Tag set here is replaced by the page Id in the base GetWidgetInfo.
            return new AdvanceReportMeasurement { Tag = "MeasurementPageId" };
        }
        /// <summary>
        /// Each of these helpers lets the widget write its settings into the shared options object.
        /// </summary>
        private void UpdateMeasurementParameters(ReportMeasurementImageViewModel reportMeasurementImageViewModel, AdvanceReportMeasurementOptions measurmentOptions)
        {
            reportMeasurementImageViewModel.SetImageInfoParams(measurmentOptions);
        }
        private void UpdateMarkerInfoParameters(ReportMarkerInfoViewModel reportMarkerInfoViewModel, AdvanceReportMeasurementOptions measurmentOptions)
        {
            reportMarkerInfoViewModel.SetImageInfoParams(measurmentOptions);
        }
        private void UpdateImageInfoParameters(ReportInfoViewModel reportInfoViewModel, AdvanceReportMeasurementOptions measurmentOptions)
        {
            reportInfoViewModel.SetImageInfoParams(measurmentOptions);
        }
        public ThermalReportPreviewMeasurementDataViewModel(string id) : base(id, MEASUREMENT_ALLOED_IDS)
        {
        }


        public override ObservableCollection<ReportTemplateUtilizationViewModelBase> ViewModels
        {
            get { return _viewModels; }
            set
            {
                _viewModels = value;
                RaisePropertyChanged("ViewModels");
            }
        }



        /// <summary>
        /// The cast relies on GetPage returning an AdvanceReportMeasurement.
        /// </summary>
        public override ReportPageBase GetWidgetInfo()
        {
            AdvanceReportMeasurement advanceReportMeasurement = base.GetWidgetInfo() as AdvanceReportMeasurement;
            advanceReportMeasurement.MeasurmentOptions = new AdvanceReportMeasurementOptions();

            // Ids are matched with StartsWith, so both bare ids and ids carrying an appended Guid
            // are recognised.
            foreach (var report in this.ViewModels)
            {
                var viewModel = report;
                // These three flags are OR-accumulated, so once any widget sets one it stays true
                // for the rest of the loop.
                advanceReportMeasurement.MeasurmentOptions.ShowVisibleLightReferenceImages = advanceReportMeasurement.MeasurmentOptions.ShowVisibleLightReferenceImages || viewModel.Id.StartsWith("Visible Light Image");
                advanceReportMeasurement.MeasurmentOptions.ShowImageInfo = advanceReportMeasurement.MeasurmentOptions.ShowImageInfo || viewModel.Id.StartsWith("ImageInfo");
                advanceReportMeasurement.MeasurmentOptions.ShowMarkerInfo = advanceReportMeasurement.MeasurmentOptions.ShowMarkerInfo || viewModel.Id.StartsWith("MarkerInfo");
                // Only the first matching prefix in this chain applies, and widgets matching none
                // of them add no options.
                if (viewModel.Id.StartsWith("ImageInfo"))
                {
                    // The as-casts assume each prefix belongs to the matching widget type.
                    UpdateImageInfoParameters(report as ReportInfoViewModel, advanceReportMeasurement.MeasurmentOptions);
                }
                else if (viewModel.Id.StartsWith("MarkerInfo"))
                {
                    UpdateMarkerInfoParameters(report as ReportMarkerInfoViewModel, advanceReportMeasurement.MeasurmentOptions);
                }
                else if (viewModel.Id.StartsWith("IR Image"))
                {
                    UpdateMeasurementParameters(report as ReportMeasurementImageViewModel, advanceReportMeasurement.MeasurmentOptions);
                }
                else if (viewModel.Id.StartsWith("Photo Notes Image"))
                {
                    advanceReportMeasurement.MeasurmentOptions.HasPhotoNotes = true;
                }
                else if (viewModel.Id.StartsWith("Measurement Titles"))
                {
                    advanceReportMeasurement.MeasurmentOptions.HasMeasurementTiles = true;
                }
                else if (viewModel.Id.StartsWith("Notes"))
                {
                    advanceReportMeasurement.MeasurmentOptions.HasNotes = true;
                }
                else if (viewModel.Id.StartsWith("Annotations"))
                {
                    advanceReportMeasurement.MeasurmentOptions.HasAnnotations = true;
                }
            }
            return advanceReportMeasurement;
        }
    }
}
