/*
 * Holds a fixed 640×480 visible-light control image stored as 16-bit RGB565 pixels.
 * LoadFromTopLevelData checks a 12-byte header, makes the caller's memory block the segment's
 * cache and records where the pixels start after the header. The pixels stay in stored byte order
 * until GetImageDataRGB565Direct is called, which swaps every 16-bit value in place through
 * ChangeVLDataFormat. m_vlDataInStorageFormat tracks which order the cache currently holds, and a
 * pixel pointer is available only after a successful load.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IS2;

internal partial class ControlImageSegmentGladiator : DataSegment, IControlImageDataRGB565
{
  public const int CONTROL_IMAGE_WIDTH = 640;
  public const int CONTROL_IMAGE_HEIGHT = 480;
  /// <summary>
  /// 640 × 480 pixels × 2 bytes per RGB565 pixel = 614400.
  /// </summary>
  public const int CONTROL_IMAGE_SIZE_BYTES = 614400;
  /// <summary>
  /// True while the cached pixels are in the byte order read from the data; each change of this
  /// flag goes with exactly one in-place swap.
  /// </summary>
  protected bool m_vlDataInStorageFormat;
  protected ushort m_compression;
  protected ushort m_vlWidth;
  protected ushort m_vlHeight;

  /// <summary>
  /// The 12-byte header read in LoadFromTopLevelData plus 614400 bytes of pixels.
  /// </summary>
  protected static int GetMinSegmentSize() => 614412;

  /// <summary>
  /// Width and height stay zero until a load succeeds, so this is false before then.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  public override bool IsInitialized() => this.GetHeight() == CONTROL_IMAGE_HEIGHT && this.GetWidth() == CONTROL_IMAGE_WIDTH;

  [return: MarshalAs(UnmanagedType.U1)]
  public override bool SupportsDirectToFileSerialization() => true;

  public override SegmentType GetSegmentType() => SegmentType.VLDatSegmentCompressedV1;

  public override IIRRelatedData GetDataInterface() => this;

  public override unsafe int LoadFromTopLevelData(
    MemoryBlockHandle data,
    [MarshalAs(UnmanagedType.U1)] bool reload,
    ref int err)
  {
    void* memoryPtrDirect = data.op_MemberSelection().GetMemoryPtrDirect();
    int fullDataSize = (int) data.op_MemberSelection().GetNumAllocatedBytes();
    err = 0;
    // Anything shorter than the header plus one full image is rejected with error 13.
    if (fullDataSize > 0 && fullDataSize >= 614412)
    {
      ushort irDataBitsPerPixel = this.m_loader.GetDataSerializer().U16FromBuffer((byte*) memoryPtrDirect, 0);
      ushort vlHeight = this.m_loader.GetDataSerializer().U16FromBuffer((byte*) memoryPtrDirect, 2);
      ushort vlWidth = this.m_loader.GetDataSerializer().U16FromBuffer((byte*) memoryPtrDirect, 4);
      ushort vlBitsPerPixel = this.m_loader.GetDataSerializer().U16FromBuffer((byte*) memoryPtrDirect, 6);
      ushort compression = this.m_loader.GetDataSerializer().U16FromBuffer((byte*) memoryPtrDirect, 8);
      ushort byte10Val = this.m_loader.GetDataSerializer().U16FromBuffer((byte*) memoryPtrDirect, 10);
      // Header words at offsets 0 to 10 are a zero word, height, width, bits per pixel (must be
      // 16), compression, and a value that moves the pixel start.
      if (irDataBitsPerPixel == 0 && vlHeight == CONTROL_IMAGE_HEIGHT && vlWidth == CONTROL_IMAGE_WIDTH && vlBitsPerPixel == 16)
      {
        // Pixels start after the 12-byte header plus the word at offset 10; for example 0 gives
        // offset 12 and a consumed size of 614412, while 100 gives offset 112 and 614512.
        int netMinusFixedSize = byte10Val + 12;
        int serializationSize = netMinusFixedSize + CONTROL_IMAGE_SIZE_BYTES;
        if (serializationSize > 0 && serializationSize <= fullDataSize)
        {
          this.m_segmentVersion = 0U;
          // Loaded data is marked as stored order, so the first pixel access performs the swap.
          this.m_vlDataInStorageFormat = true;
          this.m_compression = compression;
          this.m_vlWidth = CONTROL_IMAGE_WIDTH;
          this.m_vlHeight = CONTROL_IMAGE_HEIGHT;
          // From here the segment holds the block, and the pixel start is kept as an offset into
          // it.
          this.m_cachedData.reset(data.release());
          this.m_cachedDataOffset = netMinusFixedSize;
          this.m_cachedDataCookie = 0L;
          return serializationSize;
        }
      }
    }
    err = 13;
    GC.KeepAlive(this);
    return -1;
  }

  public virtual ushort GetHeight() => this.m_vlHeight;

  public virtual ushort GetWidth() => this.m_vlWidth;

  public virtual unsafe void* GetImageDataPtrDirect(ref int err) => this.GetImageDataRGB565Direct(ref err);

  public virtual unsafe ushort* GetImageDataRGB565Direct(ref int err)
  {
    if (!this.IsInitialized())
    {
      err = 5023;
      return null;
    }
    // Converts the whole cached image to platform order before handing out the pointer; later
    // calls skip the swap once it is converted.
    this.ChangeVLDataFormat(false);
    err = 0;
    int cachedDataOffset = this.m_cachedDataOffset;
    return (ushort*) ((byte*) this.m_cachedData.op_MemberSelection().GetMemoryPtrDirect() + cachedDataOffset);
  }

  public virtual ushort GetPixelSize() => 16;

  protected void ChangeVLDataFormat(
    [MarshalAs(UnmanagedType.U1)] bool storageFormatRequired)
  {
    // Swapping twice restores the original bytes, so the swap must happen only on a real change of
    // order.
    if (this.m_vlDataInStorageFormat == storageFormatRequired)
      return;
    this.m_vlDataInStorageFormat = storageFormatRequired;
    int cachedDataOffset = this.m_cachedDataOffset;
    // Swaps each 16-bit value from the pixel offset onward, leaving the header bytes before it as
    // they are.
    this.m_cachedData.op_MemberSelection().SwapUShortsInplaceStartingAtInternalOffset((uint) cachedDataOffset);
    GC.KeepAlive(this);
  }

  [HandleProcessCorruptedStateExceptions]
  protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
  {
    // On the explicit path, base disposal runs inside a finally block.
    if (A_0)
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
      base.Dispose(false);
  }
}
