/*
 * Holds camera identity data and serializes it into a segment: four strings, an encoded serial
 * number and calibration date, an image timestamp and two version numbers. The fixed fields take
 * the first 18 bytes and the strings follow. CalcSegmentSizeForStrings sizes each string as two
 * bytes per character plus a two-byte terminator, and both GetSegmentSize and the serializer's
 * allocation rely on that length. Getters return the raw encoded values or decode them into
 * DateTime ticks or packed 64-bit forms. Dispose releases the four string handles after the base.
 */
namespace Selmetra.Thermography.IS2 {
  internal partial class CameraInfoDataSegment: Selmetra.Thermography.IS2.DataSegment,
    Selmetra.Thermography.IRData.IIRCameraInfo2 {
    protected readonly SmartHandles.StringHandle m_CompanyName;

    protected readonly SmartHandles.StringHandle m_ModelName;

    protected readonly SmartHandles.StringHandle m_LensDescription;

    protected readonly SmartHandles.StringHandle m_LensModelSerialNumber;

    protected uint m_SerialNumber;

    protected ushort m_CalibrationDate;

    protected uint m_ImageTimestamp;

    protected uint m_OCAVersion;

    protected uint m_DSPVersion;

    /// <summary>
    /// Example: company "ABC" with the other strings null gives 8 + 2 + 2 + 2 = 14 string bytes, so
    /// 32 in total.
    /// </summary>
    public override int GetSegmentSize(int fileOffset) {
      int ret = (CalcSegmentSizeForStrings(this.m_CompanyName.get(),
        this.m_ModelName.get(), this.m_LensDescription.get(), this.m_LensModelSerialNumber.get()) + 18);
      System.GC.KeepAlive(this);
      return ret;
    }

    public override Selmetra.Thermography.IS2.SegmentType GetSegmentType() {
      return Selmetra.Thermography.IS2.SegmentType.CameraInfo;
    }

    public override bool IsInitialized() {
      return (true);
    }

    public override Selmetra.Thermography.IRData.IIRRelatedData GetDataInterface() {
      return (this);
    }

    /// <summary>
    /// Layout: calibration date as U16 at 0, then timestamp, serial number, OCA version and DSP
    /// version as U32 at 2, 6, 10 and 14, then the strings from 18 on.
    /// </summary>
    public override Selmetra.Thermography.LibSupport1.MemoryBlock GetSerializedSegmentData(int fileOffset, ref int err) {
      using (var data = new SmartHandles.MemoryBlockHandle(this.AllocateMemForSerialization(fileOffset, ref err))) {
        if (err != 0) {
          var re = default(Selmetra.Thermography.LibSupport1.MemoryBlock);
          System.GC.KeepAlive(this);
          return (re);
        }

        unsafe {
          byte *ptr = (byte *) ((data).op_MemberSelection().GetMemoryPtrDirect());
          int size = (int) ((data).op_MemberSelection().GetNumAllocatedBytes());
          this.m_loader.GetDataSerializer().U16ToBuffer(ptr, 0, this.m_CalibrationDate);
          this.m_loader.GetDataSerializer().U32ToBuffer(ptr, 2, this.m_ImageTimestamp);
          this.m_loader.GetDataSerializer().U32ToBuffer(ptr, 6, this.m_SerialNumber);
          this.m_loader.GetDataSerializer().U32ToBuffer(ptr, 10, this.m_OCAVersion);
          this.m_loader.GetDataSerializer().U32ToBuffer(ptr, 14, this.m_DSPVersion);
          // Each string is written where the previous one ended: its return value advances the
          // offset and the remaining space shrinks to match. A negative result stops the chain,
          // and any error left in err makes the method return a default MemoryBlock.
          int rv = Selmetra.Thermography.IS2.NativeHelpers.InsertNull2StrSafe(((ptr + 18)), (size - 18),
            this.m_CompanyName.get(), true, ref err);
          if (rv >= 0) {
            int offset = (rv + 18);
            rv = Selmetra.Thermography.IS2.NativeHelpers.InsertNull2StrSafe(((ptr + offset)), (size - offset),
              this.m_ModelName.get(), true, ref err);
            if (rv >= 0) {
              offset += rv;
              rv = Selmetra.Thermography.IS2.NativeHelpers.InsertNull2StrSafe(((ptr + offset)), (size - offset),
                this.m_LensDescription.get(), true, ref err);
              if (rv >= 0) {
                offset += rv;
                rv = Selmetra.Thermography.IS2.NativeHelpers.InsertNull2StrSafe(((ptr + offset)), (size - offset),
                  this.m_LensModelSerialNumber.get(), true, ref err);
              }
            }
          }

          if (err != 0) {
            var re = default(Selmetra.Thermography.LibSupport1.MemoryBlock);
            System.GC.KeepAlive(this);
            return (re);
          }
        }

        var ret = data.release();
        System.GC.KeepAlive(this);
        return (ret);
      }
    }

    public virtual Selmetra.Thermography.IRAccess.TI_FAMILY GetTIDeviceFamily() {
      return default(Selmetra.Thermography.IRAccess.TI_FAMILY);
    }

    public virtual string GetCompanyName() {
      // A null string reads back as empty, and the other three string getters do the same.
      var rv = ((this.m_CompanyName.get() == null) ? (string.Empty) : (this.m_CompanyName.get()));
      System.GC.KeepAlive(this);
      return (rv);
    }

    public virtual string GetModelName() {
      var rv = ((this.m_ModelName.get() == null) ? (string.Empty) : (this.m_ModelName.get()));
      System.GC.KeepAlive(this);
      return (rv);
    }

    public virtual string GetIRLensDescription() {
      var rv = ((this.m_LensDescription.get() == null) ? (string.Empty) : (this.m_LensDescription.get()));
      System.GC.KeepAlive(this);
      return (rv);
    }

    public virtual string GetIRLensModelSerialNumber() {
      var rv = ((this.m_LensModelSerialNumber.get() == null)
        ? (string.Empty)
        : (this.m_LensModelSerialNumber.get()));
      System.GC.KeepAlive(this);
      return (rv);
    }

    public virtual uint GetImageTimestampInSecondsSince1970() {
      return (this.m_ImageTimestamp);
    }

    public virtual ushort GetEncodedCalibrationDate() {
      return (this.m_CalibrationDate);
    }

    public virtual uint GetEncodedSerialNumber() {
      return (this.m_SerialNumber);
    }

    public virtual uint GetOCAVersion() {
      return (this.m_OCAVersion);
    }

    public virtual uint GetDSPVersion() {
      return (this.m_DSPVersion);
    }

    public virtual long GetImageTimestampInWindowsFormat() {
      // Adds the stored seconds to 1 January 1970 and returns DateTime ticks, which count
      // 100-nanosecond units from year 1.
      var date = new System.DateTime(0x7B2, 0x01, 0x01);
      date = (date.AddSeconds(this.m_ImageTimestamp));
      var ret = date.Ticks;
      System.GC.KeepAlive(this);
      return (ret);
    }

    public virtual long GetCalibrationDateInWindowsFormat() {
      // Bits 2 to 6 give the value named minute, bits 7 to 10 the value named hour, and the top
      // five bits the year offset from 2000. Hour is then passed as the month and minute as the
      // day, and out-of-range values fall back to 1. Example: 0x29B0 decodes to minute 12, hour 3
      // and year 2005, which gives 12 March 2005.
      ushort minute = (ushort) (((this.m_CalibrationDate & 0x7C) >> 0x02));
      ushort hour = (ushort) (((this.m_CalibrationDate & 0x780) >> 0x07));
      ushort year = (ushort) (((this.m_CalibrationDate >> 0x0B) + 0x7D0));
      if ((minute <= 0) || (minute > 0x1F)) {
        minute = 0x01;
      }

      if ((hour <= 0) || (hour > 0x0C)) {
        hour = 0x01;
      }

      var date = new System.DateTime(year, hour, minute, 0x00, 0x00, 0x00, 0x00);
      var ret = date.Ticks;
      System.GC.KeepAlive(this);
      return (ret);
    }

    public virtual ulong GetEncodedCalibrationDate64() {
      ushort enc = this.m_CalibrationDate;
      // Packs the raw five-bit year field, the hour field and the minute field into bytes above
      // bit 32, and keeps the low two bits at the bottom. Here the year is not offset by 2000.
      // Example: 0x29B0 gives 0x0005030C00000000.
      return ((((((ulong) ((ushort) (((enc >> 0x0B) & 0x1F))) << 0x08) |
        (ushort) (((ushort) (enc & 0x780) >> 0x07))) << 0x08) | (ushort) (((ushort) (enc & 0x7C) >> 0x02))) << 0x20) |
        (ushort) ((enc & 0x03));
    }

    public virtual ulong GetEncodedSerialNumber64() {
      uint ser = this.m_SerialNumber;
      // Splits the serial number into bits 23 to 27 plus 2000, bits 28 to 31 and bits 15 to 22,
      // all shifted into the upper 32 bits, with the low 15 bits kept below them.
      return ((((((ulong) (((ser >> 0x17) & 0x1F) + 0x7D0) << 0x08) | (ser >> 0x1C)) << 0x08) |
        ((ser >> 0x0F) & 0x000000FF)) << 0x20) | (ser & 0x00007FFF);
    }

    /// <summary>
    /// The smallest possible segment is four null strings at two bytes each plus the 18 fixed
    /// bytes, 26 in all.
    /// </summary>
    protected static int GetMinSegmentSize() {
      return (CalcSegmentSizeForStrings(null, null, null, null) + 18);
    }

    protected static int CalcSegmentSizeForStrings(string company, string model, string lensDescr,
      string lensSerial) {
      int len = 0;
      len = ((company == null) ? 2 : ((company.Length * 2) + 0x02));
      len = ((model == null) ? len + 0x02 : (model.Length * 2) + len + 0x02);
      len = ((lensDescr == null) ? len + 0x02 : (lensDescr.Length * 2) + len + 0x02);
      len = ((lensSerial == null) ? len + 0x02 : (lensSerial.Length * 2) + len + 0x02);
      return len;
    }

    /// <summary>
    /// Base disposal runs first. Nested finally blocks then dispose each string handle, so one that
    /// throws does not skip the rest. With native false, only the base is disposed.
    /// </summary>
    protected override void Dispose(bool native) {
      if (native) {
        try {
          base.Dispose(true);
        }
        finally {
          try {
            this.m_LensModelSerialNumber.Dispose();
          } finally {
            try {
              this.m_LensDescription.Dispose();
            } finally {
              try {
                this.m_ModelName.Dispose();
              } finally {
                this.m_CompanyName.Dispose();
              }
            }
          }
        }
      } else {
        base.Dispose(false);
      }
    }
  }
}
