/*
 * Builds report content from one thermal image held by the implementation, because no method takes
 * an image argument. It returns photo notes, image and marker info shaped by
 * AdvanceReportMeasurementOptions, and the reference image. It also gives a preview bitmap with an
 * optional temperature scale, camera info and annotations.
 */
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace ZenmeRex.Services.Reports
{
    public interface IThermalImageDataManager
    {
        /// <summary>
        /// Retrieve all photo notes in the current image
        /// </summary>
        IList<BitmapImageProcess> RetrievePhotoNotes();

        IEnumerable<KeyValueModel> GetImageInfoModel(AdvanceReportMeasurementOptions advanceReportMeasurementOptions);

        ReportRefererenceImageModel GetRefImgInfo();

        IEnumerable<MarkerInfoDisplayModel> GetMarkerInfoModel(AdvanceReportMeasurementOptions advanceReportMeasurementOptions);

        BitmapSource RetrieveMeasurementDetailPreview(bool isIncludeTemperatureScale);

        AdvanceReportCameraInfo GetCameraInfo();

        IEnumerable<AnnotationModel> PrepareAnnotationsData();
    }
}
