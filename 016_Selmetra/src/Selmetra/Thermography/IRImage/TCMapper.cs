using System;
using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// Maps a sensor's temperatures to palette colours with the palette, isotherm and colour-alarm
    /// setups it was made with (TCMapperFactory picks the kind by the sensor's data type). A
    /// mapper that cannot be set up reports it through err.
    /// </summary>
    internal abstract class TCMapper : IDisposable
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

        public void Dispose()
        {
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
