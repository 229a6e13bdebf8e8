// Stand-in for the maker's thermal-image SDK (not served): the protocol-buffer records of image,
// imager and calibration metadata. Plain data holders; nothing is encoded or decoded here.
using System.Collections.Generic;

namespace Selmetra.Thermography.IRAccess.ProtocolBuffers
{
    public enum TI_CALIBRATION_METHOD
    {
        TI_CAL_METHOD_RC_THIEDE_20021114 = 0,
        TI_CAL_METHOD_REX_DISTANCE,
        TI_CAL_METHOD_REX_DISTANCE_EMISS_BG_TRANSMISSIVITY,
        TI_CAL_METHOD_REX_DISTANCE_EMISS_BG_TRANSMISSIVITY_2,
        TI_CAL_METHOD_REX_RESERVED_3,
        TI_CAL_METHOD_REX_RESERVED_4,
        TI_CAL_METHOD_REX_RESERVED_5,
        TI_CAL_METHOD_REX_RESERVED_6,
        TI_CAL_METHOD_REX_RESERVED_7,
        TI_CAL_METHOD_REX_RESERVED_8,
        TI_CAL_METHORD_RAPTOR_DISTANCE_EMISS_BG_TRANSMISSIVITY_2,
        TI_CAL_METHORD_RAPTOR_DISTANCE_EMISS_BG_TRANSMISSIVITY_3,
        TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_2,
        TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_3,
        TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_4,
        TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_5,
        TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_6,
        TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_7,
        TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_8,
        TI_CAL_METHOD_TIS75,
        TI_CAL_METHOD_TIS75_EMISS_BG_FIX_1,
        TI_CAL_METHOD_TIS75_SPARE_1,
        TI_CAL_METHOD_TIS75_SPARE_2,
        TI_CAL_METHOD_TIS75_SPARE_3,
        TI_CAL_METHOD_TIS75_SPARE_4,
        TI_CAL_METHOD_TIS75_SPARE_5,
        TI_CAL_METHOD_TIS55,
        TI_CAL_METHOD_TIS55_EMISS_BG_FIX_1,
        TI_CAL_METHOD_TIS55_SPARE_1,
        TI_CAL_METHOD_TIS55_SPARE_2,
        TI_CAL_METHOD_TIS55_SPARE_3,
        TI_CAL_METHOD_TIS55_SPARE_4,
        TI_CAL_METHOD_TIS55_SPARE_5
    }

    public partial class CALIBRATION_DATE
    {
        public int calibrationYear4Digits { get; set; }
        public int calibrationMonth { get; set; }
        public int calibrationDay { get; set; }
        public int calibrationRun { get; set; }
    }

    public partial class GEMINI_UINVERSE_CURVE_DESCRIPTOR_VGPB
    {
        public float startTempC { get; set; }
        public float endTempC { get; set; }
        public double U0 { get; set; }
        public double U1 { get; set; }
        public double U2 { get; set; }
    }

    public partial class CALIBRATION_RANGE_INFO_VGPB
    {
        public int calRangeIndex { get; set; }
        public int maxCalRangeIndex { get; set; }
        public float calRangeMinTempC { get; set; }
        public float calRangeMaxTempC { get; set; }
        public float minDisplayableTempC { get; set; }
        public float maxDisplayableTempC { get; set; }
        public float minAutoPaletteSpanDegreesC { get; set; }
        public float minManualPaletteSpanDegreesC { get; set; }
        public List<GEMINI_UINVERSE_CURVE_DESCRIPTOR_VGPB> geminiUInverseCurves { get; } = new List<GEMINI_UINVERSE_CURVE_DESCRIPTOR_VGPB>();
    }

    public partial class CALIBRATION_DATA_VGPB
    {
        public TI_CALIBRATION_METHOD cameraCalibrationMethod { get; set; }
        public CALIBRATION_DATE cameraCalibrationDate { get; set; }
        public List<CALIBRATION_RANGE_INFO_VGPB> calRangesInfo { get; } = new List<CALIBRATION_RANGE_INFO_VGPB>();
    }

    public partial class THERMAL_IMAGER_INFO_DATA_GPB
    {
        public CALIBRATION_DATE cameraCalibrationDate { get; set; }
    }

    public partial class THERMAL_IMAGE_INFO_DATA_VGPB
    {
        public float capturedEmissivity { get; set; }
        public float capturedTransmissionFactor { get; set; }
        public float capturedBackgroundTempC { get; set; }
        public int irScaleFactor { get; set; }
    }

    public partial class DISTANCE_READING
    {
        public float distanceInMillimeters { get; set; }
    }
}

namespace Selmetra.Thermography.IRAccess.ProtocolBuffers
{
    public enum TEMP_UNIT
    {
        TEMP_UNIT_CELSIUS = 0,
        TEMP_UNIT_FAHRENHEIT = 1,
        TEMP_UNIT_KELVIN = 2,
        CELSIUS = TEMP_UNIT_CELSIUS,
        FAHRENHEIT = TEMP_UNIT_FAHRENHEIT,
        KELVIN = TEMP_UNIT_KELVIN,
        Celsius = TEMP_UNIT_CELSIUS,
        C = TEMP_UNIT_CELSIUS,
        DEGC = TEMP_UNIT_CELSIUS,
        IR_CELSIUS = TEMP_UNIT_CELSIUS,
        IR_FAHRENHEIT = TEMP_UNIT_FAHRENHEIT,
        IR_KELVIN = TEMP_UNIT_KELVIN,
        TU_CELSIUS = TEMP_UNIT_CELSIUS,
        TU_FAHRENHEIT = TEMP_UNIT_FAHRENHEIT,
        TU_KELVIN = TEMP_UNIT_KELVIN,
        i_TEMP_UNIT_Celsius = TEMP_UNIT_CELSIUS,
        i_TEMP_UNIT_Fahrenheit = TEMP_UNIT_FAHRENHEIT,
        i_TEMP_UNIT_Kelvin = TEMP_UNIT_KELVIN,
        TEMP_C = TEMP_UNIT_CELSIUS,
        TEMP_F = TEMP_UNIT_FAHRENHEIT,
        TEMP_K = TEMP_UNIT_KELVIN,
        CEL = TEMP_UNIT_CELSIUS,
        FAR = TEMP_UNIT_FAHRENHEIT,
        KEL = TEMP_UNIT_KELVIN,
        DEGREES_C_XBT = TEMP_UNIT_CELSIUS,
        DEGREES_F_XBT = TEMP_UNIT_FAHRENHEIT,
        KELVIN_XBT = TEMP_UNIT_KELVIN,
        VTU_UNIT_CELSIUS = TEMP_UNIT_CELSIUS,
        VTU_UNIT_FAHRENHEIT = TEMP_UNIT_FAHRENHEIT,
        VTU_UNIT_KELVIN = TEMP_UNIT_KELVIN,
        TU_DEFAULT = TEMP_UNIT_KELVIN,
        // Named by the desktop (ZenmeRex.Desktop).
        TEMP_UNIT_ABS_C,
        TEMP_UNIT_ABS_F,
        TEMP_UNIT_ABS_K
    }
}
