using System;
using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// A camera's calibration as the temperature of each sensor value (the "U inverse"). Readings
    /// are corrected for emissivity (em), transmission (t) and the background the way the sensors
    /// correct P values: the object's value is (U - U(bg)) / (em * t) + U(bg).
    /// </summary>
    internal abstract class UInverseTableBase : IDisposable
    {
        /// <summary>The calibrated temperature (Celsius) of a sensor value.</summary>
        protected abstract double TempCFromSensorValue(double sensorValue);

        public abstract short GetLowestPossibleSensorValue();

        public abstract short GetHighestPossibleSensorValue();

        public virtual float GetMinCalibratedTempC(int selectedRange)
        {
            return (float)TempCFromSensorValue(GetLowestPossibleSensorValue());
        }

        public virtual float GetMaxCalibratedTempC(int selectedRange)
        {
            return (float)TempCFromSensorValue(GetHighestPossibleSensorValue());
        }

        public virtual float GetMinDisplayTempC(int selectedRange)
        {
            return GetMinCalibratedTempC(selectedRange);
        }

        public virtual float GetMaxDisplayTempC(int selectedRange)
        {
            return GetMaxCalibratedTempC(selectedRange);
        }

        /// <summary>The sensor value whose calibrated temperature is tempC (found by bisection; the table rises with the value).</summary>
        protected double SensorValueFromTempC(double tempC)
        {
            double low = GetLowestPossibleSensorValue();
            double high = GetHighestPossibleSensorValue();
            for (int i = 0; i < 40; i++)
            {
                double middle = (low + high) / 2;
                if (TempCFromSensorValue(middle) < tempC)
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
            return (low + high) / 2;
        }

        private double Clamp(double sensorValue)
        {
            return Math.Min(GetHighestPossibleSensorValue(), Math.Max(GetLowestPossibleSensorValue(), sensorValue));
        }

        /// <summary>The value the sensor reads for an object of tempC seen with em, t and the background.</summary>
        public virtual float ConvertTempC2SensorValue(float tempC, float em, float transmissionCoeff, float bgTempC)
        {
            double backgroundValue = SensorValueFromTempC(bgTempC);
            return (float)Clamp((SensorValueFromTempC(tempC) - backgroundValue) * em * transmissionCoeff + backgroundValue);
        }

        /// <summary>
        /// Fills the float table with the temperatures of the sensor values low..high; the entry of
        /// value v is at v minus the lowest possible value when that is negative, else at v.
        /// </summary>
        public virtual unsafe int ComputeTempConversionTableForSensorDataRange(short lowSensorValue, short highSensorValue, void* conversionTable, float em, float transmissionCoeff, float bgTempC)
        {
            if (conversionTable == null || lowSensorValue > highSensorValue || em <= 0 || transmissionCoeff <= 0)
            {
                return 87;
            }
            float* table = (float*)conversionTable - Math.Min(0, (int)GetLowestPossibleSensorValue());
            double backgroundValue = SensorValueFromTempC(bgTempC);
            for (int value = lowSensorValue; value <= highSensorValue; value++)
            {
                table[value] = (float)TempCFromSensorValue(Clamp((value - backgroundValue) / (em * transmissionCoeff) + backgroundValue));
            }
            return 0;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>FlexCam calibration: the temperature is the coefficients' polynomial of the signed 16-bit sensor value.</summary>
    internal sealed class UInverseTableFlexCam : UInverseTableBase
    {
        private readonly float[] _coefficients;

        private UInverseTableFlexCam(float[] coefficients)
        {
            _coefficients = coefficients;
        }

        /// <summary>The table of the image's coefficients; null with err 13 when there are none.</summary>
        public static UInverseTableFlexCam New(IIRImageCoefficientsFlexCam coeffs, ref int err)
        {
            float[] coefficients = coeffs?.GetCoefficients();
            if (coefficients == null || coefficients.Length == 0)
            {
                err = 13;
                return null;
            }
            err = 0;
            return new UInverseTableFlexCam(coefficients);
        }

        protected override double TempCFromSensorValue(double sensorValue)
        {
            double tempC = 0.0;
            for (int i = _coefficients.Length - 1; i >= 0; i--)
            {
                tempC = tempC * sensorValue + _coefficients[i];
            }
            return tempC;
        }

        public override short GetLowestPossibleSensorValue()
        {
            return short.MinValue;
        }

        public override short GetHighestPossibleSensorValue()
        {
            return short.MaxValue;
        }
    }

    /// <summary>
    /// Gladiator calibration: segments each covering a temperature span (minT..maxT) with a
    /// quadratic c0 + c1 * U + c2 * U^2 of the sensor value U; the display range comes with them.
    /// </summary>
    internal sealed partial class UInverseTableGladiator
    {
        private IRImageCoefficientsGladiator_Segment[] _segments;
        private float _displayMinTempC;
        private float _displayMaxTempC;

        /// <summary>The table of the image's segments; null with err 13 when there are none.</summary>
        public static UInverseTableGladiator New(IIRImageCoefficientsGladiator coeffs, ref int err)
        {
            var segments = coeffs?.GetUInverseSegments();
            if (segments == null || segments.Length == 0)
            {
                err = 13;
                return null;
            }
            err = 0;
            var table = new UInverseTableGladiator();
            table._segments = Array.ConvertAll(segments, s => new IRImageCoefficientsGladiator_Segment(s.minT, s.maxT, s.Coefficient0, s.Coefficient1, s.Coefficient2));
            table._displayMinTempC = coeffs.GetDisplayMinTempC();
            table._displayMaxTempC = coeffs.GetDisplayMaxTempC();
            table._lowestTemp = (float)table.TempCFromSensorValue(MIN_SENSOR_VALUE);
            table._highestTemp = (float)table.TempCFromSensorValue(MAX_SENSOR_VALUE);
            return table;
        }

        /// <summary>The first segment whose span holds the result; else the segment nearest to it.</summary>
        protected override double TempCFromSensorValue(double sensorValue)
        {
            double best = double.NaN;
            double bestDistance = double.MaxValue;
            foreach (var segment in _segments)
            {
                double tempC = segment.Coefficient0 + segment.Coefficient1 * sensorValue + segment.Coefficient2 * sensorValue * sensorValue;
                double distance = tempC < segment.MinT ? segment.MinT - tempC : tempC > segment.MaxT ? tempC - segment.MaxT : 0.0;
                if (distance < bestDistance)
                {
                    best = tempC;
                    bestDistance = distance;
                }
            }
            return best;
        }

        public override short GetLowestPossibleSensorValue()
        {
            return (short)GetMinPossibleSensorValue();
        }

        public override short GetHighestPossibleSensorValue()
        {
            return (short)GetMaxPossibleSensorValue();
        }

        public override float GetMinCalibratedTempC(int selectedRange)
        {
            return _lowestTemp;
        }

        public override float GetMaxCalibratedTempC(int selectedRange)
        {
            return _highestTemp;
        }

        public override float GetMinDisplayTempC(int selectedRange)
        {
            return _displayMinTempC;
        }

        public override float GetMaxDisplayTempC(int selectedRange)
        {
            return _displayMaxTempC;
        }

        private struct IRImageCoefficientsGladiator_Segment
        {
            public readonly short MinT;
            public readonly short MaxT;
            public readonly float Coefficient0;
            public readonly float Coefficient1;
            public readonly float Coefficient2;

            public IRImageCoefficientsGladiator_Segment(short minT, short maxT, float c0, float c1, float c2)
            {
                MinT = minT;
                MaxT = maxT;
                Coefficient0 = c0;
                Coefficient1 = c1;
                Coefficient2 = c2;
            }
        }
    }
}

namespace Selmetra.Thermography.IRData
{
    internal partial interface IIRImageCoefficientsFlexCam
    {
        int GetComputationID();
        int GetCoefficientCount();
        float[] GetCoefficients();
    }

    internal partial interface IIRImageCoefficientsGladiator
    {
        int GetComputationID();
        float GetDisplayMinTempC();
        float GetDisplayMaxTempC();
        ushort GetUInverseSegmentsCount();
        Selmetra.Thermography.IS2.IRImageCoefficientsGladiator.GLADIATOR_UINVERSE_SEGMENT_ATTRIBUTES[] GetUInverseSegments();
    }
}

namespace Selmetra.Thermography.IS2
{
    internal partial class IRImageCoefficientsGladiator
    {
        public virtual GLADIATOR_UINVERSE_SEGMENT_ATTRIBUTES[] GetUInverseSegments()
        {
            return m_UInverseSegments.GetSegments();
        }
    }
}
