// Stand-in for SciChart's series info (SciChart not served): the point of a series under the
// cursor that a tooltip shows.
using System;

namespace SciChart.Charting.Model.ChartData
{
    public partial class SeriesInfo
    {
        public SeriesInfo(IComparable xValue, IComparable yValue)
        {
            XValue = xValue;
            YValue = yValue;
        }

        public IComparable XValue { get; }

        public IComparable YValue { get; }
    }
}
