/*
 * Reads, checks and writes three segment kinds of a thermography file: a fixed 1280x1024, 16-bit
 * visible-light control image, a center box record and a camera info record. Each
 * LoadFromTopLevelData reads 16-bit header fields at fixed byte offsets through the loader's data
 * serializer and checks version and sizes. On any failure it sets err to 13 and returns -1; on
 * success it returns the number of bytes consumed. The control image keeps the whole loaded buffer
 * plus an offset to its pixel data, and SerializeToFile rewrites the 20-byte header into that same
 * buffer before writing it out. The center box and camera info build a fresh buffer from their
 * fields in GetSerializedSegmentData.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
	/// <summary>
	/// Serialization implementation for the Control image segment
	/// </summary>
	internal partial class ControlImageSegmentFlexCam : DataSegment, IControlImageFlexCam
	{
		private const ushort CONTROL_IMAGE_WIDTH = 1280;

		private const ushort CONTROL_IMAGE_HEIGHT = 1024;

		/// <summary>
		/// Equals 1280 * 1024; at two bytes per pixel an uncompressed image takes 2621440 bytes,
		/// the literal used for raw image size throughout.
		/// </summary>
		private const int NUM_PIXELS = 1310720;

		/// <summary>
		/// Only 0 (raw pixels) and 1 (three 32-bit sizes followed by their payloads) pass the
		/// loader's checks.
		/// </summary>
		protected ushort m_compressionType;

		protected short m_xParallax;

		protected short m_yParallax;

		protected ushort m_irLensType;

		protected byte m_alphaLevel;

		/// <summary>
		/// Stays -1 for version 1; for version 2 it is 20, where the descriptor's 32-bit size field
		/// starts.
		/// </summary>
		protected int m_vlSensorDescriptorOffset;

		protected int m_vlSensorDescriptorSize;

		/// <summary>
		/// Set to true by every successful load; GetValidInMemoryRepresentationSize reads the
		/// compressed size triple only while this is true.
		/// </summary>
		protected bool m_dataIsInStorageFormat;

		protected bool m_pipMode;

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsInitialized()
		{
			// Only segment versions 1 and 2 count as initialized, so serialization and pixel
			// access fail with 5023 until a load has stored one of them.
			byte b = ((((GetSegmentVer() == 1 ? 1 : 0) | (GetSegmentVer() == 2 ? 1 : 0)) == 0) ? ((byte)0) : ((byte)1));
			return b != 0;
		}

		public override IIRRelatedData GetDataInterface()
		{
			return this;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool SupportsDirectToFileSerialization()
		{
			return true;
		}

		public override SegmentType GetSegmentType()
		{
			return SegmentType.Control_Image_Full_Res;
		}

		public override ushort GetSegmentVer()
		{
			ushort result = (ushort)m_segmentVersion;
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Header layout, 2 bytes each from offset 0: version, alpha, PIP flag, X parallax, Y
		/// parallax, lens type, height, width, bits per pixel, compression type. On success the
		/// buffer is taken over from data, so the caller's handle is left empty.
		/// </summary>
		public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
		{
			byte* buffer = (byte*)data.op_MemberSelection().GetMemoryPtrDirect();
			int bufferSize = (int)data.op_MemberSelection().GetNumAllocatedBytes();
			// 20 bytes is the fixed header; anything shorter is rejected before any field is read.
			if (bufferSize > 0 && bufferSize >= 20)
			{
				int sensorDescriptorOffset = -1;
				int sensorDescriptorSize = 0;
				ushort version = m_loader.GetDataSerializer().U16FromBuffer(buffer, 0);
				ushort alphaLevel = m_loader.GetDataSerializer().U16FromBuffer(buffer, 2);
				ushort pipMode = m_loader.GetDataSerializer().U16FromBuffer(buffer, 4);
				short xParallax = m_loader.GetDataSerializer().S16FromBuffer(buffer, 6);
				short yParallax = m_loader.GetDataSerializer().S16FromBuffer(buffer, 8);
				ushort irLensType = m_loader.GetDataSerializer().U16FromBuffer(buffer, 10);
				ushort height = m_loader.GetDataSerializer().U16FromBuffer(buffer, 12);
				ushort width = m_loader.GetDataSerializer().U16FromBuffer(buffer, 14);
				ushort bitsPerPixel = m_loader.GetDataSerializer().U16FromBuffer(buffer, 16);
				ushort compressionType = m_loader.GetDataSerializer().U16FromBuffer(buffer, 18);
				int offset = 20;
				int dataOffset;
				switch (version)
				{
				case 1:
				case 2:
					// Only the full 1280x1024 size at 16 bits per pixel is accepted; any other
					// geometry fails with 13.
					if (height == 1024 && width == 1280)
					{
						if (bitsPerPixel != 16)
						{
							err = 13;
							return -1;
						}
						switch (compressionType)
						{
						case 0:
						case 1:
							// Version 2 adds a 32-bit descriptor size at byte 20 and the
							// descriptor after it, so the image starts at 24 + size. For example,
							// a size of 100 puts the image at byte 124.
							if (version == 2)
							{
								if (24 > bufferSize)
								{
									err = 13;
									return -1;
								}
								sensorDescriptorOffset = 20;
								sensorDescriptorSize = (int)m_loader.GetDataSerializer().U32FromBuffer(buffer, 20);
								// Comparing against bufferSize - 24 ensures the whole descriptor
								// fits after its size field, and the negative check rejects sizes
								// at or above 2^31 once cast to int.
								if (sensorDescriptorSize < 0 || sensorDescriptorSize > bufferSize - 24)
								{
									err = 13;
									GC.KeepAlive(this);
									return -1;
								}
								offset = sensorDescriptorSize + 24;
							}
							if (compressionType == 0)
							{
								if (offset + 2621440 > bufferSize)
								{
									err = 13;
									return -1;
								}
								dataOffset = offset;
								offset += 2621440;
							}
							else
							{
								// Compressed data needs at least the 12-byte size triple. Each
								// size must be nonzero and at most NUM_PIXELS, so their sum stays
								// at most 3932160 and cannot overflow int.
								if (offset + 12 > bufferSize)
								{
									err = 13;
									return -1;
								}
								// dataOffset points at the size triple, not past it;
								// GetValidInMemoryRepresentationSize later re-reads the three
								// sizes from this offset.
								dataOffset = offset;
								uint size1 = m_loader.GetDataSerializer().U32FromBuffer(buffer, offset);
								offset += 4;
								uint size2 = m_loader.GetDataSerializer().U32FromBuffer(buffer, offset);
								offset += 4;
								uint size3 = m_loader.GetDataSerializer().U32FromBuffer(buffer, offset);
								offset += 4;
								if (size1 == 0 || size2 == 0 || size3 == 0 || size1 > NUM_PIXELS || size2 > NUM_PIXELS || size3 > NUM_PIXELS)
								{
									err = 13;
									GC.KeepAlive(this);
									return -1;
								}
								// For example, with version 1 and sizes 1000, 2000 and 3000,
								// offset is 32 after the triple and dataEnd is 6032.
								int dataEnd = offset + (int)(size3 + size2 + size1);
								if (dataEnd > bufferSize)
								{
									err = 13;
									return -1;
								}
								offset = dataEnd;
							}
							// A reload must keep the version and descriptor layout already stored.
							// The header values read this time are not stored, and only the cached
							// buffer is replaced.
							if (reload)
							{
								if (GetSegmentVer() != version || m_vlSensorDescriptorOffset != sensorDescriptorOffset || m_vlSensorDescriptorSize != sensorDescriptorSize)
								{
									err = 13;
									return -1;
								}
							}
							else
							{
								m_segmentVersion = version;
								m_compressionType = compressionType;
								m_xParallax = xParallax;
								m_yParallax = yParallax;
								m_pipMode = pipMode != 0;
								m_irLensType = irLensType;
								m_alphaLevel = (byte)alphaLevel;
								m_vlSensorDescriptorOffset = sensorDescriptorOffset;
								m_vlSensorDescriptorSize = sensorDescriptorSize;
							}
							m_dataIsInStorageFormat = true;
							// Takes ownership of the caller's block; the cached offsets below are
							// relative to its start.
							m_cachedData.reset(data.release());
							m_cachedDataOffset = dataOffset;
							m_cachedDataCookie = 0L;
							err = 0;
							return offset;
						}
						err = 13;
						return -1;
					}
					err = 13;
					return -1;
				}
				err = 13;
				GC.KeepAlive(this);
				return -1;
			}
			err = 13;
			GC.KeepAlive(this);
			return -1;
		}

		/// <summary>
		/// Requires a non-null stream and a non-negative offset (else 87) and an initialized
		/// segment (else 5023). ChangeVLDataFormat(true) must return 0 before the cached buffer is
		/// written out as the segment.
		/// </summary>
		public override unsafe int SerializeToFile(BufferedIO outStream, int outStreamOffset, ref int err)
		{
			if (outStream != null && outStreamOffset >= 0)
			{
				if (!IsInitialized())
				{
					err = 5023;
					return -1;
				}
				int formatResult = ChangeVLDataFormat(true);
				err = formatResult;
				if (formatResult != 0)
				{
					return -1;
				}
				// The size is taken before the header is rewritten; it covers the header, any
				// version 2 descriptor and the image data as currently cached.
				int validInMemoryRepresentationSize = GetValidInMemoryRepresentationSize();
				byte* memoryPtrDirect = (byte*)m_cachedData.op_MemberSelection().GetMemoryPtrDirect();
				// Only the 20-byte header is overwritten in place; a version 2 descriptor and the
				// image bytes are written as they sit in the cached buffer.
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 0, GetSegmentVer());
				ushort alphaLevel = GetAlphaLevel();
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 2, alphaLevel);
				int pipValue;
				if (!m_pipMode)
				{
					pipValue = 0;
				}
				else
				{
					pipValue = 1;
				}
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 4, (ushort)pipValue);
				m_loader.GetDataSerializer().S16ToBuffer(memoryPtrDirect, 6, m_xParallax);
				m_loader.GetDataSerializer().S16ToBuffer(memoryPtrDirect, 8, m_yParallax);
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 10, m_irLensType);
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 12, GetHeight());
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 14, GetWidth());
				// Bits per pixel is always written as 16, the only value the loader accepts.
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 16, 16);
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 18, m_compressionType);
				GetSegmentVer();
				// Writing starts at byte 0 of the cached buffer, because the header is the
				// buffer's start and m_cachedDataOffset counts from there.
				int writeResult = outStream.Write(memoryPtrDirect, validInMemoryRepresentationSize, outStreamOffset, true);
				err = writeResult;
				if (writeResult != 0)
				{
					GC.KeepAlive(this);
					return -1;
				}
				return validInMemoryRepresentationSize;
			}
			err = 87;
			return -1;
		}

		public virtual ushort GetWidth()
		{
			return 1280;
		}

		public virtual ushort GetHeight()
		{
			return 1024;
		}

		public virtual ushort GetPixelSize()
		{
			return 2;
		}

		public virtual unsafe void* GetImageDataPtrDirect(ref int err)
		{
			return GetImageDataRGB565Direct(ref err);
		}

		/// <summary>
		/// ChangeVLDataFormat(false) runs first. The returned pointer addresses the pixels inside
		/// the cached buffer and is valid only while that buffer stays owned by this segment.
		/// </summary>
		public virtual unsafe ushort* GetImageDataRGB565Direct(ref int err)
		{
			if (!IsInitialized())
			{
				err = 5023;
				return null;
			}
			int formatResult = ChangeVLDataFormat(false);
			if (formatResult != 0)
			{
				err = formatResult;
				return null;
			}
			err = 0;
			int cachedDataOffset = m_cachedDataOffset;
			return (ushort*)((byte*)m_cachedData.op_MemberSelection().GetMemoryPtrDirect() + cachedDataOffset);
		}

		public virtual byte GetAlphaLevel()
		{
			// Clamps to the range 0..31 on read as well as on write, so a loaded alpha of 40 is
			// reported as 31.
			byte result = Math.Min(m_alphaLevel, (byte)31);
			GC.KeepAlive(this);
			return result;
		}

		public virtual byte SetAlphaLevel(byte alphaLevel)
		{
			m_alphaLevel = alphaLevel;
			if (alphaLevel > 31)
			{
				m_alphaLevel = 31;
			}
			return m_alphaLevel;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetPIPMode()
		{
			return m_pipMode;
		}

		public virtual void SetPIPMode([MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			m_pipMode = pipMode;
		}

		public virtual short GetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			return m_xParallax;
		}

		public virtual void SetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short xParallax)
		{
			m_xParallax = xParallax;
		}

		public virtual short GetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			return m_yParallax;
		}

		public virtual void SetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short yParallax)
		{
			m_yParallax = yParallax;
		}

		public virtual IRLENS_TYPE GetIRLensType()
		{
			// The top bit of the stored lens type is masked off, so a stored 0x8003 maps to 3.
			return (IRLENS_TYPE)(m_irLensType & 0x7FFF);
		}

		/// <summary>
		/// Fills chData with one byte per pixel: each 16-bit pixel is shifted right by shift and
		/// masked. For example, shift 11 and mask 0x1F turn pixel 0xF800 into 31. chData must hold
		/// at least NUM_PIXELS bytes, and the cached data must be raw pixels.
		/// </summary>
		protected unsafe void GetColorChannelData(MemoryBlock chData, byte shift, byte mask)
		{
			int cachedDataOffset = m_cachedDataOffset;
			ushort* pixels = (ushort*)((byte*)m_cachedData.op_MemberSelection().GetMemoryPtrDirect() + cachedDataOffset);
			byte* channel = (byte*)chData.GetMemoryPtrDirect();
			int index = 0;
			do
			{
				channel[index] = (byte)((byte)(pixels[index] >> shift) & mask);
				index++;
			}
			while (index < NUM_PIXELS);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// For example, version 1 gives 2621460; version 2 with a 100-byte descriptor gives 20 +
		/// 100 + 2621440 + 16 = 2621576.
		/// </summary>
		protected int GetUncompressedSize()
		{
			if (GetSegmentVer() == 1)
			{
				return 2621440 + 20;
			}
			return 20 + m_vlSensorDescriptorSize + 2621440 + 16;
		}

		protected unsafe int GetValidInMemoryRepresentationSize()
		{
			// The header is 20 bytes for version 1, and 24 plus the descriptor for version 2,
			// counting its 4-byte size field.
			int headerSize = ((GetSegmentVer() == 1) ? 0 : (m_vlSensorDescriptorSize + 4)) + 20;
			int size;
			if (!m_dataIsInStorageFormat)
			{
				size = headerSize + 2621440;
			}
			else if (m_compressionType == 1)
			{
				int cachedDataOffset = m_cachedDataOffset;
				byte* buffer = (byte*)m_cachedData.op_MemberSelection().GetMemoryPtrDirect() + cachedDataOffset;
				uint size1 = m_loader.GetDataSerializer().U32FromBuffer(buffer, 0);
				uint size2 = m_loader.GetDataSerializer().U32FromBuffer(buffer, 4);
				uint size3 = m_loader.GetDataSerializer().U32FromBuffer(buffer, 8);
				// For a compressed image the 12-byte size triple and the three payloads follow the
				// header. For example, version 1 with sizes 1000, 2000 and 3000 gives 20 + 6000 +
				// 12 = 6032, the same end offset the loader computed.
				size = headerSize + (int)(size3 + size2 + size1) + 12;
			}
			else
			{
				size = headerSize + 2621440;
			}
			GC.KeepAlive(this);
			return size;
		}

		protected static int GetMinSegmentSize()
		{
			return 20;
		}
	}

	/// <summary>
	/// Serialization implementation for the Gladiator center box data
	/// </summary>
	internal partial class GladiatorCenterBoxDataSegment : DataSegment, IGladiatorCenterbox
	{
		protected ushort m_MinWidth;

		protected ushort m_MinHeight;

		protected ushort m_MaxWidth;

		protected ushort m_MaxHeight;

		protected ushort m_CenterboxFlags;

		/// <summary>
		/// Right and bottom hold the values read from the file, which GetRectangle treats as
		/// inclusive edges.
		/// </summary>
		protected Rectangle m_centerboxCoordinates;

		public override int GetSegmentSize(int fileOffset)
		{
			return 24;
		}

		public override SegmentType GetSegmentType()
		{
			return SegmentType.Gladiator_CenterBox;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsInitialized()
		{
			return true;
		}

		/// <summary>
		/// Fixed 24-byte layout: version (must be 0), min and max width and height, flags at 14,
		/// and left, top, right and bottom at 16 to 22. The values at offsets 2 and 12 are read and
		/// discarded.
		/// </summary>
		public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
		{
			byte* buffer = (byte*)data.op_MemberSelection().GetMemoryPtrDirect();
			int bufferSize = (int)data.op_MemberSelection().GetNumAllocatedBytes();
			// GetMinSegmentSize(0) is 24, so a short buffer is rejected before the version is
			// checked.
			if (bufferSize > 0 && bufferSize >= (int)GetMinSegmentSize(0))
			{
				ushort version = m_loader.GetDataSerializer().U16FromBuffer(buffer, 0);
				if (version != 0)
				{
					err = 13;
					GC.KeepAlive(this);
					return -1;
				}
				m_loader.GetDataSerializer().U16FromBuffer(buffer, 2);
				m_MinWidth = m_loader.GetDataSerializer().U16FromBuffer(buffer, 4);
				m_MinHeight = m_loader.GetDataSerializer().U16FromBuffer(buffer, 6);
				m_MaxWidth = m_loader.GetDataSerializer().U16FromBuffer(buffer, 8);
				m_MaxHeight = m_loader.GetDataSerializer().U16FromBuffer(buffer, 10);
				m_loader.GetDataSerializer().U16FromBuffer(buffer, 12);
				m_CenterboxFlags = m_loader.GetDataSerializer().U16FromBuffer(buffer, 14);
				ushort left = m_loader.GetDataSerializer().U16FromBuffer(buffer, 16);
				ushort top = m_loader.GetDataSerializer().U16FromBuffer(buffer, 18);
				ushort right = m_loader.GetDataSerializer().U16FromBuffer(buffer, 20);
				ushort bottom = m_loader.GetDataSerializer().U16FromBuffer(buffer, 22);
				// FromLTRB sets width = right - left; file values left 10 and right 19 give a
				// stored width of 9.
				Rectangle centerboxCoordinates = Rectangle.FromLTRB(left, top, right, bottom);
				m_centerboxCoordinates = centerboxCoordinates;
				err = 0;
				GC.KeepAlive(this);
				return 24;
			}
			err = 13;
			GC.KeepAlive(this);
			return -1;
		}

		public override unsafe MemoryBlock GetSerializedSegmentData(int fileOffset, ref int err)
		{
			using (MemoryBlockHandle segmentData = new MemoryBlockHandle(AllocateMemForSerialization(fileOffset, ref err)))
			{
				if (err != 0)
				{
					GC.KeepAlive(this);
					return null;
				}
				byte* memoryPtrDirect = (byte*)segmentData.op_MemberSelection().GetMemoryPtrDirect();
				segmentData.op_MemberSelection().GetNumAllocatedBytes();
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 0, GetSegmentVer());
				// Offsets 2 and 12 are always written as zero, matching the values the loader
				// ignores.
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 2, 0);
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 4, m_MinWidth);
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 6, m_MinHeight);
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 8, m_MaxWidth);
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 10, m_MaxHeight);
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 12, 0);
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 14, m_CenterboxFlags);
				// The casts to ushort keep only the low 16 bits, so coordinates outside 0..65535
				// do not round-trip.
				ushort x = (ushort)m_centerboxCoordinates.Left;
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 16, x);
				ushort y = (ushort)m_centerboxCoordinates.Top;
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 18, y);
				ushort right = (ushort)m_centerboxCoordinates.Right;
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 20, right);
				ushort bottom = (ushort)m_centerboxCoordinates.Bottom;
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 22, bottom);
				if (err != 0)
				{
					GC.KeepAlive(this);
					return null;
				}
				// release detaches the block from the handle, so the using block does not dispose
				// it and the caller becomes its owner.
				MemoryBlock result = segmentData.release();
				GC.KeepAlive(this);
				return result;
			}
		}

		public virtual ushort GetSegmentVersion()
		{
			return (ushort)m_segmentVersion;
		}

		public virtual ushort GetMinWidth()
		{
			return m_MinWidth;
		}

		public virtual ushort GetMinHeight()
		{
			return m_MinHeight;
		}

		public virtual ushort GetMaxWidth()
		{
			return m_MaxWidth;
		}

		public virtual ushort GetMaxHeight()
		{
			return m_MaxHeight;
		}

		public virtual ushort GetCenterboxFlags()
		{
			return m_CenterboxFlags;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SetCenterboxFlags(ushort value)
		{
			m_CenterboxFlags = value;
			return true;
		}

		/// <summary>
		/// Converts the inclusive stored edges to Rectangle's exclusive ones: stored left 10 and
		/// right 19 give width 10.
		/// </summary>
		public virtual Rectangle GetRectangle()
		{
			Rectangle rectangle = default(Rectangle);
			int bottom = m_centerboxCoordinates.Bottom + 1;
			int right = m_centerboxCoordinates.Right + 1;
			rectangle = Rectangle.FromLTRB(m_centerboxCoordinates.Left, m_centerboxCoordinates.Top, right, bottom);
			GC.KeepAlive(this);
			return rectangle;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SetRectangle(Rectangle newArea)
		{
			// The inverse of GetRectangle: an input width of 10 from left 10 is stored with right
			// 19, so setting and getting a rectangle round-trips it.
			Rectangle rectangle = Rectangle.FromLTRB(newArea.Left, newArea.Top, newArea.Right - 1, newArea.Bottom - 1);
			m_centerboxCoordinates = rectangle;
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Only version 0 has a layout, 24 bytes; any other version yields 0.
		/// </summary>
		protected static uint GetMinSegmentSize(ushort ver)
		{
			uint result;
			if (ver == 0)
			{
				result = 24u;
			}
			else
			{
				result = 0u;
			}
			return result;
		}
	}

	/// <summary>
	/// Serialization implementation for the Gladiator CameraInfo segment
	/// </summary>
	internal partial class GladiatorCameraInfoDataSegment : CameraInfoDataSegment
	{
		/// <summary>
		/// -1 means no calibration date has been set; IsInitialized reports true only once this
		/// value is zero or more.
		/// </summary>
		protected long m_CalibrationDate64 = -1L;

		public GladiatorCameraInfoDataSegment(DemandLoad_Interface loader)
			: base(loader)
		{
		}

		public override int GetSegmentSize(int fileOffset)
		{
			// The 22 fixed bytes are version (2), calibration date (8), serial number (4), OCA
			// version (4) and DSP version (4); the four strings follow.
			int size = CalcSegmentSizeForStrings(m_CompanyName.get(), m_ModelName.get(), m_LensDescription.get(), m_LensModelSerialNumber.get()) + 22;
			GC.KeepAlive(this);
			return size;
		}

		public override SegmentType GetSegmentType()
		{
			return SegmentType.Camera_Info;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsInitialized()
		{
			byte b = ((!(m_CalibrationDate64 >= 0)) ? ((byte)0) : ((byte)1));
			return b != 0;
		}

		public override unsafe MemoryBlock GetSerializedSegmentData(int fileOffset, ref int err)
		{
			using (MemoryBlockHandle segmentData = new MemoryBlockHandle(AllocateMemForSerialization(fileOffset, ref err)))
			{
				if (err != 0)
				{
					GC.KeepAlive(this);
					return null;
				}
				byte* memoryPtrDirect = (byte*)segmentData.op_MemberSelection().GetMemoryPtrDirect();
				int numAllocatedBytes = (int)segmentData.op_MemberSelection().GetNumAllocatedBytes();
				m_loader.GetDataSerializer().U16ToBuffer(memoryPtrDirect, 0, GetSegmentVer());
				long encodedCalDate = m_CalibrationDate64;
				m_loader.GetDataSerializer().S64ToBuffer(memoryPtrDirect, 2, encodedCalDate);
				uint serialNumber = m_SerialNumber;
				m_loader.GetDataSerializer().U32ToBuffer(memoryPtrDirect, 10, serialNumber);
				uint ocaVersion = m_OCAVersion;
				m_loader.GetDataSerializer().U32ToBuffer(memoryPtrDirect, 14, ocaVersion);
				uint dspVersion = m_DSPVersion;
				m_loader.GetDataSerializer().U32ToBuffer(memoryPtrDirect, 18, dspVersion);
				// The four strings are packed back to back after byte 22. Each call is given the
				// space that remains, and the chain stops at the first negative return. Whether
				// the buffer is returned is decided only by err.
				int written = CopyStringToSerBuffer(memoryPtrDirect + 22, numAllocatedBytes - 22, m_CompanyName.get(), false, ref err);
				if (written >= 0)
				{
					int offset = written + 22;
					written = CopyStringToSerBuffer(memoryPtrDirect + offset, numAllocatedBytes - offset, m_ModelName.get(), false, ref err);
					if (written >= 0)
					{
						offset = written + offset;
						written = CopyStringToSerBuffer(memoryPtrDirect + offset, numAllocatedBytes - offset, m_LensDescription.get(), false, ref err);
						if (written >= 0)
						{
							offset = written + offset;
							CopyStringToSerBuffer(memoryPtrDirect + offset, numAllocatedBytes - offset, m_LensModelSerialNumber.get(), false, ref err);
						}
					}
				}
				if (err != 0)
				{
					GC.KeepAlive(this);
					return null;
				}
				MemoryBlock result = segmentData.release();
				GC.KeepAlive(this);
				return result;
			}
		}

		public override TI_FAMILY GetTIDeviceFamily()
		{
			return TI_FAMILY.TI_OMAPL138;
		}

		public override uint GetImageTimestampInSecondsSince1970()
		{
			return 0u;
		}

		public override long GetImageTimestampInWindowsFormat()
		{
			return -1L;
		}

		public override long GetCalibrationDateInWindowsFormat()
		{
			long calDateWinFormat = -1L;
			if (ConvertCalibrationDate2WindowsFormat(m_CalibrationDate64, ref calDateWinFormat))
			{
				GC.KeepAlive(this);
				return calDateWinFormat;
			}
			return -1L;
		}

		public override ulong GetEncodedCalibrationDate64()
		{
			// An unset date of -1 is returned as 0xFFFFFFFFFFFFFFFF.
			return (ulong)m_CalibrationDate64;
		}

		public override ulong GetEncodedSerialNumber64()
		{
			return base.GetEncodedSerialNumber64();
		}

		protected static uint GetMinSegmentSize(ushort ver)
		{
			if (ver != 0)
			{
				return 0u;
			}
			return (uint)(CalcSegmentSizeForStrings(null, null, null, null) + 22);
		}

		/// <summary>
		/// Decodes the packed date into year, month and day, then converts it with the epoch forced
		/// to 0. February 29 in a year not divisible by 4 has the year raised by year % 4 before
		/// conversion. Returns false, leaving -1, when decoding fails or the conversion gives a
		/// negative value.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected static bool ConvertCalibrationDate2WindowsFormat(long encodedCalDate, ref long calDateWinFormat)
		{
			ushort year = 0;
			byte month = 0;
			byte day = 0;
			uint epoch = 0u;
			calDateWinFormat = -1L;
			if (!DecodeDate(encodedCalDate, ref year, ref month, ref day, ref epoch))
			{
				return false;
			}
			epoch = 0u;
			if (2 == month && 29 == day)
			{
				int remainder = year % 4;
				if (0 != remainder)
				{
					year = (ushort)(year + remainder);
				}
			}
			long winFileTime = DateTimeToWinFileTime(year, month, day, epoch);
			if (winFileTime < 0)
			{
				return false;
			}
			calDateWinFormat = winFileTime;
			return true;
		}
	}
}
