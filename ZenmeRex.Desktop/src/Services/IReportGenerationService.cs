using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.Services.Reports;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace ZenmeRex.Desktop.Services
{
    /// <summary>
    /// Defines the <see cref="IReportGenerationService" />.
    /// </summary>
    public interface IReportGenerationService
    {
        #region Methods

        /// <summary>
        /// The InitializeDataPreparation.
        /// </summary>
        /// <param name="measurementDetail">The measurementDetail<see cref="IMeasurementDetail"/>.</param>
        /// <param name="thermalImageDataManager">The thermalImageDataManager<see cref="IThermalImageDataManager"/>.</param>
        void InitializeDataPreparation(IMeasurementDetail measurementDetail,
                                    IThermalImageDataManager thermalImageDataManager);

        /// <summary>
        /// The RetrieveMeasurementDetailPreview.
        /// </summary>
        /// <param name="isIncludeTemperatureScale">The isIncludeTemperatureScale<see cref="bool"/>.</param>
        /// <returns>The <see cref="BitmapSource"/>.</returns>
        BitmapSource RetrieveMeasurementDetailPreview(bool isIncludeTemperatureScale);

        /// <summary>
        /// The PrepareVisualReferenceImage.
        /// </summary>
        /// <returns>The <see cref="ReportRefererenceImageModel"/>.</returns>
        ReportRefererenceImageModel PrepareVisualReferenceImage();

        /// <summary>
        /// The PreparePhotoNotes.
        /// </summary>
        /// <returns>The <see cref="IList{BitmapImageProcess}"/>.</returns>
        IList<ModelEntities.ThermalImaging.Plugin.BitmapImageProcess> PreparePhotoNotes();

        /// <summary>
        /// The PrepareImageInfoData.
        /// </summary>
        /// <param name="advanceReportMeasurementOptions">The advanceReportMeasurementOptions<see cref="AdvanceReportMeasurementOptions"/>.</param>
        /// <returns>The <see cref="IEnumerable{KeyValueModel}"/>.</returns>
        IEnumerable<KeyValueModel> PrepareImageInfoData(AdvanceReportMeasurementOptions advanceReportMeasurementOptions);

        /// <summary>
        /// The PrepareMarkerInfoData.
        /// </summary>
        /// <param name="advanceReportMeasurementOptions">The advanceReportMeasurementOptions<see cref="AdvanceReportMeasurementOptions"/>.</param>
        /// <returns>The <see cref="IEnumerable{MarkerInfoDisplayModel}"/>.</returns>
        IEnumerable<MarkerInfoDisplayModel> PrepareMarkerInfoData(AdvanceReportMeasurementOptions advanceReportMeasurementOptions);

        /// <summary>
        /// The CleanupData.
        /// </summary>
        void CleanupData();

        /// <summary>
        /// The PrepareCameraInfo.
        /// </summary>
        /// <returns>The <see cref="AdvanceReportCameraInfo"/>.</returns>
        AdvanceReportCameraInfo PrepareCameraInfo();

        /// <summary>
        /// The PrepareAnnotationsData.
        /// </summary>
        /// <returns>The <see cref="IEnumerable{AnnotationModel}"/>.</returns>
        IEnumerable<AnnotationModel> PrepareAnnotationsData();
        #endregion
    }
}
