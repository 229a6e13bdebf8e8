/*
 * Holds the top-level layout of an advanced report: one object per section (cover page, table of
 * contents, summary, measurements, appendix) and a list of extra appendix pages. It also carries a
 * visibility flag, start and end coordinates and three free-form strings. Nothing here links the
 * sections or checks values, because every member is a plain get/set. A fresh instance therefore
 * has null sections, false visibility and zero coordinates until a caller fills them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport
{
    /// <summary>
    /// [Serializable] lets field-based runtime formatters include the private backing fields below.
    /// It changes nothing for code that reads the properties.
    /// </summary>
    [Serializable]
    public class AdvanceReportBasic
    {
        public string Id { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// Represents the cover page container.
        /// </summary>
        public AdvanceReportCoverPage CoverPage { get; set; }
        public AdvanceReportTOC TableOfContents { get; set; }
        public AdvanceReportSummary Summary { get; set; }
        public AdvanceReportMeasurement Measurments { get; set; }
        public AdvancedReportAppendix Appendix { get; set; }
        public List<ReportPageBase> AppendixPages { get; set; }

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
