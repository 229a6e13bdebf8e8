// Stand-in for SciChart's data series contracts (SciChart not served): a series' name, its sort
// rule and the request to its chart to redraw and fit its range (no chart is drawn here).
using System;
using System.Collections.Generic;

namespace SciChart.Charting.Model.DataSeries
{
    public enum RangeMode
    {
        None,
        ZoomToFit,
        ZoomToFitY
    }

    public partial interface IDataSeries
    {
        string SeriesName { get; set; }

        bool AcceptsUnsortedData { get; set; }

        int Count { get; }

        void Clear();

        void InvalidateParentSurface(RangeMode rangeMode, bool useAnimation);
    }

    public partial interface IDataSeries<TX, TY> : IDataSeries
        where TX : IComparable
        where TY : IComparable
    {
        IList<TX> XValues { get; }

        IList<TY> YValues { get; }

        void Append(TX x, TY y);

        void Append(IEnumerable<TX> x, params IEnumerable<TY>[] yValues);
    }

    public abstract partial class DataSeries<TX, TY> : IDataSeries
    {
        public string SeriesName { get; set; }

        public bool AcceptsUnsortedData { get; set; }

        /// <summary>Asks the chart to redraw; no chart is drawn here.</summary>
        public void InvalidateParentSurface(RangeMode rangeMode, bool useAnimation)
        {
        }

        public virtual void Clear()
        {
            xValues.Clear();
            yValues.Clear();
            OnDataSeriesChanged(DataSeriesUpdate.DataSeriesCleared);
        }
    }

    public partial class XyDataSeries<TX, TY> : IDataSeries<TX, TY>
    {
        /// <summary>Appends the X values with the Y values of the first Y sequence, pair by pair.</summary>
        public void Append(IEnumerable<TX> x, params IEnumerable<TY>[] yValues)
        {
            using (var xs = x.GetEnumerator())
            using (var ys = yValues[0].GetEnumerator())
            {
                while (xs.MoveNext() && ys.MoveNext())
                {
                    xValues.Add(xs.Current);
                    this.yValues.Add(ys.Current);
                }
            }
            OnDataSeriesChanged(DataSeriesUpdate.DataChanged);
        }
    }
}
