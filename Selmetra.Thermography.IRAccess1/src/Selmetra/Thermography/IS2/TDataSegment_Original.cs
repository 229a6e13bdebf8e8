/*
 * Presents the same T-data image layout under another segment type, SEGMENT_TYPE_V1_Original_TD.
 * Loading, pixel conversion and serialization all come unchanged from TDataSegment.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IS2
{
    internal class TDataSegment_Original : TDataSegment
    {
        public TDataSegment_Original(DemandLoad_Interface loader)
            : base(loader)
        {
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.SEGMENT_TYPE_V1_Original_TD;
        }

        /// <summary>
        /// Dispose(true) forwards to the base with true; only a false call reaches
        /// base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }
}
