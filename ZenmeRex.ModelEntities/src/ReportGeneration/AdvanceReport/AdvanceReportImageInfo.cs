using System.Xml.Serialization;

namespace ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport
{
    /// <summary>
    /// Layout box for the image info block, which also carries child content.
    /// </summary>
    public class AdvanceReportImageInfo
    {

        /// <summary>
        /// Defaults to false, so a new instance stays hidden until this is set.
        /// </summary>
        private bool _isVisible;
        /// <summary>
        /// Represents is visible True and False.
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _isVisible = value;
        }

        private double _startX;
        /// <summary>
        /// Represents Existing Control Start Position in X.
        /// </summary>
        public double StartX
        {
            get => _startX;
            set => _startX = value;
        }
        private double _startY;
        /// <summary>
        /// Represents Existing Control Start Position in Y.
        /// </summary>
        public double StartY
        {
            get => _startY;
            set => _startY = value;
        }

        private double _endX;
        /// <summary>
        /// Represents Existing Control End Position in X.
        /// </summary>
        public double EndX
        {
            get => _endX;
            set => _endX = value;
        }

        private double _endY;
        /// <summary>
        /// Represents Existing Control End Position in Y.
        /// </summary>
        public double EndY
        {
            get => _endY;
            set => _endY = value;
        }

        private string _extra;
        /// <summary>
        /// Represents Extra.
        /// </summary>
        public string Extra
        {
            get => _extra;
            set => _extra = value;
        }
        /// <summary>
        /// Children is one string, not a list, and any structure inside it is left to whoever
        /// writes and reads it. ChildTag is also free text, and nothing here checks that the two
        /// agree.
        /// </summary>
        private string _children;
        /// <summary>
        /// Represents Children.
        /// </summary>
        public string Children
        {
            get => _children;
            set => _children = value;
        }
        private string _childTag;
        /// <summary>
        /// Represents ChildTag.
        /// </summary>
        public string ChildTag
        {
            get => _childTag;
            set => _childTag = value;
        }
    }
}
