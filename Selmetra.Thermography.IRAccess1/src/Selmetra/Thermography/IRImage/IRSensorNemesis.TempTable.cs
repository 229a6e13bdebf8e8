namespace Selmetra.Thermography.IRImage
{
    internal partial class IRSensorNemesis
    {
        /// <summary>
        /// Fills the float table with the temperatures of the sensor (energy) values low..high: each
        /// value is corrected for em, t and the background (ComputeModifiedPValue) and turned into
        /// the temperature whose calibrated energy it is, found by bisection over the displayable
        /// range. The entry of value v is at v minus the lowest possible value when that is
        /// negative, else at v.
        /// </summary>
        protected override unsafe int ComputeTempConversionTableForSensorDataRange(int lowSensorValue, int highSensorValue, void* conversionTable, float em, float transmissionCoeff, float bgTempC)
        {
            if (conversionTable == null || lowSensorValue > highSensorValue)
            {
                return 87;
            }
            float* table = (float*)conversionTable - System.Math.Min(0, GetLowestPossibleSensorValue(-1));
            float minTempC = GetMinDisplayTempC(-1);
            float maxTempC = GetMaxDisplayTempC(-1);
            for (int value = lowSensorValue; value <= highSensorValue; value++)
            {
                float energy = ComputeModifiedPValue((uint)System.Math.Max(0, value), em, transmissionCoeff, bgTempC);
                float low = minTempC;
                float high = maxTempC;
                for (int i = 0; i < 32; i++)
                {
                    float middle = (low + high) / 2;
                    if (_calData.ComputeEnergyFromTemperature(middle) < energy)
                    {
                        low = middle;
                    }
                    else
                    {
                        high = middle;
                    }
                }
                table[value] = (low + high) / 2;
            }
            return 0;
        }
    }
}
