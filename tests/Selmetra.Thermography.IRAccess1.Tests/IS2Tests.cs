/*
 * Tests the IS2 container: saving and reloading segments, byte order of text and sensor data,
 * temperature store order, rejection of unknown data, file type assessment, segment list capacity,
 * and private properties. FileWith writes the layout the loader reads, a 12-byte header, one
 * 12-byte directory entry and the segment bytes at offset 24, into a BufferedIO_RAM. Round-trip
 * tests save into a second buffer and compare it with ReadAll.
 */
using System;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;
using Xunit;

namespace Selmetra.Thermography.IRAccess1.Tests
{
    public unsafe class IS2Tests
    {
        // An IS2 file as the tests write it: header, one directory entry, the segment's bytes.
        internal static BufferedIO_RAM FileWith(SegmentType type, byte[] segment, DataSerializer s, TI_FAMILY family)
        {
            // The header has three 32-bit fields (byte order mark, family, segment count 1), the
            // entry has three (type, offset, length), and the segment follows.
            byte[] file = new byte[12 + 12 + segment.Length];
            fixed (byte* p = file)
            {
                s.U32ToBuffer(p, 0, IS2Loader.ByteOrderMark);
                s.S32ToBuffer(p, 4, (int)family);
                s.S32ToBuffer(p, 8, 1);
                s.S32ToBuffer(p, 12, (int)type);
                // The segment starts right after the header and the single entry.
                s.S32ToBuffer(p, 16, 24);
                s.S32ToBuffer(p, 20, segment.Length);
            }
            Array.Copy(segment, 0, file, 24, segment.Length);
            var ram = new BufferedIO_RAM(false);
            fixed (byte* p = file)
                Assert.Equal(0, ram.Write(p, file.Length, 0, true));
            return ram;
        }

        private static byte[] ReadAll(BufferedIO_RAM ram)
        {
            byte[] bytes = new byte[ram.GetDataSizeBytes()];
            fixed (byte* p = bytes)
                Assert.Equal(0, ram.Read(p, bytes.Length, 0));
            return bytes;
        }

        [Fact]
        public void TextSegmentSurvivesSaveAndLoad()
        {
            int err = 0;
            byte[] saved;
            // A big-endian serializer, so the saved text is written high byte first.
            using (var loader = new IS2Loader(TI_FAMILY.TI_FAMILY_DM642, DataSerializer.bigEndianDataSerializer))
            {
                var text = (TextDataSegment)loader.AddDataSegment(SegmentType.SEGMENT_TEXT, ref err);
                text.SetPropertyName("Title");
                text.SetPropertyValue("Kiln 3");
                var ram = new BufferedIO_RAM(false);
                Assert.Equal(0, loader.Save(ram));
                saved = ReadAll(ram);
                // Reloads from the buffer just written.
                using (var reloaded = IS2Loader.LoadIS2(ram, 1u, ref err))
                {
                    Assert.Equal(0, err);
                    // FindFirstSegmentOfType gives the index that GetSegment takes.
                    var back = (TextDataSegment)reloaded.GetSegment(reloaded.FindFirstSegmentOfType(SegmentType.SEGMENT_TEXT));
                    Assert.Equal("Title", back.GetPropertyName());
                    Assert.Equal("Kiln 3", back.GetPropertyValue());
                }
            }
            // Big-endian text: the 16-bit length of "Title" comes first, high byte first.
            Assert.Equal(new byte[] { 0, 5, 0, (byte)'T' }, new[] { saved[24], saved[25], saved[26], saved[27] });
        }

        [Theory]
        [InlineData(0, new float[] { 1f, 2f, 3f, 4f })]     // stored row by row
        [InlineData(1, new float[] { 13f, 9f, 5f, 1f })]    // stored column by column
        public void TemperatureImageIsReadInRowOrder(int storeOrder, float[] expected)
        {
            var s = DataSerializer.littleEndianDataSerializer;
            byte[] seg = new byte[60 + 4 * 4 * 2];
            fixed (byte* p = seg)
            {
                var h = (T_DATA_HEADER_V2*)p;
                // Pixel data starts after the 60-byte header; dataSize covers the whole segment.
                h->headerSize = 2;
                h->dataSize = seg.Length;
                h->xSize = 4;
                h->ySize = 4;
                h->tdataStoreOrder = storeOrder;
                // With K0 at 100, each raw value reads as its stored index plus one: 100 gives 1
                // and 1300 gives 13.
                h->calibrationInfo.K0 = 100;
                short* px = (short*)(p + 60);
                for (int i = 0; i < 16; i++)
                    px[i] = (short)(100 * (i + 1));
            }
            int err = 0;
            using (var loader = IS2Loader.LoadIS2(FileWith(SegmentType.SEGMENT_TYPE_V1_TD, seg, s, TI_FAMILY.TI_FAMILY_OMAP), 0u, ref err))
            {
                var t = (TDataSegment)loader.GetSegment(0);
                float* temps = t.GetIRSensorDataPtrDirect(0, ref err);
                // With order 0 the first row is the first four stored values. With order 1 the
                // first row takes the first value of each stored column, starting from the last
                // column: 13, 9, 5, 1.
                Assert.Equal(expected, new[] { temps[0], temps[1], temps[2], temps[3] });
            }
        }

        [Fact]
        public void SensorDataIsGivenInPlatformOrderAndSavedAsStored()
        {
            var s = DataSerializer.bigEndianDataSerializer;
            byte[] seg = new byte[24 + 4 * 4 * 2];
            fixed (byte* p = seg)
            {
                // The header fields themselves are written big-endian: version 2, header size 24,
                // then the pixel byte order flag.
                s.U32ToBuffer(p, 0, 2);
                s.U32ToBuffer(p, 4, 24);
                s.U32ToBuffer(p, 8, 1);            // pixels stored big-endian
                s.U32ToBuffer(p, 12, 4);
                s.U32ToBuffer(p, 16, 4);
                s.S32ToBuffer(p, 20, (int)IR_DATA_FORMAT.IR_DATA_USHORT);
                for (int i = 0; i < 16; i++)
                    s.U16ToBuffer(p, 24 + 2 * i, (ushort)(1000 + i));
            }
            BufferedIO_RAM file = FileWith(SegmentType.PDatSegmentV2, seg, s, TI_FAMILY.TI_FAMILY_OMAP);
            byte[] original = ReadAll(file);
            int err = 0;
            using (var loader = IS2Loader.LoadIS2(file, 0u, ref err))
            {
                var pdata = (PDataSegment)loader.GetSegment(0);
                Assert.Equal(4, pdata.GetIRDataWidth());
                short* px = pdata.GetIRSensorDataPtrDirect(0, ref err);
                // px[5] reads 1005 on the host, so big-endian pixels are swapped when they are
                // handed out.
                Assert.Equal(1005, px[5]);
                var copy = new BufferedIO_RAM(false);
                Assert.Equal(0, loader.Save(copy));
                // Save writes the bytes as stored, not the swapped values, so the file is
                // unchanged.
                Assert.Equal(original, ReadAll(copy));
            }
        }

        [Fact]
        public void ColorAlarmWithUnknownVersionIsRejected()
        {
            using (var loader = new IS2Loader(TI_FAMILY.TI_FAMILY_OMAP, null))
            using (var alarm = new ImageColorAlarm(loader))
            {
                // The first byte gives version 2, which is not accepted; the rest are zero.
                byte[] bytes = new byte[25];
                bytes[0] = 2;
                int err = 0;
                fixed (byte* p = bytes)
                using (var data = new MemoryBlockHandle(MemoryBlock.NewCopyOfMemory(p, 25)))
                    Assert.Equal(-1, alarm.LoadFromTopLevelData(data, false, ref err));
                // Error 13, the same code that a file which is not IS2 gets.
                Assert.Equal(13, err);
            }
        }

        [Fact]
        public void NotAnIS2FileIsRefused()
        {
            var ram = new BufferedIO_RAM(false);
            // Forty zero bytes carry no byte order mark.
            byte[] junk = new byte[40];
            fixed (byte* p = junk)
                ram.Write(p, junk.Length, 0, true);
            int err = 0;
            Assert.Null(IS2Loader.LoadIS2(ram, 0u, ref err));
            Assert.Equal(13, err);
        }

        [Fact]
        public void RadiometricStillImageIsAssessedAsAStillImage()
        {
            int err = 0;
            var file = FileWith(SegmentType.RADIOMETRICIMAGE, new byte[4], DataSerializer.littleEndianDataSerializer, TI_FAMILY.TI_FAMILY_OMAP);
            // Four zero bytes are enough for a radiometric image segment to be assessed as a still
            // image.
            using (var loader = IS2Loader.LoadIS2(file, 0u, ref err))
                Assert.Equal(ImageTypes.IR_IMAGE_TYPE_STATIC, new IRFileExObject_internal().AssessFileContents(loader));
        }

        [Fact]
        public void SegmentListStopsAtItsCap()
        {
            using (var list = new SegmentList(1, 2, 5))
            {
                int err = 0;
                // With these arguments the list holds two entries: Add returns the new index 0,
                // then 1, then fails with -1 and error 8.
                Assert.Equal(0, list.Add(null, ref err));
                Assert.Equal(1, list.Add(null, ref err));
                Assert.Equal(-1, list.Add(null, ref err));
                Assert.Equal(8, err);
            }
        }
    }
}

namespace Selmetra.Thermography.IRAccess1.Tests
{
    public class PropertiesTests
    {
        private class Properties : PrivatePropertiesContainer
        {
            public Properties(IS2Loader loader) : base(loader) { }
            /// <summary>
            /// Exposes the protected GUID of the comments property to the test.
            /// </summary>
            public static Guid Comments => _cGuid;
        }

        [Fact]
        public void CommentsAreKeptInTheFileAndClearedWhenEmptied()
        {
            int err = 0;
            var ram = new BufferedIO_RAM(false);
            using (var loader = new IS2Loader(TI_FAMILY.TI_FAMILY_OMAP, null))
            {
                var props = new Properties(loader);
                props.SetPrivateProperty(Properties.Comments, "Hot bearing");
                // Called before Save, so the comment is in the segments that get written.
                props.PrepareForSave(true);
                Assert.Equal(0, loader.Save(ram));
            }
            using (var reloaded = IS2Loader.LoadIS2(ram, 0u, ref err))
            {
                var props = new Properties(reloaded);
                Assert.Equal("Hot bearing", props.GetPrivateProperty(Properties.Comments));
                // Setting an empty comment and preparing again removes the "Comments" text
                // segment, so the lookup returns -1.
                props.SetPrivateProperty(Properties.Comments, "");
                props.PrepareForSave(true);
                Assert.Equal(-1, reloaded.FindNamedTextSegment("Comments"));
            }
        }
    }
}
