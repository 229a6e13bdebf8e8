/*
 * Holds a FlexCam coefficient set, a computation ID plus an array of floats, and exposes it
 * through IIRImageCoefficientsFlexCam. The segment counts as initialized only with a positive
 * count and a non-null array; until then its size is 0 and FeedIdentityData returns 5023. Once
 * initialized, its serialized bytes are fed to the UUID generator with priority 1.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IRData;
namespace Selmetra.Thermography.IS2
{
#region IRImageCoefficientsFlexCam
    internal partial class IRImageCoefficientsFlexCam : DataSegment, IIRImageCoefficientsFlexCam
    {
        #region data_elements
        /// <summary>
        /// Returned unchanged by GetComputationID.
        /// </summary>
        protected int                                                  m_computationID;
        /// <summary>
        /// Drives both the size (4 bytes per coefficient) and the initialized check.
        /// </summary>
        protected int                                                  m_coeffCount;
        protected readonly SmartHandles.FloatArrayHandle               m_coefficients;
        #endregion
        #region DataSegment

        /// <summary>
        /// The size is 4 bytes per coefficient plus a 12-byte header. For example, 10 coefficients
        /// give 10*4+12 = 52 bytes.
        /// </summary>
        public override int GetSegmentSize(int fileOffset)
        {
            //If the segment is not initialized, report the size is 0
            if(IsInitialized() == false)
                return 0;

            return (m_coeffCount*4) + (int)GetMinSegmentSize();
        }

        public override SegmentType   GetSegmentType()
        {
            return SegmentType.IRIMAGE_COEFFICIENTS_FLEXCAM;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean IsInitialized()
        {
            // Both conditions must hold: a count with no array, or an array with count 0, is still
            // uninitialized.
            var isInitialized = ((m_coeffCount > 0) && (m_coefficients.GetFloatArray() != null)) ? true : false;
            GC.KeepAlive(this);
            return isInitialized;
        }
        public override IIRRelatedData GetDataInterface(){ return this; }

        //////////////////////
        // Identity support //
        //////////////////////
        //
        public override int           GetIdentityPriority()
        {
            return 1;
        }
        /// <summary>
        /// Serializes the segment with fileOffset -1 and passes the whole buffer to
        /// uuidGenerator.StartContinueGeneration. A failed serialization returns its err; otherwise
        /// the generator's result is returned. The buffer handle is disposed when the using block
        /// ends.
        /// </summary>
        public override unsafe int    FeedIdentityData(UUIDGenerator uuidGenerator)
        {
            if(IsInitialized() == false)
                return 5023;

            int err = 0;
            using (var serializedBuffer = new SmartHandles.MemoryBlockHandle(GetSerializedSegmentData(-1, ref err)))
            {
                if(serializedBuffer.get() == null)
                {
                    GC.KeepAlive(this);
                    return err;
                }

                err                   = uuidGenerator.StartContinueGeneration((byte*)serializedBuffer.op_MemberSelection().GetMemoryPtrDirect(), serializedBuffer.op_MemberSelection().GetNumAllocatedBytes());
            }

            GC.KeepAlive(this);
            return err;
        }
        #endregion

        #region IIRImageCoefficientsFlexCamInterface_impl
        public virtual int      GetComputationID()
        {
            return m_computationID;
        }
        public virtual int      GetCoefficientCount()
        {
            return m_coeffCount;
        }
        public virtual float[]  GetCoefficients()
        {
            var ptrCopy =m_coefficients.GetFloatArray();
            GC.KeepAlive(this);
            return ptrCopy;
        }
        #endregion

        ////////////////////////////////
        // const & utils
        ////////////////////////////////
        protected static UInt32 GetMinSegmentSize()
        {
            // Header of 12 bytes: 1 version byte, 3 bytes of padding, 4 for the ID and 4 for the
            // count.
            return 1 // Version 
                + 3  //Padding
                + 4 // Computation ID
                + 4 // numCoeff
                + 0 // Minimum of zero coeff elements.
                ; 
        }

        /// <summary>
        /// The coefficient handle is disposed after the base in a finally block, so it runs even if
        /// the base dispose throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                try
                {
                    ;
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        m_coefficients.Dispose();
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    };

    #endregion

} //End of namespace
