// Stand-in for SciChart's data series (not served by the registry): keeps the X and Y values in
// the order given and raises DataSeriesChanged on every change.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SciChart.Charting.Model.DataSeries
{
    public enum DataSeriesUpdate
    {
        DataChanged = 1,
        DataSeriesCleared = 2
    }

    public partial class DataSeriesChangedEventArgs : EventArgs
    {
        public DataSeriesChangedEventArgs(DataSeriesUpdate dataSeriesUpdate)
        {
            DataSeriesUpdate = dataSeriesUpdate;
        }

        public DataSeriesUpdate DataSeriesUpdate { get; }
    }

    public abstract partial class DataSeries<TX, TY>
        where TX : IComparable
        where TY : IComparable
    {
        protected readonly List<TX> xValues = new List<TX>();
        protected readonly List<TY> yValues = new List<TY>();

        public event EventHandler<DataSeriesChangedEventArgs> DataSeriesChanged;

        public IList<TX> XValues => xValues;

        public IList<TY> YValues => yValues;

        public int Count => xValues.Count;

        public IComparable XMin => Count == 0 ? null : (IComparable)xValues.Min();

        public IComparable XMax => Count == 0 ? null : (IComparable)xValues.Max();

        /// <summary>The Y value of the last point of the series.</summary>
        public IComparable LatestYValue => Count == 0 ? null : (IComparable)yValues[Count - 1];

        protected void OnDataSeriesChanged(DataSeriesUpdate update)
        {
            DataSeriesChanged?.Invoke(this, new DataSeriesChangedEventArgs(update));
        }
    }

    public partial class XyDataSeries<TX, TY> : DataSeries<TX, TY>
        where TX : IComparable
        where TY : IComparable
    {
        public void Append(TX x, TY y)
        {
            Insert(Count, x, y);
        }

        public void Insert(int index, TX x, TY y)
        {
            xValues.Insert(index, x);
            yValues.Insert(index, y);
            OnDataSeriesChanged(DataSeriesUpdate.DataChanged);
        }
    }

    public partial class XyyDataSeries<TX, TY> : DataSeries<TX, TY>
        where TX : IComparable
        where TY : IComparable
    {
        /// <summary>
        /// Y1 values are kept but not exposed; SciChart's XyyDataSeries offers them as Y1Values.
        /// </summary>
        protected readonly List<TY> y1Values = new List<TY>();

        public void Append(TX x, TY y, TY y1)
        {
            Insert(Count, x, y, y1);
        }

        public void Insert(int index, TX x, TY y, TY y1)
        {
            xValues.Insert(index, x);
            yValues.Insert(index, y);
            y1Values.Insert(index, y1);
            OnDataSeriesChanged(DataSeriesUpdate.DataChanged);
        }
    }
}
