// Stand-in for the maker's SmartView SDK (not served): the marker shapes of an image and what the
// image models read from them. A marker carries the values it was given; nothing is measured.
using System.Drawing;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.SmartView.Components
{
    public partial class Marker
    {
        public string AnnotationText { get; set; } = string.Empty;
        public Color Color { get; set; } = Color.White;
        public bool DisplayNameOnLabel { get; set; }
        public ContentAlignment LabelAlignment { get; set; } = ContentAlignment.MiddleCenter;
        /// <summary>Index of the marker among the file's user-defined markers; -1 for a standard marker.</summary>
        public int IndexInFile { get; set; } = -1;
        /// <summary>The image the marker belongs to.</summary>
        public IsiImage ParentImage { get; set; }
    }

    public partial class MarkerRadiometric
    {
        public TemperatureRange AccurateRange { get; set; }
        public TemperatureRange ApproximateRange { get; set; }
        public TemperatureRange CalculationsRange { get; set; }

        protected void SetRanges(TemperatureRange accurateRange, TemperatureRange approximateRange, TemperatureRange calculationsRange, TemperatureUnit unit)
        {
            AccurateRange = accurateRange;
            ApproximateRange = approximateRange;
            CalculationsRange = calculationsRange;
            TemperatureUnit = unit;
        }
    }

    public partial class MarkerPoint
    {
        public MarkerPoint()
        {
        }

        public MarkerPoint(TemperatureRange accurateRange, TemperatureRange approximateRange, TemperatureRange calculationsRange, TemperatureUnit unit, PointF center, PointF labelPoint)
        {
            SetRanges(accurateRange, approximateRange, calculationsRange, unit);
            Center = center;
            LabelPoint = labelPoint;
        }

        public PointF Center { get; set; }
        public PointF LabelPoint { get; set; }
    }

    /// <summary>A shape marker placed by two rectangles: the shape and its label.</summary>
    public abstract partial class MarkerBounded : MarkerShape
    {
        protected MarkerBounded(TemperatureRange accurateRange, TemperatureRange approximateRange, TemperatureRange calculationsRange, TemperatureUnit unit, RectangleF bounds, RectangleF labelBounds)
        {
            SetRanges(accurateRange, approximateRange, calculationsRange, unit);
            Bounds = bounds;
            LabelBounds = labelBounds;
        }

        public RectangleF Bounds { get; set; }
        public RectangleF LabelBounds { get; set; }
    }

    public partial class MarkerLine : MarkerBounded
    {
        public MarkerLine(TemperatureRange accurateRange, TemperatureRange approximateRange, TemperatureRange calculationsRange, TemperatureUnit unit, RectangleF bounds, RectangleF labelBounds)
            : base(accurateRange, approximateRange, calculationsRange, unit, bounds, labelBounds)
        {
        }
    }

    public partial class MarkerRectangle : MarkerBounded
    {
        public MarkerRectangle(TemperatureRange accurateRange, TemperatureRange approximateRange, TemperatureRange calculationsRange, TemperatureUnit unit, RectangleF bounds, RectangleF labelBounds)
            : base(accurateRange, approximateRange, calculationsRange, unit, bounds, labelBounds)
        {
        }
    }

    public partial class MarkerEllipse : MarkerBounded
    {
        public MarkerEllipse(TemperatureRange accurateRange, TemperatureRange approximateRange, TemperatureRange calculationsRange, TemperatureUnit unit, RectangleF bounds, RectangleF labelBounds)
            : base(accurateRange, approximateRange, calculationsRange, unit, bounds, labelBounds)
        {
        }
    }

    public partial class MarkerPolygon : MarkerShape
    {
        public MarkerPolygon(TemperatureRange accurateRange, TemperatureRange approximateRange, TemperatureRange calculationsRange, TemperatureUnit unit)
        {
            SetRanges(accurateRange, approximateRange, calculationsRange, unit);
        }

        public PointFCollection Points { get; set; } = new PointFCollection();

        /// <summary>True once the last point joins the first.</summary>
        public bool CompletePolygon { get; set; }
    }

    public partial class PointFCollection
    {
        public void ReplaceAt(int index, PointF point)
        {
            this[index] = point;
        }
    }
}
