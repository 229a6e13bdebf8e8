/*
 * Wraps an image histogram with its palette, bin settings and temperature ranges; GetValues
 * returns values for one frame in the chosen unit.
 */
using System;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface IHistogramWrapper : IDisposable
    {
        /// <summary>
        /// Palette
        /// </summary>
        IRadiometricPalette Palette { get; }

        /// <summary>
        /// Raised when histogram values change, so earlier GetValues results can be fetched again.
        /// </summary>
        event EventHandler HistogramValuesChanged;

        BinCountMode BinCountMode { get; set; }

        int BinCount { get; set; }

        XAxisRangeMode XAxisRangeMode { get; set; }

        TemperatureRange CalRange { get; }

        TemperatureRange DisplayRange { get; }

        TemperatureRange TempRange { get; }
        /// <summary>
        /// XAxisRange can be set alongside XAxisRangeMode, while the calibration, display and
        /// temperature ranges are read-only.
        /// </summary>
        TemperatureRange XAxisRange { get; set; }
        IHistogram Histogram { get; }
        double[] GetValues(int frameIndex, TemperatureUnit unit);
    }
}
