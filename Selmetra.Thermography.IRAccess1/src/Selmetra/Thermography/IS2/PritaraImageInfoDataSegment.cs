/*
 * Wraps the image-info block of a loaded top-level buffer for the segment framework.
 * LoadFromTopLevelData checks the loader's detected device family and the block's version/size
 * header. If both pass, it builds a PritaraImageInfo_V3 over the buffer and lets that object
 * finish loading. The result lives in an ImageInfoHandle, which GetDataInterface and IsInitialized
 * read and Dispose releases. A segment loads once: a reload or a second load is refused, and a
 * failed load leaves the handle empty.
 */
namespace Selmetra.Thermography.IS2
{
    using SmartHandles;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using Selmetra.Thermography.IRAccess;
    using Selmetra.Thermography.IRData;
    using Selmetra.Thermography.LibSupport1;

    internal partial class PritaraImageInfoDataSegment : DataSegment
    {
        // Fields
        private readonly ImageInfoHandle m_imageInfo = new ImageInfoHandle(null);  // refers to derived from PritaraImageInfoRoot

        // Methods
        public override IIRRelatedData GetDataInterface()
        {
            PritaraImageInfoRoot rtRoot;
            // Null until a load has succeeded, so callers get null rather than a partly loaded
            // object.
            if (null == this.m_imageInfo.get())
            {
                return null;
            }
            rtRoot = this.m_imageInfo.get();
            GC.KeepAlive(this);
            return rtRoot;
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.SEGMENT_IMAGEINFO;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsInitialized()
        {
            bool initialized = (null != this.m_imageInfo.get());
            GC.KeepAlive(this);
            return initialized;
        }

        public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload,
                                                        ref int err)
        {
            int result = -1;
            uint version;
            uint embeddedSize;
            void* buf;
            DataSerializer serializer;
            int topLevelSizeBytes;
            buf = data.op_MemberSelection().GetMemoryPtrDirect();
            topLevelSizeBytes = (int) data.op_MemberSelection().GetNumAllocatedBytes();
            TI_FAMILY tiDeviceFamily = this.m_loader.GetDetectedTIDeviceFamily();
            serializer = this.m_loader.GetDataSerializer();
            // err starts nonzero and only reaches 0 if the nested load sets it, so every path that
            // skips that load ends in the reset and -1 below.
            err = 13;
            if (!reload && (null == this.m_imageInfo.get()))
            {
                // Needs more than the 8 header bytes: a u32 version at offset 0 and a u32 embedded
                // size at offset 4, both read through the loader's serializer.
                if ((TI_FAMILY.IR3700 == tiDeviceFamily) && (topLevelSizeBytes > 0) && (topLevelSizeBytes > 8))
                {
                    version = serializer.U32FromBuffer((byte*)buf, 0);
                    embeddedSize = serializer.U32FromBuffer((byte*)buf, 4);
                    // Version and size must match as a pair, 3 with 0x30 or 4 with 0x34; for
                    // example version 3 with size 0x34 is rejected and err stays 13.
                    if (((3 == version) && (0x30 == embeddedSize)) || ((4 == version) && (0x34 == embeddedSize)))
                    {
                        try
                        {
                            this.m_imageInfo.reset(new PritaraImageInfo_V3(this, TI_FAMILY.IR3700, data));
                        }
                        catch (OutOfMemoryException)
                        {
                            // An allocation failure becomes an empty handle, which the check below
                            // reports as err 8.
                            this.m_imageInfo.reset(null);
                        }
                        if (null == this.m_imageInfo.get())
                        {
                            err = 8;
                        }
                        else
                        {
                            // The new object parses the same buffer and sets err itself.
                            result = this.m_imageInfo.op_MemberSelection().LoadFromTopLevelData(data, reload, ref err);
                        }
                    }
                }
            }
            else
            {
                err = 0x32;
            }

            // Any nonzero err, including one set by the nested load, discards the half-built
            // object, so IsInitialized then returns false.
            if (err == 0)
            {
                return result;
            }

            this.m_imageInfo.reset(null);
            GC.KeepAlive(this);
            return -1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool SupportsDirectToFileSerialization()
        {
            return true;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
            {
                try {
                    // The handle is disposed in finally so the owned info object is released even
                    // if base disposal throws.
                    base.Dispose(true);
                } finally {
                    ((IDisposable)this.m_imageInfo).Dispose();
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
