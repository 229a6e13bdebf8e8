/*
 * Keeps emissivity, background temperature and transmissivity in memory behind the
 * EmissivityBGTempTransmission interface. Background temperature is stored in Celsius and passed
 * through TemperatureMath.ConvertTemperatureUnits on every get and set. The conversion, humidity
 * and distance members return fixed values (NaN, 0 or 1.0f) and leave the stored fields untouched.
 * The constructor is private, so outside code gets instances only through New.
 */
namespace Selmetra.Thermography.IRAccess
{
    public class EBTShim : EmissivityBGTempTransmission
    {
        private double _emissivity = 1.0;
        /// <summary>
        /// These field initializers are always replaced by the constructor's arguments.
        /// </summary>
        private double _backgroundTempInCelsius = -274.15;
        private double _transmissivity = 1.0;

        public static EBTShim New(double emissivity, double backgroundTempInCelsius, double transmissivity)
        {
            var retval = new EBTShim(emissivity, backgroundTempInCelsius, transmissivity);
            return retval;
        }



        private EBTShim
            (double emissivity, double backgroundTempInCelsius, double transmissivity)
        {
            _emissivity = emissivity;
            _backgroundTempInCelsius = backgroundTempInCelsius;
            _transmissivity = transmissivity;
        }

        public double GetEmissivity()
        {
            return _emissivity;
        }

        public double SetEmissivity(double newEmissivity)
        {
            _emissivity = newEmissivity;
            return _emissivity;
        }

        public double GetBackgroundTemp(TemperatureUnit desiredTempUnits)
        {
            return TemperatureMath.ConvertTemperatureUnits(_backgroundTempInCelsius, TemperatureUnit.CELSIUS, desiredTempUnits);
        }

        public double SetBackgroundTemp(double newBgTemp, TemperatureUnit newBgTempUnits)
        {
            // The value is converted to Celsius for storage, but the return value is the caller's
            // input in the caller's own units, not the converted figure.
            _backgroundTempInCelsius = TemperatureMath.ConvertTemperatureUnits(newBgTemp, newBgTempUnits, TemperatureUnit.CELSIUS);
            return newBgTemp;
        }

         public float GetTransmissionCorrectionCoefficient()
        {
            // Stored as double but exposed as float, so the narrowing cast can drop precision.
            return (float)_transmissivity;
        }

         public float SetTransmissionCorrectionCoefficient(float transmissionCorrectionCoeff)
        {
            _transmissivity = transmissionCorrectionCoeff;
            return (float)_transmissivity;
        }


        public double GetTemperatureValueUnderDifferentAssumptions(double temperatureC, double origEmiss, double origBGTemp, double origTransmission, double newEmiss, double newBGTemp, double newTransmission)
        {
            // Returns NaN for any arguments, and the next two conversion methods do the same.
            return double.NaN;
        }

        public double ConvertSensorValue2TempC(int frameIndex, float sensorValue, float em, float bgTempC, float transmissionCoeff)
        {
            return double.NaN;
        }

        public double ConvertTempC2SensorValue(int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff)
        {
            return double.NaN;
        }

        public int GetHumidityPercent()
        {
            return 0;
        }

        /// <summary>
        /// Ignores its argument and stores nothing, so GetHumidityPercent still returns 0
        /// afterwards; the distance setter behaves the same way.
        /// </summary>
        public int SetHumidityPercent(int humidityPercent)
        {
            return 0;
        }

        public int GetDistanceMeters()
        {
            return 0;
        }

        public int SetDistanceMeters(int distanceMeters)
        {
            return 0;
        }

        public float GetHumidityTransmission()
        {
            return 1.0f;
        }
    }
}
