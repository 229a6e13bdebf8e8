// Stand-in for SciChart's axis contracts (SciChart not served): what a tick or label provider
// reads from its axis, the visible range and the step between major ticks.
using System;
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals.Axes
{
    public partial interface IAxisParams
    {
        IRange VisibleRange { get; set; }

        IComparable MajorDelta { get; set; }
    }

    public partial interface IAxisCore : IAxisParams
    {
    }
}
