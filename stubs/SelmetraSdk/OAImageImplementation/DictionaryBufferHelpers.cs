// Stand-in for the maker's thermal-image SDK (not served): helpers that read the records of an image
// container dictionary. They return the records kept under their keys; nothing is decoded.
using System.Collections.Generic;
using Selmetra.Thermography.IRAccess.OAImageImplementation.TemperatureDataConverter;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace Selmetra.Thermography.IRAccess.OAImageImplementation
{
    public partial class DictionaryBufferHelpers
    {
        public const int DEFAULT_SINGLE_FRAME_INDEX = 0;

        protected static T GetRecord<T>(Dictionary<string, object> sourceData, string name) where T : class
        {
            object value;
            if (sourceData != null && sourceData.TryGetValue(ZipFileLoader.GetKeyFor(name), out value))
            {
                return value as T;
            }
            return null;
        }

        public static object GetControlImageForSingleFrame(int frameIndex, IR_CAMERA_FAMILY family, bool a, bool b, Dictionary<string, object> sourceData)
        {
            return GetRecord<object>(sourceData, "ControlImage");
        }

        public static THERMAL_IMAGER_INFO_DATA_GPB GetCameraInfo(Dictionary<string, object> sourceData)
        {
            return GetRecord<THERMAL_IMAGER_INFO_DATA_GPB>(sourceData, "CameraInfo");
        }

        public static THERMAL_IMAGE_INFO_DATA_VGPB GetImageInfo(int frameIndex, Dictionary<string, object> sourceData)
        {
            return GetRecord<THERMAL_IMAGE_INFO_DATA_VGPB>(sourceData, "ImageInfo");
        }

        public static Dictionary<string, string> GetImageInfo_Json(int frameIndex, Dictionary<string, object> sourceData)
        {
            return GetRecord<Dictionary<string, string>>(sourceData, "ImageInfo.json");
        }

        public static CALIBRATION_DATA_VGPB GetCalibrationData_Gemini(Dictionary<string, object> sourceData)
        {
            return GetRecord<CALIBRATION_DATA_VGPB>(sourceData, "CalibrationData");
        }

        public static CalibrationInfo GetCalibrationData(Dictionary<string, object> sourceData)
        {
            CALIBRATION_DATA_VGPB data = GetCalibrationData_Gemini(sourceData);
            return data == null ? null : IRCalData_Factory.New(data);
        }
    }
}
