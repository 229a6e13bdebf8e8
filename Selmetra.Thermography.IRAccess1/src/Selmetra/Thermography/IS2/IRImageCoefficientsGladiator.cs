/*
 * Holds the Gladiator coefficient block: a computation ID, M0 and M1, several UInt16 readings, a
 * display temperature range and a table of UInverse segments. Each segment has minT and maxT plus
 * three coefficients. CalcSegmentSize derives the serialized size from the computation ID and
 * segment count. IsInitialized requires a non-null table, a positive count and an ID accepted by
 * IsValidComputationId. Once initialized, FeedIdentityData feeds the serialized bytes to the UUID
 * generator with priority 3.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IRData;
namespace Selmetra.Thermography.IS2
{
#region IRImageCoefficientsGladiator
    internal partial class IRImageCoefficientsGladiator : DataSegment, IIRImageCoefficientsGladiator
    {
        #region data_memebers
        /// <summary>
        /// Only 4 and 5 pass IsValidComputationId and give a non-zero CalcSegmentSize.
        /// </summary>
        protected int           m_ComputationId;
        protected float         m_M0;
        protected float         m_M1;
        protected UInt32        m_FPGAVBias;
        protected UInt16        m_CavityTemp;
        protected UInt16        m_ShutterTemp;
        protected UInt16        m_LensTemp;
        protected UInt16        m_PackageTemp;
        protected UInt16        m_HallOUTb;
        protected UInt16        m_ThermistorOUTb;
        protected UInt16        m_FineOffserAtCenterPixel;
        protected float         m_DisplayTempMinC;
        protected float         m_DisplayTempMaxC;
        /// <summary>
        /// Segment count used for the size, kept apart from the array in m_UInverseSegments;
        /// IsInitialized requires it to be above 0.
        /// </summary>
        protected UInt16        m_NumUInverseSegments;
        protected readonly SmartHandles.UInverseSegmentHandle  m_UInverseSegments;
        /// <summary>
        /// Sequential layout of 2+2+4+4+4 = 16 bytes, the same per-segment size that
        /// CalcSegmentSize uses. The Int16 pair fills 4 bytes, so the Singles fall on 4-byte
        /// boundaries without padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)] internal struct GLADIATOR_UINVERSE_SEGMENT_ATTRIBUTES
        {
            public Int16  minT;
            public Int16  maxT;
            public Single Coefficient0;
            public Single Coefficient1;
            public Single Coefficient2;
        }
        #endregion

        #region DataSegment
        ///////////////////////////////
        // Generalized segment access
        //////////////////////////////

        public override int GetSegmentSize(int fileOffset)
        {
            // Size follows only from the ID and count, so an invalid ID reports 0 even if segments
            // are present.
            int segmentSize = CalcSegmentSize(m_ComputationId,m_NumUInverseSegments );
            GC.KeepAlive(this);
            return segmentSize;
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.IRIMAGE_COEFFICIENTS_GLADIATOR;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean     IsInitialized()
        {
            // All three conditions must hold; for example, ID 6 with a valid segment table is
            // still uninitialized.
            var isInitialized = ((m_UInverseSegments.GetSegments() != null)
                               && (m_NumUInverseSegments > 0)
                              && IsValidComputationId(m_ComputationId))
                               ? true: false;

            GC.KeepAlive(this);
            return isInitialized;
        }

        public override IIRRelatedData GetDataInterface()
        {
            return this;
        }
        //////////////////////
        // Identity support //
        //////////////////////
        //
        public override int     GetIdentityPriority()
        {
           return 3;
        }
        /// <summary>
        /// Returns 5023 when uninitialized. Otherwise it serializes with fileOffset -1 and passes
        /// the whole buffer to uuidGenerator.StartContinueGeneration, returning either the
        /// serialization err or the generator's result.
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

        #region IIRImageCoefficientsGladiatorInterface_impl
        public virtual int GetComputationID()
        {
            return m_ComputationId;
        }


        public virtual float GetDisplayMinTempC()
        {
            return m_DisplayTempMinC;
        }

        public virtual float GetDisplayMaxTempC()
        {
            return m_DisplayTempMaxC;
        }

        public virtual float GetM0()
        {
            return m_M0;
        }

        public virtual float GetM1()
        {
            return m_M1;
        }

        public virtual UInt32 GetFPGAVBias()
        {
            return m_FPGAVBias;
        }

        public virtual UInt16 GetCavityTemp()
        {
            return m_CavityTemp;
        }
        public virtual UInt16 GetShutterTemp()
        {
            return m_ShutterTemp;
        }

        public virtual UInt16 GetLensTemp()
        {
            return m_LensTemp;
        }

        public virtual UInt16 GetPackageTemp()
        {
            return m_PackageTemp;
        }

        public virtual UInt16 GetHallOUTb()
        {
            return m_HallOUTb;
        }

        public virtual UInt16 GetThermistorOUTb()
        {
            return m_ThermistorOUTb;
        }

        public virtual UInt16 GetFineOffsetAtCenterPixel()
        {
            return m_FineOffserAtCenterPixel;
        }

        public virtual UInt16 GetUInverseSegmentsCount()
        {
            return m_NumUInverseSegments;
        }
        #endregion

        ////////////////////////////////
        // Serialization Support items
        ////////////////////////////////

        [return: MarshalAs(UnmanagedType.U1)]
        protected static Boolean IsValidComputationId(Int32  id)
        {
            // Accepts IDs 4 and 5 only; every other value is rejected.
            switch(id)
            {
                case 5:
                case 4:
                return true;
            }
            return false;
        }

        protected static Int32  CalcSegmentSize(Int32 computationId, UInt16 numUInverseSegments )
        {
            switch( computationId )
            {
                case 5:
                case 4:
                    // 16 bytes per segment plus a 34-byte fixed part, with 8 more bytes for ID 5.
                    // For example, 3 segments give 48 + 34 = 82 bytes for ID 4 and 90 for ID 5;
                    // any other ID gives 0.
                    var baseSize = (numUInverseSegments> 0 ? numUInverseSegments:0)*(2+2+4+4+4)
                                  + 34;
                    if(computationId == 5)
                        baseSize =  baseSize + 8;
                    return baseSize;
            }
            return 0;
        }


        /// <summary>
        /// The segment handle is disposed after the base in a finally block, so it runs even if the
        /// base dispose throws.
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
                        m_UInverseSegments .Dispose();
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
