/*
 * Holds the camera's available IR area as an inclusive rectangle of four 16-bit corner
 * coordinates. It moves that rectangle to and from a 10-byte segment. LoadFromTopLevelData fills
 * the fields from a buffer, and GetSerializedSegmentData writes them back in the same layout. The
 * width, height and pixel-count getters derive sizes from the stored corners. Both directions go
 * through the loader's data serializer, so byte order is whatever that serializer applies.
 */
namespace Selmetra.Thermography.IS2 {
  internal partial class CameraAvailablePData: Selmetra.Thermography.IS2.DataSegment,
    Selmetra.Thermography.IRData.ICameraAvailableIRData {
    /// <summary>
    /// Set to 0 by each successful load, since version 0 is the only version LoadFromTopLevelData
    /// accepts.
    /// </summary>
    protected ushort m_segmentVersion;

    protected ushort m_UpperLeft_X;

    protected ushort m_UpperLeft_Y;

    protected ushort m_LowerRight_X;

    protected ushort m_LowerRight_Y;

    public override bool IsInitialized() {
      return (true);
    }

    /// <summary>
    /// Checks that the buffer holds at least the version-0 minimum of 10 bytes and that the leading
    /// version word is 0, then reads the corners at offsets 2, 4, 6 and 8. On success err is 0 and
    /// the return is 10, the same count GetSegmentSize reports. A short buffer or a nonzero version
    /// gives err 13 and -1, and the fields are left unchanged.
    /// </summary>
    public override int LoadFromTopLevelData(SmartHandles.MemoryBlockHandle data, bool reload, ref int err) {
      unsafe {
        void *ptr = ((data).op_MemberSelection().GetMemoryPtrDirect());
        int size = (int) ((data).op_MemberSelection().GetNumAllocatedBytes());
        if ((size > 0) && (size >= (int) (GetMinSegmentSize(0)))) {
          ushort res = this.m_loader.GetDataSerializer().U16FromBuffer((byte *) (ptr), 0);
          if (res != 0) {
            err = 13;
            System.GC.KeepAlive(this);
            return (-1);
          }

          ushort upperLeft_X = this.m_loader.GetDataSerializer().U16FromBuffer((byte *) (ptr), 2);
          ushort upperLeft_Y = this.m_loader.GetDataSerializer().U16FromBuffer((byte *) (ptr), 4);
          ushort lowerRight_X = this.m_loader.GetDataSerializer().U16FromBuffer((byte *) (ptr), 6);
          ushort lowerRight_Y = this.m_loader.GetDataSerializer().U16FromBuffer((byte *) (ptr), 0x08);
          this.m_segmentVersion = 0x00;
          this.m_UpperLeft_X = upperLeft_X;
          this.m_UpperLeft_Y = upperLeft_Y;
          this.m_LowerRight_X = lowerRight_X;
          this.m_LowerRight_Y = lowerRight_Y;
          err = 0x00;
          return (0x0A);
        }

        err = 13;
        System.GC.KeepAlive(this);
        return (-1);
      }
    }

    public override Selmetra.Thermography.IS2.SegmentType GetSegmentType() {
      return Selmetra.Thermography.IS2.SegmentType.CameraAvailableIRData;
    }

    public override int GetSegmentSize(int fileOffset) {
      return (0x0A);
    }

    /// <summary>
    /// Writes the same 10-byte layout the loader reads: the version from GetSegmentVer at offset 0,
    /// then upper-left X and Y, then lower-right X and Y. If allocation sets err, a default
    /// MemoryBlock is returned instead.
    /// </summary>
    public override Selmetra.Thermography.LibSupport1.MemoryBlock GetSerializedSegmentData(int fileOffset, ref int err) {
      using (var ptr = new SmartHandles.MemoryBlockHandle(this.AllocateMemForSerialization(fileOffset, ref err))) {
        if (err != 0) {
          var re = default(Selmetra.Thermography.LibSupport1.MemoryBlock);
          System.GC.KeepAlive(this);
          return (re);
        }

        unsafe {
          byte *ptr1 = (byte *) ((ptr).op_MemberSelection().GetMemoryPtrDirect());
          ptr.op_MemberSelection().GetNumAllocatedBytes();
          this.m_loader.GetDataSerializer().U16ToBuffer(ptr1, 0x00, this.GetSegmentVer());
          this.m_loader.GetDataSerializer().U16ToBuffer(ptr1, 0x02, this.m_UpperLeft_X);
          this.m_loader.GetDataSerializer().U16ToBuffer(ptr1, 0x04, this.m_UpperLeft_Y);
          this.m_loader.GetDataSerializer().U16ToBuffer(ptr1, 0x06, this.m_LowerRight_X);
          this.m_loader.GetDataSerializer().U16ToBuffer(ptr1, 0x08, this.m_LowerRight_Y);
          if (err != 0) {
            var re = default(Selmetra.Thermography.LibSupport1.MemoryBlock);
            System.GC.KeepAlive(this);
            return (re);
          }
        }

        var rel = ptr.release();
        System.GC.KeepAlive(this);
        return (rel);
      }
    }

    public virtual ushort GetSegmentVersion() {
      return (this.m_segmentVersion);
    }

    public virtual ushort GetEffectiveWidth() {
      // Coordinates are inclusive, hence the +1: upper-left X 0 and lower-right X 319 give a width
      // of 320.
      return ((ushort) (((this.GetLowerRight_X() - this.GetUpperLeft_X()) + 0x01)));
    }

    public virtual ushort GetEffectiveHeight() {
      return ((ushort) (((this.GetLowerRight_Y() - this.GetUpperLeft_Y()) + 0x01)));
    }

    /// <summary>
    /// Product of effective width and height, for example 320 x 240 gives 76800.
    /// </summary>
    public virtual uint GetPixelCount() {
      ushort width = this.GetEffectiveWidth();
      ushort height = this.GetEffectiveHeight();
      int pixelCount = (height * width);
      return ((uint) (pixelCount));
    }

    public virtual ushort GetUpperLeft_X() {
      return (this.m_UpperLeft_X);
    }

    public virtual ushort GetUpperLeft_Y() {
      return (this.m_UpperLeft_Y);
    }

    public virtual ushort GetLowerRight_X() {
      return (this.m_LowerRight_X);
    }

    public virtual ushort GetLowerRight_Y() {
      return (this.m_LowerRight_Y);
    }

    /// <summary>
    /// Version 0 needs 10 bytes; any other version yields 0.
    /// </summary>
    protected static uint GetMinSegmentSize(ushort ver) {
      return (((ver == 0x00) ? (0x0Au) : 0x00u));
    }
  }
}
