// Stand-in for SciChart's range contract (SciChart not served): the minimum and maximum of an
// axis range.
using System;

namespace SciChart.Data.Model
{
    public partial interface IRange
    {
        IComparable Min { get; set; }

        IComparable Max { get; set; }
    }
}
