using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IS2;

internal partial class PDataSegment
{
  protected TI_FAMILY GetDetectedTIDeviceFamily() => this.m_loader.GetDetectedTIDeviceFamily();

  /// <summary>
  /// Writes the 12-byte header of the first family (version 1, height, width, 16 bits per
  /// value, scale factor) and the pixels in their stored byte order. Returns the bytes written,
  /// or -1 with err.
  /// </summary>
  protected unsafe int SerializeToFileGladiatorTIFamilyPData(BufferedIO outStream, int outStreamOffset, ref int err)
  {
    DataSerializer serializer = this.m_loader.GetDataSerializer();
    byte* header = stackalloc byte[12];
    serializer.U16ToBuffer(header, 0, 1);
    serializer.U16ToBuffer(header, 2, this.m_irSensorHeight);
    serializer.U16ToBuffer(header, 4, this.m_irSensorWidth);
    serializer.U16ToBuffer(header, 6, 16);
    serializer.FloatToBuffer(header, 8, this.m_scaleFactor);
    return this.SerializePData(outStream, outStreamOffset, header, 12, ref err);
  }

  /// <summary>
  /// Writes the 24-byte header of the second family (version 2, header size, big-endian flag,
  /// width, height, data format) and the pixels in their stored byte order.
  /// </summary>
  protected unsafe int SerializeToFileNemesisTIFamilyPData(BufferedIO outStream, int outStreamOffset, ref int err)
  {
    DataSerializer serializer = this.m_loader.GetDataSerializer();
    byte* header = stackalloc byte[24];
    serializer.U32ToBuffer(header, 0, 2U);
    serializer.U32ToBuffer(header, 4, 24U);
    serializer.U32ToBuffer(header, 8, this.m_dataIsInBigEndianFormat ? 1U : 0U);
    serializer.U32ToBuffer(header, 12, this.m_irSensorWidth);
    serializer.U32ToBuffer(header, 16, this.m_irSensorHeight);
    serializer.S32ToBuffer(header, 20, (int) this.m_irDataFormat);
    return this.SerializePData(outStream, outStreamOffset, header, 24, ref err);
  }

  private unsafe int SerializePData(BufferedIO outStream, int outStreamOffset, byte* header, int headerSize, ref int err)
  {
    this.ChangePDataFormat(true);
    int pixelBytes = this.m_irSensorWidth * this.m_irSensorHeight * 2;
    err = outStream.Write(header, headerSize, outStreamOffset, false);
    if (err == 0)
      err = outStream.Write((byte*) this.m_cachedData.op_MemberSelection().GetMemoryPtrDirect() + this.m_cachedDataOffset, pixelBytes, outStreamOffset + headerSize, true);
    return err == 0 ? headerSize + pixelBytes : -1;
  }
}
