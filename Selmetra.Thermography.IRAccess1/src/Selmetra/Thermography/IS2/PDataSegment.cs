/*
 * Holds the raw 16-bit IR sensor frame for two device families, each with its own header layout: a
 * 12-byte version-1 header for TI_ANTARES_FAMILY and a 24-byte version-2 header for
 * TI_FAMILY_OMAP. Loading dispatches on the detected family, validates the header, dimensions and
 * size, then keeps the caller's block as a cache with the pixels at a header-sized offset. Pixel
 * access swaps the cache in place to platform byte order, and the identity feed swaps it back
 * temporarily so the hash sees stored bytes. An optional area subset makes accessors return a
 * cropped copy, which is built lazily and dropped whenever the subset changes. Serialization to a
 * file also dispatches by family.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IS2;

internal partial class PDataSegment : DataSegment, IIRSensorData
{
  /// <summary>
  /// Byte order of the stored pixels: always true for the version-1 layout, and taken from the flag
  /// at offset 8 for version 2.
  /// </summary>
  protected bool m_dataIsInBigEndianFormat;
  /// <summary>
  /// Which order the cache currently holds; ChangePDataFormat keeps this flag and the actual bytes
  /// in step.
  /// </summary>
  protected bool m_irSensorDataInStorageFormat;
  protected IR_DATA_FORMAT m_irDataFormat;
  /// <summary>
  /// Zero means not yet computed; GetSizeOfPDataInMemory fills it on first success.
  /// </summary>
  protected int m_sizeOfPDataInMemory;
  protected ushort m_irSensorWidth;
  protected ushort m_irSensorHeight;
  protected float m_scaleFactor;
  /// <summary>
  /// Null means callers see the full sensor field.
  /// </summary>
  protected ICameraAvailableIRData m_availableIRData;
  /// <summary>
  /// Cropped copy of the subset area, built on first access and cleared by SetAreaSubsetDefinition.
  /// </summary>
  protected readonly MemoryBlockHandle m_availableDataBlock;

  /// <summary>
  /// An unloaded segment reports size 0 rather than the uint.MaxValue the size helpers use for
  /// invalid input.
  /// </summary>
  public override int GetSegmentSize(int fileOffset) => IsInitialized() ? (int)GetWholePDataSegmentSerializationSize() : 0;

  [return: MarshalAs(UnmanagedType.U1)]
  public override bool IsInitialized()
  {
    uint irDataHeight = GetIRDataHeight();
    uint irDataWidth = GetIRDataWidth();
    // With a subset set, these are the subset's effective dimensions, not the sensor's.
    if (irDataWidth != 0U && irDataHeight != 0U)
    {
      // OR-ing the two sizes tests both at once: the low two bits must be clear (both are
      // multiples of 4), and the high 16 bits must be clear (both are below 65536). For example,
      // 320 | 240 = 0x1F0 passes, but 322 sets bit 1 and fails.
      uint irDataAlignment = irDataWidth | irDataHeight;
      // The version is set to 1 or 2 only by a successful load, so a fresh segment fails here.
      if ((irDataAlignment & 3U) == 0U && (irDataAlignment & 4294901760U) == 0U && GetSegmentVer32() != 0U)
        return true;
    }
    return false;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public override bool SupportsDirectToFileSerialization() => true;

  public override SegmentType GetSegmentType() => SegmentType.PDatSegmentV2;

  public override IIRRelatedData GetDataInterface() => this;

  public override int GetIdentityPriority() => 2;

  public override unsafe int FeedIdentityData(UUIDGenerator uuidGenerator)
  {
    // Identity is only computed over data in storage byte order, so the hash matches the
    // file bytes whatever order the display path has swapped the cache into.
    if (!IsInitialized())
      return 5023;
    // Saved so the caller's current byte order is restored after hashing.
    bool wasInStorageFormat = m_irSensorDataInStorageFormat;
    ChangePDataFormat(true);
    int cachedDataOffset = m_cachedDataOffset;
    byte* buffer = (byte*)m_cachedData.op_MemberSelection().GetMemoryPtrDirect() + cachedDataOffset;
    uint irSensorHeight = m_irSensorHeight;
    uint irSensorWidth = m_irSensorWidth;
    IR_DATA_FORMAT irDataFormat = m_irDataFormat;
    uint versionU32 = GetSegmentVer32();
    TI_FAMILY irDataFamily = GetDetectedTIDeviceFamily();
    // Hash length is the full sensor frame (width × height × 2 bytes, e.g. 320×240 gives 153600),
    // ignoring any subset; combinations other than the two known ones pass uint.MaxValue.
    uint nByte;
    if (irDataFamily == TI_FAMILY.TI_ANTARES_FAMILY && versionU32 == 1U && irDataFormat == IR_DATA_FORMAT.IR_DATA_USHORT)
      nByte = irSensorHeight * irSensorWidth << 1;
    else if (irDataFamily == TI_FAMILY.TI_FAMILY_OMAP && versionU32 == 2U && irDataFormat == IR_DATA_FORMAT.IR_DATA_USHORT)
      nByte = irSensorHeight * irSensorWidth << 1;
    else
      nByte = uint.MaxValue;
    // Whatever the generator returns is passed back as this method's result.
    int identityData = uuidGenerator.StartContinueGeneration(buffer, nByte);
    ChangePDataFormat(wasInStorageFormat);
    GC.KeepAlive(this);
    return identityData;
  }

  public override unsafe int LoadFromTopLevelData(
    MemoryBlockHandle data,
    [MarshalAs(UnmanagedType.U1)] bool reload,
    ref int err)
  {
    data.op_MemberSelection().GetMemoryPtrDirect();
    int fullDataSize = (int) data.op_MemberSelection().GetNumAllocatedBytes();
    // The smaller of the two family headers, i.e. 12 bytes; data must be strictly longer than
    // that.
    uint minPossiblePdataHeaderSize = PDataSegment.GetMinPossiblePDataHeaderSize();
    err = 0;
    if (fullDataSize <= 0)
    {
      err = 13;
      return -1;
    }
    if (fullDataSize <= (int) minPossiblePdataHeaderSize)
    {
      err = 13;
      return -1;
    }
    int serializationSize;
    TI_FAMILY tiFamily = this.GetDetectedTIDeviceFamily();
    // The family comes from the base class's device detection; each family has its own header
    // reader.
    if (tiFamily == TI_FAMILY.TI_ANTARES_FAMILY)
    {
      serializationSize = this.LoadGladiatorTIFamilyPData(data, reload, ref err);
    }
    else if (tiFamily == TI_FAMILY.TI_FAMILY_OMAP)
    {
      serializationSize = this.LoadNemesisTIFamilyPData(data, reload, ref err);
    }
    else
    {
      err = 13;
      return -1;
    }
    // A family loader fails either by setting err or by returning a non-positive size, and both
    // cases give -1.
    if (err != 0)
      return -1;
    if (serializationSize <= 0)
      return -1;
    err = 0;
    return serializationSize;
  }

  public override int SerializeToFile(BufferedIO outStream, int outStreamOffset, ref int err)
  {
    int result;
    // A null stream or a negative offset gives error 87 before any other check.
    if (outStream != null && outStreamOffset >= 0)
    {
      if (!this.IsInitialized())
      {
        err = 5023;
        result = -1;
      }
      else
      {
        TI_FAMILY irDataFamily = this.GetDetectedTIDeviceFamily();
        if (irDataFamily == TI_FAMILY.TI_ANTARES_FAMILY)
          result = this.SerializeToFileGladiatorTIFamilyPData(outStream, outStreamOffset, ref err);
        else if (irDataFamily == TI_FAMILY.TI_FAMILY_OMAP)
          result = this.SerializeToFileNemesisTIFamilyPData(outStream, outStreamOffset, ref err);
        else
        {
          // Error 50 covers a family with no writer here.
          err = 50;
          result = -1;
        }
      }
    }
    else
    {
      err = 87;
      result = -1;
    }
    return result;
  }

  public virtual ushort GetIRDataWidth()
  {
    // A subset, when set, supplies both dimensions; otherwise the loaded sensor dimensions are
    // used.
    ICameraAvailableIRData cameraAvailableIrData = this.m_availableIRData;
    if (null == cameraAvailableIrData)
      return this.m_irSensorWidth;
    ushort effectiveWidth = cameraAvailableIrData.GetEffectiveWidth();
    GC.KeepAlive(this);
    return effectiveWidth;
  }

  public virtual ushort GetIRDataHeight()
  {
    ICameraAvailableIRData cameraAvailableIrData = this.m_availableIRData;
    if (null == cameraAvailableIrData)
      return this.m_irSensorHeight;
    ushort effectiveHeight = cameraAvailableIrData.GetEffectiveHeight();
    GC.KeepAlive(this);
    return effectiveHeight;
  }

  public virtual unsafe short* GetIRSensorDataPtrDirect(int frameIndex, ref int err)
  {
    short* pdataPtrDirect = null;
    // Also converts the whole cache to platform order, so the cropped copy below is taken from
    // platform-order values and is unaffected by later swaps of the cache.
    short* fullFieldPtr = this.GetIRSensorDataPtrDirect_FullField(frameIndex, ref err);
    if (fullFieldPtr != null)
    {
      if (null == this.m_availableIRData)
      {
        pdataPtrDirect = fullFieldPtr;
      }
      else
      {
        // The cropped copy is built once and reused on later calls until the subset
        // definition changes.
        if (null == this.m_availableDataBlock.get())
        {
          // Two bytes per pixel of the subset area.
          int bufferSize = (int) this.m_availableIRData.GetPixelCount() << 1;
          this.m_availableDataBlock.reset(MemoryBlock.New((uint) bufferSize));
          ushort* memoryPtrDirect = (ushort*) this.m_availableDataBlock.op_MemberSelection().GetMemoryPtrDirect();
          int destIndex = 0;
          // Both corners are inclusive. For example, upper-left (10,20) and lower-right (13,21)
          // copy 4 columns × 2 rows = 8 pixels, row by row.
          for (int row = this.m_availableIRData.GetUpperLeft_Y(); row < this.m_availableIRData.GetLowerRight_Y() + 1; ++row)
          {
            for (int column = this.m_availableIRData.GetUpperLeft_X(); column < this.m_availableIRData.GetLowerRight_X() + 1; ++column)
            {
              // The source index uses the full sensor width, because the cache always holds the
              // whole frame.
              memoryPtrDirect[destIndex] = (ushort) fullFieldPtr[this.m_irSensorWidth * row + column];
              ++destIndex;
            }
          }
        }
        pdataPtrDirect = (short*) this.m_availableDataBlock.op_MemberSelection().GetMemoryPtrDirect();
      }
    }
    // err is cleared only when the full-field read succeeded.
    if (fullFieldPtr != null)
      err = 0;
    GC.KeepAlive(this);
    return pdataPtrDirect;
  }

  public unsafe short* GetPDataPtrDirect(int frameIndex, ref int err) => this.GetIRSensorDataPtrDirect(frameIndex, ref err);

  public virtual void SetAreaSubsetDefinition(ICameraAvailableIRData subsetSegment)
  {
    // Dropping the old crop forces the next access to rebuild it for the new area; a null subset
    // returns callers to the full field.
    this.m_availableIRData = subsetSegment;
    this.m_availableDataBlock.reset(null);
  }

  protected unsafe short* GetIRSensorDataPtrDirect_FullField(int frameIndex, ref int err)
  {
    if (!this.IsInitialized())
    {
      err = 5023;
      return null;
    }
    // Callers get the data in platform byte order; a later identity feed converts it back to
    // storage order for the hash.
    this.ChangePDataFormat(false);
    err = 0;
    // The offset skips the 12- or 24-byte header set by the loader.
    int cachedDataOffset = this.m_cachedDataOffset;
    return (short*) ((byte*) this.m_cachedData.op_MemberSelection().GetMemoryPtrDirect() + cachedDataOffset);
  }

  protected unsafe int LoadGladiatorTIFamilyPData(
    MemoryBlockHandle data,
    [MarshalAs(UnmanagedType.U1)] bool reload,
    ref int err)
  {
    void* memoryPtrDirect = data.op_MemberSelection().GetMemoryPtrDirect();
    int fullDataSize = (int) data.op_MemberSelection().GetNumAllocatedBytes();
    uint minSize = PDataSegment.GetMinPossiblePDataHeaderSize(TI_FAMILY.TI_ANTARES_FAMILY);
    err = 0;
    // This layout is accepted only through a serializer that is not little-endian, and the data
    // must be strictly longer than the 12-byte header.
    if (!this.m_loader.GetDataSerializer().IsLittleEndianSerializer() && fullDataSize > (int) minSize)
    {
      // The version-1 header holds a u16 version (must be 1) at offset 0, height at 2, width at 4,
      // bits per pixel (must be 16) at 6, a float scale factor at 8, and pixels from offset 12.
      ushort version = this.m_loader.GetDataSerializer().U16FromBuffer((byte*) memoryPtrDirect, 0);
      if (version == 1)
      {
        ushort irDataHeight = this.m_loader.GetDataSerializer().U16FromBuffer((byte*) memoryPtrDirect, 2);
        ushort irDataWidth = this.m_loader.GetDataSerializer().U16FromBuffer((byte*) memoryPtrDirect, 4);
        // Invalid dimensions make the helper return uint.MaxValue, which casts to -1 and fails the
        // positive check below.
        int segmentSize = (int) PDataSegment.GetWholePDataSegmentSerializationSize(TI_FAMILY.TI_ANTARES_FAMILY, 1U, 12U, IR_DATA_FORMAT.IR_DATA_USHORT, irDataWidth, irDataHeight);
        if (segmentSize > 0 && segmentSize <= fullDataSize)
        {
          ushort sensorDataFmt = this.m_loader.GetDataSerializer().U16FromBuffer((byte*) memoryPtrDirect, 6);
          if (sensorDataFmt == 16)
          {
            float scaleFactor = this.m_loader.GetDataSerializer().FloatFromBuffer((byte*) memoryPtrDirect, 8);
            // Same value the helper produced; for example 320×240 gives 153600 + 12 = 153612 bytes
            // consumed.
            int serializationSize = irDataWidth * irDataHeight * 2 + 12;
            if (serializationSize <= 0)
            {
              err = 13;
              return -1;
            }
            this.m_dataIsInBigEndianFormat = true;
            this.m_irSensorDataInStorageFormat = true;
            this.m_irDataFormat = IR_DATA_FORMAT.IR_DATA_USHORT;
            this.m_segmentVersion = 1U;
            this.m_irSensorWidth = irDataWidth;
            this.m_irSensorHeight = irDataHeight;
            this.m_scaleFactor = scaleFactor;
            // The segment now keeps the caller's block, and the pixels start at offset 12.
            this.m_cachedData.reset(data.release());
            this.m_cachedDataOffset = 12;
            this.m_cachedDataCookie = 0L;
            err = 0;
            return serializationSize;
          }
        }
      }
    }
    err = 13;
    GC.KeepAlive(this);
    return -1;
  }

  protected unsafe int LoadNemesisTIFamilyPData(
    MemoryBlockHandle data,
    [MarshalAs(UnmanagedType.U1)] bool reload,
    ref int err)
  {
    void* memoryPtrDirect = data.op_MemberSelection().GetMemoryPtrDirect();
    int fullDataSize = (int) data.op_MemberSelection().GetNumAllocatedBytes();
    uint minSize = PDataSegment.GetMinPossiblePDataHeaderSize(TI_FAMILY.TI_FAMILY_OMAP);
    err = 0;
    // The version-2 header needs a u32 version of 2 at offset 0 and a header size of 24 at offset
    // 4, followed by a big-endian flag, width, height and data format at offsets 8, 12, 16 and 20.
    if (fullDataSize > (int) minSize
        && this.m_loader.GetDataSerializer().U32FromBuffer((byte*) memoryPtrDirect, 0) == 2U
        && this.m_loader.GetDataSerializer().U32FromBuffer((byte*) memoryPtrDirect, 4) == 24U)
    {
      uint bigEndianFlag = this.m_loader.GetDataSerializer().U32FromBuffer((byte*) memoryPtrDirect, 8);
      uint irDataWidth = this.m_loader.GetDataSerializer().U32FromBuffer((byte*) memoryPtrDirect, 12);
      uint irDataHeight = this.m_loader.GetDataSerializer().U32FromBuffer((byte*) memoryPtrDirect, 16);
      int dataFormat = this.m_loader.GetDataSerializer().S32FromBuffer((byte*) memoryPtrDirect, 20);
      // The size is computed before the format is checked; an unsupported format or invalid
      // dimensions give uint.MaxValue, which casts to -1 and is rejected.
      int segmentSize = (int) PDataSegment.GetWholePDataSegmentSerializationSize(TI_FAMILY.TI_FAMILY_OMAP, 2U, 24U, (IR_DATA_FORMAT) dataFormat, irDataWidth, irDataHeight);
      if (segmentSize <= fullDataSize && segmentSize > 0 && dataFormat == (int) IR_DATA_FORMAT.IR_DATA_USHORT)
      {
        this.m_dataIsInBigEndianFormat = bigEndianFlag != 0U;
        this.m_irSensorDataInStorageFormat = true;
        this.m_irDataFormat = IR_DATA_FORMAT.IR_DATA_USHORT;
        this.m_segmentVersion = 2U;
        // Dimensions already passed IsValidIRDataDims inside the size helper, so both are below
        // 65536 and fit a ushort.
        this.m_irSensorWidth = (ushort) irDataWidth;
        this.m_irSensorHeight = (ushort) irDataHeight;
        this.m_cachedData.reset(data.release());
        this.m_cachedDataOffset = 24;
        this.m_cachedDataCookie = 0L;
        err = 0;
        return segmentSize;
      }
    }
    err = 13;
    GC.KeepAlive(this);
    return -1;
  }

  protected static uint GetSizeOfPDataInMemory(
    TI_FAMILY tiDeviceFamily,
    uint version,
    IR_DATA_FORMAT irDataFormat,
    uint irDataWidth,
    uint irDataHeight)
  {
    // Both supported layouts use 2 bytes per pixel; any other family, version or format
    // combination returns uint.MaxValue.
    if (tiDeviceFamily == TI_FAMILY.TI_ANTARES_FAMILY && version == 1U && irDataFormat == IR_DATA_FORMAT.IR_DATA_USHORT)
      return irDataWidth * irDataHeight << 1;
    if (tiDeviceFamily == TI_FAMILY.TI_FAMILY_OMAP && version == 2U && irDataFormat == IR_DATA_FORMAT.IR_DATA_USHORT)
      return irDataWidth * irDataHeight << 1;
    return uint.MaxValue;
  }

  protected uint GetSizeOfPDataInMemory()
  {
    int pdataInMemory = this.m_sizeOfPDataInMemory;
    // After the first positive result, the cached value is returned without recomputing.
    if (pdataInMemory > 0)
      return (uint) pdataInMemory;
    TI_FAMILY irDataFamily = this.GetDetectedTIDeviceFamily();
    uint irDataHeight = this.GetIRDataHeight();
    // Effective dimensions are used, so with a subset set this gives the subset's size.
    uint irDataWidth = this.GetIRDataWidth();
    IR_DATA_FORMAT irDataFormat = this.m_irDataFormat;
    uint versionU32 = this.GetSegmentVer32();
    if ((irDataFamily != TI_FAMILY.TI_ANTARES_FAMILY || versionU32 != 1U || irDataFormat != IR_DATA_FORMAT.IR_DATA_USHORT) && (irDataFamily != TI_FAMILY.TI_FAMILY_OMAP || versionU32 != 2U || irDataFormat != IR_DATA_FORMAT.IR_DATA_USHORT))
      return uint.MaxValue;
    uint pDataSize = irDataHeight * irDataWidth * 2U;
    // Rejects a product that would be zero or negative when cast to int.
    if ((int) pDataSize > 0)
    {
      this.m_sizeOfPDataInMemory = (int) pDataSize;
      return pDataSize;
    }
    return uint.MaxValue;
  }

  protected static uint GetWholePDataSegmentSerializationSize(
    TI_FAMILY tiDeviceFamily,
    uint version,
    uint headerSize,
    IR_DATA_FORMAT irDataFormat,
    uint irDataWidth,
    uint irDataHeight)
  {
    // Catches the uint.MaxValue header size for an unknown family, since it casts to -1.
    if ((int) headerSize <= 0)
      return uint.MaxValue;
    // The header must match the family and version exactly: 12 for ANTARES v1 and 24 for OMAP v2.
    if (headerSize != PDataSegment.GetPDataHeaderSize(tiDeviceFamily, version))
      return uint.MaxValue;
    if (!PDataSegment.IsValidIRDataDims(irDataWidth, irDataHeight))
      return uint.MaxValue;
    uint frameSize = PDataSegment.GetPDataOnlySerializationSize(tiDeviceFamily, version, irDataFormat, irDataWidth, irDataHeight);
    if ((int) frameSize <= 0)
      return uint.MaxValue;
    // For example, an ANTARES 320×240 frame gives 153600 + 12 = 153612.
    if (tiDeviceFamily == TI_FAMILY.TI_ANTARES_FAMILY && version == 1U)
      return frameSize + 12U;
    if (tiDeviceFamily == TI_FAMILY.TI_FAMILY_OMAP && version == 2U)
      return frameSize + 24U;
    return uint.MaxValue;
  }

  protected uint GetWholePDataSegmentSerializationSize()
  {
    TI_FAMILY irDataFamily = this.GetDetectedTIDeviceFamily();
    uint headerSize = PDataSegment.GetPDataHeaderSize(irDataFamily, this.GetSegmentVer32());
    // Uses the full sensor dimensions, not a subset, so the reported size covers the whole stored
    // frame.
    uint irDataHeight = this.m_irSensorHeight;
    uint irDataWidth = this.m_irSensorWidth;
    IR_DATA_FORMAT irDataFormat = this.m_irDataFormat;
    uint segmentSize = PDataSegment.GetWholePDataSegmentSerializationSize(irDataFamily, this.GetSegmentVer32(), headerSize, irDataFormat, irDataWidth, irDataHeight);
    GC.KeepAlive(this);
    return segmentSize;
  }

  protected void ChangePDataFormat(
    [MarshalAs(UnmanagedType.U1)] bool storageFormatRequired)
  {
    if (this.m_irSensorDataInStorageFormat == storageFormatRequired)
      return;
    // The flag changes even when no swap follows, so it records the requested order rather than
    // proof that bytes moved.
    this.m_irSensorDataInStorageFormat = storageFormatRequired;
    TI_FAMILY irDataFamily = this.GetDetectedTIDeviceFamily();
    if (irDataFamily == TI_FAMILY.TI_ANTARES_FAMILY)
    {
      if (this.m_irDataFormat != IR_DATA_FORMAT.IR_DATA_USHORT)
        return;
      // Swaps only when the stored order differs from the platform order: big-endian data on a
      // little-endian platform swaps, while little-endian data there does not.
      if (!this.m_dataIsInBigEndianFormat != DataSerializer.IsLittleEndianPlatform())
      {
        int cachedDataOffset = this.m_cachedDataOffset;
        this.m_cachedData.op_MemberSelection().SwapUShortsInplaceStartingAtInternalOffset((uint) cachedDataOffset);
      }
      GC.KeepAlive(this);
    }
    else
    {
      // Unknown families and non-USHORT formats return after the flag change, leaving the bytes
      // untouched.
      if (irDataFamily != TI_FAMILY.TI_FAMILY_OMAP || this.m_irDataFormat != IR_DATA_FORMAT.IR_DATA_USHORT)
        return;
      if (!this.m_dataIsInBigEndianFormat != DataSerializer.IsLittleEndianPlatform())
      {
        int cachedDataOffset = this.m_cachedDataOffset;
        this.m_cachedData.op_MemberSelection().SwapUShortsInplaceStartingAtInternalOffset((uint) cachedDataOffset);
      }
      GC.KeepAlive(this);
    }
  }

  protected static uint GetPDataHeaderSize_V1() => 12;

  protected static uint GetPDataHeaderSize_V2() => 24;

  protected static uint GetPDataHeaderSize(TI_FAMILY tiDeviceFamily, uint version)
  {
    if (tiDeviceFamily == TI_FAMILY.TI_ANTARES_FAMILY && version == 1U)
      return 12;
    if (tiDeviceFamily == TI_FAMILY.TI_FAMILY_OMAP && version == 2U)
      return 24;
    return uint.MaxValue;
  }

  /// <summary>
  /// min(12, 24) = 12.
  /// </summary>
  protected static uint GetMinPossiblePDataHeaderSize() => Math.Min(PDataSegment.GetMinPossiblePDataHeaderSize(TI_FAMILY.TI_ANTARES_FAMILY), PDataSegment.GetMinPossiblePDataHeaderSize(TI_FAMILY.TI_FAMILY_OMAP));

  /// <summary>
  /// Families other than the two known ones get uint.MaxValue, so no buffer length can pass a size
  /// check against it.
  /// </summary>
  protected static uint GetMinPossiblePDataHeaderSize(TI_FAMILY tiDeviceFamily) => tiDeviceFamily == TI_FAMILY.TI_ANTARES_FAMILY ? 12U : (tiDeviceFamily != TI_FAMILY.TI_FAMILY_OMAP ? uint.MaxValue : 24U);

  [return: MarshalAs(UnmanagedType.U1)]
  protected static bool IsValidIRDataDims(uint irDataWidth, uint irDataHeight)
  {
    uint irDataAlignment;
    // Same rule as IsInitialized: both sizes nonzero, multiples of 4, and below 65536, since
    // -65536 masks the high 16 bits.
    return irDataWidth != 0U && irDataHeight != 0U && ((irDataAlignment = irDataWidth | irDataHeight) & 3U) == 0U && ((int) irDataAlignment & -65536) == 0;
  }

  protected static uint GetPDataOnlySerializationSize(
    TI_FAMILY tiDeviceFamily,
    uint version,
    IR_DATA_FORMAT irDataFormat,
    uint irDataWidth,
    uint irDataHeight)
  {
    // Identical to the static GetSizeOfPDataInMemory.
    if (tiDeviceFamily == TI_FAMILY.TI_ANTARES_FAMILY && version == 1U && irDataFormat == IR_DATA_FORMAT.IR_DATA_USHORT)
      return irDataWidth * irDataHeight << 1;
    if (tiDeviceFamily == TI_FAMILY.TI_FAMILY_OMAP && version == 2U && irDataFormat == IR_DATA_FORMAT.IR_DATA_USHORT)
      return irDataWidth * irDataHeight << 1;
    return uint.MaxValue;
  }

  [HandleProcessCorruptedStateExceptions]
  protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
  {
    if (A_0)
    {
      try
      {
      }
      finally
      {
        // The nested finally disposes the cropped-copy block even if base disposal throws.
        try
        {
          base.Dispose(true);
        }
        finally
        {
          ((IDisposable) this.m_availableDataBlock).Dispose();
        }
      }
    }
    else
      base.Dispose(false);
  }
}
