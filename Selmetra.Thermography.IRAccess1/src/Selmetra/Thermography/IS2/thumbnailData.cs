/*
 * Converts thumbnail pixels between a stored block of 5-6-5 packed 16-bit values and
 * System.Drawing bitmaps, and wraps that data in a file segment. PritaraThumbnailDataRoot reads
 * its header from a separate header block when one exists, or else from the start of the data
 * block, and accepts only schema 4. SetThumbnailImage writes a fresh header, turns any bitmap into
 * Format16bppRgb565 and passes the locked pixels to SetThumbnailImageBlobPtr, which copies them
 * row by row. ThumbnailRootHandle holds a single root object and disposes it when it is replaced
 * or disposed. PritaraThumbnailDataSegment creates the schema 4 loader for IR3700 data and drops
 * it on any error.
 */
using System;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Imaging;
using SmartHandles;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IS2
{
	// ____________________________________________________________________________________________
	// PritaraThumbnailDataRoot
	// ____________________________________________________________________________________________
	internal abstract partial class PritaraThumbnailDataRoot : IS2DataProxy, IThumbnailImageData
	{
		/// <summary>
		/// Byte offset of the pixels inside the data block: the schema 4 loader sets it to 56, and
		/// releasing the data sets it to 0.
		/// </summary>
		protected uint m_thumbnailDataBlobOffset;
		/// <summary>
		/// Optional separate header block. When it is null, the header is read from the start of
		/// the data block.
		/// </summary>
		protected readonly MemoryBlockHandle m_thumbnailDataHeader;
		protected readonly MemoryBlockHandle m_thumbnailDataRotated;

		public virtual unsafe bool IsInitialized()
		{
			THUMBNAIL_DATA_HEADER_V4* headerV4 = (THUMBNAIL_DATA_HEADER_V4*)GetThumbnailDataHeader_b();
		
			// Needs both a schema 4 header and a data block; a header alone is not enough.
			return ((null != headerV4 && 4 == headerV4->m_schemaVersion && null != GetIS2DataPtr()) ? true : false);
		}
	
		public virtual unsafe Bitmap GetThumbnailImage()
		{
			Bitmap retBitmap;

			using (BitmapHandle retImg = new BitmapHandle())
			{
				PixelFormat srcFmt = PixelFormat.Format32bppArgb;
				int wd = GetThumbnailImageWidth();
				int ht = GetThumbnailImageHeight();
				int wdOut = wd;
				int htOut = ht;

				DATA_ORIENT imOrient = GetThumbnailOrientation();

				// Any format other than raw format 1, or a block too short for wd*ht 16-bit
				// pixels, gives a solid forest-green image of the same size.
				if(1 != GetThumbnailImageBlobFormat() || !IsThumbnailBlobInRange(wd, ht))
				{ // image data format other than raw or incomplete raw data - fill with fake data
					using (GraphicsHandle gx = new GraphicsHandle())
					{
						try {
							retImg.reset(new Bitmap(wd, ht, srcFmt));
						} catch (OutOfMemoryException) {
							retImg.reset(null);
						}
		
						gx.reset(Graphics.FromImage(retImg.get()));
						using (BrushHandle brush = new BrushHandle())
						{
							brush.reset(new SolidBrush(Color.ForestGreen));
							gx.op_MemberSelection().FillRectangle(brush.get(), 0, 0, GetThumbnailImageWidth(), GetThumbnailImageHeight());
							brush.reset(null);
							gx.reset(null);
						}
					}
				}
				else
				{ // copy raw thumbnail data
					byte* pixArray = GetIS2DataPtr() + m_thumbnailDataBlobOffset;

					// Only upright orientation is decoded; other orientations create no bitmap
					// here.
					if(DATA_ORIENT.DATA_ORIENT_UPRIGHT == imOrient)
					{
						using (BitmapDataHandle imgData = new BitmapDataHandle())
						{
							imgData.reset(new BitmapData());

							// copy to desired image
							// create the image
							try {
								retImg.reset(new Bitmap(wd, ht, srcFmt));
							} catch (OutOfMemoryException) {
								retImg.reset(null);
							}
			
							// image dimensions
							Rectangle rect = new Rectangle(0, 0, wd, ht);

							// lock data
							retImg.op_MemberSelection().LockBits(rect, ImageLockMode.ReadWrite, srcFmt, imgData.Get());

							// pixel pointer
							byte* p = (byte*)imgData.op_MemberSelection().Scan0.ToPointer();

							ushort pixH = 0;
							ushort pixL = 0;
							ushort pixIn = 0;

							for(int sy = 0; sy < htOut; sy++)
							{
								// Source rows are packed at wd*2 bytes. For example, row 3 of a
								// 160-wide image starts 960 bytes in.
								byte* pixH_out = pixArray + sy * wdOut * 2;

								for(int sx = 0; sx < wdOut; sx++)
								{
									pixIn = *((ushort*)pixH_out);

									// 63488 and 2016 are the 5-bit red and 6-bit green masks.
									// Example: 0xFFFF gives blue 248, green 252, red 248, written
									// B,G,R,A with alpha 255.
									pixH = (ushort)((pixIn & 63488) >> 8);
									pixL = (ushort)((pixIn & 2016) >> 3);

									*p++ = (byte)((pixIn & 0x1F) << 3);
									*p++ = (byte)pixL;
									*p++ = (byte)pixH;
									*p++ = 255;

									pixH_out += 2;
								}
							}

							retImg.op_MemberSelection().UnlockBits(imgData.Get());
						}
					}
				}

				// Ownership of the bitmap passes to the caller.
				retBitmap = retImg.release();
			}

			GC.KeepAlive(this);
			return retBitmap;
		}
	
		/// <summary>
		/// Returns 0 on success, 5023 without a schema 4 header, 8 when allocation fails, and 87
		/// when pointer and size disagree (one null or zero, the other not) or the data block is
		/// too small for the image.
		/// </summary>
		public virtual unsafe int SetThumbnailImageBlobPtr(void* thumbnailBlobPtr, uint stride, uint blobSizeBytes)
		{
			THUMBNAIL_DATA_HEADER_V4* headerV4 = (THUMBNAIL_DATA_HEADER_V4*)GetThumbnailDataHeader_b();
			if(null == headerV4 || 4 != headerV4->m_schemaVersion)
			{
				return 5023;
			}

			if(null != thumbnailBlobPtr && 0 != blobSizeBytes)
			{ // allocate a data block if there is none yet
				// A block of blobSizeBytes is allocated only when none exists. An existing block
				// is reused whatever its size, and the range check below rejects it if it is too
				// small.
				if(null == GetIS2DataPtr() && null == AllocateIS2DataBlock(blobSizeBytes))
				{
					return 8;
				}

				int wd = GetThumbnailImageWidth();
				int ht = GetThumbnailImageHeight();
				DATA_ORIENT imOrient = GetThumbnailOrientation();

				// Only format 1 with upright orientation copies pixels. Every other case returns 0
				// without copying.
				if(1 == GetThumbnailImageBlobFormat())
				{
					byte* pixArray = GetIS2DataPtr();
					if(DATA_ORIENT.DATA_ORIENT_UPRIGHT == imOrient)
					{
						if(!IsThumbnailBlobInRange(wd, ht))
							return 87;

						ushort* pixH_out = (ushort*)(pixArray + m_thumbnailDataBlobOffset);

						for(int sy = 0; sy < ht; sy++)
						{
							// ((sy*stride)>>1)*2 rounds the row start down to an even byte; with
							// stride 321 and sy 1 that gives 320. Each destination row holds
							// exactly wd pixels, so any row padding is dropped.
							ushort* pixH_in = (ushort*)((byte*)thumbnailBlobPtr + ((sy * stride) >> 1) * 2);

							for(int sx = 0; sx < wd; sx++)
							{
								*pixH_out++ = *pixH_in++;
							}
						}
					}
				}

				return 0;
			}
			else if(null == thumbnailBlobPtr && 0 == blobSizeBytes)
			{ // free our allocated data
				// Passing a null pointer with size 0 is the way to clear the image.
				ReleaseIS2Data();
				m_thumbnailDataBlobOffset = 0;
				return 0;
			}
			else
			{
				return 87;
			}
		}

		public virtual unsafe int SetThumbnailImage(Bitmap bmp)
		{
			THUMBNAIL_DATA_HEADER_V3* headerV3;
			int blobSizeBytes;
			int ret = 0;

			if(null == bmp)
			{ // free our allocated data
				ReleaseIS2Data();
				m_thumbnailDataBlobOffset = 0;
				return 0;
			}

			// empty placeholder for header
			m_thumbnailDataHeader.reset(MemoryBlock.New(((uint)sizeof(THUMBNAIL_DATA_HEADER_V3))));

			using (BitmapHandle srcImg = new BitmapHandle())
			{
				bool copyFallback = false;
				BitmapData srcImgData;
		
				headerV3 = (THUMBNAIL_DATA_HEADER_V3*)GetThumbnailDataHeader_b();

				// A 565 bitmap is used as it is; any other format is first drawn onto a temporary
				// 565 copy.
				if(PixelFormat.Format16bppRgb565 == bmp.PixelFormat)
				{
					srcImg.reset(bmp);
				}
				else
				{
					using (BitmapHandle tempImg = new BitmapHandle())
					{
						// temporarily copy image to 16-bit RBG image
						try {
							tempImg.reset(new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format16bppRgb565));
						} catch (OutOfMemoryException) {
							tempImg.reset(null);
						}
				
						using (GraphicsHandle gd = new GraphicsHandle())
						{
							gd.reset(Graphics.FromImage(tempImg.get()));

							if(null != gd.get())
								gd.op_MemberSelection().DrawImage(bmp, 0, 0);

							gd.reset(null);
							srcImg.reset(tempImg.release());
							// copyFallback records that srcImg now owns the temporary copy and
							// must dispose it.
							copyFallback = true;
						}
					}
				}

				// lock data
				Rectangle rect = new Rectangle(0, 0, srcImg.op_MemberSelection().Width, srcImg.op_MemberSelection().Height);
				// The bitmap is locked in its own format, which is always 565 at this point.
				srcImgData = srcImg.op_MemberSelection().LockBits(rect, ImageLockMode.ReadOnly, srcImg.op_MemberSelection().PixelFormat);

				// The header is written as schema 4 with a 56-byte struct size, raw blob format
				// and the locked image size.
				headerV3->m_schemaVersion = 4;
				headerV3->m_structSize = 56; 
				headerV3->m_extendedDataBlobSize = 0;
				headerV3->m_sourceControlState = 2; 
				headerV3->m_imageBlobFormat = 1;
				headerV3->m_imageWidth  = srcImgData.Width;
				headerV3->m_imageHeight = srcImgData.Height;
				headerV3->m_imageDataOffset = 0;
				headerV3->m_imageDataStride = 4;
				headerV3->m_flatImageDataSize = 16;
				headerV3->m_reserved1 = headerV3->m_reserved2 = headerV3->m_reserved3 = headerV3->m_reserved4 = 0;

				// Only a positive (top-down) stride is copied; otherwise ret stays 0 and no pixels
				// are stored. Example: a 100x50 image with stride 200 gives a 10000-byte blob.
				if(srcImgData.Stride > 0)
				{
					blobSizeBytes = Math.Abs(srcImgData.Stride) * srcImgData.Height;
					ret = SetThumbnailImageBlobPtr(srcImgData.Scan0.ToPointer(), (uint)Math.Abs(srcImgData.Stride), (uint)blobSizeBytes);
				}

				srcImg.op_MemberSelection().UnlockBits(srcImgData);

				// The temporary copy is disposed. The caller's bitmap is only detached from the
				// handle, so it stays usable.
				if(copyFallback)
					srcImg.reset(null);
				else
					srcImg.release();

				GC.KeepAlive(this);
			}

			return ret;
		}
	
		private unsafe bool IsThumbnailBlobInRange(int wd, int ht)
		{
			if(null == GetIS2DataPtr() || wd < 0 || ht < 0)
				return false;

			// The sum is done in long so large sizes cannot overflow int. Example: offset 56 and
			// 160x120 pixels need 38456 bytes.
			long needed = m_thumbnailDataBlobOffset + (long)wd * ht * 2;
			return needed <= GetIS2DataSizeBytes();
		}

		protected unsafe void* GetThumbnailDataHeader_b()
		{
			if(null != m_thumbnailDataHeader.get())
				return m_thumbnailDataHeader.op_MemberSelection().GetMemoryPtrDirect();
			else
				return GetIS2DataPtr();
		}

		/// <summary>
		/// The base object is disposed first, then the rotated block, then the header block. The
		/// nested finally blocks make each later step run even if an earlier one throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{ 
				try
				{
					base.Dispose(true);
				}
				finally
				{
					try
					{
						((IDisposable)m_thumbnailDataRotated).Dispose();
					}
					finally
					{
						((IDisposable)m_thumbnailDataHeader).Dispose();
					}
				}
			}
			else
				base.Dispose(false);
		}
	}
}

namespace SmartHandles
{
	/// <summary>
	/// Holds one thumbnail root object. reset disposes the previous object, and Dispose disposes
	/// the current one.
	/// </summary>
	internal class ThumbnailRootHandle : IDisposable
	{
		private Selmetra.Thermography.IS2.PritaraThumbnailDataRoot m_handle;
		
		public ThumbnailRootHandle(Selmetra.Thermography.IS2.PritaraThumbnailDataRoot _ptr)
		{
			m_handle = _ptr;
		}		

		public Selmetra.Thermography.IS2.PritaraThumbnailDataRoot Get()
		{
			return m_handle;
		}
		
		public Selmetra.Thermography.IS2.PritaraThumbnailDataRoot op_MemberSelection()
		{
			return m_handle;
		}
		
		private void DestroyHandle()
		{
			var handle = m_handle;
			if(handle != null)
				((IDisposable)handle).Dispose();

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Disposal happens only on the disposing path; a finalizer call does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
				DestroyHandle();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		
		public void reset(Selmetra.Thermography.IS2.PritaraThumbnailDataRoot _new_ptr)
		{
			var oldHandle = m_handle;
			// Passing the object already held does nothing, so that object is not disposed while
			// it is still in use.
			if(_new_ptr != oldHandle)
			{
				if(oldHandle != null)
					((IDisposable)oldHandle).Dispose();

				m_handle = _new_ptr;
			}
		}
	}
}

namespace Selmetra.Thermography.IS2
{
	// ____________________________________________________________
	// PritaraThumbnailDataSegment -> represents thumbnail image data
	// ____________________________________________________________
	internal partial class PritaraThumbnailDataSegment : DataSegment
	{
		protected readonly ThumbnailRootHandle m_thumbnailData;

		public override IIRRelatedData GetDataInterface()
		{
			PritaraThumbnailDataRoot thumbnailData = m_thumbnailData.Get() == null ? null : m_thumbnailData.Get();
			GC.KeepAlive(this);
			return thumbnailData;
		}

		public override SegmentType GetSegmentType()
		{ 
			return SegmentType.SegmentType_ThumbnailData;
		}

		public override bool IsInitialized()
		{
			// Returns false when no loader object exists.
			bool ret = m_thumbnailData.Get() == null ? false : m_thumbnailData.op_MemberSelection().IsInitialized();
			GC.KeepAlive(this);
			return(ret);
		}

		public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, bool reload, ref int err)
		{
			int thumbnailBlobLen = -1;
			byte* myblob;
			uint schemaVer;
			int numBytes;
			TI_FAMILY myFamily = m_loader.GetDetectedTIDeviceFamily();
			DataSerializer ser = m_loader.GetDataSerializer();
			// err starts at 13 and stays 13 unless the V4 loader changes it. Any nonzero err at
			// the end drops the loader.
			err = 13;

			myblob = (byte*)data.op_MemberSelection().GetMemoryPtrDirect();
			numBytes = (int)data.op_MemberSelection().GetNumAllocatedBytes();

			// A reload sets err to 50 and loads nothing.
			if(reload)
				err = 50;
			else if(TI_FAMILY.IR3700 == myFamily && numBytes > 0 && numBytes > sizeof(uint)*2)
			{
				// get schema and struct size
				schemaVer = ser.U32FromBuffer(myblob, 0);
				ser.U32FromBuffer(myblob, 4);
		
				// Only schema 4 gets a loader; any other version leaves err at 13 and returns -1.
				if(schemaVer == 4)
				{
					try {
						// The segment passes itself as data host, and the V4 loader later casts
						// that host back to DataSegment.
						m_thumbnailData.reset(new PritaraThumbnailData_V4(this, myFamily, data));
					} catch (OutOfMemoryException) {
						m_thumbnailData.reset(null);
					}
					if(m_thumbnailData.Get() == null)
					{	
						err = 8;
					}
					else
					{
						thumbnailBlobLen = m_thumbnailData.op_MemberSelection().LoadFromTopLevelData(data, reload, ref err);
					}
				}
			}

			if(0 != err)
				m_thumbnailData.reset(null);

			GC.KeepAlive(this);
			// Returns the data size in bytes on success, or -1.
			return(thumbnailBlobLen);
		}

		public override bool SupportsDirectToFileSerialization()
		{
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{ 
				try
				{
					base.Dispose(true);
				}
				finally
				{
					((IDisposable)m_thumbnailData).Dispose();
				}
			}
			else
				base.Dispose(false);
		}
	}

	// ____________________________________________________________
	// PritaraThumbnailDataSegmentSourceControlImage -> represents source control image data
	// ____________________________________________________________
	internal class PritaraThumbnailDataSegmentSourceControlImage : PritaraThumbnailDataSegment
	{
		public PritaraThumbnailDataSegmentSourceControlImage(DemandLoad_Interface loader) : base(loader) {}

		public override IIRRelatedData GetDataInterface()
		{ 
			PritaraThumbnailDataRoot thumbnailData = m_thumbnailData.Get() == null ? null : m_thumbnailData.Get();
			GC.KeepAlive(this);
			return thumbnailData;
		}

		/// <summary>
		/// This is the only behaviour that differs from the base segment: the segment type it
		/// reports.
		/// </summary>
		public override SegmentType GetSegmentType()
		{ 
			return SegmentType.SegmentType_SourceControlImage; 
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
				base.Dispose(true);
			else
				base.Dispose(false);
		}
	}
}
