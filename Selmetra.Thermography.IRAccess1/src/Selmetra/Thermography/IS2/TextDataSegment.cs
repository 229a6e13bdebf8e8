/*
 * Holds one key/value string pair as a file segment and exposes it through the string-property
 * interface. Loading parses the raw buffer into a StringPair using the serializer from
 * GetImageTypeSpecificSerializer. Writing serializes the same pair, with the same serializer
 * choice, into a block from AllocateMemForSerialization, so reading and writing pick byte order
 * the same way. The property getters, setters and CanSet checks pass straight through to the
 * stored pair and return its results unchanged.
 */
using System;
using System.Runtime.InteropServices;
using SmartHandles;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IRData;
namespace Selmetra.Thermography.IS2
{
    /// <summary>
    /// A single name/value text pair stored as one segment.
    /// </summary>
    internal partial class TextDataSegment : DataSegment, IStringProperty
    {
        /// <summary>
        /// The only state of this segment; every property call and both serialization paths read or
        /// replace this one pair.
        /// </summary>
        protected StringPair m_keyAndData;

        protected override DataSerializer GetImageTypeSpecificSerializer()
        {
            // Files from the DM642 device family always use big-endian text data, whatever the
            // loader's serializer is.
            if (m_loader.GetDetectedTIDeviceFamily() == TI_FAMILY.TI_FAMILY_DM642)
            {
                GC.KeepAlive(this);
                return DataSerializer.bigEndianDataSerializer;
            }
            DataSerializer result = m_loader.GetDataSerializer();
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The size is whatever the current pair reports, so it is asked for on each call rather
        /// than being a fixed constant as in the colour alarm block.
        /// </summary>
        public override int GetSegmentSize(int fileOffset)
        {
            int requiredStorageSizeBytes = m_keyAndData.GetRequiredStorageSizeBytes();
            GC.KeepAlive(this);
            return requiredStorageSizeBytes;
        }

        public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
        {
            void* buffer = data.op_MemberSelection().GetMemoryPtrDirect();
            int size = (int)data.op_MemberSelection().GetNumAllocatedBytes();
            // The minimum size comes from the StringPair, not from a constant in this class.
            if (size > 0 && size >= m_keyAndData.GetMinStorageSize())
            {
                // Parsing goes into a local StringPair so a failed parse leaves the current pair
                // unchanged; err is then set by InitFromSerializedData.
                StringPair keyAndData = default(StringPair);
                // The result is the byte count the pair reports consuming. It is returned as is
                // rather than size, so it can be smaller than the buffer.
                int bytesRead = keyAndData.InitFromSerializedData(GetImageTypeSpecificSerializer(), buffer, size, ref err);
                if (bytesRead < 0)
                {
                    GC.KeepAlive(this);
                    return -1;
                }
                m_keyAndData = keyAndData;
                return bytesRead;
            }
            // This covers both an empty buffer and one shorter than the pair's minimum; both
            // report error 13 without any parsing.
            err = 13;
            GC.KeepAlive(this);
            return -1;
        }

        public override unsafe MemoryBlock GetSerializedSegmentData(int fileOffset, ref int err)
        {
            using (MemoryBlockHandle block = new MemoryBlockHandle(AllocateMemForSerialization(fileOffset, ref err)))
            {
                if (err != 0)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                // The allocated length bounds the write. On a negative result the block is never
                // released, so the using disposes it and null is returned.
                int size = (int)block.op_MemberSelection().GetNumAllocatedBytes();
                void* buffer = block.op_MemberSelection().GetMemoryPtrDirect();
                // The serializer must match the one used for loading, so that a DM642 file keeps
                // big-endian text when it is written back.
                if (m_keyAndData.SerializeIntoBuffer(GetImageTypeSpecificSerializer(), buffer, size, ref err) < 0)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                // The memory is released from the handle before the using ends, so the caller
                // receives it as the result instead of it being disposed.
                MemoryBlock result = block.release();
                GC.KeepAlive(this);
                return result;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsInitialized()
        {
            return true;
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.SEGMENT_TEXT;
        }

        public override IIRRelatedData GetDataInterface()
        {
            // The segment itself implements IStringProperty, so it returns itself as its data
            // interface.
            return this;
        }

        public virtual string GetPropertyName()
        {
            string key = m_keyAndData.GetKey();
            GC.KeepAlive(this);
            return key;
        }

        /// <summary>
        /// The pair's status code is returned unchanged. CanSetPropertyName lets a caller test a
        /// name with the same pair before setting it.
        /// </summary>
        public virtual int SetPropertyName(string propName)
        {
            int result = m_keyAndData.SetKey(propName);
            GC.KeepAlive(this);
            return result;
        }

        public virtual string GetPropertyValue()
        {
            string data = m_keyAndData.GetData();
            GC.KeepAlive(this);
            return data;
        }

        public virtual int SetPropertyValue(string propValue)
        {
            int result = m_keyAndData.SetData(propValue);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanSetPropertyName(string propName)
        {
            bool result = m_keyAndData.CanAssignKey(propName);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanSetPropertyValue(string propValue)
        {
            bool result = m_keyAndData.CanAssignData(propValue);
            GC.KeepAlive(this);
            return result;
        }
    }
}
