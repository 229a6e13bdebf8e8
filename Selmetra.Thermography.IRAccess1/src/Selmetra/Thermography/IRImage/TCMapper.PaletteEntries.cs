using System;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IRImage
{
    // The palette as a list of entries: the mapper's buckets spread evenly over the palette
    // range, framed by the saturation colours when the palette uses them.
    internal abstract partial class TCMapper
    {
        private bool HasSaturationColors()
        {
            return _palScaleSetup.GetSaturationColorChoice() != PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_NONE;
        }

        public int GetPaletteEntriesCountWithSaturationColors()
        {
            return _numDistinctPaletteColors + (HasSaturationColors() ? 2 : 0);
        }

        /// <summary>The temperature (Celsius) each entry starts at: the range minimum for the low saturation entry, the maximum for the high one.</summary>
        private float[] GetEntryTempsC()
        {
            float min = _palScaleSetup.GetScaleMin();
            float max = _palScaleSetup.GetScaleMax();
            bool saturation = HasSaturationColors();
            float[] temps = new float[GetPaletteEntriesCountWithSaturationColors()];
            int first = saturation ? 1 : 0;
            for (int i = 0; i < _numDistinctPaletteColors; i++)
            {
                temps[first + i] = min + (max - min) * i / _numDistinctPaletteColors;
            }
            if (saturation)
            {
                temps[0] = min;
                temps[temps.Length - 1] = max;
            }
            return temps;
        }

        /// <summary>The colours (ARGB) of the entries, each bucket's taken at its middle.</summary>
        public unsafe uint[] GetPaletteARGBEntries(int frameIndex, int useUltraContrastMode, int useIsotherms, int useColorAlarms, ref int err)
        {
            float[] temps = GetEntryTempsC();
            float halfBucket = (_palScaleSetup.GetScaleMax() - _palScaleSetup.GetScaleMin()) / (2f * _numDistinctPaletteColors);
            int first = HasSaturationColors() ? 1 : 0;
            for (int i = 0; i < _numDistinctPaletteColors; i++)
            {
                temps[first + i] += halfBucket;
            }
            if (first == 1)
            {
                temps[0] = float.NegativeInfinity;
                temps[temps.Length - 1] = float.PositiveInfinity;
            }
            uint[] colors = new uint[temps.Length];
            fixed (float* t = temps)
            {
                err = InplaceConvertTempsIntoARGBColorsOrColorIndexes(frameIndex, false, false, false, true, t, temps.Length, TemperatureUnit.Celsius,
                    float.NaN, float.NaN, float.NaN, useUltraContrastMode, useIsotherms, useColorAlarms, 0xFF);
                for (int i = 0; i < temps.Length; i++)
                {
                    colors[i] = *(uint*)(t + i);
                }
            }
            return colors;
        }

        /// <summary>The temperature each entry starts at, in the unit asked for.</summary>
        public float[] GetPaletteBucketsSetup(int frameIndex, int useUltraContrastMode, TemperatureUnit desiredTempUnits, ref int err)
        {
            float[] temps = GetEntryTempsC();
            for (int i = 0; i < temps.Length; i++)
            {
                err = TempHelpers.ConvertTemp(ref temps[i], TemperatureUnit.Celsius, desiredTempUnits);
            }
            return temps;
        }

        /// <summary>The colour (ARGB) the palette gives a temperature.</summary>
        public unsafe int GetPaletteColorARGBForTempC(int frameIndex, float tempC, int useUltraContrastMode, int useIsotherms, int useColorAlarms, ref uint color)
        {
            float t = tempC;
            int err = InplaceConvertTempsIntoARGBColorsOrColorIndexes(frameIndex, false, false, false, true, &t, 1, TemperatureUnit.Celsius,
                float.NaN, float.NaN, float.NaN, useUltraContrastMode, useIsotherms, useColorAlarms, 0xFF);
            color = *(uint*)&t;
            return err;
        }

        /// <summary>As the float form, for doubles: a colour is written as the number of its ARGB value, an index as itself.</summary>
        public unsafe int InplaceConvertTempsIntoARGBColorsOrColorIndexes(int frameIndex, bool getPIPScaledData, bool oneBasedIndexes, bool ebtGiven, bool trustGivenTemperatures,
            double* temperatures, int numTemperatures, TemperatureUnit temperatureUnits, float em, float bgTempC, float transmissionCoeff,
            int useUltraContrastMode, int useIsotherms, int useColorAlarms, byte alpha)
        {
            float[] values = new float[Math.Max(0, numTemperatures)];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (float)temperatures[i];
            }
            fixed (float* v = values)
            {
                int err = InplaceConvertTempsIntoARGBColorsOrColorIndexes(frameIndex, getPIPScaledData, oneBasedIndexes, ebtGiven, trustGivenTemperatures,
                    v, numTemperatures, temperatureUnits, em, bgTempC, transmissionCoeff, useUltraContrastMode, useIsotherms, useColorAlarms, alpha);
                for (int i = 0; i < values.Length; i++)
                {
                    temperatures[i] = oneBasedIndexes ? v[i] : *(uint*)(v + i);
                }
                return err;
            }
        }
    }
}
