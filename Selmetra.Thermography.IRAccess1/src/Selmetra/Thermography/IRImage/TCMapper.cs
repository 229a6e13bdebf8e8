using System;
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// Maps a sensor's temperatures to palette colours with the palette, isotherm and colour-alarm
    /// setups it was made with (TCMapperFactory picks the kind by the sensor's data type). A
    /// mapper that cannot be set up reports it through err.
    /// </summary>
    internal abstract partial class TCMapper : IDisposable
    {
        protected readonly int _numDistinctPaletteColors;
        protected readonly IRSensor _irSensor;
        protected readonly IIRPaletteScaleSetup _palScaleSetup;
        protected readonly IIRIsothermScaleSetup _isoScaleSetup;
        protected readonly IIRColorAlarmScaleSetup _caScaleSetup;

        protected TCMapper(int numDistinctPaletteColors, IRSensor irSensor, IIRPaletteScaleSetup palScaleSetup, IIRIsothermScaleSetup isoScaleSetup, IIRColorAlarmScaleSetup caScaleSetup, ref int err)
        {
            err = 0;
            if (numDistinctPaletteColors <= 0 || irSensor == null || palScaleSetup == null)
            {
                err = 87;
            }
            _numDistinctPaletteColors = numDistinctPaletteColors;
            _irSensor = irSensor;
            _palScaleSetup = palScaleSetup;
            _isoScaleSetup = isoScaleSetup;
            _caScaleSetup = caScaleSetup;
        }

        /// <summary>
        /// The palette's colours (ARGB), low to high, from the SDK's definition of the palette
        /// scheme, made once per mapper.
        /// </summary>
        private uint[] GetPaletteColors(IRPaletteScaleProxy palette)
        {
            if (_paletteColors == null)
            {
                int size = Math.Max(1, (int)palette.GetPaletteSize());
                var definition = Selmetra.Thermography.IRAccess.ProtocolBuffers.IRPaletteDef.GetIRPaletteDefinition((Selmetra.Thermography.IRAccess.ProtocolBuffers.PaletteSchemes)(int)palette.GetPaletteScheme(), size);
                using (Bitmap strip = definition.GetPaletteImage(false, 1, size))
                {
                    _paletteColors = new uint[size];
                    for (int i = 0; i < size; i++)
                    {
                        _paletteColors[i] = (uint)strip.GetPixel(i, 0).ToArgb();
                    }
                }
            }
            return _paletteColors;
        }

        private uint[] _paletteColors;

        /// <summary>Forgets what was worked out from the setups, after one of them changed.</summary>
        public void Invalidate()
        {
            _paletteColors = null;
        }

        /// <summary>
        /// Replaces each temperature (in the given unit) by its colour (ARGB with the alpha given)
        /// or, with oneBasedIndexes, by its palette index counted from 1 (as a float). The palette
        /// range is spread evenly over the palette; outside it the saturation colours apply (else
        /// the end colours). With useIsotherms an enabled isotherm paints its range in its colour;
        /// with useColorAlarms an enabled alarm in isotherm mode paints the temperatures beyond
        /// its enabled limits (within them, when inverted) in its colour. The mapping is linear:
        /// ultra contrast (useUltraContrastMode) is not applied. 87 for a bad unit or
        /// count, 5023 without a palette scale.
        /// </summary>
        public unsafe int InplaceConvertTempsIntoARGBColorsOrColorIndexes(int frameIndex, bool getPIPScaledData, bool oneBasedIndexes, bool ebtGiven, bool trustGivenTemperatures,
            float* temperatures, int numTemperatures, TemperatureUnit temperatureUnits, float em, float bgTempC, float transmissionCoeff,
            int useUltraContrastMode, int useIsotherms, int useColorAlarms, byte alpha)
        {
            IRPaletteScaleProxy palette = _palScaleSetup as IRPaletteScaleProxy;
            if (palette == null)
            {
                return 5023;
            }
            if (temperatures == null || numTemperatures < 0 || !IRImageBaseTemperatureUnits.IsKnown(temperatureUnits))
            {
                return 87;
            }
            uint[] colors = GetPaletteColors(palette);
            float min = palette.GetScaleMin();
            float max = palette.GetScaleMax();
            bool saturation = palette.GetSaturationColorChoice() != PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_NONE;
            TempIsothermScaleProxy isotherm = useIsotherms != 0 ? _isoScaleSetup as TempIsothermScaleProxy : null;
            TempAlarmScaleProxy alarm = useColorAlarms != 0 ? _caScaleSetup as TempAlarmScaleProxy : null;
            bool isothermOn = isotherm != null && isotherm.IsEnabled();
            bool alarmOn = alarm != null && alarm.ReadTempAlarmEnabledField() && alarm.ReadIsothermModeField();
            for (int i = 0; i < numTemperatures; i++)
            {
                double tempC = temperatures[i];
                TempHelpers.ConvertTemp(ref tempC, temperatureUnits, TemperatureUnit.Celsius);
                int index = max > min ? (int)Math.Floor((tempC - min) / (max - min) * colors.Length) : 0;
                uint color;
                if (index < 0)
                {
                    index = 0;
                    color = saturation ? palette.GetMinSaturationColor(true) : colors[0];
                }
                else if (index >= colors.Length)
                {
                    index = colors.Length - 1;
                    color = saturation ? palette.GetMaxSaturationColor(true) : colors[index];
                }
                else
                {
                    color = colors[index];
                }
                if (isothermOn && tempC >= isotherm.GetScaleMin() && tempC <= isotherm.GetScaleMax())
                {
                    color = isotherm.GetColor(true);
                }
                if (alarmOn)
                {
                    bool beyond = (alarm.ReadTempAlarmRangeMinEnabledField() && tempC < alarm.ReadTempAlarmRangeMinTempCField())
                        || (alarm.ReadTempAlarmRangeMaxEnabledField() && tempC > alarm.ReadTempAlarmRangeMaxTempCField());
                    if (beyond != alarm.ReadTempAlarmRangeInvertedField())
                    {
                        color = IRColors.ToArgb(alarm.ReadIsothermModeColorRGB32());
                    }
                }
                if (oneBasedIndexes)
                {
                    temperatures[i] = index + 1;
                }
                else
                {
                    uint argb = (color & 0x00FFFFFFu) | ((uint)alpha << 24);
                    temperatures[i] = *(float*)&argb;
                }
            }
            return 0;
        }

        public void Dispose()
        {
        }
    }

    internal static class IRImageBaseTemperatureUnits
    {
        public static bool IsKnown(TemperatureUnit unit)
        {
            return unit == TemperatureUnit.Celsius || unit == TemperatureUnit.Fahrenheit || unit == TemperatureUnit.Kelvin;
        }
    }

    /// <summary>The mapper of 14- and 16-bit sensor data (and any other kind but 32-bit).</summary>
    internal sealed class TCMapper_Nemesis : TCMapper
    {
        public TCMapper_Nemesis(int numDistinctPaletteColors, IRSensor irSensor, IIRPaletteScaleSetup palScaleSetup, IIRIsothermScaleSetup isoScaleSetup, IIRColorAlarmScaleSetup caScaleSetup, ref int err)
            : base(numDistinctPaletteColors, irSensor, palScaleSetup, isoScaleSetup, caScaleSetup, ref err)
        {
        }
    }

    /// <summary>The mapper of 32-bit (temperature) sensor data.</summary>
    internal sealed class TCMapper_Romulus : TCMapper
    {
        public TCMapper_Romulus(int numDistinctPaletteColors, IRSensor irSensor, IIRPaletteScaleSetup palScaleSetup, IIRIsothermScaleSetup isoScaleSetup, IIRColorAlarmScaleSetup caScaleSetup, ref int err)
            : base(numDistinctPaletteColors, irSensor, palScaleSetup, isoScaleSetup, caScaleSetup, ref err)
        {
        }
    }
}
