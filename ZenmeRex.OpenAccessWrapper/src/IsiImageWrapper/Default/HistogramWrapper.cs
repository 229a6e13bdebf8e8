/*
 * Passes histogram settings and data straight through to a wrapped IHistogram. Writes to the bin
 * and x-axis settings go directly to the underlying histogram, so they change the image's own
 * histogram rather than a copy. The raw histogram stays reachable through Histogram for anything
 * this wrapper does not forward.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using System;
using static Selmetra.Thermography.SmartView.Components.IHistogram;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal class HistogramWrapper : IHistogramWrapper
    {
        private IHistogram _histogram = null;
        internal HistogramWrapper(IHistogram histogram)
        {
            _histogram = histogram;
        }

        public IRadiometricPalette Palette { get { return _histogram.Palette; } }
        public event EventHandler HistogramValuesChanged;
        public BinCountMode BinCountMode
        {
            get { return _histogram.BinCountMode; }
            set { _histogram.BinCountMode = value; }
        }
        public int BinCount
        {
            get { return _histogram.BinCount; }
            set { _histogram.BinCount = value; }
        }
        public XAxisRangeMode XAxisRangeMode
        {
            get { return _histogram.XAxisRangeMode; }
            set { _histogram.XAxisRangeMode = value; }
        }
        public TemperatureRange CalRange { get { return _histogram.CalRange; } }
        public TemperatureRange DisplayRange { get { return _histogram.DisplayRange; } }
        public TemperatureRange TempRange { get { return _histogram.TempRange; } }
        /// <summary>
        /// The x-axis range can be set here, unlike the calibration, display and temperature ranges
        /// above, which are read-only.
        /// </summary>
        public TemperatureRange XAxisRange
        {
            get { return _histogram.XAxisRange; }
            set { _histogram.XAxisRange = value; }
        }
        public IHistogram Histogram { get { return _histogram; } }
        /// <summary>
        /// Returns the histogram values computed by the wrapped histogram for the given frame,
        /// expressed in the requested unit. frameIndex is passed through unchanged.
        /// </summary>
        public double[] GetValues(int frameIndex, TemperatureUnit unit)
        {
            return _histogram.GetValues(frameIndex, unit);
        }

        /// <summary>
        /// Empty: the histogram reference is not cleared, so the wrapper keeps working after
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
