// Stand-in for the maker's thermal-image SDK (not served): the fixed-layout records of the legacy
// IS2 format and the helper that reads such a record from raw bytes.
using System;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRAccess.LegacyIS2
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct OVERALL_CALIBRATION_DATA
    {
        public int cameraCalibrationMethod;
        public float lowestCalTempC;
        public float highestCalTempC;
        public float minDisplayableTempC;
        public float maxDisplayableTempC;
        public float minAutoPaletteSpanTempC;
        public float minManualPaletteSpanTempC;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ROMULUS_CALIBRATION_DATA_V2
    {
        public int version;
        public OVERALL_CALIBRATION_DATA overallCalData;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ROMULUS_CALIBRATION_DATA_V3
    {
        public int version;
        public OVERALL_CALIBRATION_DATA overallCalData;
        public int calDataExtensionSize;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NEMESIS_CALIBRATION_DATA_V1
    {
        public int version;
        public OVERALL_CALIBRATION_DATA overallCalData;
    }

    public partial class T_DATA_HEADER_V2
    {
        public ushort[] pixels;
    }

    public static partial class DataSegment
    {
        /// <summary>Reads a fixed-layout record of the given type from the bytes at offset.</summary>
        public static object RawDeserialize(byte[] rawData, int position, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (rawData == null || position < 0 || position + size > rawData.Length)
            {
                throw new ArgumentException("Not enough data for " + type.Name);
            }
            GCHandle handle = GCHandle.Alloc(rawData, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(new IntPtr(handle.AddrOfPinnedObject().ToInt64() + position), type);
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
