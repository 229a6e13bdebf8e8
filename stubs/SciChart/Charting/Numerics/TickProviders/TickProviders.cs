// Stand-in for SciChart's tick providers (SciChart not served): major ticks at every MajorDelta
// step inside the axis's visible range; no rendering.
using System;
using System.Collections.Generic;
using SciChart.Charting.Visuals.Axes;

namespace SciChart.Charting.Numerics.TickProviders
{
    public partial class NumericTickProvider
    {
        public virtual IList<double> GetMajorTicks(IAxisParams axis)
        {
            var ticks = new List<double>();
            double min = Convert.ToDouble(axis.VisibleRange.Min), max = Convert.ToDouble(axis.VisibleRange.Max);
            double delta = Convert.ToDouble(axis.MajorDelta);
            for (double tick = Math.Ceiling(min / delta) * delta; delta > 0 && tick <= max; tick += delta)
            {
                ticks.Add(tick);
            }
            return ticks;
        }
    }

    public partial class DateTimeTickProvider
    {
        public virtual IList<IComparable> GetMajorTicks(IAxisParams axis)
        {
            var ticks = new List<IComparable>();
            DateTime min = (DateTime)axis.VisibleRange.Min, max = (DateTime)axis.VisibleRange.Max;
            TimeSpan delta = (TimeSpan)axis.MajorDelta;
            for (DateTime tick = min; delta > TimeSpan.Zero && tick <= max; tick += delta)
            {
                ticks.Add(tick);
            }
            return ticks;
        }
    }
}
