/*
 * Holds visibility, start and end X/Y coordinates and an Extra string for the description element
 * of an advanced report. No accessor validates or converts anything. A caller that needs the span
 * must compute it, for example EndX minus StartX, where 10 to 60 gives 50.
 */
using System.Xml.Serialization;

namespace ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport
{
    /// <summary>
    /// Advance report Description.
    /// </summary>
    public class AdvanceReportDescription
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
    }
}
