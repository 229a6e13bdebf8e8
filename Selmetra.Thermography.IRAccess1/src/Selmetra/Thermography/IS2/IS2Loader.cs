/*
 * Turns an IS2 stream into a list of segment descriptors and writes that list back out. LoadIS2
 * checks the header, then LoadSegments reads the directory into m_segments. Each entry gets a
 * descriptor holding its position in the source stream, and types this class can build also get a
 * segment object loaded from that data. Save packs every kept segment after a new directory. A
 * segment object writes itself, and a descriptor with no object is copied raw from m_sourceIO, so
 * the source stream must stay open for as long as the loader is used. Dispose releases the
 * descriptors and that stream together.
 */
using System;
using System.Collections.Generic;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    /// <summary>
    /// Reads an IS2 file into its segments and writes them back. The container holds what the
    /// segment descriptors and serializers need: a 12-byte header with a byte-order mark (0x01020304
    /// in the file's byte order, which picks the serializer), the camera family and the number of
    /// segments; then a directory of 12 bytes per segment (type, offset, size); then the data.
    /// </summary>
    internal partial class IS2Loader : DemandLoad_Interface, IDisposable
    {
        /// <summary>
        /// LoadIS2 first reads this value little-endian. A big-endian file stores the bytes 01 02
        /// 03 04, which read little-endian give 0x04030201. That misses the mark, so the big-endian
        /// serializer is picked.
        /// </summary>
        public const uint ByteOrderMark = 0x01020304;
        /// <summary>
        /// The header holds the mark at byte 0, the device family at byte 4 and the segment count
        /// at byte 8. The directory starts right after it.
        /// </summary>
        public const int HeaderSize = 12;
        /// <summary>
        /// Each directory entry holds the type at byte 0, the offset at byte 4 and the size at byte
        /// 8. With 3 segments, segment data starts at 12 + 3*12 = 48.
        /// </summary>
        public const int DirectoryEntrySize = 12;

        protected DataSerializer m_serializer;
        protected TI_FAMILY m_tiDeviceFamily;
        /// <summary>
        /// Holds one descriptor per directory entry or added segment, in file order. Indexes used
        /// by the lookup methods point into this list, and Dispose disposes it.
        /// </summary>
        protected readonly SegmentDescriptorList m_segments = new SegmentDescriptorList(0, 0, 0);
        /// <summary>The stream the segments were read from; segments this library does not know are copied from it.</summary>
        protected BufferedIO m_sourceIO;
        protected string m_fullFilePath;
        protected bool m_readOnly;

        public IS2Loader(TI_FAMILY tiDeviceFamily, DataSerializer serializer)
        {
            m_tiDeviceFamily = tiDeviceFamily;
            // A null serializer falls back to little-endian, which is also the byte order Save
            // then writes.
            m_serializer = serializer ?? DataSerializer.littleEndianDataSerializer;
        }

        public DataSerializer GetDataSerializer()
        {
            return m_serializer;
        }

        public TI_FAMILY GetDetectedTIDeviceFamily()
        {
            return m_tiDeviceFamily;
        }

        public string GetFullFilePath()
        {
            return m_fullFilePath;
        }

        public int GetSegmentCount()
        {
            return m_segments.GetLength();
        }

        public IS2SegmentDescriptor GetSegmentDescriptor(int index)
        {
            int err = 0;
            // Any error GetAt reports is discarded, so callers see only the returned descriptor.
            return m_segments.GetAt(index, ref err);
        }

        /// <summary>The segment object at index; null for a bad index or a segment this library does not read.</summary>
        public DataSegment GetSegment(int index)
        {
            return GetSegmentDescriptor(index)?.GetSegmentObj();
        }

        /// <summary>The data of the segment at index through interface T; null when it has none of that kind.</summary>
        public T GetSegmentData<T>(int index) where T : class
        {
            return GetSegment(index)?.GetDataInterface() as T;
        }

        public int FindFirstSegmentOfType(SegmentType type)
        {
            return FindNextSegmentOfType(type, 0);
        }

        public int FindNextSegmentOfType(SegmentType type, int startIndex)
        {
            // A negative start is clamped to 0, and -1 is returned when no later segment has the
            // type.
            for (int i = Math.Max(0, startIndex); i < m_segments.GetLength(); i++)
            {
                if (GetSegmentDescriptor(i).GetSegmentType() == type)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The next segment of the type from segmentIndex on; segmentIndex is moved past it, so
        /// repeated calls walk all segments of the type. Null (segmentIndex -1) when there is none.
        /// </summary>
        public DataSegment LookupDataSegmentByType(SegmentType type, ref int segmentIndex)
        {
            // Example with types [A, B, A] and segmentIndex 0: the first call returns segment 0
            // and sets segmentIndex to 1. The next returns segment 2 and sets it to 3. A third
            // call gives null and -1. Feeding that -1 back in restarts at 0 because of the clamp,
            // so callers must stop at null.
            int index = FindNextSegmentOfType(type, segmentIndex);
            if (index < 0)
            {
                segmentIndex = -1;
                return null;
            }
            segmentIndex = index + 1;
            return GetSegment(index);
        }

        /// <summary>Adds a segment the caller made; returns its index, or -1 with err.</summary>
        public int AddSegment(DataSegment segment, ref int err)
        {
            if (segment == null)
            {
                err = 87;
                return -1;
            }
            // Offset and size 0 give the descriptor no place in the source stream, so Save can
            // write it only through its segment object.
            IS2SegmentDescriptor descriptor = IS2SegmentDescriptor.New(segment.GetSegmentType(), 0, 0);
            if (descriptor == null)
            {
                err = 8;
                return -1;
            }
            // If the association fails, the segment is not disposed here. It stays the caller's,
            // and AddDataSegment disposes it in that case.
            err = descriptor.AssociateSegmentObject(segment);
            if (err != 0)
            {
                descriptor.Dispose();
                return -1;
            }
            int index = m_segments.Add(descriptor, ref err);
            if (index < 0)
            {
                // The association is cleared before disposing the descriptor, leaving the segment
                // to the caller as in the failure path above.
                descriptor.AssociateSegmentObject(null);
                descriptor.Dispose();
            }
            return index;
        }

        /// <summary>Creates and adds an empty segment of the type; null with err 50 for a type this library cannot make.</summary>
        public DataSegment AddDataSegment(SegmentType type, ref int err)
        {
            // err comes from CreateDataSegment, for example 50 for a type it has no case for.
            DataSegment segment = CreateDataSegment(type, ref err);
            if (segment == null)
                return null;
            if (AddSegment(segment, ref err) < 0)
            {
                segment.Dispose();
                return null;
            }
            return segment;
        }

        /// <summary>The text segment at index; null when the segment there is no text.</summary>
        public TextDataSegment GetTextDataSegment(int index)
        {
            return GetSegment(index) as TextDataSegment;
        }

        /// <summary>The index of the first text segment holding the named property; -1 when there is none.</summary>
        public int FindNamedTextSegment(string name)
        {
            for (int i = 0; i < m_segments.GetLength(); i++)
            {
                TextDataSegment text = GetTextDataSegment(i);
                if (text != null && text.GetPropertyName() == name)
                    return i;
            }
            return -1;
        }

        /// <summary>Adds an empty text segment of the type; null with err when it cannot be made.</summary>
        public TextDataSegment AddTextDataSegment(SegmentType type, ref int err)
        {
            // If the type's segment is not a TextDataSegment, it is still created and added to the
            // list, but this returns null.
            return AddDataSegment(type, ref err) as TextDataSegment;
        }

        /// <summary>Removes the segment and disposes it; 87 when it is not one of this loader's.</summary>
        public int DeleteSegment(DataSegment segment)
        {
            if (segment == null)
                return 87;
            for (int i = 0; i < m_segments.GetLength(); i++)
            {
                // The match is by reference, so an equal segment from another loader is not found.
                if (ReferenceEquals(GetSegment(i), segment))
                    return m_segments.DeleteAt(i);
            }
            return 87;
        }

        /// <summary>A segment kept in memory only is not written by Save.</summary>
        public int MarkInMemoryOnly(int index, bool inMemoryOnly)
        {
            IS2SegmentDescriptor descriptor = GetSegmentDescriptor(index);
            if (descriptor == null)
                return 87;
            // Save skips descriptors marked this way in its filter.
            descriptor.MarkInMemoryOnly(inMemoryOnly);
            return 0;
        }

        public int GetReadOnlyAttribute(ref bool isReadOnly)
        {
            isReadOnly = m_readOnly;
            return 0;
        }

        /// <summary>The identity of the image: a UUID over the data of its identity segments, by priority.</summary>
        public Guid GetImageDataGuid()
        {
            // Only segments with objects take part. Descriptors kept just as file records have no
            // segment to ask.
            var identities = new List<DataSegment>();
            for (int i = 0; i < m_segments.GetLength(); i++)
            {
                DataSegment segment = GetSegment(i);
                if (segment != null && segment.IsIdentity())
                    identities.Add(segment);
            }
            // The sort is ascending, so lower priorities are hashed first. For example, the
            // Gladiator coefficients segment (priority 3) is fed after a priority 1 segment.
            // List.Sort is not stable, so segments of equal priority may be fed in any order.
            identities.Sort((a, b) => a.GetIdentityPriority().CompareTo(b.GetIdentityPriority()));
            using (UUIDGenerator generator = new UUIDGenerator())
            {
                foreach (DataSegment segment in identities)
                    segment.FeedIdentityData(generator);
                return generator.FinishGeneration();
            }
        }

        /// <summary>Makes an empty segment object of the type.</summary>
        public virtual DataSegment CreateDataSegment(SegmentType type, ref int err)
        {
            // err is reset first so every successful creation returns 0. Marker types can still
            // set err through CreateIRMarkerSegment.
            err = 0;
            switch (type)
            {
                case SegmentType.CameraAvailableIRData: return new CameraAvailablePData(this);
                case SegmentType.CameraInfo: return new CameraInfoDataSegment(this);
                case SegmentType.Camera_Info: return new GladiatorCameraInfoDataSegment(this);
                case SegmentType.Control_Image_Full_Res: return new ControlImageSegmentFlexCam(this);
                case SegmentType.Gladiator_CenterBox: return new GladiatorCenterBoxDataSegment(this);
                case SegmentType.VLDatSegmentCompressedV1: return new ControlImageSegmentGladiator(this);
                case SegmentType.ST_IRPOINT_MARKER:
                case SegmentType.ST_IRRECT_MARKER:
                case SegmentType.ST_IRLINE_MARKER:
                case SegmentType.ST_IRELLIPSE_MARKER:
                case SegmentType.ST_IRPOLYGON_MARKER:
                    return IRMarkerSegment.CreateIRMarkerSegment(type, this, ref err);
                case SegmentType.IRIMAGE_COEFFICIENTS_FLEXCAM: return new IRImageCoefficientsFlexCam(this);
                case SegmentType.IRIMAGE_COEFFICIENTS_GLADIATOR: return new IRImageCoefficientsGladiator(this);
                case SegmentType.ST_IRIMAGE_INFO: return new IRImageInfoDataSegment(this);
                case SegmentType.IRSimpleImageInfo: return new IRSimpleImageInfoDataSegment(this);
                case SegmentType.RomulusThumbnail: return new RomulusThumbnailDataSegment(this);
                case SegmentType.RomulusThumbnailSourceControlImage: return new RomulusThumbnailDataSegmentSourceControlImage(this);
                case SegmentType.SEGMENT_COLORALARM: return new ImageColorAlarm(this);
                case SegmentType.CALIBRATION_DATA_EXTENSION_SEGMENT: return new NemesisCalDataExtensionSegment(this);
                case SegmentType.SegmentType_NemesisInfo: return new NemesisImageInfoDataSegment(this);
                case SegmentType.THERMAL_BITMAP_SEGMENT: return new NemesisThumbnailDataSegment(this);
                case SegmentType.STYPE_RADIOMETRIC_TEMP_ISOTHERM: return new ImageIsothermScale(this);
                case SegmentType.PDatSegmentV2: return new PDataSegment(this);
                case SegmentType.SEGMENT_IMAGEINFO: return new PritaraImageInfoDataSegment(this);
                case SegmentType.IS2_IRIS_T3TABLE_1: return new PritaraTempDataSegment(this);
                case SegmentType.SEGMENT_TYPE_V1_TD: return new TDataSegment(this);
                case SegmentType.TDataMovie: return new TDataSegment_Movie(this);
                case SegmentType.SEGMENT_TYPE_V1_Original_TD: return new TDataSegment_Original(this);
                case SegmentType.SEGMENT_TEXT: return new TextDataSegment(this);
                case SegmentType.SEGMENT_YDATA: return new YDataSegment(this);
                case SegmentType.SegmentType_ThumbnailData: return new PritaraThumbnailDataSegment(this);
                case SegmentType.SegmentType_SourceControlImage: return new PritaraThumbnailDataSegmentSourceControlImage(this);
                // LoadSegments ignores this error, so a segment of such a type is kept only as a
                // descriptor and copied raw on Save.
                default:
                    err = 50;
                    return null;
            }
        }

        /// <summary>
        /// Reads the IS2 data of a stream. The loader keeps the stream (to copy segments it does not
        /// read) and disposes it with itself. Returns null with err: 13 for data that is not IS2.
        /// </summary>
        public static unsafe IS2Loader LoadIS2(BufferedIO io, uint openFlags, ref int err)
        {
            if (io == null)
            {
                err = 87;
                return null;
            }
            byte* header = stackalloc byte[HeaderSize];
            // The header is always read from stream offset 0. Any read error is reported as 13,
            // not as the stream's own code.
            err = io.Read(header, HeaderSize, 0);
            if (err != 0)
            {
                err = 13;
                return null;
            }
            DataSerializer serializer = DataSerializer.littleEndianDataSerializer.U32FromBuffer(header, 0) == ByteOrderMark
                ? DataSerializer.littleEndianDataSerializer
                : DataSerializer.bigEndianDataSerializer;
            int count = serializer.S32FromBuffer(header, 8);
            // The mark is checked again with the chosen serializer, so bytes matching neither
            // order are rejected. The long cast keeps a large count from overflowing. Example:
            // count 1000 needs at least 12 + 12000 bytes in the stream.
            if (serializer.U32FromBuffer(header, 0) != ByteOrderMark
                || count < 0 || HeaderSize + (long)count * DirectoryEntrySize > io.GetDataSizeBytes())
            {
                err = 13;
                return null;
            }
            IS2Loader loader = new IS2Loader((TI_FAMILY)serializer.S32FromBuffer(header, 4), serializer);
            loader.m_sourceIO = io;
            // Only bit 0 of openFlags is read here.
            loader.m_readOnly = (openFlags & 1u) != 0;
            err = loader.LoadSegments(count);
            if (err != 0)
            {
                // m_sourceIO is cleared before Dispose so the failed loader does not dispose a
                // stream the caller still owns. The string overload then disposes it itself.
                loader.m_sourceIO = null;
                loader.Dispose();
                return null;
            }
            return loader;
        }

        /// <summary>Reads the IS2 file; openFlags bit 0 opens it read-only.</summary>
        public static IS2Loader LoadIS2(string fileName, uint openFlags, ref int err)
        {
            // If opening fails, the half-made stream is disposed and err keeps the open error.
            BufferedIO_File io = new BufferedIO_File(fileName, false, 0, ref err);
            if (err != 0)
            {
                io.Dispose();
                return null;
            }
            IS2Loader loader = LoadIS2(io, openFlags, ref err);
            if (loader == null)
            {
                io.Dispose();
                return null;
            }
            // Only the file overload records a path. A loader read from a stream returns null from
            // GetFullFilePath.
            loader.m_fullFilePath = System.IO.Path.GetFullPath(fileName);
            return loader;
        }

        private unsafe int LoadSegments(int count)
        {
            // Math.Max keeps the array at least one byte long, so fixed gets a non-null pointer
            // even when count is 0. In that case no read is made.
            byte[] directory = new byte[Math.Max(1, count * DirectoryEntrySize)];
            int err = 0;
            fixed (byte* dir = directory)
            {
                // The directory is read from just past the header. A failed read returns 13.
                if (count > 0 && (err = m_sourceIO.Read(dir, count * DirectoryEntrySize, HeaderSize)) != 0)
                    return 13;
                for (int i = 0; i < count; i++)
                {
                    SegmentType type = (SegmentType)m_serializer.S32FromBuffer(dir, i * DirectoryEntrySize);
                    int offset = m_serializer.S32FromBuffer(dir, i * DirectoryEntrySize + 4);
                    int size = m_serializer.S32FromBuffer(dir, i * DirectoryEntrySize + 8);
                    // Each entry must start past the header, be non-empty and end inside the
                    // stream. The long sum keeps offset + size from overflowing. Example: offset
                    // 48 and size 100 need a stream of at least 148 bytes.
                    if (offset < HeaderSize || size <= 0 || (long)offset + size > m_sourceIO.GetDataSizeBytes())
                        return 13;
                    IS2SegmentDescriptor descriptor = IS2SegmentDescriptor.New(type, offset, size);
                    if (descriptor == null)
                        return 8;
                    // The descriptor is added before any segment object is tried. That way every
                    // directory entry survives, including unknown or unreadable ones, which Save
                    // later copies from their file position.
                    m_segments.Add(descriptor, ref err);
                    if (err != 0)
                        return err;
                    int ignored = 0;
                    // The creation error is ignored on purpose, because an unknown type is not a
                    // load failure.
                    DataSegment segment = CreateDataSegment(type, ref ignored);
                    if (segment == null)
                        continue;
                    // The whole segment is read into its own block, which then becomes the
                    // segment's cached data with its file offset.
                    MemoryBlock block = MemoryBlock.New((uint)size);
                    if (block == null)
                        return 8;
                    if ((err = m_sourceIO.Read((byte*)block.GetMemoryPtrDirect(), size, offset)) != 0)
                    {
                        block.Dispose();
                        return err;
                    }
                    segment.m_cachedData.reset(block);
                    segment.m_cachedDataOffset = offset;
                    // A second handle wraps the same block only to pass it to
                    // LoadFromTopLevelData. release then detaches it, so m_cachedData stays the
                    // only owner of the block.
                    MemoryBlockHandle data = new MemoryBlockHandle(block);
                    segment.LoadFromTopLevelData(data, false, ref err);
                    data.release();
                    // A segment whose data it cannot read stays a plain record of the file.
                    if (err != 0 || descriptor.AssociateSegmentObject(segment) != 0)
                        segment.Dispose();
                }
            }
            return 0;
        }

        /// <summary>Writes all segments (but those kept in memory only) to the stream as an IS2 file.</summary>
        public unsafe int Save(BufferedIO io)
        {
            if (io == null)
                return 87;
            var written = new List<IS2SegmentDescriptor>();
            for (int i = 0; i < m_segments.GetLength(); i++)
            {
                IS2SegmentDescriptor descriptor = GetSegmentDescriptor(i);
                // A descriptor is written only if it is valid, not kept in memory only, and has
                // either a segment object or a source position to copy from.
                if (descriptor.IsValid() && !descriptor.InMemoryOnly() && (descriptor.HasSegmentObj() || descriptor.HasFileInfo()))
                    written.Add(descriptor);
            }
            // Data starts right after the new directory. Example: with 2 written segments it
            // starts at 12 + 24 = 36.
            int offset = HeaderSize + written.Count * DirectoryEntrySize;
            // As in LoadSegments, at least one byte keeps the fixed pointer non-null when nothing
            // is written.
            byte[] directory = new byte[Math.Max(1, written.Count * DirectoryEntrySize)];
            int err = 0;
            for (int i = 0; i < written.Count; i++)
            {
                IS2SegmentDescriptor descriptor = written[i];
                int size;
                DataSegment segment = descriptor.GetSegmentObj();
                if (segment != null)
                {
                    // The segment writes itself at offset and returns its size. A negative size
                    // fails the save with err, or 13 if err was left at 0.
                    size = segment.SerializeToFile(io, offset, ref err);
                    if (size < 0)
                        return err != 0 ? err : 13;
                }
                else
                {
                    // With no segment object, the old bytes are copied as they are from the source
                    // stream at the descriptor's file offset.
                    size = descriptor.GetFileSize();
                    if ((err = CopyFromSource(io, descriptor.GetFileOffset(), size, offset)) != 0)
                        return err;
                }
                // The new position is only staged here. It becomes current at the end, after the
                // header and directory have also been written.
                descriptor.SetSaveFilePos(offset, size);
                fixed (byte* dir = directory)
                {
                    m_serializer.S32ToBuffer(dir, i * DirectoryEntrySize, (int)descriptor.GetSegmentType());
                    m_serializer.S32ToBuffer(dir, i * DirectoryEntrySize + 4, offset);
                    m_serializer.S32ToBuffer(dir, i * DirectoryEntrySize + 8, size);
                }
                // Segments are packed back to back. Example: with 2 entries and sizes 100 and 50,
                // they land at 36 and 136.
                offset += size;
            }
            byte* header = stackalloc byte[HeaderSize];
            m_serializer.U32ToBuffer(header, 0, ByteOrderMark);
            m_serializer.S32ToBuffer(header, 4, (int)m_tiDeviceFamily);
            m_serializer.S32ToBuffer(header, 8, written.Count);
            // The header and directory are written after all segment data, because directory
            // offsets and sizes are known only once every segment has been written.
            if ((err = io.Write(header, HeaderSize, 0, false)) != 0)
                return err;
            fixed (byte* dir = directory)
            {
                if (written.Count > 0 && (err = io.Write(dir, written.Count * DirectoryEntrySize, HeaderSize, true)) != 0)
                    return err;
            }
            // This runs only when every write succeeded. A failed save leaves every descriptor's
            // current position as it was, which is what CopyFromSource reads from.
            foreach (IS2SegmentDescriptor descriptor in written)
                descriptor.MakeSavedFilePosAsCurrent();
            return 0;
        }

        private unsafe int CopyFromSource(BufferedIO io, int sourceOffset, int size, int targetOffset)
        {
            // A loader made with the constructor has no source stream, so this returns 5023 and a
            // descriptor without an object cannot be saved from it.
            if (m_sourceIO == null)
                return 5023;
            // The whole segment is buffered in one managed array before it is written.
            byte[] bytes = new byte[size];
            fixed (byte* p = bytes)
            {
                int err = m_sourceIO.Read(p, size, sourceOffset);
                return err != 0 ? err : io.Write(p, size, targetOffset, false);
            }
        }

        /// <summary>
        /// The segments are disposed first, then the source stream. Clearing m_sourceIO keeps a
        /// second Dispose from disposing the stream again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_segments.Dispose();
                (m_sourceIO as IDisposable)?.Dispose();
                m_sourceIO = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
