/*
 * Base for thumbnail payloads. It reads width, height and blob format from a V1 header that lives
 * either in a separately held header block or at the start of the IS2 data. Each getter returns 0
 * when no header is found. GetThumbnailImage returns null and SetThumbnailImage returns 50 at this
 * level. Dispose releases the base and then the header block.
 */
namespace Selmetra.Thermography.IS2
{
	using Selmetra.Thermography.IRAccess;

	using Selmetra.Thermography.LibSupport1;
	using SmartHandles;

	using Selmetra.Thermography.IRData;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Runtime;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

	internal abstract partial class NemesisThumbnailDataRoot : IS2DataProxy, IThumbnailImageData
	{

		/// <summary>
		/// Byte offset into the IS2 data where the pixel blob begins; serialization writes from
		/// here to the end of the data.
		/// </summary>
		protected uint m_thumbnailDataBlobOffset;

		/// <summary>
		/// Optional separate header copy; when it is empty, the header is read from the IS2 data
		/// itself.
		/// </summary>
		protected readonly MemoryBlockHandle m_thumbnailDataHeader;

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool IsInitialized()
		{
			bool initialized;
			// Both a header and the data pointer are required; a header alone is not enough.
			if (GetThumbnailDataHeader() != null && this.GetIS2DataPtr() != null)
			{
				initialized = true;
			}
			else
			{
				initialized = false;
			}
			return initialized;
		}

		public virtual unsafe ushort GetThumbnailImageWidth()
		{
			THUMBNAIL_DATA_HEADER_V1* header;
			int width;
			header = (THUMBNAIL_DATA_HEADER_V1*)GetThumbnailDataHeader();
			if (header == null)
			{
				width = 0;
			}
			else
			{
				width = header->Width;
			}
			// The header value is narrowed to 16 bits on return.
			return (ushort)width;
		}

		public virtual unsafe ushort GetThumbnailImageHeight()
		{
			THUMBNAIL_DATA_HEADER_V1* header;
			int height;
			header = (THUMBNAIL_DATA_HEADER_V1*)GetThumbnailDataHeader();
			if (header == null)
			{
				height = 0;
			}
			else
			{
				height = header->Height;
			}
			return (ushort)height;
		}

		public virtual unsafe int GetThumbnailImageBlobFormat()
		{
			THUMBNAIL_DATA_HEADER_V1* header;
			int blobFormat;
			header = (THUMBNAIL_DATA_HEADER_V1*)GetThumbnailDataHeader();
			if (header == null)
			{
				blobFormat = 0;
			}
			else
			{
				blobFormat = header->BlobFormat;
			}
			return blobFormat;
		}

		public virtual Bitmap GetThumbnailImage()
		{
			return null;
		}

		public virtual int SetThumbnailImage(Bitmap bmp)
		{
			return 50;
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
					try
					{
						base.Dispose(true);
					}
					finally
					{
						m_thumbnailDataHeader.Dispose();
					}
				}
			}
			else
			{
				base.Dispose(false);
			}

		}

		protected unsafe void* GetThumbnailDataHeader()
		{
			void* header;
			// A separate header block takes priority over the copy at the start of the data.
			if (m_thumbnailDataHeader.get() != null)
			{
				header = m_thumbnailDataHeader.op_MemberSelection().GetMemoryPtrDirect();
			}
			else
			{
				header = this.GetIS2DataPtr();
			}
			return header;
		}
	}
}
