/*
 * Returns the segment type held in a private field rather than a fixed constant.
 */
using Selmetra.Thermography.IRAccess;
namespace Selmetra.Thermography.IS2
{
    internal partial class TextDataSegment_UserAnnotations : TextDataSegment
    {
        private SegmentType _segmentType;
        public override SegmentType GetSegmentType()
        {
            return _segmentType;
        }
    }
}
