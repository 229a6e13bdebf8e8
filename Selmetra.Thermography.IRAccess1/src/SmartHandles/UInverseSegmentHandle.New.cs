/*
 * Gives the holder its field: an array of segment attribute records.
 */
using Selmetra.Thermography.IS2;

namespace SmartHandles
{
    internal partial class UInverseSegmentHandle
    {
        private IRImageCoefficientsGladiator.GLADIATOR_UINVERSE_SEGMENT_ATTRIBUTES[] m_handle;
    }
}
