// Stand-in for the maker's thermal-image SDK (not served): the radiometric-settings contract that
// images and movies implement.
namespace Selmetra.Thermography.IRAccess
{
    public partial interface EmissivityBGTempTransmission
    {
        double GetEmissivity();
        double SetEmissivity(double newEmissivity);
        double GetBackgroundTemp(TemperatureUnit desiredTempUnits);
        double SetBackgroundTemp(double newBgTemp, TemperatureUnit newBgTempUnits);
        float GetTransmissionCorrectionCoefficient();
        float SetTransmissionCorrectionCoefficient(float transmissionCorrectionCoeff);
        double GetTemperatureValueUnderDifferentAssumptions(double temperatureC, double origEmiss, double origBGTemp, double origTransmission, double newEmiss, double newBGTemp, double newTransmission);
        double ConvertSensorValue2TempC(int frameIndex, float sensorValue, float em, float bgTempC, float transmissionCoeff);
        double ConvertTempC2SensorValue(int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff);
        int GetHumidityPercent();
        int SetHumidityPercent(int humidityPercent);
        int GetDistanceMeters();
        int SetDistanceMeters(int distanceMeters);
        float GetHumidityTransmission();
    }

    public partial interface DistanceMeasurementData
    {
        bool DistanceMeasurementValid { get; }
        double DistanceMeasurementInMillimeters { get; }
    }

    public partial interface CalibrationInfo
    {
        double GetCalibrationRangeMinTemp(TemperatureUnit desiredTempUnits);
        double GetCalibrationRangeMaxTemp(TemperatureUnit desiredTempUnits);
        double GetDisplayRangeMinTemp(TemperatureUnit desiredTempUnits);
        double GetDisplayRangeMaxTemp(TemperatureUnit desiredTempUnits);
    }

    public enum IR_CAMERA_FAMILY
    {
        IR_CAMERA_FAMILY_UNKNOWN = 0,
        IR_CAMERA_FAMILY_REX,
        IR_CAMERA_FAMILY_TI,
        IR_CAMERA_FAMILY_TIR,
        IR_CAMERA_FAMILY_TIRANGER,
        IR_CAMERA_FAMILY_TIX,
        IR_CAMERA_FAMILY_TInNOVARAZOR,
        IR_CAMERA_FAMILY_VT,
        TS,
        SX,
        CT,
        FLIRPATIENCE,
        TI = IR_CAMERA_FAMILY_TI,
        TIX = IR_CAMERA_FAMILY_TIX,
        MUSE = FLIRPATIENCE + 1,
        TiX5xx,
        // The families the image objects report.
        IR_CAMERA_FAMILY_NEMESIS,
        IR_CAMERA_FAMILY_PRITARA3_VT,
        IR_CAMERA_FAMILY_ROMULUS,
        IRCAMERA_FAMILY_GLADIATOR,
        IRCAMERA_FAMILY_FLEXCAM,
        CAMERA_FAMILY_ROMULUS = IR_CAMERA_FAMILY_ROMULUS,
        IR_CAMERA_FAMILY_ANSI = IRCAMERA_FAMILY_FLEXCAM + 1,
        IR_CAMERA_FAMILY_B_G,
        IR_CAMERA_FAMILY_SUPERAXX,
        IR_CAMERA_FAMILY_PORTRAIT,
        ROMULUS = IR_CAMERA_FAMILY_ROMULUS,
        IRCAMERA_FAMILY_ROMULUS = IR_CAMERA_FAMILY_ROMULUS,
        IRCAMERA_FAMILY_NEMESIS = IR_CAMERA_FAMILY_NEMESIS,
        IRCAMERA_FAMILY_PRITARA = IR_CAMERA_FAMILY_PRITARA3_VT,
        VALVOBEX_IR_CAMERA_FAMILY_NEMESIS = IR_CAMERA_FAMILY_NEMESIS,
        VALVOBEX_IR_CAMERA_FAMILY_ROMULUS = IR_CAMERA_FAMILY_ROMULUS,
        VALVOBEX_IR_CAMERA_FAMILY_GLADIATOR = IRCAMERA_FAMILY_GLADIATOR,
        VALVOBEX_IR_CAMERA_FAMILY_FLEX_CAM = IRCAMERA_FAMILY_FLEXCAM
    }
}
