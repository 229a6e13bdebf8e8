/*
 * Fills a report template's numbered placeholders with data for each measurement and removes
 * placeholders that end up empty. PopulateReportData walks _measurementDetailIds and loads each
 * detail into _measurementDetail through the measurement service. It then calls the PrepareData
 * hook, empty here, with a slot number that starts at 1. The helper methods find widgets in
 * _thermalReportMeasurementViewModelData by a label followed by that slot number, such as
 * "Notes2". MeasurementOptions and MeasurementsPerPage are static, so every instance reads the
 * same values.
 */
using Catel.IoC;
using ZenmeRex.Desktop.Services.Base.Interface;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Logger;
using ZenmeRex.Services.Measurements;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenmeRex.Desktop.Services.Base
{
    /// <summary>
    /// Class to prepare the required data for the PDF generation of the ImageMeasurementReport
    /// </summary>
    public class ImageMeasurementReportDataGenerationService : BaseReportDataGenerationService, IImageMeasurementReportDataGenerationService
    {
        #region Fields

        /// <summary>
        /// Defines the _measurementService.
        /// </summary>
        protected readonly IMeasurementService _measurementService;

        /// <summary>
        /// Defines the _measurementDetail.
        /// </summary>
        protected ZenmeRex.ModelEntities.Measurements.IMeasurementDetail _measurementDetail;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageMeasurementReportDataGenerationService"/> class.
        /// </summary>
        public ImageMeasurementReportDataGenerationService()
        {
            // The measurement service is resolved once, from the Catel service locator, when the
            // instance is built.
            _measurementService = ServiceLocator.Default.ResolveType<IMeasurementService>();
        }

        /// <summary>
        /// The OnDispose.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
        }

        /// <summary>
        /// The PrepareData.
        /// </summary>
        /// <param name="i">The i<see cref="int"/>.</param>
        protected virtual void PrepareData(int i)
        {
        }

        /// <summary>
        /// The PopulateReportData.
        /// </summary>
        protected override void PopulateReportData()
        {
            // The slot number advances for every id, whether its data loaded or failed, so each
            // measurement keeps its own set of placeholders.
            int measurementQuantity = 1;
            foreach (var item in _measurementDetailIds)
            {
                // The detail is loaded before the try block, and only PrepareData runs inside it.
                _measurementDetail = _measurementService.GetMeasurementDetailById(item);
                try
                {
                    PrepareData(measurementQuantity);
                    measurementQuantity++;
                }
                catch (Exception ex)
                {
                    // A failed measurement is logged with its file name. Its slot then loses any
                    // image, info, marker or annotation widgets left without data, and the loop
                    // moves on to the next id.
                    ZenmeRexLogger.Logger.LogException("Issue with loading the measurement " + _measurementDetail?.OriginalFileName, ex);
                    CleanUpData(measurementQuantity);
                    measurementQuantity++;
                }
            }

            // After the loop, measurementQuantity is one past the last used slot. Example: 2 ids
            // with 4 per page leave it at 3, so slots 3 and 4 lose their placeholders.
            if (measurementQuantity <= MeasurementsPerPage)
            {
                DeleteMeasurementPlaceHolderWithNoData(measurementQuantity);
            }
        }

        /// <summary>
        /// The UpdateCurrentPageDataBasedonMeasurementOptions.
        /// </summary>
        /// <param name="measurementId">The measurementId<see cref="string"/>.</param>
        /// <param name="measurementsData">The measurementsData<see cref="Dictionary{string, ReportTemplateUtilizationViewModelBase}"/>.</param>
        public virtual void UpdateCurrentPageDataBasedonMeasurementOptions(string measurementId, Dictionary<string, ReportTemplateUtilizationViewModelBase> measurementsData)
        {
            //do nothing
        }

        /// <summary>
        /// The PrepareMeasurementTitles.
        /// </summary>
        /// <param name="title">The title<see cref="string"/>.</param>
        /// <param name="i">The i<see cref="int"/>.</param>
        protected void PrepareMeasurementTitles(string title, int i)
        {
            // A title is written only when the option is on and the template has a title widget
            // for this slot.
            if (MeasurementOptions.HasMeasurementTiles)
            {
                if (_thermalReportMeasurementViewModelData.TryGetValue($"Measurement Titles{i.ToString()}", out ReportTemplateUtilizationViewModelBase utilizationViewModelBase))
                {
                    (utilizationViewModelBase as ReportTextViewModel).DisplatText = title;
                }
            }
        }

        /// <summary>
        /// The PrepareMeasurementNotes.
        /// </summary>
        /// <param name="measurementId">The measurementId<see cref="string"/>.</param>
        /// <param name="i">The i<see cref="int"/>.</param>
        protected void PrepareMeasurementNotes(string measurementId, int i)
        {
            if (MeasurementOptions.HasNotes)
            {
                // Notes are fetched by the measurement's group rather than by its detail id, so
                // details in the same group get the same notes.
                if (_thermalReportMeasurementViewModelData.TryGetValue($"Notes{i.ToString()}", out ReportTemplateUtilizationViewModelBase utilizationViewModelBase))
                {
                    var measurementGroupId = _measurementService.RetriveMeasurementGroupIdByDetailId(measurementId);
                    var nodeInfos = _measurementService.GetDisplayTextNotesByGroup(measurementGroupId);
                    (utilizationViewModelBase as ReportNotesViewModel).Notes = new System.Collections.ObjectModel.ObservableCollection<ModelEntities.Measurements.ITextNoteData>(nodeInfos);
                }
            }
        }

        /// <summary>
        /// The DeleteMeasurementPlaceHolderWithNoData.
        /// </summary>
        /// <param name="i">The i<see cref="int"/>.</param>
        protected void DeleteMeasurementPlaceHolderWithNoData(int i)
        {
            // Removes six widget kinds for every slot from i up to MeasurementsPerPage inclusive,
            // skipping keys that are absent. Title and notes placeholders are not among them.
            // Nothing is removed when i is already above MeasurementsPerPage.
            while (i <= MeasurementsPerPage)
            {
                if (_thermalReportMeasurementViewModelData.ContainsKey($"IR Image{i.ToString()}"))
                {
                    _ = _thermalReportMeasurementViewModelData.Remove($"IR Image{i.ToString()}");
                }
                if (_thermalReportMeasurementViewModelData.ContainsKey($"Visible Light Image{i.ToString()}"))
                {
                    _ = _thermalReportMeasurementViewModelData.Remove($"Visible Light Image{i.ToString()}");
                }
                if (_thermalReportMeasurementViewModelData.ContainsKey($"Photo Notes Image{i.ToString()}"))
                {
                    _ = _thermalReportMeasurementViewModelData.Remove($"Photo Notes Image{i.ToString()}");
                }
                if (_thermalReportMeasurementViewModelData.ContainsKey($"MarkerInfo{i.ToString()}"))
                {
                    _ = _thermalReportMeasurementViewModelData.Remove($"MarkerInfo{i.ToString()}");
                }
                if (_thermalReportMeasurementViewModelData.ContainsKey($"ImageInfo{i.ToString()}"))
                {
                    _ = _thermalReportMeasurementViewModelData.Remove($"ImageInfo{i.ToString()}");
                }
                if (_thermalReportMeasurementViewModelData.ContainsKey($"Annotations{i.ToString()}"))
                {
                    _ = _thermalReportMeasurementViewModelData.Remove($"Annotations{i.ToString()}");
                }
                i++;
            }
        }

        /// <summary>
        /// The CleanUpData.
        /// </summary>
        /// <param name="i">The i<see cref="int"/>.</param>
        protected void CleanUpData(int i)
        {
            // Unlike DeleteMeasurementPlaceHolderWithNoData, this removes a widget only when it
            // holds no data. That means images with no Source, and marker, image-info or
            // annotation widgets whose lists are empty or whose type does not match.
            if (_thermalReportMeasurementViewModelData.TryGetValue($"IR Image{i.ToString()}", out ReportTemplateUtilizationViewModelBase viewModel) && (viewModel as ReportMeasurementImageViewModel).Source == null)
            {
                _ = _thermalReportMeasurementViewModelData.Remove($"IR Image{i.ToString()}");
            }
            if (_thermalReportMeasurementViewModelData.TryGetValue($"Visible Light Image{i.ToString()}", out viewModel) && (viewModel as ReportMeasurementImageViewModel).Source == null)
            {
                _ = _thermalReportMeasurementViewModelData.Remove($"Visible Light Image{i.ToString()}");
            }
            if (_thermalReportMeasurementViewModelData.TryGetValue($"Photo Notes Image{i.ToString()}", out viewModel) && (viewModel as ReportMeasurementImageViewModel).Source == null)
            {
                _ = _thermalReportMeasurementViewModelData.Remove($"Photo Notes Image{i.ToString()}");
            }
            if (_thermalReportMeasurementViewModelData.TryGetValue($"MarkerInfo{i.ToString()}", out viewModel) && ((viewModel as ReportMarkerInfoViewModel) is null || (viewModel as ReportMarkerInfoViewModel).MarkerInfoViewModels.Count == 0))
            {
                _ = _thermalReportMeasurementViewModelData.Remove($"MarkerInfo{i.ToString()}");
            }
            if (_thermalReportMeasurementViewModelData.TryGetValue($"ImageInfo{i.ToString()}", out viewModel) && ((viewModel as ReportInfoViewModel) is null || (viewModel as ReportInfoViewModel)?.ImageInfoViewModels.Count == 0))
            {
                _ = _thermalReportMeasurementViewModelData.Remove($"ImageInfo{i.ToString()}");
            }
            if (_thermalReportMeasurementViewModelData.TryGetValue($"Annotations{i.ToString()}", out viewModel))
            {
                var annotationsViewModel = viewModel as ReportAnnotationsViewModel;
                if ((annotationsViewModel is null || !(annotationsViewModel.ReportAnnotationViewModels.Any())))
                {
                    _ = _thermalReportMeasurementViewModelData.Remove($"Annotations{i.ToString()}");
                }
            }

            // The failed detail is dropped. PopulateReportData loads the next detail before it
            // calls PrepareData again.
            _measurementDetail = null;
        }

        #region Properties

        /// <summary>
        /// Gets the MeasurementOptions.
        /// </summary>
        public static ThermalReportMeasurementOptionsViewModel MeasurementOptions
        {
            get; set;
        }

        /// <summary>
        /// Gets the MeasurementsPerPage.
        /// </summary>
        public static int MeasurementsPerPage
        {
            // This is the highest slot pruned as unused. With the default of 0, nothing is pruned,
            // because slot numbers start at 1.
            get; set;
        }

        #endregion
    }
}
