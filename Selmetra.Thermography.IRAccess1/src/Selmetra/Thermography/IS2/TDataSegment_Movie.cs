/*
 * Gives read, write and radiometric access to a thermal movie held in one IS2 byte buffer: a
 * 48-byte video header followed by variable-size frames, each with its own 60-byte header before
 * its pixels. Most reads use fixed byte offsets into that buffer, so the setters change the same
 * bytes that SerializeToFile writes out. Frames are located through an unmanaged lookup table that
 * ExtractFrameLookupTable builds on first need, or by walking frame sizes when there is no table.
 * Decoded frames are converted from scaled 16-bit values to Celsius floats and kept in a small
 * frame cache keyed by frame number. The energy and temperature conversions read two lookup tables
 * filled by InitTempTable.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;
namespace Selmetra.Thermography.IS2
{
	internal partial class TDataSegment_Movie : DataSegment, IRAccess.CompassData, IRData.IIRTemperatureData
	{
		/// <summary>
		/// Models the measured signal as transmission × emissivity × W(target) + transmission × (1
		/// − emissivity) × W(background) + (1 − transmission) × W(atmosphere), where each W is
		/// looked up from the temperature/energy tables. The atmosphere term always uses the fixed
		/// AtmosphereTempC of 22 °C. Example: emissivity 1 and transmission 1 reduce the result to
		/// W(target) alone.
		/// </summary>
		public virtual unsafe System.Single EnergyFromTempC(System.Int32 frameIndex, System.Single tempC_Target, System.Single em_Orig, System.Single bgTempC_Orig, System.Single transmissionCoeff_Orig)
		{
			// Only the temperature table is checked before InitTempTable runs; the energy table is
			// read right after with no separate check.
			if (m_TemperatureTable.@get() == null)
			{
				InitTempTable();
			}
			double bgEnergy = Interpolate(m_TemperatureTable.@get(), m_EnergyTable.@get(), bgTempC_Orig);
			double emissivity = em_Orig;
			double atmosphereEnergy = Interpolate(m_TemperatureTable.@get(), m_EnergyTable.@get(), AtmosphereTempC);
			double targetEnergy = Interpolate(m_TemperatureTable.@get(), m_EnergyTable.@get(), tempC_Target);
			return (float)(targetEnergy * (transmissionCoeff_Orig * emissivity)
				+ (1d - emissivity) * transmissionCoeff_Orig * bgEnergy
				+ (1d - transmissionCoeff_Orig) * atmosphereEnergy);
		}
		public virtual unsafe System.Single TempCFromEnergy(System.Int32 frameIndex, System.Single energy_Target, System.Single em, System.Single bgTempC, System.Single transmissionCoeff)
		{
			if (m_TemperatureTable.@get() == null)
			{
				InitTempTable();
			}
			double bgEnergy = Interpolate(m_TemperatureTable.@get(), m_EnergyTable.@get(), bgTempC);
			double atmosphereEnergy = Interpolate(m_TemperatureTable.@get(), m_EnergyTable.@get(), AtmosphereTempC);
			// Solves the EnergyFromTempC model for W(object) by removing the background and
			// atmosphere terms and dividing by emissivity × transmission. If either is zero, the
			// divisor is zero, and the value handed to Interpolate is not finite in double
			// arithmetic.
			double objectEnergy = (energy_Target - (1d - em) * transmissionCoeff * bgEnergy - (1d - transmissionCoeff) * atmosphereEnergy)
				* (1d / ((double)em * (double)transmissionCoeff));
			// Uses the tables with their roles swapped, so the interpolation maps energy back to
			// temperature.
			return Interpolate(m_EnergyTable.@get(), m_TemperatureTable.@get(), (float)objectEnergy);
		}
		public virtual unsafe System.Single GetEmissivity()
		{
			// When there is no IS2 buffer these getters return fallback values rather than
			// failing. Emissivity and transmission fall back to 0, and the background temperature
			// falls back to the constant below.
			byte* pHeader = (byte*)GetHeaderDataPtr_V1();
			if (pHeader == null)
			{
				return 0f;
			}
			return *(float*)(pHeader + VideoHeader_EmissivityOffset);
		}
		public virtual unsafe System.Single GetBgTempC()
		{
			byte* pHeader = (byte*)GetHeaderDataPtr_V1();
			if (pHeader == null)
			{
				return -274.15f;
			}
			return *(float*)(pHeader + VideoHeader_BgTempOffset);
		}
		public virtual unsafe System.Single GetTransmissionCorrectionCoefficient()
		{
			byte* pHeader = (byte*)GetHeaderDataPtr_V1();
			if (pHeader == null)
			{
				return 0f;
			}
			return *(float*)(pHeader + VideoHeader_TransmissionOffset);
		}
		/// <summary>
		/// The setters write straight into the header bytes of the IS2 buffer and do no null check,
		/// so a header must already exist. Because SerializeToFile writes that same buffer, a new
		/// value is included the next time the segment is saved.
		/// </summary>
		public virtual unsafe System.Single SetEmissivity(System.Single value)
		{
			*(float*)((byte*)GetHeaderDataPtr_V1() + VideoHeader_EmissivityOffset) = value;
			return value;
		}
		public virtual unsafe System.Single SetBgTempC(System.Single value)
		{
			*(float*)((byte*)GetHeaderDataPtr_V1() + VideoHeader_BgTempOffset) = value;
			return value;
		}
		public virtual unsafe System.Single SetTransmissionCorrectionCoefficient(System.Single value)
		{
			*(float*)((byte*)GetHeaderDataPtr_V1() + VideoHeader_TransmissionOffset) = value;
			return value;
		}
		/// <summary>
		/// Humidity and distance have no fields in this movie header. The getters return constants,
		/// and the setters ignore their argument and return 0.
		/// </summary>
		public virtual System.Single GetHumidityPercent()
		{
			return 0f;
		}
		public virtual System.Single SetHumidityPercent(System.Int32 value)
		{
			return 0f;
		}
		public virtual System.Single GetDistanceMeters()
		{
			return 0f;
		}
		public virtual System.Single SetDistanceMeters(System.Int32 value)
		{
			return 0f;
		}
		public virtual System.Single GetHumidityTransmission()
		{
			return 1f;
		}
		/// <summary>
		/// Builds the frame lookup table on first use, then reads the time stored in the frame's
		/// table entry. An index outside the header's frame count returns 0, which looks the same
		/// as a frame stamped at time 0.
		/// </summary>
		public virtual unsafe System.Int32 GetMovieTimeOffsetInMilliseconds(System.Int32 frameIndex)
		{
			if (m_frameLookupTable == null)
			{
				T_VIDEO_V1* pHeader = GetHeaderDataPtr_V1();
				if (pHeader != null)
				{
					ExtractFrameLookupTable(pHeader);
				}
			}
			if (m_frameLookupTable == null)
			{
				return 0;
			}
			byte* pVideoHeader = (byte*)GetHeaderDataPtr_V1();
			// Casting to uint makes a negative index very large, so it also fails this bounds
			// check.
			if (pVideoHeader == null || (uint)frameIndex >= *(uint*)(pVideoHeader + VideoHeader_FrameCountOffset))
			{
				return 0;
			}
			byte* pEntry = (byte*)m_frameLookupTable + frameIndex * LookupEntrySize;
			return *(int*)(pEntry + LookupEntry_TimeOffsetOffset);
		}
		/// <summary>
		/// Re-expresses the stored pixels under new radiometric parameters and writes them into
		/// destination, which must be a TDataSegment_Movie or the cast throws. If all three
		/// parameters already match this segment's header, it returns true and leaves destination
		/// untouched.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U1)]
		public virtual unsafe System.Boolean Recalculate(System.Int32 frameIndex, IRData.IIRTemperatureData destination, System.Single emissivity_new, System.Single bgTempC_new, System.Single transmissionFactor_new)
		{
			if (destination == null)
			{
				return false;
			}
			byte* pHeader = (byte*)GetHeaderDataPtr_V1();
			float emissivity = GetEmissivity();
			float transmission = GetTransmissionCorrectionCoefficient();
			float bgTempC = GetBgTempC();
			if (emissivity == emissivity_new && bgTempC == bgTempC_new && transmission == transmissionFactor_new)
			{
				return true;
			}
			TDataSegment_Movie target = (TDataSegment_Movie)destination;
			// The new parameters go into the target header before its pixels are rewritten, so the
			// target afterwards describes its own data.
			target.SetBgTempC(bgTempC_new);
			target.SetTransmissionCorrectionCoefficient(transmissionFactor_new);
			target.SetEmissivity(emissivity_new);
			// Both pointers refer to the pixel block directly after the 48-byte header, not to a
			// frame found through GetFramePointer.
			short* pSourcePixels = GetStoredPixelDataPtr_V1();
			short* pDestPixels = target.GetStoredPixelDataPtr_V1();
			float scale = *(uint*)(pHeader + VideoHeader_ScaleOffset);
			uint pixelCount = (uint)(*(int*)(pHeader + VideoHeader_HeightOffset) * *(int*)(pHeader + VideoHeader_WidthOffset));
			for (uint i = 0; i < pixelCount; i++)
			{
				// Each pixel is converted to Celsius, turned into signal with the old parameters,
				// then back into Celsius with the new ones. Example: scale 100 and stored value
				// 2534 give 25.34 °C. The final short conversion truncates toward zero.
				float tempC = (float)(pSourcePixels[i] / (double)scale);
				float energy = EnergyFromTempC(frameIndex, tempC, emissivity, bgTempC, transmission);
				tempC = TempCFromEnergy(frameIndex, energy, emissivity_new, bgTempC_new, transmissionFactor_new);
				pDestPixels[i] = (short)(int)(float)((double)tempC * (double)scale);
			}
			return true;
		}
		[return:MarshalAs(UnmanagedType.U1)]
		public virtual unsafe System.Boolean GetCompassReadingValid_ImageTypeSpecific(System.Int32 frameIndex)
		{
			// The compass fields come from the per-frame header, so each frame carries its own
			// reading. A frame that cannot be located gives false, or −1 for the angles.
			byte* pFrame = (byte*)GetFramePointer(frameIndex);
			if (pFrame == null)
			{
				return false;
			}
			// Any nonzero int at this offset counts as a valid reading.
			return *(int*)(pFrame + Frame_CompassValidOffset) != 0;
		}
		public virtual unsafe System.Double GetCompassBearing_ImageTypeSpecific(System.Int32 frameIndex)
		{
			byte* pFrame = (byte*)GetFramePointer(frameIndex);
			if (pFrame == null)
			{
				return -1d;
			}
			return *(float*)(pFrame + Frame_CompassBearingOffset);
		}
		public virtual unsafe System.Double GetCompassPitch_ImageTypeSpecific(System.Int32 frameIndex)
		{
			byte* pFrame = (byte*)GetFramePointer(frameIndex);
			if (pFrame == null)
			{
				return -1d;
			}
			return *(float*)(pFrame + Frame_CompassPitchOffset);
		}
		[return:MarshalAs(UnmanagedType.U1)]
		public virtual System.Boolean GetCompassReadingValid(System.Int32 frameIndex)
		{
			return GetCompassReadingValid_ImageTypeSpecific(frameIndex);
		}
		public virtual System.Double GetCompassBearing(System.Int32 frameIndex)
		{
			return GetCompassBearing_ImageTypeSpecific(frameIndex);
		}
		public virtual System.Double GetCompassPitch(System.Int32 frameIndex)
		{
			return GetCompassPitch_ImageTypeSpecific(frameIndex);
		}
		private const Int32 ERROR_INVALID_DATA = 13;
		private const Int32 ERROR_INVALID_PARAMETER = 87;
		private const Int32 ERROR_INVALID_STATE = 5023;
		/// <summary>
		/// Fixed atmosphere temperature used in both radiometric conversions.
		/// </summary>
		private const System.Single AtmosphereTempC = 22f;
		/// <summary>
		/// Frame geometry that the uncompressed decoder and UpdateTemperatureDataSegment depend on;
		/// 160 × 120 gives 19200 pixels.
		/// </summary>
		private const Int32 MovieFrameWidth = 160;
		private const Int32 MovieFrameHeight = 120;
		/// <summary>
		/// Video header layout: all fields are 4 bytes wide. Scale is read as an unsigned int,
		/// while emissivity, transmission and background temperature are floats.
		/// </summary>
		private const Int32 VideoHeaderSize = 48;
		private const Int32 VideoHeader_CompressionOffset = 12;
		private const Int32 VideoHeader_FrameCountOffset = 16;
		private const Int32 VideoHeader_WidthOffset = 20;
		private const Int32 VideoHeader_HeightOffset = 24;
		private const Int32 VideoHeader_ScaleOffset = 32;
		private const Int32 VideoHeader_EmissivityOffset = 36;
		private const Int32 VideoHeader_TransmissionOffset = 40;
		private const Int32 VideoHeader_BgTempOffset = 44;
		/// <summary>
		/// Per-frame header layout, relative to the frame start. The type field is read as a
		/// ushort, and pixel data begins 60 bytes in.
		/// </summary>
		private const Int32 Frame_TimeOffsetOffset = 0;
		private const Int32 Frame_NumberOffset = 4;
		private const Int32 Frame_SizeOffset = 8;
		private const Int32 Frame_TypeOffset = 12;
		private const Int32 Frame_CompassValidOffset = 24;
		private const Int32 Frame_CompassBearingOffset = 28;
		private const Int32 Frame_CompassPitchOffset = 32;
		private const Int32 Frame_FPATempOffset = 36;
		private const Int32 Frame_PixelDataOffset = 60;
		/// <summary>
		/// Size of the V2 header that UpdateTemperatureDataSegment fills; its last field sits at
		/// offset 56.
		/// </summary>
		private const Int32 TDataHeaderV2Size = 60;
		/// <summary>
		/// Each lookup entry holds four ints: frame number, frame type, time offset, and the
		/// frame's byte offset measured from the first frame.
		/// </summary>
		private const Int32 LookupEntrySize = 16;
		private const Int32 LookupEntry_FrameNumberOffset = 0;
		private const Int32 LookupEntry_FrameTypeOffset = 4;
		private const Int32 LookupEntry_TimeOffsetOffset = 8;
		private const Int32 LookupEntry_DataOffsetOffset = 12;
		protected System.Single inMemory_capturedBackgroundTempC;
		protected System.Single inMemory_capturedTransmissionFactor;
		protected System.Single inMemory_capturedEmissivity;
		/// <summary>
		/// Holds the list of decoded frames that CacheFrame fills and FindCachedFrame searches.
		/// </summary>
		protected readonly OwnedHandle m_frameCache;
		protected readonly Selmetra.Thermography.LibSupport1.HuffmanDecompressor m_decompressor;
		/// <summary>
		/// Caches the result of GetSizeOfTDataInMemory once it is positive; 0 means it has not been
		/// computed yet.
		/// </summary>
		protected System.Int32 m_sizeOfTDataInMemory;
		/// <summary>
		/// Unmanaged array from Marshal.AllocHGlobal, one 16-byte entry per frame, freed in
		/// ReleaseResources or when ExtractFrameLookupTable rebuilds it.
		/// </summary>
		protected unsafe FrameLookupEntry* m_frameLookupTable;
		protected readonly LookupTable m_TemperatureTable;
		protected readonly LookupTable m_EnergyTable;
		/// <summary>
		/// Ignores fileOffset and reports the header plus one width × height block of 16-bit
		/// values. Example: 160 × 120 gives 48 + 38400 = 38448 bytes. It returns 0 while the header
		/// dimensions are invalid.
		/// </summary>
		public override Int32 GetSegmentSize(Int32 fileOffset)
		{
			if (!IsInitialized())
			{
				return 0;
			}
			return (Int32)GetWholeTDataSegment_MovieSerializationSize();
		}
		/// <summary>
		/// Nulling the pointer after freeing it lets a second call skip the free.
		/// </summary>
		private unsafe void ReleaseResources()
		{
			m_frameCache.reset(null);
			m_TemperatureTable.reset(null);
			m_EnergyTable.reset(null);
			if (m_frameLookupTable != null)
			{
				Marshal.FreeHGlobal((IntPtr)m_frameLookupTable);
				m_frameLookupTable = null;
			}
		}
		/// <summary>
		/// The segment counts as initialized only when the width and height in the header pass
		/// IsValidIRDataDims.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U1)]
		public override Boolean IsInitialized()
		{
			uint height = GetIRDataHeight();
			uint width = GetIRDataWidth();
			return IsValidIRDataDims(width, height);
		}
		[return:MarshalAs(UnmanagedType.U1)]
		public override Boolean SupportsDirectToFileSerialization()
		{
			return true;
		}
		public override SegmentType GetSegmentType()
		{
			return SegmentType.TDataMovie;
		}
		public override IRData.IIRRelatedData GetDataInterface()
		{
			return this;
		}
		public override Int32 GetIdentityPriority()
		{
			return 2;
		}
		/// <summary>
		/// Feeds the width × height × 2 bytes that start right after the video header into the UUID
		/// generator, and returns the generator's result.
		/// </summary>
		public override unsafe Int32 FeedIdentityData(UUIDGenerator uuidGenerator)
		{
			if (!IsInitialized())
			{
				return ERROR_INVALID_STATE;
			}
			byte* pPixels = (byte*)GetStoredPixelDataPtr_V1();
			uint height = GetIRDataHeight();
			uint width = GetIRDataWidth();
			uint size = GetSizeOfTDataInMemory(GetDetectedTIDeviceFamily(), GetSegmentVer32(), GetIRDataFormat(), width, height);
			return uuidGenerator.StartContinueGeneration(pPixels, size);
		}
		/// <summary>
		/// If no IS2 buffer is attached yet, the given block is installed in the host's cache at
		/// offset 0 with cookie 0 before validation runs. On failure it returns −1 and leaves err
		/// unchanged; on success it returns the buffer size in bytes.
		/// </summary>
		public override unsafe Int32 LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] Boolean reload, ref Int32 err)
		{
			DataSegment host = (DataSegment)m_dataHost;
			if (this.GetIS2DataPtr() == null)
			{
				host.m_cachedData.op_Assign(data);
				host.m_cachedDataOffset = 0;
				host.m_cachedDataCookie = 0L;
			}
			if (!IsLoadedDataValid())
			{
				return -1;
			}
			err = 0;
			return (Int32)this.GetIS2DataSizeBytes();
		}
		/// <summary>
		/// Writes the whole IS2 buffer, including any header values changed through the setters, at
		/// outStreamOffset. It returns the byte count, or −1 with err set.
		/// </summary>
		public override unsafe Int32 SerializeToFile(BufferedIO outStream, Int32 outStreamOffset, ref Int32 err)
		{
			if (outStream == null || outStreamOffset < 0)
			{
				err = ERROR_INVALID_PARAMETER;
				return -1;
			}
			if (!IsInitialized())
			{
				err = ERROR_INVALID_STATE;
				return -1;
			}
			int size = (int)this.GetIS2DataSizeBytes();
			err = outStream.Write(this.GetIS2DataPtr(), size, outStreamOffset, true);
			if (err != 0)
			{
				return -1;
			}
			return size;
		}
		public virtual unsafe System.UInt16 GetIRDataWidth()
		{
			byte* pHeader = (byte*)GetHeaderDataPtr_V1();
			if (pHeader == null)
			{
				return 0;
			}
			// The 32-bit header field is truncated to 16 bits.
			return (ushort)*(int*)(pHeader + VideoHeader_WidthOffset);
		}
		public virtual unsafe System.UInt16 GetIRDataHeight()
		{
			byte* pHeader = (byte*)GetHeaderDataPtr_V1();
			if (pHeader == null)
			{
				return 0;
			}
			return (ushort)*(int*)(pHeader + VideoHeader_HeightOffset);
		}
		/// <summary>
		/// Any buffer with a header reports signed 16-bit data, whatever the compression flag says.
		/// </summary>
		public virtual unsafe IRData.T_DATA_FORMAT GetIRDataFormat()
		{
			if (GetHeaderDataPtr_V1() == null)
			{
				return IRData.T_DATA_FORMAT.TEMP_DATA_FORMAT_UNDEFINED;
			}
			return IRData.T_DATA_FORMAT.TEMP_DATA_FORMAT_SINT16;
		}
		public virtual unsafe System.UInt32 GetPixelCount()
		{
			byte* pHeader = (byte*)GetHeaderDataPtr_V1();
			if (pHeader == null)
			{
				return 0u;
			}
			return (uint)(*(int*)(pHeader + VideoHeader_HeightOffset) * *(int*)(pHeader + VideoHeader_WidthOffset));
		}
		/// <summary>
		/// A compression field of 0 selects the uncompressed decoder. With no header this returns
		/// null and leaves err unchanged.
		/// </summary>
		public virtual unsafe System.Single* GetIRSensorDataPtrDirect(Int32 frameIndex, ref Int32 err)
		{
			float* pTemps = null;
			byte* pHeader = (byte*)GetHeaderDataPtr_V1();
			if (pHeader != null)
			{
				if (*(int*)(pHeader + VideoHeader_CompressionOffset) == 0)
				{
					pTemps = GetIRSensorDataPtrDirect_uncompressed(frameIndex, ref err);
				}
				else
				{
					pTemps = GetIRSensorDataPtrDirect_compressed(frameIndex, ref err);
				}
			}
			return pTemps;
		}
		/// <summary>
		/// Builds a single-frame V2 temperature segment from one movie frame. Its size is height ×
		/// width × 2 + 60 bytes, so 160 × 120 gives 38460.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U1)]
		public virtual unsafe Boolean UpdateTemperatureDataSegment(TDataSegment destination, Int32 frameIndex)
		{
			uint width = GetIRDataWidth();
			uint size = GetIRDataHeight() * width * 2u + TDataHeaderV2Size;
			IRData.T_DATA_HEADER_V2* pDestHeader = destination.InitHeaderDataPtr_V2(size);
			int err = 0;
			if (pDestHeader != null)
			{
				byte* pDest = (byte*)pDestHeader;
				byte* pHeader = (byte*)GetHeaderDataPtr_V1();
				byte* pFrame = (byte*)GetFramePointer(frameIndex);
				if (pFrame == null)
				{
					return false;
				}
				*(int*)(pDest + 8) = 0;
				*(int*)(pDest + 12) = *(int*)(pHeader + VideoHeader_WidthOffset);
				*(int*)(pDest + 16) = *(int*)(pHeader + VideoHeader_HeightOffset);
				*(int*)(pDest + 20) = 1;
				*(int*)(pDest + 24) = *(int*)(pHeader + 28);
				*(int*)(pDest + 28) = *(int*)(pHeader + VideoHeader_ScaleOffset);
				*(float*)(pDest + 32) = *(float*)(pFrame + Frame_FPATempOffset);
				*(float*)(pDest + 36) = *(float*)(pHeader + VideoHeader_EmissivityOffset);
				*(float*)(pDest + 40) = *(float*)(pHeader + VideoHeader_TransmissionOffset);
				*(float*)(pDest + 44) = *(float*)(pHeader + VideoHeader_BgTempOffset);
				*(int*)(pDest + 48) = *(int*)(pFrame + Frame_CompassValidOffset);
				*(float*)(pDest + 52) = *(float*)(pFrame + Frame_CompassBearingOffset);
				*(float*)(pDest + 56) = *(float*)(pFrame + Frame_CompassPitchOffset);
				float* pTemps = GetIRSensorDataPtrDirect(frameIndex, ref err);
				if (pTemps == null || err != 0)
				{
					return false;
				}
				short* pDestPixels = (short*)(pDest + TDataHeaderV2Size);
				// The V2 scale is read back from the copy just written, which equals the video
				// header's scale.
				double scale = *(uint*)(pDest + 28);
				int sourceIndex = 0;
				// The decoder returns values column by column, each column running from the bottom
				// row up. This loop walks the same order, so every value returns to its original
				// row and column. Example: sourceIndex 0 lands at row 119, column 0, which is
				// index 19040.
				for (int column = 0; column < MovieFrameWidth; column++)
				{
					for (int row = MovieFrameHeight - 1; row >= 0; row--)
					{
						pDestPixels[row * MovieFrameWidth + column] = (short)(int)(float)(scale * pTemps[sourceIndex]);
						sourceIndex++;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Returns a pointer to a width × height float buffer of Celsius values held by the frame
		/// cache. The buffer is decoded only when the frame is not already cached. The pointer
		/// stays tied to that cache entry, whose data is replaced if CacheFrame later reuses the
		/// slot.
		/// </summary>
		protected virtual unsafe System.Single* GetIRSensorDataPtrDirect_uncompressed(Int32 frameIndex, ref Int32 err)
		{
			T_VIDEO_V1* pHeader = GetHeaderDataPtr_V1();
			if (pHeader == null)
			{
				err = ERROR_INVALID_DATA;
				return null;
			}
			if (m_frameLookupTable == null)
			{
				ExtractFrameLookupTable(pHeader);
			}
			if (FindCachedFrameIndex(frameIndex) == -1)
			{
				float scale = *(uint*)((byte*)pHeader + VideoHeader_ScaleOffset);
				if (GetPixelCount() != (MovieFrameWidth * MovieFrameHeight))
				{
					err = ERROR_INVALID_DATA;
					return null;
				}
				// GetPixelCount() << 2 allocates 4 bytes per float, which is 76800 bytes for 19200
				// pixels.
				MemoryBlock frameBlock = MemoryBlock.New(GetPixelCount() << 2);
				float* pTemps = (float*)frameBlock.GetMemoryPtrDirect();
				// Only full frames are decoded here. For uncompressed movies the lookup table
				// records every frame as FULL_FRAME, so this check passes whenever the table
				// exists. On this early return, err is not set and the block is not cached.
				if (GetFrameType(frameIndex) != IRData.T_VIDEO_FRAME_TYPE.FULL_FRAME)
				{
					return null;
				}
				byte* pFrame = (byte*)GetFramePointer(frameIndex);
				short* pPixels;
				if (pFrame != null)
				{
					pPixels = (short*)(pFrame + Frame_PixelDataOffset);
				}
				else
				{
					pPixels = GetStoredPixelDataPtr_V1();
				}
				// Measures how far the frame's 160 × 120 pixel block ends from the header start,
				// so a truncated buffer is rejected before any pixel is read.
				long pixelDataEnd = ((byte*)pPixels - (byte*)pHeader) + (long)MovieFrameWidth * MovieFrameHeight * sizeof(short);
				if (pixelDataEnd > this.GetIS2DataSizeBytes())
				{
					err = ERROR_INVALID_DATA;
					return null;
				}
				for (int column = 0; column < MovieFrameWidth; column++)
				{
					for (int row = MovieFrameHeight - 1; row >= 0; row--)
					{
						*pTemps = (float)(pPixels[row * MovieFrameWidth + column] / (double)scale);
						pTemps++;
					}
				}
				CacheFrame(frameIndex, frameBlock);
			}
			float* result = null;
			FrameCacheEntry entry = FindCachedFrame(frameIndex);
			if (entry != null)
			{
				result = (float*)entry.packedData.op_MemberSelection().GetMemoryPtrDirect();
				err = 0;
			}
			return result;
		}
		protected IRAccess.TI_FAMILY GetDetectedTIDeviceFamily()
		{
			return m_loader.GetDetectedTIDeviceFamily();
		}
		/// <summary>
		/// The size depends only on width and height: 2 bytes per pixel. The family, version and
		/// format arguments do not change it.
		/// </summary>
		protected static System.UInt32 GetSizeOfTDataInMemory(IRAccess.TI_FAMILY tiDeviceFamily, System.UInt32 version, IRData.T_DATA_FORMAT irDataFormat, System.UInt32 irDataWidth, System.UInt32 irDataHeight)
		{
			return irDataWidth * irDataHeight << 1;
		}
		protected System.UInt32 GetSizeOfTDataInMemory()
		{
			if (m_sizeOfTDataInMemory > 0)
			{
				return (uint)m_sizeOfTDataInMemory;
			}
			IRAccess.TI_FAMILY family = GetDetectedTIDeviceFamily();
			uint height = GetIRDataHeight();
			uint width = GetIRDataWidth();
			uint size = GetSizeOfTDataInMemory(family, GetSegmentVer32(), GetIRDataFormat(), width, height);
			// A zero or overflowing product is not cached and is reported as uint.MaxValue.
			if ((int)size > 0)
			{
				m_sizeOfTDataInMemory = (int)size;
				return size;
			}
			return uint.MaxValue;
		}
		protected static System.UInt32 GetWholeTDataSegment_MovieSerializationSize(IRAccess.TI_FAMILY tiDeviceFamily, System.UInt32 version, System.UInt32 headerSize, IRData.T_DATA_FORMAT irDataFormat, System.UInt32 irDataWidth, System.UInt32 irDataHeight)
		{
			// The instance overload always passes 48, so this check matters only to other callers.
			// Any failure returns uint.MaxValue.
			if (headerSize != GetTDataHeaderSize_V1())
			{
				return uint.MaxValue;
			}
			if (!IsValidIRDataDims(irDataWidth, irDataHeight))
			{
				return uint.MaxValue;
			}
			return GetTDataOnlySerializationSize(tiDeviceFamily, version, irDataFormat, irDataWidth, irDataHeight) + headerSize;
		}
		protected System.UInt32 GetWholeTDataSegment_MovieSerializationSize()
		{
			IRAccess.TI_FAMILY family = GetDetectedTIDeviceFamily();
			uint height = GetIRDataHeight();
			uint width = GetIRDataWidth();
			return GetWholeTDataSegment_MovieSerializationSize(family, GetSegmentVer32(), GetTDataHeaderSize_V1(), GetIRDataFormat(), width, height);
		}
		protected static System.UInt32 GetTDataHeaderSize_V1()
		{
			return VideoHeaderSize;
		}
		protected static System.UInt32 GetTDataHeaderSize()
		{
			return VideoHeaderSize;
		}
		/// <summary>
		/// Both dimensions must be nonzero multiples of 4 and below 65536. OR-ing them lets one
		/// mask test both. Example: 160 | 120 = 248, whose low two bits are 0, so it passes; a
		/// width of 162 sets bit 1 and fails.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U1)]
		protected static Boolean IsValidIRDataDims(System.UInt32 irDataWidth, System.UInt32 irDataHeight)
		{
			if (irDataWidth == 0u || irDataHeight == 0u)
			{
				return false;
			}
			uint combined = irDataWidth | irDataHeight;
			return (combined & 3u) == 0u && (combined & 0xFFFF0000u) == 0u;
		}
		protected static System.UInt32 GetTDataOnlySerializationSize(IRAccess.TI_FAMILY tiDeviceFamily, System.UInt32 version, IRData.T_DATA_FORMAT irDataFormat, System.UInt32 irDataWidth, System.UInt32 irDataHeight)
		{
			return irDataWidth * irDataHeight << 1;
		}
		/// <summary>
		/// Linear scan over the cache. Null entries are skipped and GetAt errors are ignored.
		/// </summary>
		protected int FindCachedFrameIndex(Int32 frameIndex)
		{
			int err = 0;
			FrameCacheList cache = m_frameCache.GetHandle();
			for (int i = 0; i < cache.GetLength(); i++)
			{
				FrameCacheEntry entry = cache.GetAt(i, ref err);
				if (entry != null && entry.frameNum == frameIndex)
				{
					return i;
				}
			}
			return -1;
		}
		protected FrameCacheEntry FindCachedFrame(Int32 frameIndex)
		{
			int err = 0;
			FrameCacheList cache = m_frameCache.GetHandle();
			for (int i = 0; i < cache.GetLength(); i++)
			{
				FrameCacheEntry entry = cache.GetAt(i, ref err);
				if (entry != null && entry.frameNum == frameIndex)
				{
					return entry;
				}
			}
			return null;
		}
		/// <summary>
		/// Stores a decoded frame and returns the slot that already held frameIndex, or −1 if the
		/// frame went into another slot. The scan stops at the first free slot (frameNum −1). With
		/// no free slot, the entry with the lowest frame number is evicted. Example: a full cache
		/// holding frames 5, 9 and 3 loses frame 3 when frame 12 is cached.
		/// </summary>
		protected Int32 CacheFrame(Int32 frameIndex, Selmetra.Thermography.LibSupport1.MemoryBlock frame)
		{
			int err = 0;
			int foundIndex = -1;
			int freeIndex = -1;
			int lowestFrameIndex = 0;
			FrameCacheList cache = m_frameCache.GetHandle();
			for (int i = 0; i < cache.GetLength(); i++)
			{
				FrameCacheEntry entry = cache.GetAt(i, ref err);
				if (entry == null)
				{
					continue;
				}
				if (entry.frameNum == -1)
				{
					freeIndex = i;
					break;
				}
				FrameCacheEntry lowest = cache.GetAt(lowestFrameIndex, ref err);
				if (entry.frameNum < lowest.frameNum)
				{
					lowestFrameIndex = i;
				}
				if (entry.frameNum == frameIndex)
				{
					foundIndex = i;
					// A slot that already holds this frame gets its data replaced in place.
					entry.packedData.reset(frame);
				}
			}
			if (foundIndex == -1)
			{
				int slot = freeIndex != -1 ? freeIndex : lowestFrameIndex;
				FrameCacheEntry target = cache.GetAt(slot, ref err);
				target.frameNum = frameIndex;
				target.packedData.reset(frame);
			}
			return foundIndex;
		}
		/// <summary>
		/// The header is the start of the IS2 buffer, so this is null exactly when no IS2 data is
		/// attached.
		/// </summary>
		protected unsafe T_VIDEO_V1* GetHeaderDataPtr_V1()
		{
			return (T_VIDEO_V1*)this.GetIS2DataPtr();
		}
		protected unsafe System.Int16* GetStoredPixelDataPtr_V1()
		{
			return (short*)((byte*)GetHeaderDataPtr_V1() + VideoHeaderSize);
		}
		/// <summary>
		/// Locates a frame either through its lookup entry's byte offset from the first frame, or
		/// by walking frame sizes from the first frame when there is no table. The walk stops if a
		/// frame header would run past the buffer or a size is not positive.
		/// </summary>
		protected unsafe T_VIDEO_FRAME_V2* GetFramePointer(Int32 frameIndex)
		{
			byte* pHeader = (byte*)GetHeaderDataPtr_V1();
			if (pHeader == null || (uint)frameIndex >= *(uint*)(pHeader + VideoHeader_FrameCountOffset))
			{
				return null;
			}
			byte* pFrame = pHeader + VideoHeaderSize;
			if (m_frameLookupTable != null)
			{
				byte* pEntry = (byte*)m_frameLookupTable + frameIndex * LookupEntrySize;
				pFrame += *(int*)(pEntry + LookupEntry_DataOffsetOffset);
			}
			else
			{
				long dataSize = this.GetIS2DataSizeBytes();
				long frameStart = VideoHeaderSize;
				while (true)
				{
					if (frameStart + Frame_PixelDataOffset > dataSize)
					{
						return null;
					}
					if (*(int*)(pFrame + Frame_NumberOffset) == frameIndex)
					{
						break;
					}
					int frameSize = *(int*)(pFrame + Frame_SizeOffset);
					if (frameSize <= 0)
					{
						return null;
					}
					frameStart += frameSize;
					pFrame += frameSize;
				}
			}
			// The stored frame number must equal the index, so frames are expected to be numbered
			// 0, 1, 2… in buffer order.
			if (*(int*)(pFrame + Frame_NumberOffset) != frameIndex)
			{
				return null;
			}
			return (T_VIDEO_FRAME_V2*)pFrame;
		}
		/// <summary>
		/// Fills one lookup entry per frame by walking frame sizes. Example: three frames of 1000
		/// bytes get data offsets 0, 1000 and 2000.
		/// </summary>
		protected unsafe void ExtractFrameLookupTable(T_VIDEO_V1* pHeaderData)
		{
			if (pHeaderData == null)
			{
				return;
			}
			byte* pHeader = (byte*)pHeaderData;
			long dataSize = this.GetIS2DataSizeBytes();
			uint frameCount = *(uint*)(pHeader + VideoHeader_FrameCountOffset);
			// Counts above 0x0FFFFFFF would wrap the uint multiply by 16, since 0x10000000 × 16 =
			// 2^32, so they request uint.MaxValue instead.
			uint tableSize = frameCount <= 0x0FFFFFFFu ? frameCount * LookupEntrySize : uint.MaxValue;
			m_frameLookupTable = (FrameLookupEntry*)Marshal.AllocHGlobal((IntPtr)(long)tableSize);
			byte* pEntry = (byte*)m_frameLookupTable;
			byte* pFrame = pHeader + VideoHeaderSize;
			int dataOffset = 0;
			for (uint i = 0; i < *(uint*)(pHeader + VideoHeader_FrameCountOffset); i++)
			{
				long frameStart = VideoHeaderSize + (long)dataOffset;
				bool frameHeaderInRange = frameStart + Frame_PixelDataOffset <= dataSize;
				// Only a frame header that lies fully inside the buffer is read; otherwise the
				// frame is treated as bad.
				IRData.T_VIDEO_FRAME_TYPE frameType = frameHeaderInRange ? (IRData.T_VIDEO_FRAME_TYPE)(*(ushort*)(pFrame + Frame_TypeOffset)) : IRData.T_VIDEO_FRAME_TYPE.UNDEFINED;
				int frameSize = frameHeaderInRange ? *(int*)(pFrame + Frame_SizeOffset) : 0;
				if (!frameHeaderInRange || frameSize <= 0 || frameStart + frameSize > dataSize
					|| (frameType != IRData.T_VIDEO_FRAME_TYPE.UNDEFINED && frameType != IRData.T_VIDEO_FRAME_TYPE.FULL_FRAME && frameType != IRData.T_VIDEO_FRAME_TYPE.DELTA_FRAME))
				{
					// A corrupt or truncated frame ends the movie; shorten the frame count and rebuild the table.
					*(int*)(pHeader + VideoHeader_FrameCountOffset) = i > 0u ? (int)i - 1 : 0;
					Marshal.FreeHGlobal((IntPtr)m_frameLookupTable);
					m_frameLookupTable = null;
					ExtractFrameLookupTable(pHeaderData);
					return;
				}
				*(int*)(pEntry + LookupEntry_FrameNumberOffset) = *(int*)(pFrame + Frame_NumberOffset);
				// For uncompressed movies every entry is recorded as a full frame, whatever the
				// type field holds.
				if (*(int*)(pHeader + VideoHeader_CompressionOffset) == 0)
				{
					*(int*)(pEntry + LookupEntry_FrameTypeOffset) = (int)IRData.T_VIDEO_FRAME_TYPE.FULL_FRAME;
				}
				else
				{
					*(int*)(pEntry + LookupEntry_FrameTypeOffset) = *(ushort*)(pFrame + Frame_TypeOffset);
				}
				*(int*)(pEntry + LookupEntry_TimeOffsetOffset) = *(int*)(pFrame + Frame_TimeOffsetOffset);
				*(int*)(pEntry + LookupEntry_DataOffsetOffset) = dataOffset;
				dataOffset += frameSize;
				pFrame += frameSize;
				pEntry += LookupEntrySize;
			}
		}
		/// <summary>
		/// An index past the end is clamped to the last frame. Example: with 10 frames, index 15
		/// reads frame 9. With zero frames there is nothing to clamp to, so the default FULL_FRAME
		/// is returned.
		/// </summary>
		protected unsafe IRData.T_VIDEO_FRAME_TYPE GetFrameType(Int32 frameIndex)
		{
			IRData.T_VIDEO_FRAME_TYPE frameType = IRData.T_VIDEO_FRAME_TYPE.FULL_FRAME;
			byte* pHeader = (byte*)GetHeaderDataPtr_V1();
			bool frameIndexInRange = false;
			if (pHeader != null)
			{
				uint frameCount = *(uint*)(pHeader + VideoHeader_FrameCountOffset);
				if ((uint)frameIndex >= frameCount)
				{
					frameIndex = (int)frameCount - 1;
				}
				frameIndexInRange = (uint)frameIndex < frameCount;
			}
			if (m_frameLookupTable != null)
			{
				if (frameIndexInRange)
				{
					byte* pEntry = (byte*)m_frameLookupTable + frameIndex * LookupEntrySize;
					frameType = (IRData.T_VIDEO_FRAME_TYPE)(*(int*)(pEntry + LookupEntry_FrameTypeOffset));
				}
			}
			else
			{
				byte* pFrame = (byte*)GetFramePointer(frameIndex);
				if (pFrame != null)
				{
					frameType = (IRData.T_VIDEO_FRAME_TYPE)(*(ushort*)(pFrame + Frame_TypeOffset));
				}
			}
			return frameType;
		}
		/// <summary>
		/// Reads the focal-plane temperature stored in each frame header, or 0 when the frame
		/// cannot be located.
		/// </summary>
		protected virtual unsafe System.Single GetIRFPATempC(Int32 frameIndex)
		{
			byte* pFrame = (byte*)GetFramePointer(frameIndex);
			if (pFrame == null)
			{
				return 0f;
			}
			return *(float*)(pFrame + Frame_FPATempOffset);
		}
		/// <summary>
		/// Every disposal step sits in its own finally block, so each handle is disposed even if an
		/// earlier step throws. ReleaseResources first resets the handles and frees the unmanaged
		/// lookup table. When disposing is false, only the base class is asked to clean up.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseResources();
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						try
						{
							((IDisposable)m_EnergyTable).Dispose();
						}
						finally
						{
							try
							{
								((IDisposable)m_TemperatureTable).Dispose();
							}
							finally
							{
								try
								{
									((IDisposable)m_decompressor).Dispose();
								}
								finally
								{
									((IDisposable)m_frameCache).Dispose();
								}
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
	}
}
