// Stand-in for SciChart's label providers (SciChart not served): they turn data values into axis
// and cursor label text.
using System;
using System.Globalization;

namespace SciChart.Charting.Visuals.Axes.LabelProviders
{
    public abstract partial class LabelProviderBase
    {
        public virtual void Init(IAxisCore parentAxis)
        {
        }

        public virtual void OnBeginAxisDraw()
        {
        }

        public abstract string FormatLabel(IComparable dataValue);

        public abstract string FormatCursorLabel(IComparable dataValue);
    }

    public partial class DateTimeLabelProvider : LabelProviderBase
    {
        public override string FormatLabel(IComparable dataValue)
        {
            return ((DateTime)dataValue).ToString(CultureInfo.CurrentCulture);
        }

        public override string FormatCursorLabel(IComparable dataValue)
        {
            return FormatLabel(dataValue);
        }
    }
}
