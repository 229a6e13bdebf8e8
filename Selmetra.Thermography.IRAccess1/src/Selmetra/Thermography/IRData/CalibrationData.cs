using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRData
{
    /// <summary>
    /// What a calibration range covers. The sensors report CAL_RANGE_NORMAL unless their calibration
    /// data names a range; Nemesis data names its temperature bands, Romulus movies how much of the
    /// camera the calibration applies to.
    /// </summary>
    internal enum CAL_RANGE_CLASSIFIER
    {
        UNKNOWN = -1,
        CAL_RANGE_NORMAL = 0,
        CAL_RANGE_75_TO_99,
        CAL_RANGE_100_TO_239,
        CAL_RANGE_240_TO_400,
        CAL_RANGE_400_TO_549_Old,
        CAL_RANGE_400_TO_549_New,
        CAL_RANGE_239_TO_550_Old,
        CAL_RANGE_400_TO_1200_New,
        UNIT,
        RANGE,
        PART,
        ALL
    }

    /// <summary>The radiometric settings a sensor converts its values with.</summary>
    internal partial interface IRadiometryInfo : IIRRelatedData
    {
        float GetEmissivity();
        float GetBgTempC();
        InterpolationScheme GetInterpolationScheme();
    }

    internal partial interface IIRImageInfoBase : IRadiometryInfo
    {
    }

    internal partial interface IIRImageInfo : IRadiometryInfo
    {
    }

    /// <summary>The calibration of a camera: its ranges and the energy its sensor reads for a temperature.</summary>
    internal partial interface ICalibrationData : IIRRelatedData
    {
        int GetComputationID();
        float GetCalRangeMinTempC(int selectedRange);
        float GetCalRangeMaxTempC(int selectedRange);
        int GetCalRangeClassifier(int selectedRange);
        float GetMinDisplayableTempC(int selectedRange);
        float GetMaxDisplayableTempC(int selectedRange);
        int GetLowestPossibleSensorValue(int selectedRange);
        int GetHighestPossibleSensorValue(int selectedRange);
        float ComputeEnergyFromTemperature(float tempC);
    }

    internal partial interface INemesisCalData : ICalibrationData
    {
        float GetMinValidSensorValue();
        float GetMaxValidSensorValue();
        unsafe float ComputePSpanWeights_VAR3(int minPValue, int maxPValue, uint* minTableIndex, uint* maxTableIndex, float* weightsTable,
            uint weightsTableLength, [MarshalAs(UnmanagedType.U1)] bool zeroWeightsTable);
    }

    internal partial interface IRomulusCalData : ICalibrationData
    {
    }

    internal partial interface IIRFusionParallaxParams : IIRRelatedData
    {
        uint GetFieldOfView_X();
        uint GetFieldOfView_Y();
    }

    internal partial interface IUpgradedFeaturesData : IIRRelatedData
    {
    }
}

namespace Selmetra.Thermography.IRImage
{
    /// <summary>How a sensor holds its pixel values.</summary>
    internal enum IR_SENSOR_DATA_TYPE
    {
        IR_SENSOR_DATA_TYPE_UINT16_08,
        IR_SENSOR_DATA_TYPE_14,
        IR_SENSOR_DATA_TYPE_16,
        IR_SENSOR_DATA_TYPE_32,
        IR_SENSOR_DATA_TYPE_S,
        IR_SENSOR_DATA_TYPE_SHORT,
        IR_SENSOR_DATA_TYPE_T,
        IR_SENSOR_DATA_TYPE_US,
        IR_SENSOR_DATA_TYPE_Spyro,
        IR_SENSOR_DATA_TYPE_USpyro,
        IR_SENSOR_DATA_TYPE_Temperature,
        SENSOR_DATA_SIGNED,
        TEMPERATURE_C,
        THERMAL,
        F32,
        T_16UNSIGNED,
        T_32FLOAT
    }
}

namespace Selmetra.Thermography.IRData
{
    /// <summary>A temperature the camera measured at a point, kept with the parameters it was measured with.</summary>
    internal partial interface ICalibratedMeasurementPoint : IIRRelatedData
    {
    }

    /// <summary>The camera's original reading of the calibrated measurement point, kept before a recalculation.</summary>
    internal partial interface ICalibratedMeasurementPointBackup : IIRRelatedData
    {
    }
}
