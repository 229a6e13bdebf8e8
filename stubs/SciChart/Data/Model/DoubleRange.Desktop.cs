// Stand-in for SciChart's double range (SciChart not served): an axis range of doubles.
using System;

namespace SciChart.Data.Model
{
    public partial class DoubleRange : IRange
    {
        public DoubleRange()
        {
        }

        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; set; }

        public double Max { get; set; }

        public void SetMinMax(double min, double max)
        {
            Min = min;
            Max = max;
        }

        IComparable IRange.Min
        {
            get { return Min; }
            set { Min = Convert.ToDouble(value); }
        }

        IComparable IRange.Max
        {
            get { return Max; }
            set { Max = Convert.ToDouble(value); }
        }
    }
}
