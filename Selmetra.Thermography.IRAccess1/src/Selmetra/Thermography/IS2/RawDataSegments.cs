using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    /// <summary>A segment kept as the bytes it holds, of the kind it was made for.</summary>
    internal class RawDataSegment : DataSegment
    {
        private readonly SegmentType m_type;
        protected byte[] m_data = new byte[0];

        public RawDataSegment(DemandLoad_Interface loader, SegmentType type)
            : base(loader)
        {
            m_type = type;
        }

        public override SegmentType GetSegmentType() { return m_type; }

        public override bool IsInitialized() { return true; }

        public override int GetSegmentSize(int fileOffset) { return m_data.Length; }

        public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, bool reload, ref int err)
        {
            int size = (int)data.op_MemberSelection().GetNumAllocatedBytes();
            m_data = new byte[size];
            Marshal.Copy((IntPtr)data.op_MemberSelection().GetMemoryPtrDirect(), m_data, 0, size);
            err = 0;
            return size;
        }

        public override unsafe MemoryBlock GetSerializedSegmentData(int fileOffset, ref int err)
        {
            MemoryBlock block = MemoryBlock.New((uint)m_data.Length);
            Marshal.Copy(m_data, 0, (IntPtr)block.GetMemoryPtrDirect(), m_data.Length);
            err = 0;
            return block;
        }
    }

    /// <summary>The audio annotation of an image or movie: its samples as the camera records them.</summary>
    internal class AudioDataSegment : RawDataSegment
    {
        public AudioDataSegment(DemandLoad_Interface loader, SegmentType type) : base(loader, type) { }

        /// <summary>Takes the samples; from then on the segment is saved with the file (an empty one is not).</summary>
        public unsafe void LoadAudioStream(MemoryBlockHandle audioData, ref int err)
        {
            LoadFromTopLevelData(audioData, true, ref err);
            IS2Loader loader = (IS2Loader)m_loader;
            for (int i = 0; i < loader.GetSegmentCount(); i++)
            {
                if (loader.GetSegment(i) == this)
                    loader.MarkInMemoryOnly(i, m_data.Length == 0);
            }
        }

        /// <summary>The samples in a temporary file (deleted on close), opened for reading.</summary>
        public void GetAudioFile(ref NativeFileHandle audioFile, ref int err)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, m_data);
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete, 4096, FileOptions.DeleteOnClose);
            GC.SuppressFinalize(stream);
            audioFile = new NativeFileHandle();
            audioFile.reset(stream.SafeFileHandle);
            err = 0;
        }
    }

    /// <summary>The visible picture of a single frame exported from a movie (PNG).</summary>
    internal class RomulusVLDataSegment : RawDataSegment
    {
        public RomulusVLDataSegment(DemandLoad_Interface loader, SegmentType type) : base(loader, type) { }

        public void SetPicture(Bitmap picture)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                picture.Save(stream, ImageFormat.Png);
                m_data = stream.ToArray();
            }
        }
    }

    /// <summary>The visible frames of a movie.</summary>
    internal class VideoVLDataSegment : RawDataSegment
    {
        public VideoVLDataSegment(DemandLoad_Interface loader, SegmentType type) : base(loader, type) { }

        /// <summary>Makes the single-frame segment hold the visible frame given.</summary>
        public void SetupFrame(RomulusVLDataSegment destination, Bitmap visibleFrame)
        {
            destination.SetPicture(visibleFrame);
        }
    }

    internal partial class IS2Loader
    {
        /// <summary>Adds an empty audio segment, kept in memory until samples are loaded into it.</summary>
        public AudioDataSegment AddAudioSegment(SegmentType type, ref int err)
        {
            AudioDataSegment segment = AddNew(new AudioDataSegment(this, type), ref err);
            if (segment != null)
                MarkInMemoryOnly(GetSegmentCount() - 1, true);
            return segment;
        }

        public AudioDataSegment GetAudioSegment(int index) { return GetSegment(index) as AudioDataSegment; }

        public RomulusVLDataSegment AddRomulusVLDataSegment(SegmentType type, ref int err)
        {
            return AddNew(new RomulusVLDataSegment(this, type), ref err);
        }

        public RomulusVLDataSegment GetRomulusVLDataSegment(int index) { return GetSegment(index) as RomulusVLDataSegment; }

        public VideoVLDataSegment GetVideoVLDataSegment(int index) { return GetSegment(index) as VideoVLDataSegment; }

        public TDataSegment AddTDataSegment(SegmentType type, ref int err) { return AddDataSegment(type, ref err) as TDataSegment; }

        public TDataSegment GetTDataSegment(int index) { return GetSegment(index) as TDataSegment; }

        public TDataSegment_Movie GetTDataSegmentMovie(int index) { return GetSegment(index) as TDataSegment_Movie; }

        public Selmetra.Thermography.IRData.IFWCSData GetRomulusFWCS(int index) { return GetSegmentData<Selmetra.Thermography.IRData.IFWCSData>(index); }

        /// <summary>Whether the file was read from a CD or DVD drive.</summary>
        public bool IsLoadedFromCDROM()
        {
            string root = string.IsNullOrEmpty(m_fullFilePath) ? null : Path.GetPathRoot(m_fullFilePath);
            return !string.IsNullOrEmpty(root) && new DriveInfo(root).DriveType == DriveType.CDRom;
        }

        /// <summary>
        /// Writes the file under the name given (null: where it was read from) and reads its path
        /// from there on; a read-only file is reported through fileReadOnly, a full disk through
        /// mediaFull.
        /// </summary>
        public int Save(string fileName, ref bool mediaFull, ref bool fileReadOnly, ref bool mediaReadOnly)
        {
            string path = Path.GetFullPath(fileName ?? m_fullFilePath);
            if (File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
            {
                fileReadOnly = true;
                return 5;
            }
            string temporary = path + ".tmp";
            int err = 0;
            using (BufferedIO_File io = new BufferedIO_File(temporary, true, 0, ref err))
            {
                if (err == 0)
                    err = Save(io);
            }
            if (err == 0)
            {
                File.Copy(temporary, path, true);
                m_fullFilePath = path;
            }
            mediaFull = err == 112;
            File.Delete(temporary);
            return err;
        }

        private T AddNew<T>(T segment, ref int err) where T : DataSegment
        {
            if (AddSegment(segment, ref err) < 0)
            {
                segment.Dispose();
                return null;
            }
            return segment;
        }
    }
}
