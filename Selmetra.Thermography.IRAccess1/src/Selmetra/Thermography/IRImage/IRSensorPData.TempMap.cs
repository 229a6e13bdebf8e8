/*
 * Builds a temperature map of a sensor area, together with its statistics. Parameters are checked
 * first. The area is normalized, given a non-zero size and clipped to the sensor, and a float or
 * double buffer of that size is allocated. Each pixel's energy value is converted to Celsius once
 * per distinct value, converted to the desired unit, written row by row, and added to the running
 * sums and extremes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IRImage
{
    internal abstract partial class IRSensorPData
    {
        /// <summary>
        /// The temperatures of the area (normalized, clipped to the sensor) row by row, as floats or
        /// doubles in the desired unit, converted with the given emissivity, transmission and
        /// background; with their average, standard deviation and the indices (within the area) of
        /// the coldest and hottest pixel. areaOfInterest becomes the area used. Null with err set on
        /// failure: 87 for bad parameters or an area off the sensor, 8 without memory.
        /// </summary>
        public override unsafe MemoryBlock GetTempMap(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool tempInDoubles, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, float em, float transmissionCoeff, float bgTempC, TemperatureUnit desiredTempUnits, ref Rectangle areaOfInterest, ref int err, ref double average, ref double stdDev, ref int minTempArrayIndex, ref int maxTempArrayIndex)
        {
            // Units other than Celsius, Fahrenheit and Kelvin are rejected, including
            // UnknownTempUnit.
            if (!TempHelpers.IsValidTempC(bgTempC) || !TempHelpers.IsValidEmissivity(em) || !TempHelpers.IsValidTransmissionCorrectionCoefficient(transmissionCoeff)
                || (desiredTempUnits != TemperatureUnit.Celsius && desiredTempUnits != TemperatureUnit.Fahrenheit && desiredTempUnits != TemperatureUnit.Kelvin))
            {
                err = ErrInvalidParameter;
                return null;
            }
            Rectangle sensorRect = GetSensorRect();
            // The area is normalized and given a non-zero size before being tested against the
            // sensor.
            Rectangle area = GeometryHelpers.MakeSureRectHasNonNullArea(GeometryHelpers.NormalizeRect(areaOfInterest));
            if (!GeometryHelpers.Rect1_IntersectsWith_Rect2(area, sensorRect))
            {
                err = ErrInvalidParameter;
                return null;
            }
            area = GeometryHelpers.GetRectsIntersection(area, sensorRect);
            // This is the clipped area's pixel count, which is also the divisor for the average.
            int count = area.Width * area.Height;
            // For a 10×5 area in doubles, the buffer is 50 × 8 = 400 bytes.
            MemoryBlock map = MemoryBlock.New((uint)(count * (tempInDoubles ? sizeof(double) : sizeof(float))));
            if (map == null)
            {
                err = ErrNotEnoughMemory;
                return null;
            }
            // Caches Celsius results, so repeated sensor values are converted only once per call.
            var tempsBySensorValue = new Dictionary<int, float>();
            double sum = 0.0, sumOfSquares = 0.0, min = double.MaxValue, max = double.MinValue;
            int minIdx = 0, maxIdx = 0;
            for (int y = 0; y < area.Height; y++)
            {
                for (int x = 0; x < area.Width; x++)
                {
                    // The sensor index is row-major: (Top + y) × _sensorWidth + Left + x.
                    int sensorValue = GetSensorValue_Energy(frameIndex, (area.Top + y) * _sensorWidth + area.Left + x);
                    if (!tempsBySensorValue.TryGetValue(sensorValue, out float tempC))
                    {
                        // A conversion failure frees the map and returns that err, leaving
                        // areaOfInterest and the statistics unchanged.
                        err = ConvertSensorValue2TempC(frameIndex, sensorValue, em, bgTempC, transmissionCoeff, ref tempC);
                        if (err != 0)
                        {
                            map.Dispose();
                            return null;
                        }
                        tempsBySensorValue[sensorValue] = tempC;
                    }
                    double temp = tempC;
                    // The cache holds Celsius values; the unit conversion runs for every pixel.
                    TempHelpers.ConvertTemp(ref temp, TemperatureUnit.Celsius, desiredTempUnits);
                    int i = y * area.Width + x;
                    if (tempInDoubles)
                    {
                        ((double*)map.GetMemoryPtrDirect())[i] = temp;
                    }
                    else
                    {
                        ((float*)map.GetMemoryPtrDirect())[i] = (float)temp;
                    }
                    sum += temp;
                    sumOfSquares += temp * temp;
                    // Strict comparisons keep the first coldest and first hottest pixel when
                    // temperatures tie.
                    if (temp < min)
                    {
                        min = temp;
                        minIdx = i;
                    }
                    if (temp > max)
                    {
                        max = temp;
                        maxIdx = i;
                    }
                }
            }
            err = 0;
            average = sum / count;
            // Variance is the mean of squares minus the squared mean, clamped at 0. For 20 and 22:
            // 442 − 441 = 1, so stdDev is 1.
            stdDev = Math.Sqrt(Math.Max(0.0, sumOfSquares / count - average * average));
            minTempArrayIndex = minIdx;
            maxTempArrayIndex = maxIdx;
            // The clipped area is written back only on success.
            areaOfInterest = area;
            // Keeps this object alive until the map has been filled.
            GC.KeepAlive(this);
            return map;
        }
    }
}
