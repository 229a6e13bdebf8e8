/*
 * Wraps a thumbnail held in IS2 data and converts it to and from a System.Drawing Bitmap. The data
 * is a header of 32-bit fields, with magic 2 or 3 in the first field and the blob format in the
 * fifth, followed by a 16-bit RGB565 pixel blob. RomulusThumbnailDataSegment.LoadFromTopLevelData
 * checks the first field of a loaded buffer and, for either magic, builds a
 * RomulusThumbnailData_V2 that it owns through ObjectHandle, which disposes the held object when
 * it is replaced or disposed. GetThumbnailImage copies the blob into a new bitmap, turning
 * column-stored portrait data upright, or paints a green placeholder when the blob is not a bitmap
 * or would run past the data; SetThumbnailImage writes a fresh 56-byte V3 header and passes RGB565
 * pixels to SetThumbnailImageBlobPtr. All header reads go through GetThumbnailDataHeader_b, and
 * SerializeToFile writes the header block and then the blob, swapping header byte order around the
 * write.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    internal abstract partial class RomulusThumbnailDataRoot : IS2DataProxy, Selmetra.Thermography.IRData.IThumbnailImageData
    {
        /// <summary>
        /// Header magic values, compared with the first 32-bit field of the header; IsInitialized,
        /// GetThumbnailImageBlobFormat and segment loading all accept either one.
        /// </summary>
        internal const int ThumbnailImageHeaderMagicV2 = 2;
        internal const int ThumbnailImageHeaderMagicV3 = 3;
        /// <summary>
        /// Blob format value in the fifth header field; GetThumbnailImage decodes pixels only when
        /// the header holds this value.
        /// </summary>
        protected const int ImageBlobBitmap = 1;
        /// <summary>
        /// 56 bytes is fourteen 32-bit fields, exactly the indices 0 to 13 that SetThumbnailImage
        /// fills.
        /// </summary>
        private const int ThumbnailDataHeaderV3Size = 56;

        /// <summary>
        /// Byte offset of the pixel blob within the IS2 data; GetThumbnailImage reads pixels from
        /// here, SerializeToFile writes from here to the end, and clearing the image sets it back
        /// to 0.
        /// </summary>
        protected uint m_thumbnailDataBlobOffset;
        /// <summary>
        /// Separately allocated header; when it holds no memory, GetThumbnailDataHeader_b falls
        /// back to the start of the IS2 data.
        /// </summary>
        protected readonly MemoryBlockHandle m_thumbnailDataHeader;
        protected readonly MemoryBlockHandle m_thumbnailDataRotated;

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    // The nested finally blocks make the rotated and header blocks get disposed
                    // even if base.Dispose throws, in the order base, rotated block, header block.
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        try
                        {
                            m_thumbnailDataRotated.Dispose();
                        }
                        finally
                        {
                            try
                            {
                                m_thumbnailDataHeader.Dispose();
                            }
                            finally
                            {
                            }
                        }
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsInitialized()
        {
            // Both casts take the same address, and the check below reads only the first 32-bit
            // field, so the V2 and V3 views see the same value.
            THUMBNAIL_DATA_HEADER_V2* hdrV2 = (THUMBNAIL_DATA_HEADER_V2*)GetThumbnailDataHeader_b();
            THUMBNAIL_DATA_HEADER_V3* hdrV3 = (THUMBNAIL_DATA_HEADER_V3*)GetThumbnailDataHeader_b();
            // Requires a header pointer, a known magic and IS2 data; with no header block the
            // header pointer is the IS2 data pointer itself, so empty data fails here.
            return hdrV2 != null
                && (ThumbnailImageHeaderMagicV2 == *(int*)hdrV2 || ThumbnailImageHeaderMagicV3 == *(int*)hdrV3)
                && this.GetIS2DataPtr() != null;
        }

        public virtual unsafe int GetThumbnailImageBlobFormat()
        {
            // Stays 0 when the magic is neither 2 nor 3, so callers never see ImageBlobBitmap for
            // an unknown header.
            int result = 0;
            THUMBNAIL_DATA_HEADER_V2* ptr = (THUMBNAIL_DATA_HEADER_V2*)GetThumbnailDataHeader_b();
            if (ThumbnailImageHeaderMagicV2 == *(int*)ptr)
            {
                // the image blob format follows the first four header fields
                result = ((int*)ptr)[4];
            }
            else
            {
                // Same address viewed as a V3 header; the format sits at the same index, so both
                // branches read field 4.
                THUMBNAIL_DATA_HEADER_V3* ptrV3 = (THUMBNAIL_DATA_HEADER_V3*)GetThumbnailDataHeader_b();
                if (ThumbnailImageHeaderMagicV3 == *(int*)ptrV3)
                {
                    result = ((int*)ptrV3)[4];
                }
            }
            return result;
        }

        public virtual unsafe System.Drawing.Bitmap GetThumbnailImage()
        {
            // Source blob and result bitmap both use 2 bytes per pixel, so pixels are copied as
            // raw ushort values without conversion.
            const PixelFormat pixFmt = PixelFormat.Format16bppRgb565;
            Bitmap result;
            using (BitmapHandle bmpRes = new BitmapHandle())
            {
                int imageWidth = this.GetThumbnailImageWidth();
                int imageHeight = this.GetThumbnailImageHeight();
                DATA_ORIENT dataOrientation = this.GetThumbnailOrientation();
                // The long cast keeps width*height*2 from overflowing int; for 160x120 the blob
                // needs 38,400 bytes after the blob offset, and negative sizes are rejected.
                bool blobInBounds = imageWidth >= 0 && imageHeight >= 0
                    && m_thumbnailDataBlobOffset + (long)imageWidth * imageHeight * sizeof(ushort) <= GetIS2DataSizeBytes();
                // An unknown format or an out-of-range blob yields a solid ForestGreen bitmap of
                // the reported size instead of reading past the data.
                if (ImageBlobBitmap != this.GetThumbnailImageBlobFormat() || !blobInBounds)
                {
                    using (GraphicsHandle gfx = new GraphicsHandle())
                    {
                        try
                        {
                            // An OutOfMemoryException here leaves the handle empty instead of
                            // propagating.
                            bmpRes.reset(new Bitmap(imageWidth, imageHeight, pixFmt));
                        }
                        catch (OutOfMemoryException)
                        {
                            bmpRes.reset(null);
                        }
                        gfx.reset(Graphics.FromImage(bmpRes.get()));
                        using (BrushHandle brush = new BrushHandle())
                        {
                            brush.reset(new SolidBrush(Color.ForestGreen));
                            int fillHeight = this.GetThumbnailImageHeight();
                            int fillWidth = this.GetThumbnailImageWidth();
                            gfx.op_MemberSelection().FillRectangle(brush.get(), 0, 0, fillWidth, fillHeight);
                            brush.reset(null);
                            // Brush and Graphics are released explicitly before the bitmap is
                            // handed out.
                            gfx.reset(null);
                        }
                    }
                }
                else
                {
                    // Start of the pixel blob, already checked by blobInBounds to lie within the
                    // IS2 data.
                    byte* imagePtr = this.GetIS2DataPtr() + (int)m_thumbnailDataBlobOffset;
                    // For any other orientation neither branch creates a bitmap, so no pixels are
                    // copied.
                    if (dataOrientation == DATA_ORIENT.DATA_ORIENT_UPRIGHT)
                    {
                        using (BitmapDataHandle tgtBmpDataWrap = new BitmapDataHandle())
                        {
                            tgtBmpDataWrap.reset(new BitmapData());
                            try
                            {
                                bmpRes.reset(new Bitmap(imageWidth, imageHeight, pixFmt));
                            }
                            catch (OutOfMemoryException)
                            {
                                bmpRes.reset(null);
                            }
                            Rectangle rcSrc = new Rectangle(0, 0, imageWidth, imageHeight);
                            // Locked in the same RGB565 format as the blob so the copy below needs
                            // no pixel conversion.
                            bmpRes.op_MemberSelection().LockBits(rcSrc, ImageLockMode.ReadWrite, pixFmt, tgtBmpDataWrap.Get());
                            ushort* tgtImagePtr = (ushort*)tgtBmpDataWrap.op_MemberSelection().Scan0.ToPointer();
                            // The target pointer only moves forward one pixel per copy with no
                            // stride step, so width*height pixels are written contiguously from
                            // Scan0.
                            for (int imgRow = 0; imgRow < imageHeight; imgRow++)
                            {
                                // Source rows are packed at width*2 bytes; with width 160, row 1
                                // begins at byte 320 of the blob.
                                ushort* srcRowPtr = (ushort*)(imagePtr + imgRow * imageWidth * sizeof(ushort));
                                for (int imgCol = 0; imgCol < imageWidth; imgCol++)
                                {
                                    *tgtImagePtr = srcRowPtr[imgCol];
                                    ++tgtImagePtr;
                                }
                            }
                            bmpRes.op_MemberSelection().UnlockBits(tgtBmpDataWrap.Get());
                        }
                    }
                    else if (dataOrientation == DATA_ORIENT.DATA_ORIENT_PORTRAIT)
                    {
                        using (BitmapDataHandle srcBmpDataWrap = new BitmapDataHandle())
                        {
                            srcBmpDataWrap.reset(new BitmapData());
                            try
                            {
                                bmpRes.reset(new Bitmap(imageWidth, imageHeight, pixFmt));
                            }
                            catch (OutOfMemoryException)
                            {
                                bmpRes.reset(null);
                            }
                            Rectangle rcSrc = new Rectangle(0, 0, imageWidth, imageHeight);
                            bmpRes.op_MemberSelection().LockBits(rcSrc, ImageLockMode.ReadWrite, pixFmt, srcBmpDataWrap.Get());
                            ushort* tgtImagePtr = (ushort*)srcBmpDataWrap.op_MemberSelection().Scan0.ToPointer();
                            // Target rows are filled from the last source row index to the first,
                            // which together with the column-major read below turns the stored
                            // image upright.
                            for (int imgRow = imageHeight - 1; 0 <= imgRow; imgRow--) // bottom up
                            {
                                for (int imgCol = 0; imgCol < imageWidth; imgCol++)
                                {
                                    // Source pixel (col,row) sits at col*height+row; with width 4
                                    // and height 3 the first target row reads elements 2, 5, 8, 11
                                    // and the last reads 0, 3, 6, 9.
                                    int srcBufferOffs = (imgCol * imageHeight + imgRow) * sizeof(ushort);
                                    *tgtImagePtr = *(ushort*)(imagePtr + srcBufferOffs);
                                    ++tgtImagePtr;
                                }
                            }
                            bmpRes.op_MemberSelection().UnlockBits(srcBmpDataWrap.Get());
                        }
                    }
                }
                // release takes the bitmap out of the handle so the using block does not dispose
                // it; the caller owns the returned bitmap.
                result = bmpRes.release();
            }
            // Keeps this object alive until the raw-pointer reads into its IS2 data have finished.
            GC.KeepAlive(this);
            return result;
        }

        public virtual unsafe int SetThumbnailImage(System.Drawing.Bitmap bmp)
        {
            int ret = 0;
            // A null bitmap clears the thumbnail: the IS2 data is released and the blob offset
            // reset, while the header block is left as it is.
            if (null == bmp)
            {
                this.ReleaseIS2Data();
                m_thumbnailDataBlobOffset = 0u;
                return 0;
            }
            // A new 56-byte header block replaces any previous one; from here on
            // GetThumbnailDataHeader_b returns this block rather than the IS2 data.
            m_thumbnailDataHeader.reset(MemoryBlock.New(ThumbnailDataHeaderV3Size));
            using (BitmapHandle convertedTgtImg = new BitmapHandle())
            {
                bool converted = false;
                int* convertedHdr = (int*)GetThumbnailDataHeader_b();
                if (PixelFormat.Format16bppRgb565 == bmp.PixelFormat)
                {
                    // An RGB565 bitmap is used as is; at the end it is released rather than reset,
                    // so the caller's bitmap is not disposed.
                    convertedTgtImg.reset(bmp);
                }
                else
                {
                    using (BitmapHandle bTgtTypeReview = new BitmapHandle())
                    {
                        try
                        {
                            // Other formats are drawn into a same-sized RGB565 bitmap, letting
                            // GDI+ convert the pixels.
                            bTgtTypeReview.reset(new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format16bppRgb565));
                        }
                        catch (OutOfMemoryException)
                        {
                            bTgtTypeReview.reset(null);
                        }
                        using (GraphicsHandle g = new GraphicsHandle())
                        {
                            g.reset(Graphics.FromImage(bTgtTypeReview.get()));
                            if (g.get() != null)
                            {
                                g.op_MemberSelection().DrawImage(bmp, 0, 0);
                            }
                            g.reset(null);
                            convertedTgtImg.reset(bTgtTypeReview.release());
                            // Marks the temporary bitmap so it is disposed once its pixels have
                            // been handed over.
                            converted = true;
                        }
                    }
                }
                Rectangle rect = new Rectangle(0, 0, convertedTgtImg.op_MemberSelection().Width, convertedTgtImg.op_MemberSelection().Height);
                // The bitmap's own format is RGB565 by this point, so the locked pixels match the
                // blob format written in field 4.
                BitmapData srcImage = convertedTgtImg.op_MemberSelection().LockBits(rect, ImageLockMode.ReadOnly, convertedTgtImg.op_MemberSelection().PixelFormat);
                // note: fill the header prior to the copy of the image blob because it relies on the header in a few cases during IS2 serialization
                // fill in the header
                convertedHdr[0] = ThumbnailImageHeaderMagicV3;
                // Field 1 holds the header size, field 4 the blob format and fields 5 and 6 the
                // image size from the locked data; the remaining constants are written as they
                // stand.
                convertedHdr[1] = ThumbnailDataHeaderV3Size;
                convertedHdr[2] = 0;
                convertedHdr[3] = 2;
                convertedHdr[4] = ImageBlobBitmap;
                convertedHdr[5] = srcImage.Width;
                convertedHdr[6] = srcImage.Height;
                convertedHdr[7] = 0;
                convertedHdr[8] = 3;
                convertedHdr[9] = 6;
                convertedHdr[10] = 0;
                convertedHdr[11] = 0;
                convertedHdr[12] = 0;
                convertedHdr[13] = 0;
                // Only a top-down bitmap with positive stride is copied; otherwise no blob is set
                // and 0 is returned.
                if (0 < srcImage.Stride)
                {
                    // Blob size is stride times height; a 160-pixel-wide RGB565 image has stride
                    // 320, so 120 rows give 38,400 bytes.
                    ret = SetThumbnailImageBlobPtr(srcImage.Scan0.ToPointer(), (uint)Math.Abs(srcImage.Stride), (uint)(Math.Abs(srcImage.Stride) * srcImage.Height));
                }
                // Scan0 is valid only while the bits are locked, so the blob is set before
                // unlocking.
                convertedTgtImg.op_MemberSelection().UnlockBits(srcImage);
                if (converted)
                {
                    convertedTgtImg.reset(null);
                }
                else
                {
                    convertedTgtImg.release();
                }
                GC.KeepAlive(this);
            }
            return ret;
        }

        protected unsafe void* GetThumbnailDataHeader_b()
        {
            // Prefers the allocated header block; without one, the header is read from the start
            // of the IS2 data.
            if (m_thumbnailDataHeader.get() != null)
                return m_thumbnailDataHeader.op_MemberSelection().GetMemoryPtrDirect();
            else
            {
                // use the default header
                return this.GetIS2DataPtr();
            }
        }
    }

    /// <summary>
    /// Serializes thumbnails of both header versions; the segment creates this class for magic 2
    /// and magic 3 alike.
    /// </summary>
    internal class RomulusThumbnailData_V2 : RomulusThumbnailDataRoot
    {
        public RomulusThumbnailData_V2(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle thumbnailData)
        : base(dataHost, tiDeviceFamily, thumbnailData)
        { }

        public override unsafe int SerializeToFile(BufferedIO outStream, int outStreamOffset, ref int err)
        {
            // outStream is in big endian format, the calls to ChangeEndianess are made so as to swap content accordingly per platform
            ChangeEndianess(IO_STAGE.Serialize);
            int retVal = 0;
            int tgtStrmBufOfs = outStreamOffset;
            uint imgHdrSize;
            uint imgDataSize;
            uint tgtBufOfs;
            uint tgtBufAmount;
            MemoryBlockHandle tmbnlDatahdrWrapTemp;
            tmbnlDatahdrWrapTemp = m_thumbnailDataHeader;
            MemoryBlockHandle tmbnlHeader;
            tmbnlHeader = m_thumbnailDataHeader;
            // Both locals are the same header handle; the whole allocated block is written at
            // outStreamOffset.
            err = outStream.Write((byte*)tmbnlHeader.op_MemberSelection().GetMemoryPtrDirect(), (int)tmbnlDatahdrWrapTemp.op_MemberSelection().GetNumAllocatedBytes(), outStreamOffset, true);
            // The second endianness call runs before the write result is checked, so it happens on
            // failure too.
            ChangeEndianess(IO_STAGE.Serialize2);
            if (0 != err)
            {
                return -1;
            }
            // The blob is written directly after the header block in the stream.
            tgtStrmBufOfs = tgtStrmBufOfs + (int)m_thumbnailDataHeader.op_MemberSelection().GetNumAllocatedBytes();
            tgtBufOfs = m_thumbnailDataBlobOffset;
            // Writes from the blob offset to the end of the IS2 data, skipping whatever precedes
            // the blob there.
            tgtBufAmount = GetIS2DataSizeBytes() - tgtBufOfs;
            retVal = outStream.Write((this.GetIS2DataPtr() + (int)tgtBufOfs), (int)tgtBufAmount, tgtStrmBufOfs, /*big endian*/ true);
            err = retVal;
            if (0 != retVal)
            {
                GC.KeepAlive(this);
                return -1;
            }
            imgHdrSize = m_thumbnailDataBlobOffset;
            imgDataSize = m_thumbnailDataHeader.op_MemberSelection().GetNumAllocatedBytes() - imgHdrSize;
            // Equals header bytes plus blob bytes; with a 56-byte header, blob offset 56 and
            // 38,456 bytes of IS2 data it returns 38,456, the 56 + 38,400 bytes written.
            return (int)(GetIS2DataSizeBytes() + imgDataSize);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override unsafe bool ChangeEndianess(IO_STAGE ioStage)
        {
            // shift from big endian format to native platform endianess
            DataSerializer tgtSerializer = ((DataSegment)(object)m_dataHost).GetLoader().GetDataSerializer();
            // Acts only with a little-endian serializer and an allocated header block, and then
            // returns true even when no swap is needed.
            if (tgtSerializer.IsLittleEndianSerializer() && m_thumbnailDataHeader.get() != null)
            {
                // Bytes are swapped only when the serializer's byte order differs from the
                // platform's.
                if (tgtSerializer.IsLittleEndianSerializer() != DataSerializer.IsLittleEndianPlatform())
                {
                    // Note: Hard code the serialized data buffer offsets for now
                    uint headerVer = this.GetIS2DataEmbeddedVersion();
                    // The count depends on the embedded version: 13 for V2, 14 for V3; 14 times 4
                    // equals the 56-byte V3 header size.
                    if (ThumbnailImageHeaderMagicV2 == headerVer)
                    {
                        DataSerializer.ChangeEndianess(m_thumbnailDataHeader.op_MemberSelection().GetMemoryPtrDirect(), 13u, 4u);
                    }
                    else if (ThumbnailImageHeaderMagicV3 == headerVer)
                    {
                        DataSerializer.ChangeEndianess(m_thumbnailDataHeader.op_MemberSelection().GetMemoryPtrDirect(), 14u, 4u);
                    }
                }
                GC.KeepAlive(this);
                return true;
            }
            GC.KeepAlive(this);
            return false;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
namespace SmartHandles
{
    /// <summary>
    /// Owns a single RomulusThumbnailDataRoot and disposes it when replaced or disposed.
    /// </summary>
    internal class ObjectHandle : IDisposable
    {
        private Selmetra.Thermography.IS2.RomulusThumbnailDataRoot m_handle;

        public ObjectHandle(Selmetra.Thermography.IS2.RomulusThumbnailDataRoot _ptr)
        {
            m_handle = _ptr;
        }

        public Selmetra.Thermography.IS2.RomulusThumbnailDataRoot get()
        {
            return m_handle;
        }

        [SpecialName]
        public Selmetra.Thermography.IS2.RomulusThumbnailDataRoot op_MemberSelection()
        {
            return m_handle;
        }

        public void reset(Selmetra.Thermography.IS2.RomulusThumbnailDataRoot _new_ptr)
        {
            Selmetra.Thermography.IS2.RomulusThumbnailDataRoot oldPtr = m_handle;
            // Resetting to the object already held does nothing, so an object that is kept is
            // never disposed.
            if (oldPtr != _new_ptr)
            {
                if (oldPtr != null)
                {
                    ((IDisposable)oldPtr).Dispose();
                }
                m_handle = _new_ptr;
            }
        }

        /// <summary>
        /// Disposes the held object but keeps the reference, so get still returns it after
        /// disposal.
        /// </summary>
        private void DisposeHandle()
        {
            Selmetra.Thermography.IS2.RomulusThumbnailDataRoot handle = m_handle;
            if (handle != null)
            {
                ((IDisposable)handle).Dispose();
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool valid()
        {
            return m_handle != null;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DisposeHandle();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
namespace Selmetra.Thermography.IS2
{
    internal partial class RomulusThumbnailDataSegment : DataSegment
    {
        /// <summary>
        /// Owned thumbnail data; empty until a load succeeds and emptied again when a load fails.
        /// </summary>
        protected readonly ObjectHandle m_thumbnailData;

        /// <summary>
        /// Returns the owned data as its interface, or null before a successful load.
        /// </summary>
        public override Selmetra.Thermography.IRData.IIRRelatedData GetDataInterface()
        {
            RomulusThumbnailDataRoot result = null;
            if (m_thumbnailData.get() != null)
            {
                result = m_thumbnailData.get();
            }
            GC.KeepAlive(this);
            return result;
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.RomulusThumbnail;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsInitialized()
        {
            bool result = false;
            if (m_thumbnailData.get() != null)
            {
                result = m_thumbnailData.op_MemberSelection().IsInitialized();
            }
            GC.KeepAlive(this);
            return result;
        }

        public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
        {
            int retVal = -1;
            void* bufferPtr = data.op_MemberSelection().GetMemoryPtrDirect();
            int bufSize = (int)data.op_MemberSelection().GetNumAllocatedBytes();
            TI_FAMILY deviceFmly = m_loader.GetDetectedTIDeviceFamily();
            DataSerializer sz = m_loader.GetDataSerializer();
            // Stays 13 for a wrong device family, a buffer too short or an unknown type field, all
            // of which end in -1.
            err = 13;
            // A reload is refused with error 50 and falls through to the reset below, which drops
            // any loaded thumbnail.
            if (reload)
            {
                err = 50;
            }
            else if (deviceFmly == TI_FAMILY.Romulus && bufSize > 0 && bufSize > 8)
            {
                // Read through the serializer so the file's byte order is applied to the type
                // field.
                uint thumbnailType = sz.U32FromBuffer((byte*)bufferPtr, 0);
                // The second field is read but its value is discarded.
                sz.U32FromBuffer((byte*)bufferPtr, /* sizeof(uint32_t) */4);
                if (RomulusThumbnailDataRoot.ThumbnailImageHeaderMagicV2 == thumbnailType || RomulusThumbnailDataRoot.ThumbnailImageHeaderMagicV3 == thumbnailType)
                {
                    try
                    {
                        // Both header versions are handled by RomulusThumbnailData_V2.
                        m_thumbnailData.reset(new RomulusThumbnailData_V2(this, TI_FAMILY.Romulus, data));
                    }
                    catch (OutOfMemoryException)
                    {
                        m_thumbnailData.reset(null);
                    }
                    if (m_thumbnailData.get() == null)
                    {
                        err = 8;
                    }
                    else
                    {
                        // The inner load sets err; its result is returned only when err ends up 0.
                        retVal = m_thumbnailData.op_MemberSelection().LoadFromTopLevelData(data, reload, ref err);
                    }
                }
                // For an unknown type field err is still 13, so control falls through to the
                // failure path.
                if (0 == err)
                {
                    return retVal;
                }
            }
            // Every failure path leaves the segment without thumbnail data.
            m_thumbnailData.reset(null);
            GC.KeepAlive(this);
            return -1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool SupportsDirectToFileSerialization()
        {
            return true;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    // The base segment is disposed first, and the owned thumbnail in the finally
                    // block even if that throws.
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        m_thumbnailData.Dispose();
                    }
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }

    /// <summary>
    /// Same loading and data as its base; only the reported segment type differs.
    /// </summary>
    internal class RomulusThumbnailDataSegmentSourceControlImage : RomulusThumbnailDataSegment
    {
        public RomulusThumbnailDataSegmentSourceControlImage(DemandLoad_Interface loader)
        : base(loader)
        { }

        /// <summary>
        /// Same result as the base class: the owned thumbnail, or null if nothing is loaded.
        /// </summary>
        public override Selmetra.Thermography.IRData.IIRRelatedData GetDataInterface()
        {
            RomulusThumbnailDataRoot result = null;
            if (m_thumbnailData.get() != null)
            {
                result = m_thumbnailData.get();
            }
            GC.KeepAlive(this);
            return result;
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.RomulusThumbnailSourceControlImage;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
