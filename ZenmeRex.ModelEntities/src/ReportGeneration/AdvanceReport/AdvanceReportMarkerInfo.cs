/*
 * Keeps layout data for the marker-information element: visibility, start and end X/Y coordinates,
 * an Extra string, and two more strings, Children and ChildTag. Unlike the header, footer and logo
 * classes, it carries these two extra strings, which are stored as plain text with no parsing.
 * Every accessor only reads or writes its field, so unset members stay false, zero or null.
 */
using System.Xml.Serialization;

namespace ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport
{
    public class AdvanceReportMarkerInfo
    {

        private bool _isVisible;
        public bool IsVisible
        {
            get => _isVisible;
            set => _isVisible = value;
        }

        private double _startX;
        public double StartX
        {
            get => _startX;
            set => _startX = value;
        }
        private double _startY;
        public double StartY
        {
            get => _startY;
            set => _startY = value;
        }

        private double _endX;
        public double EndX
        {
            get => _endX;
            set => _endX = value;
        }

        private double _endY;

        public double EndY
        {
            get => _endY;
            set => _endY = value;
        }

        private string _extra;
        public string Extra
        {
            get => _extra;
            set => _extra = value;
        }
        private string _children;
        public string Children
        {
            get => _children;
            set => _children = value;
        }
        private string _childTag;
        public string ChildTag
        {
            get => _childTag;
            set => _childTag = value;
        }
    }
}
