using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IS2;

namespace Selmetra.Thermography.IRData
{
    // The segments the image and movie objects read, looked up by the kinds that hold them.
    internal static partial class IIRDataServices
    {
        public static IIRSensorData GetIRSensorData(IS2Loader loader)
        {
            return GetData<IIRSensorData>(loader, SegmentType.IS2_IRIS_T3TABLE_1, SegmentType.PDatSegmentV2, SegmentType.SEGMENT_YDATA);
        }

        public static IIRTemperatureData GetIRTSensorData_Movie(bool original, IS2Loader loader)
        {
            return original
                ? GetData<IIRTemperatureData>(loader, SegmentType.SEGMENT_TYPE_V1_Original_TD)
                : GetData<IIRTemperatureData>(loader, SegmentType.TDataMovie);
        }

        public static IIRCameraInfo3 GetTIDeviceInfo3(IS2Loader loader)
        {
            return GetData<IIRCameraInfo3>(loader, SegmentType.CameraInfo, SegmentType.Camera_Info);
        }

        public static ITempAlarmData GetTempAlarmData(IS2Loader loader, bool create)
        {
            return GetOrCreate<ITempAlarmData>(loader, create, SegmentType.SEGMENT_COLORALARM);
        }

        /// <summary>The camera-side thumbnail; create adds an empty one of the file's family when it has none.</summary>
        public static IThumbnailImageData GetTIDeviceSideThumbnailData(IS2Loader loader, bool create)
        {
            return GetOrCreate<IThumbnailImageData>(loader, create,
                IsRomulus(loader) ? SegmentType.RomulusThumbnail : SegmentType.SegmentType_ThumbnailData,
                SegmentType.THERMAL_BITMAP_SEGMENT);
        }

        public static IThumbnailImageData GetTIDeviceSideThumbnailDataSourceControlImage(IS2Loader loader, bool create)
        {
            return GetOrCreate<IThumbnailImageData>(loader, create,
                IsRomulus(loader) ? SegmentType.RomulusThumbnailSourceControlImage : SegmentType.SegmentType_SourceControlImage);
        }

        /// <summary>The upgraded-features block of the version asked for; this layer knows no segment that holds it, so files read as having none.</summary>
        public static IUpgradedFeaturesData GetUpgradedFeaturesData(IS2Loader loader, bool create, uint version, ref bool isNewData)
        {
            isNewData = false;
            return null;
        }

        /// <summary>The marker the camera measured (the center point); create adds an empty one when the file has none.</summary>
        public static IIRMarkerSetup GetTIDeviceSideCalibratedMarkerData(IS2Loader loader, bool create)
        {
            return GetOrCreate<IIRMarkerSetup>(loader, create, SegmentType.T_DATA_IMAGER_MARKERS);
        }

        /// <summary>The image information of the family's cameras (Nemesis or Pritara layout).</summary>
        public static IIRImageInfoBase GetThermalImageInfo(TI_FAMILY family, IS2Loader loader)
        {
            return GetData<IIRImageInfoBase>(loader, family == TI_FAMILY.TI_FAMILY_OMAP ? SegmentType.SegmentType_NemesisInfo : SegmentType.SEGMENT_IMAGEINFO);
        }

        private static bool IsRomulus(IS2Loader loader)
        {
            return loader != null && loader.GetDetectedTIDeviceFamily() == TI_FAMILY.Romulus;
        }

        private static T GetOrCreate<T>(IS2Loader loader, bool create, params SegmentType[] types) where T : class
        {
            T data = GetData<T>(loader, types);
            if (data == null && create && loader != null)
            {
                int err = 0;
                data = loader.AddDataSegment(types[0], ref err)?.GetDataInterface() as T;
            }
            return data;
        }
    }
}
