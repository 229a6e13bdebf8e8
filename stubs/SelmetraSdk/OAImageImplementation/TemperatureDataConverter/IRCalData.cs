// Stand-in for the maker's thermal-image SDK (not served): calibration data read from a
// calibration record (its first range).
using System.Linq;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace Selmetra.Thermography.IRAccess.OAImageImplementation.TemperatureDataConverter
{
    public partial class IRCalData_Gemini : CalibrationInfo
    {
        private readonly CALIBRATION_RANGE_INFO_VGPB _range;

        public IRCalData_Gemini(CALIBRATION_DATA_VGPB data)
        {
            Data = data;
            _range = data.calRangesInfo.FirstOrDefault() ?? new CALIBRATION_RANGE_INFO_VGPB();
        }

        public CALIBRATION_DATA_VGPB Data { get; private set; }

        private static double To(double celsius, TemperatureUnit unit)
        {
            return TemperatureMath.ConvertTemperatureUnits(celsius, TemperatureUnit.Celsius, unit);
        }

        public double GetCalibrationRangeMinTemp(TemperatureUnit unit) { return To(_range.calRangeMinTempC, unit); }
        public double GetCalibrationRangeMaxTemp(TemperatureUnit unit) { return To(_range.calRangeMaxTempC, unit); }
        public double GetDisplayRangeMinTemp(TemperatureUnit unit) { return To(_range.minDisplayableTempC, unit); }
        public double GetDisplayRangeMaxTemp(TemperatureUnit unit) { return To(_range.maxDisplayableTempC, unit); }
    }

    public static partial class IRCalData_Factory
    {
        public static CalibrationInfo New(CALIBRATION_DATA_VGPB data)
        {
            return new IRCalData_Gemini(data);
        }
    }
}
