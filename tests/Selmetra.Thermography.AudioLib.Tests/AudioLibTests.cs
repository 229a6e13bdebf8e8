/*
 * Round-trips audio through the AudioLib types: wave files written and read back, the device
 * stream's sample conversions, the sound-clip storage file, the memory stream's frame rules and
 * the format equality the player checks. Each test instance gets its own temporary folder, created
 * in the constructor and removed by Dispose, since xUnit builds a new instance for every test.
 */
using System;
using System.IO;
using Selmetra.Thermography.AudioLib;
using Xunit;

namespace Selmetra.Thermography.AudioLib.Tests
{
    public class AudioLibTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "audiolib-" + Guid.NewGuid().ToString("N"));

        public AudioLibTests()
        {
            Directory.CreateDirectory(_dir);
            // GladiatorAudioStream keeps its temporary wave files there; a fresh account may lack it.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Writes the raw bytes as the data of a new wave file of the given format under a unique
        /// name, disposing it before the path is handed back so the file is closed for readers.
        /// </summary>
        private string WriteWave(WaveFormatEx format, byte[] data)
        {
            string path = Path.Combine(_dir, Guid.NewGuid().ToString("N") + ".wav");
            using (WaveFile file = WaveFile.CreateNewWaveFileForOutput(path, format, FileAccess.ReadWrite, false))
            {
                file.Write(data, 0, data.Length);
            }
            return path;
        }

        private static byte[] Pcm16(params short[] samples)
        {
            byte[] bytes = new byte[samples.Length * 2];
            // BlockCopy copies the shorts' bytes in memory order, little-endian on the usual
            // platforms, so 5 becomes 05 00 and -7 becomes F9 FF.
            Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        [Fact]
        public void WaveFile_WrittenFileReadsBackWithFormatAndData()
        {
            byte[] data = Pcm16(1, -2, 300, -400);
            string path = WriteWave(GladiatorAudioStream.GladiatorAudioFormat, data);

            using (WaveFile file = new WaveFile(path))
            {
                Assert.Equal(GladiatorAudioStream.GladiatorAudioFormat, file.AudioDataFormat);
                Assert.Equal(AudioStreamType.AudioDataSource, file.StreamType);
                // Length counts data bytes only: four samples give 8, and reading into a 16-byte
                // buffer returns just those 8.
                Assert.Equal(data.Length, file.Length);
                byte[] read = new byte[16];
                Assert.Equal(data.Length, file.Read(read, 0, read.Length));
                Assert.Equal(data, new ArraySegment<byte>(read, 0, data.Length));
            }
        }

        [Fact]
        public void GladiatorStream_KeepsSamplesAndShiftsOffsetBinaryInput()
        {
            using (GladiatorAudioStream plain = new GladiatorAudioStream(new short[] { 5, -7, 9 }, 0))
            {
                Assert.Equal(new short[] { 5, -7, 9 }, (short[])plain.GetHardwareCompatibleAudioData(0, typeof(short)));
            }
            // With amplitude 100 the input is 0..200 around 100 and comes back in the same form.
            using (GladiatorAudioStream shifted = new GladiatorAudioStream(new short[] { 100, 150, 0 }, 100))
            {
                Assert.Equal(new short[] { 100, 150, 0 }, (short[])shifted.GetHardwareCompatibleAudioData(100, typeof(short)));
            }
        }

        [Fact]
        public void GladiatorStream_ReturnsEveryStoredByteAsByteSamples()
        {
            using (GladiatorAudioStream stream = new GladiatorAudioStream(new short[] { 5, -7 }, 0))
            {
                // As bytes, the samples come back as their stored little-endian pairs, the same
                // bytes Pcm16 builds.
                Assert.Equal(Pcm16(5, -7), (byte[])stream.GetHardwareCompatibleAudioData(0, typeof(byte)));
            }
        }

        [Fact]
        public void GladiatorStream_ReturnsEveryStoredByteAsOneShortFromTheByteMethod()
        {
            using (GladiatorAudioStream stream = new GladiatorAudioStream(new short[] { 5, -7 }, 0))
            {
                // The byte method widens each stored byte to one short instead of pairing them: 05
                // 00 F9 FF gives 5, 0, 249, 255.
                Assert.Equal(new short[] { 5, 0, 249, 255 }, (short[])stream.GetHardwareCompatibleAudioDataFromBytes(0, typeof(short)));
            }
        }

        [Fact]
        public void GladiatorStream_ConvertsOtherWaveFormatsWhenImporting()
        {
            // 16 kHz 16-bit is neither device format: it is resampled to 8 kHz, every second frame kept.
            string path = WriteWave(WaveFormatPCM.CreateStdPCMFormat(AudioSamplingFrequency._16KHz, 1, 16), Pcm16(10, 11, 20, 21, 30, 31));
            using (GladiatorAudioStream stream = new GladiatorAudioStream(path))
            {
                // After conversion the stream reports the device format, not the file's.
                Assert.Equal(GladiatorAudioStream.GladiatorAudioFormat, stream.AudioDataFormat);
                Assert.Equal(new short[] { 10, 20, 30 }, (short[])stream.GetHardwareCompatibleAudioData(0, typeof(short)));
            }
        }

        [Fact]
        public void SoundClipStorage_SavesAndReloadsEightAndSixteenBitClips()
        {
            string clip = WriteWave(GladiatorAudioStream.GladiatorAudioFormat, Pcm16(0, 1000, -1000, 500));
            string storage = Path.Combine(_dir, GladiatorSoundClipStorage.DEFAULT_FILE_NAME);
            Array eightBit, sixteenBit;
            using (GladiatorSoundClipStorage stg = new GladiatorSoundClipStorage(storage, true))
            {
                Assert.True(stg.AddSoundClip(clip, 100));
                // The same clip is stored twice with different second arguments. The first comes
                // back as byte samples and the second as short samples, as the type checks below
                // require.
                Assert.True(stg.AddSoundClip(clip, 2048));
                eightBit = stg.GetSoundClipSamples(0);
                sixteenBit = stg.GetSoundClipSamples(1);
            }
            Assert.IsType<byte[]>(eightBit);
            Assert.IsType<short[]>(sixteenBit);
            // Reopened with false, the file must still hold both clips with identical samples.
            using (GladiatorSoundClipStorage reopened = new GladiatorSoundClipStorage(storage, false))
            {
                Assert.Equal(2, reopened.SoundClipsCount);
                Assert.Equal(eightBit, reopened.GetSoundClipSamples(0));
                Assert.Equal(sixteenBit, reopened.GetSoundClipSamples(1));
            }
        }

        [Fact]
        public void MemoryStream_OnlyWholeFramesAreSeekedAndKept()
        {
            WaveFormatEx format = GladiatorAudioStream.GladiatorAudioFormat;
            using (MemoryBasedAudioStream stream = new MemoryBasedAudioStream(format, new byte[] { 1, 2, 3, 4, 5 }))
            {
                // The device format is 16-bit mono, so a frame is 2 bytes: of the 5 bytes only 4
                // count, and the odd fifth is dropped.
                Assert.Equal(4, stream.Length);
                // Offset 1 falls inside a frame and is refused. A stream built from data is a
                // source and refuses writes.
                Assert.Throws<ArgumentException>(() => stream.Seek(1, SeekOrigin.Begin));
                Assert.Throws<NotSupportedException>(() => stream.Write(new byte[2], 0, 2));
            }
            using (MemoryBasedAudioStream sink = new MemoryBasedAudioStream(format, 1000))
            {
                sink.Write(new byte[] { 1, 2, 3, 4 }, 0, 4);
                // Switching the written sink to a source rewinds it to 0, with the 4 written bytes
                // as its length.
                sink.ChangeStreamType(AudioStreamType.AudioDataSource);
                Assert.Equal(0, sink.Position);
                Assert.Equal(4, sink.Length);
            }
        }

        [Fact]
        public void PlayerFormatCheck_ComparesFormatsByValueAndRejectsInvalidOnes()
        {
            WaveFormatEx copy = new WaveFormatPCM(8000, 1, 16);
            // Equals and == both compare by value, so a separately built 8000 Hz mono 16-bit PCM
            // format equals the device format.
            Assert.Equal(GladiatorAudioStream.GladiatorAudioFormat, copy);
            Assert.True(copy == GladiatorAudioStream.GladiatorAudioFormat);
            using (PCMAudioPlayer player = new PCMAudioPlayer())
            {
                // An invalid format makes the check throw ArgumentException instead of returning
                // false; the unstarted player reports that it is not playing.
                Assert.Throws<ArgumentException>(() => AudioPlayer.SupportsAudioFormat(player, new WaveFormatEx(AudioFormatTag.PCM, 1, 8000, 1, 2, 16)));
                Assert.False(player.IsPlaying);
            }
        }
    }
}
