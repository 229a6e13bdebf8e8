using Selmetra.Thermography.IS2;

namespace Selmetra.Thermography.IRData
{
    /// <summary>The loader's segments read through their data interfaces; null where the file has none.</summary>
    internal static partial class IIRDataServices
    {
        internal static T GetData<T>(IS2Loader loader, params SegmentType[] types) where T : class
        {
            if (loader == null)
            {
                return null;
            }
            foreach (SegmentType type in types)
            {
                int index = -1;
                if (loader.LookupDataSegmentByType(type, ref index) is T data)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>The temperatures as the camera stored them (original: the backup kept before a recalculation) or as they are now.</summary>
        public static IIRTemperatureData GetIRTSensorData(bool original, IS2Loader loader)
        {
            return original
                ? GetData<IIRTemperatureData>(loader, SegmentType.SEGMENT_TYPE_V1_Original_TD)
                : GetData<IIRTemperatureData>(loader, SegmentType.SEGMENT_TYPE_V1_TD, SegmentType.TDataMovie);
        }
    }
}
