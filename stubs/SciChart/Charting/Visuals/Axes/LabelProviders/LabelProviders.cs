// Stand-in for SciChart's label providers (SciChart not served): they keep the axis they serve
// and turn data values into axis and cursor label text.
using System;
using System.Globalization;

namespace SciChart.Charting.Visuals.Axes.LabelProviders
{
    public abstract partial class LabelProviderBase
    {
        public IAxisCore ParentAxis { get; private set; }

        public virtual void Init(IAxisCore parentAxis)
        {
            ParentAxis = parentAxis;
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
