using System;
using System.Collections;
using System.IO;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>
    /// The storage file: a little-endian UInt16 clip count, then per clip a UInt16 start position
    /// in 16-bit words and a UInt16 element count, then the clips. A clip whose element count equals
    /// the words it spans holds Int16 samples, otherwise it holds 8-bit samples.
    /// </summary>
    public sealed partial class GladiatorSoundClipStorage
    {
        /// <summary>
        /// Opens (or creates) the storage file and loads its clips; they are saved back on Dispose.
        /// </summary>
        public GladiatorSoundClipStorage(String fileName, bool optimizeStorage)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException();
            }
            _optimizeStorage = optimizeStorage;
            _stgInfo = new FileInfo(fileName);
            _fs = new FileStreamGuard(new FileStream(_stgInfo.FullName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None));
            _clips = new ArrayList();
            try
            {
                Load();
            }
            catch (Exception)
            {
                _fs.Dispose();
                throw;
            }
        }

        private void Load()
        {
            FileStream fs = _fs.GetStream();
            if (fs.Length < 2)
            {
                return;
            }
            BinaryReader br = new BinaryReader(fs);
            fs.Seek(0, SeekOrigin.Begin);
            int count = br.ReadUInt16();
            int[] starts = new int[count];
            int[] lengths = new int[count];
            for (int i = 0; i < count; i++)
            {
                starts[i] = br.ReadUInt16();
                lengths[i] = br.ReadUInt16();
            }
            long fileWords = fs.Length / 2;
            for (int i = 0; i < count; i++)
            {
                long spanWords = (i + 1 < count ? starts[i + 1] : fileWords) - starts[i];
                fs.Seek(starts[i] * 2L, SeekOrigin.Begin);
                if (lengths[i] == spanWords)
                {
                    Int16[] samples = new Int16[lengths[i]];
                    for (int j = 0; j < samples.Length; j++)
                    {
                        samples[j] = br.ReadInt16();
                    }
                    _clips.Add(samples);
                }
                else
                {
                    _clips.Add(br.ReadBytes(lengths[i]));
                }
            }
        }

        private void Save()
        {
            FileStream fs = _fs.GetStream();
            fs.SetLength(0);
            fs.Seek(0, SeekOrigin.Begin);
            BinaryWriter bw = new BinaryWriter(fs);
            int count = SoundClipsCount;
            bw.Write((UInt16)count);
            for (int i = 0; i < count; i++)
            {
                bw.Write((UInt16)GetClipPositionWords(i, true));
                bw.Write((UInt16)((Array)_clips[i]).Length);
            }
            for (int i = 0; i < count; i++)
            {
                Byte[] clip8bpp = _clips[i] as Byte[];
                if (clip8bpp != null)
                {
                    bw.Write(clip8bpp);
                }
                else
                {
                    foreach (Int16 sample in (Int16[])_clips[i])
                    {
                        bw.Write(sample);
                    }
                }
            }
            bw.Flush();
        }
    }
}
