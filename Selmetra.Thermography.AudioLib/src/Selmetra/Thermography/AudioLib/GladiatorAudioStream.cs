/*
 * Keeps mono 16-bit 8 kHz audio in a temporary wave file and exposes it through the
 * AudioDataStream members. The #define DEBUG makes every Debug.Assert in this file run in all
 * build configurations. Each constructor creates a GUID-named output wave file under
 * LocalApplicationData. It may fill the file from a sample array, a file handle or another wave
 * file, then hands the WaveFile to _stream through WaveFileHandle.release(). Reads, exports and
 * sample extraction save the stream type and position, switch to AudioDataSource, rewind, and
 * restore both in a finally. Appending from a wave file can convert formats and rescale samples to
 * a caller-supplied amplitude.
 */
#define DEBUG

using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.AudioLib {

	/// <summary>
	/// Represents an open audio stream with Gladiator compatible settings, meaning:
	///  - 8000 Hz sampling frequency
	///  - 1 audio channel (mono)
	///  - 16 bit per sample
	/// </summary>
    public sealed class GladiatorAudioStream : AudioDataStream {

        /// <summary>
        /// Smallest nonzero amplitude accepted when CheckMaxAudioSampleAmplitude is called with
        /// allowZero false.
        /// </summary>
        public const int MIN_HARDWARE_AUDIO_SAMPLE_AMPLITUDE = 2;
        /// <summary>
        /// An amplitude equal to this value (0) means samples are stored as they are. Any other
        /// amplitude makes the constructor, GetHardwareCompatibleAudioDataFromShorts and
        /// ExtendAudioStreamFromWaveFile offset or rescale samples around it.
        /// </summary>
        public const int MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE = 0; // Meaning maximum for sameple sized used for recording
        /// <summary>
        /// Amplitude by which the stored samples were recentered. The array constructor takes it
        /// from its argument, and every other constructor sets 0. ExtendFromWaveFile reuses it, so
        /// appended data is scaled to the same range.
        /// </summary>
        private short _maxAmplitude;

		/// <summary>
		/// Target format for new streams and the first choice when converting appended wave files.
		/// </summary>
		private static readonly WaveFormatEx _gladiatorAudioFormat;
        /// <summary>
        /// 16 kHz, mono, 8-bit. ExtendAudioStreamFromWaveFile accepts this as a source format
        /// without conversion, or converts to it when conversion to the Gladiator format is
        /// impossible.
        /// </summary>
        private static readonly WaveFormatEx _romulusAudioFormat;


		static GladiatorAudioStream ()
		{
            _gladiatorAudioFormat = WaveFormatPCM.CreateStdPCMFormat(AudioSamplingFrequency._8KHz, 1, 16);
            _romulusAudioFormat = WaveFormatPCM.CreateStdPCMFormat(AudioSamplingFrequency._16KHz, 1, 8);
		}


        /// <summary>
        /// Accepts byte[] (little-endian 16-bit pairs) or short[]; any other array type throws
        /// ArgumentException. With a nonzero amplitude, input samples are unsigned values in [0,
        /// 2*max) and are recentered by subtracting max. For example, with max 100, input 150
        /// becomes 50 and input 0 becomes -100.
        /// </summary>
        public GladiatorAudioStream(Array hardwareCompatibleAudioData, short maxAudioSampleAmplitude) {
            if (hardwareCompatibleAudioData == null)
                throw new ArgumentNullException("hardwareCompatibleAudioData");

            CheckMaxAudioSampleAmplitude(maxAudioSampleAmplitude, true);

			byte[] audioData;
            int audioDataLength;

			if (typeof(byte[]).IsAssignableFrom(hardwareCompatibleAudioData.GetType())) {
                byte[] byteSamples = (byte[])hardwareCompatibleAudioData;
                // Clearing the lowest bit drops a trailing half sample; for example, 7 bytes
                // become 6, so the pair loops never index past the array.
                audioDataLength = byteSamples.Length & ~1; // Length must be even

                // With amplitude 0 the caller's byte array is written directly, without
                // recentering.
                if (maxAudioSampleAmplitude != MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE) {
                    audioData = new byte[audioDataLength];

                    for (int i = 0; i < audioData.Length - 1; i += 2) {
                        // Low byte first, then high byte, which is the little-endian layout of PCM
                        // wave data.
                        short sample = (short)(byteSamples[i + 1] * 256 + byteSamples[i]);
                        // Checks that the unsigned input lies in [0, 2*max) before it is shifted
                        // down by max.
                        Debug.Assert(sample >= 0 && sample < (maxAudioSampleAmplitude << 1));
                        sample = (short)(sample - maxAudioSampleAmplitude);
                        audioData[i] = (byte)sample;
                        audioData[i + 1] = (byte)(sample >> 8);
                    }
                }

                else
                    audioData = byteSamples;

            } else if (typeof(short[]).IsAssignableFrom(hardwareCompatibleAudioData.GetType())) {
                short[] inData = (short[])hardwareCompatibleAudioData;
                int arrayLength = inData.Length;
                // Each short becomes two bytes, so the byte length is twice the sample count.
                audioDataLength = arrayLength<<1;
                audioData = new byte[audioDataLength];
                int writeIdx = 0;

                // Same recentering as the byte path, so stored data is signed and centered on
                // zero.
                if (maxAudioSampleAmplitude != MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE) {
                    for (int i = 0; i < inData.Length; ++i) {
                        short sample = inData[i];
                        Debug.Assert(sample >= 0 && sample < (maxAudioSampleAmplitude << 1));
                        sample = (short)(sample - maxAudioSampleAmplitude);
                        audioData[writeIdx] = (byte)sample;
                        audioData[writeIdx + 1] = (byte)(sample >> 8);
                        writeIdx += 2;
                    }
                }

                else {
                    // Amplitude 0: samples are copied as they are, low byte first.
                    for (int i = 0; i < inData.Length; ++i) {
                        short sample = inData[i];
                        audioData[writeIdx] = (byte)sample;
                        audioData[writeIdx + 1] = (byte)(sample >> 8);
                        writeIdx += 2;
                    }
                }

            } else
                throw new ArgumentException("hardwareCompatibleAudioData");

            _maxAmplitude = maxAudioSampleAmplitude;

            // Creates the backing file with the Gladiator format under a GUID-generated name, so
            // concurrent streams get separate files.
            WaveFileHandle waveStream = new WaveFileHandle(WaveFile.CreateNewWaveFileForOutput(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Guid.NewGuid().ToString()), GladiatorAudioFormat, FileAccess.ReadWrite, true));

            try {
                // Skips the write for empty input, which leaves an empty but valid stream.
                if (audioData.Length > 0)
                    waveStream.GetWaveFile().Write(audioData, 0, audioDataLength);

                // Leaves the stream readable from its start after it has been written as output.
                waveStream.GetWaveFile().ChangeStreamType(AudioStreamType.AudioDataSource);

                _streamType = waveStream.GetWaveFile().StreamType;
                _audioFormat = waveStream.GetWaveFile().AudioDataFormat;
                // release() transfers ownership to _stream, so the Dispose in the finally only
                // closes the file if an exception occurred before this line.
                _stream = waveStream.release();
            } finally {
                waveStream.Dispose();
            }

            // Keeps this object reachable until construction has finished using its fields.
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Builds the stream from a file open for reading: a wave file (STREAM_WAV) or device samples
        /// (16-bit, little-endian); the handle is closed afterwards.
        /// </summary>
        public GladiatorAudioStream(Microsoft.Win32.SafeHandles.SafeFileHandle audioFile, AudioStreamType streamType)
            : this(streamType == AudioStreamType.STREAM_WAV ? new byte[0] : ReadAll(audioFile), MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE) {
            // For a wave file, the chained constructor has built an empty stream. The handle's
            // bytes are then copied to a temporary file and appended through ExtendFromWaveFile,
            // with _maxAmplitude 0 and so without rescaling. For any other stream type, the raw
            // bytes have already gone through the chained constructor as 16-bit samples.
            if (streamType == AudioStreamType.STREAM_WAV) {
                string waveFileName = Path.GetTempFileName();
                try {
                    File.WriteAllBytes(waveFileName, ReadAll(audioFile));
                    ExtendFromWaveFile(waveFileName);
                } finally {
                    // The temporary copy is deleted even when appending throws.
                    File.Delete(waveFileName);
                }
            }
        }

        /// <summary>
        /// Allocates the full file length and fills it from the start with one Read call. Disposing
        /// the FileStream in the using block also closes the handle passed in.
        /// </summary>
        private static byte[] ReadAll(Microsoft.Win32.SafeHandles.SafeFileHandle audioFile) {
            using (FileStream stream = new FileStream(audioFile, FileAccess.Read)) {
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return data;
            }
        }

        /// <summary>
        /// Builds an empty Gladiator stream and appends the named wave file with amplitude 0.
        /// Samples are therefore only converted in format, never rescaled.
        /// </summary>
        public GladiatorAudioStream(string waveFileName) {
            _maxAmplitude = MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE;

            WaveFileHandle waveStream = new WaveFileHandle(WaveFile.CreateNewWaveFileForOutput(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Guid.NewGuid().ToString()), GladiatorAudioFormat, FileAccess.ReadWrite, true));

            try {
                // Passes the amplitude just set, which is 0, so the append writes data straight
                // through.
                short maxAudioSampleAmplitude = _maxAmplitude;
                GladiatorAudioStream.ExtendAudioStreamFromWaveFile(waveStream.GetWaveFile(), waveFileName, maxAudioSampleAmplitude);
                // Makes the stream readable after ExtendAudioStreamFromWaveFile has used it as a
                // sink.
                waveStream.GetWaveFile().ChangeStreamType(AudioStreamType.AudioDataSource);

                _streamType = waveStream.GetWaveFile().StreamType;
                _audioFormat = waveStream.GetWaveFile().AudioDataFormat;
                _stream = waveStream.release();
            } finally {
                waveStream.Dispose();
            }

            GC.KeepAlive(this);
        }


		/// <summary>
		/// Creates an empty stream with amplitude 0. Unlike the other constructors it does not call
		/// ChangeStreamType, so _streamType is whatever the newly created output file reports.
		/// </summary>
		public GladiatorAudioStream ()
		{
            _maxAmplitude = MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE;

			string temporaryFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Guid.NewGuid().ToString());
			WaveFileHandle waveStream = new WaveFileHandle(WaveFile.CreateNewWaveFileForOutput(temporaryFileName, GladiatorAudioFormat, FileAccess.ReadWrite, true));

			try {
				_streamType = waveStream.GetWaveFile().StreamType;
				_audioFormat = waveStream.GetWaveFile().AudioDataFormat;
				_stream = waveStream.release();
			} finally {
				waveStream.Dispose();
			}

			GC.KeepAlive(this);
		}


        /// <summary>
        /// Sealed so that disposal stays the base class's job; nothing extra is owned here beyond
        /// _stream.
        /// </summary>
        protected sealed override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            base.Dispose(disposing);
        }


        /// <summary>
        /// Length in bytes of the stored audio data, read from the underlying wave file. Throws if
        /// the stream is disposed or invalid, as every member below does.
        /// </summary>
        public override long Length {
            get {
                ThrowIfDisposedOrInvalid();
                Int64 length = _stream.Length;
                GC.KeepAlive(this);

                return length;
            }
        }

        /// <summary>
        /// Changes the data length directly; callers must keep it a multiple of the block alignment
        /// so that samples stay whole.
        /// </summary>
        public override void SetLength(long value) {
            ThrowIfDisposedOrInvalid();
            _stream.SetLength(value);
            GC.KeepAlive(this);
        }

        public override long Position {
            get {
                ThrowIfDisposedOrInvalid();
                Int64 pos = _stream.Position;
                GC.KeepAlive(this);
                return pos;
            }

            set {
                ThrowIfDisposedOrInvalid();
	            _stream.Position = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Returns the new absolute position, as reported by the wave file.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin) {
            ThrowIfDisposedOrInvalid();

            long seekFromBegin = _stream.Seek(offset, origin);

            GC.KeepAlive(this);

            return seekFromBegin;
        }

        /// <summary>
        /// Returns the byte count from the wave file; 0 marks the end of the data, which the copy
        /// loops in this file rely on.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) {
            ThrowIfDisposedOrInvalid();

            int readCount = _stream.Read(buffer, offset, count);

            GC.KeepAlive(this);

            return readCount;
        }

        public override void Write(byte[] buffer, int offset, int count) {
            ThrowIfDisposedOrInvalid();

            _stream.Write(buffer, offset, count);

            GC.KeepAlive(this);
        }

        public override void Flush() {
            ThrowIfDisposedOrInvalid();

            _stream.Flush();

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Re-reads the type from the wave file and refreshes the cached _streamType, so the cache
        /// follows changes made directly on the WaveFile.
        /// </summary>
        public override AudioStreamType StreamType {
            get {
                ThrowIfDisposedOrInvalid();

                // Each constructor here stores a WaveFile in _stream, which this cast and the
                // others below depend on.
                AudioStreamType retVal = ((WaveFile)_stream).StreamType;

                _streamType = retVal;

                GC.KeepAlive(this);
                return retVal;
            }
        }

        public override bool CanChangeStreamType {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ThrowIfDisposedOrInvalid();

                bool retVal = ((WaveFile)_stream).CanChangeStreamType;

                GC.KeepAlive(this);
                return retVal;
            }
        }

        public override void ChangeStreamType(AudioStreamType newStreamType) {
            ThrowIfDisposedOrInvalid();

            WaveFile waveStream = (WaveFile)_stream;
            waveStream.ChangeStreamType(newStreamType);
            // Caches the type the wave file reports after the change, not the requested value.
            _streamType = waveStream.StreamType;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Appends with this stream's own amplitude, so data added to a stream built with a nonzero
        /// amplitude is rescaled into that range.
        /// </summary>
        public override void ExtendFromWaveFile(string waveFileName) {
            ThrowIfDisposedOrInvalid();
            ExtendAudioStreamFromWaveFile((WaveFile)_stream, waveFileName, _maxAmplitude);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Copies the whole audio data into a new wave file with the current data format. The
        /// stream type and read position are restored afterwards, so callers can export in the
        /// middle of reading.
        /// </summary>
        public override void ExportToWaveFile(string waveFileName) {
            ThrowIfDisposedOrInvalid();

            FileInfo destinationFileInfo = new FileInfo(waveFileName);

            WaveFile srcWaveStream = (WaveFile)_stream;
            AudioStreamType prevStreamType = srcWaveStream.StreamType;
            long prevSeekPosition = srcWaveStream.Position;

            if (prevStreamType != AudioStreamType.AudioDataSource)
                srcWaveStream.ChangeStreamType(AudioStreamType.AudioDataSource);

            srcWaveStream.Seek(0, SeekOrigin.Begin);

            try {
                int blockSize = AudioDataFormat.BlockAlignment;
                // Ten seconds of audio per read; for the 8 kHz mono 16-bit format that is 8000 * 2
                // * 10 = 160000 bytes.
                byte[] buffer = new byte[AudioDataFormat.NumSamplesPerSec * blockSize * 10];

				// The destination is created or overwritten at the full path and closed by the
				// Dispose in the inner finally.
				WaveFileHandle dstWaveStream = new WaveFileHandle(WaveFile.CreateNewWaveFileForOutput(destinationFileInfo.FullName, AudioDataFormat, FileAccess.ReadWrite, false));

				try {
					for (;;) {
						int readCount = srcWaveStream.Read(buffer, 0, buffer.Length);

						if (readCount <= 0)
							break;

                        dstWaveStream.op_MemberSelection().Write(buffer, 0, readCount);
					}
				} finally {
					dstWaveStream.Dispose();
				}
            } finally {
                // Restores the stream type first and then the position, even when the copy fails.
                if (srcWaveStream.StreamType != prevStreamType)
                    srcWaveStream.ChangeStreamType(prevStreamType);

                srcWaveStream.Seek(prevSeekPosition, SeekOrigin.Begin);

			}

			GC.KeepAlive(this);
		}

        /// <summary>
        /// Get the hardware compatible version of the audio data.
        /// </summary>
        /// <param name="maxAudioSampleAplitude">Maximum sample amplitude</param>
        /// <param name="sampleType">Whether returned samples should be 8 or 16 bit wide</param>
        public Array GetHardwareCompatibleAudioData(short maxAudioSampleAplitude, Type sampleType) {
            if (sampleType == typeof(byte)) {
                GC.KeepAlive(this);
                return GetHardwareCompatibleAudioDataFromBytes(maxAudioSampleAplitude, sampleType);
            }

            if (sampleType == typeof(short)) {
                GC.KeepAlive(this);
                return GetHardwareCompatibleAudioDataFromShorts(maxAudioSampleAplitude, sampleType);
            }

            return null;
        }

        /// <summary>
        /// Returns the stored bytes as they are. For byte, the output is a copy of the data. For
        /// short, each byte is widened on its own to a short in 0..255, giving one element per byte
        /// rather than per 16-bit sample.
        /// </summary>
        public Array GetHardwareCompatibleAudioDataFromBytes(short maxAudioSampleAmplitude, Type sampleType) {
            ThrowIfDisposedOrInvalid();

            CheckMaxAudioSampleAmplitude(maxAudioSampleAmplitude, true);

            if (sampleType == typeof(byte) || sampleType == typeof(short)) {

                WaveFile srcWaveStream = _stream as WaveFile;
                AudioStreamType prevStreamType = srcWaveStream.StreamType;
                long prevSeekPosition = srcWaveStream.Position;

                short[] shortSamples = null;
                byte[] byteSamples = null;
                byte[] buffer = new byte[DefaultBufferSize];

                if (sampleType == typeof(byte)) {
                    int blockSize = AudioDataFormat.BlockAlignment;
                    // Rounds the length down to whole blocks; for example, 7 bytes with a block
                    // alignment of 2 gives 3 blocks, that is 6 bytes.
                    int sampleCount = (int)srcWaveStream.Length / blockSize;
                    byteSamples = new byte[AudioDataFormat.BlockAlignment * sampleCount];

                } else {
                    int blockSize = AudioDataFormat.BlockAlignment;
                    // One element per byte of whole blocks, matching the per-byte copy below.
                    shortSamples = new short[blockSize * ((int)srcWaveStream.Length / blockSize)];
                }

                if (prevStreamType != AudioStreamType.AudioDataSource)
                    srcWaveStream.ChangeStreamType(AudioStreamType.AudioDataSource);

                srcWaveStream.Seek(0, SeekOrigin.Begin);

                try {
                    int outCount = 0;

                    for (;;) {
                        int readCount = srcWaveStream.Read(buffer, 0, buffer.Length);

                        if (readCount <= 0)
                            break;

                        // this implmentation is SLOW
                        if ((readCount & 1) != 0)
                            readCount = (readCount >> 1) << 1;

                        if (sampleType == typeof(byte)) {
                            for (int j = 0; j < readCount; ++j) {
                                byteSamples[outCount] = buffer[j];
                                ++outCount;
                            }
                        } else {
                            for (int j = 0; j < readCount; ++j) {
                                // Widening from byte is unsigned, so values stay in 0..255.
                                short sample = buffer[j];
                                shortSamples[outCount] = sample;
                                ++outCount;
                            }
                        }
                    }
                } finally {
                    // Restores the caller's stream type and position even if reading fails.
                    if (srcWaveStream.StreamType != prevStreamType)
                        srcWaveStream.ChangeStreamType(prevStreamType);

                    srcWaveStream.Seek(prevSeekPosition, SeekOrigin.Begin);
                }

                if (sampleType == typeof(byte)) {
                    GC.KeepAlive(this);
                    return byteSamples;
                }

                GC.KeepAlive(this);
                return shortSamples;
			}

			// Reached only for types other than byte and short: null gives ArgumentNullException,
			// anything else gives ArgumentException.
			if (sampleType == null)
				throw new ArgumentNullException();

			throw new ArgumentException();



        }

        /// <summary>
        /// Decodes the stored 16-bit samples and maps them to unsigned values in [0, 2*max). If max
        /// equals the stored amplitude, the constructor's offset is simply added back. Otherwise
        /// samples are scaled by max/(peak+1) whenever the peak reaches max. Byte output holds two
        /// bytes per sample, and short output holds one element per sample.
        /// </summary>
        public Array GetHardwareCompatibleAudioDataFromShorts(short maxAudioSampleAmplitude, Type sampleType) {
            ThrowIfDisposedOrInvalid();

            CheckMaxAudioSampleAmplitude(maxAudioSampleAmplitude, true);

            if (sampleType == typeof(byte) || sampleType == typeof(short)) {

                WaveFile srcWaveStream = _stream as WaveFile;
                AudioStreamType prevStreamType = srcWaveStream.StreamType;
                long prevSeekPosition = srcWaveStream.Position;

                float maxAmp = maxAudioSampleAmplitude;
                int newMaxAmp = 0;
                short[] shortSamples = null;
                byte[] byteSamples = null;
                byte[] buffer = new byte[DefaultBufferSize];

                if (sampleType == typeof(byte)) {
                    int blockSize = AudioDataFormat.BlockAlignment;
                    int sampleCount = (int)srcWaveStream.Length / blockSize;
                    byteSamples = new byte[AudioDataFormat.BlockAlignment * sampleCount];

                } else {
                    int blockSize = AudioDataFormat.BlockAlignment;
                    // One short per block, which for the mono 16-bit format is one per sample.
                    shortSamples = new short[(int)srcWaveStream.Length / blockSize];
                }

                if (prevStreamType != AudioStreamType.AudioDataSource)
                    srcWaveStream.ChangeStreamType(AudioStreamType.AudioDataSource);

                srcWaveStream.Seek(0, SeekOrigin.Begin);

                try {
                    // Same amplitude as stored: adding it back undoes the constructor's
                    // subtraction. For example, with max 100, stored -100 returns as 0 and stored
                    // 50 returns as 150.
                    if (maxAudioSampleAmplitude == _maxAmplitude) {
                        int outCount = 0;

                        for (;;) {
                            int readCount = srcWaveStream.Read(buffer, 0, buffer.Length);

                            if (readCount <= 0)
                                break;

                            // this implmentation is SLOW
                            if ((readCount & 1) != 0)
                                readCount = (readCount >> 1) << 1;

                            if (sampleType == typeof(byte)) {
                                for (int j = 0; j < readCount - 1; j += 2) {
                                    short sample = (short)(buffer[j + 1] * 256 + buffer[j] + _maxAmplitude);
                                    byteSamples[outCount] = (byte)sample;
                                    byteSamples[outCount + 1] = (byte)(sample >> 8);
                                    outCount += 2;
                                }
                            } else {
                                for (int j = 0; j < readCount - 1; j += 2) {
                                    short sample = (short)(buffer[j + 1] * 256 + buffer[j] + _maxAmplitude);
                                    shortSamples[outCount] = sample;
                                    outCount += 1;
                                }
                            }

                        }
                    } else {
                        // Different amplitude: first copy the samples and record the largest
                        // absolute value, then rescale in a second pass.
                        int outCount2 = 0;

                        for (;;) {
                            int readCount = srcWaveStream.Read(buffer, 0, buffer.Length);

                            if (readCount <= 0)
                                break;

                            // this implmentation is SLOW
                            if ((readCount & 1) != 0)
                                readCount = (readCount >> 1) << 1;

                            if (sampleType == typeof(byte)) {
                                for (int j = 0; j < readCount - 1; j += 2) {
                                    short sample = (short)(buffer[j + 1] * 256 + buffer[j]);
                                    newMaxAmp = Math.Max(newMaxAmp, Math.Abs((int)sample));
                                    byteSamples[outCount2] = buffer[j];
                                    byteSamples[outCount2 + 1] = buffer[j + 1];
                                    outCount2 += 2;
                                }
                            } else {
                                for (int j = 0; j < readCount - 1; j += 2) {
                                    short sample = (short)(buffer[j + 1] * 256 + buffer[j]);
                                    newMaxAmp = Math.Max(newMaxAmp, Math.Abs((int)sample));
                                    shortSamples[outCount2] = sample;
                                    outCount2 += 1;
                                }
                            }
                        }

                        // Rescales only when some sample reaches the requested amplitude.
                        if (Math.Abs(newMaxAmp) >= maxAudioSampleAmplitude) {
                            // Adding one keeps |sample|/newMaxAmp below 1. For example, with max
                            // 100 and peak 999, newMaxAmp is 1000. Sample 500 maps to
                            // 500/1000*100+100 = 150, and sample -999 maps to -99.9+100 = 0.1,
                            // which truncates to 0.
                            ++newMaxAmp;
                            float newMaxAmpFloat = newMaxAmp;

                            if (sampleType == typeof(byte)) {
                                for (int i = 0; i < byteSamples.Length - 1; i += 2) {
                                    short sample = (short)(byteSamples[i + 1] * 256 + byteSamples[i]);
                                    sample = (short)(((double)sample / newMaxAmpFloat) * maxAmp + maxAmp);
                                    byteSamples[i] = (byte)sample;
                                    byteSamples[i + 1] = (byte)(sample >> 8);
                                }
                            } else {
                                for (int i = 0; i < shortSamples.Length; ++i) {
                                    short sample = shortSamples[i];
                                    shortSamples[i] = (short)(((double)sample / newMaxAmpFloat) * maxAmp + maxAmp);
                                }
                            }
                        } else {
                            if (sampleType == typeof(byte)) {
                                for (int i = 0; i < byteSamples.Length - 1; i += 2) {
                                    short sample = (short)(byteSamples[i + 1] * 256 + byteSamples[i]);
                                    byteSamples[i] = (byte)sample;
                                    byteSamples[i + 1] = (byte)(sample >> 8);
                                }
                            } else {
                                for (int i = 0; i < shortSamples.Length; ++i) {
                                    // Peak below the amplitude: the samples keep their size and
                                    // only get the +max offset.
                                    shortSamples[i] = (short)(shortSamples[i] + maxAudioSampleAmplitude);
                                }
                            }
                        }
                    }
                } finally {
                    if (srcWaveStream.StreamType != prevStreamType)
                        srcWaveStream.ChangeStreamType(prevStreamType);

                    srcWaveStream.Seek(prevSeekPosition, SeekOrigin.Begin);
                }

                if (sampleType == typeof(byte)) {
                    GC.KeepAlive(this);
                    return byteSamples;
                }

                GC.KeepAlive(this);
                return shortSamples;
			}

			if (sampleType == null)
				throw new ArgumentNullException();

			throw new ArgumentException();



        }


        // STATIC SECTION
		public static WaveFormatEx GladiatorAudioFormat
		{
			get
			{
				return GladiatorAudioStream._gladiatorAudioFormat;
			}
		}

        public static WaveFormatEx RomulusAudioFormat
		{
			get
			{
                return GladiatorAudioStream._romulusAudioFormat;
			}
		}

		/// <summary>
		/// Ten seconds of Gladiator audio, 8000 * 2 * 10 = 160000 bytes, because mono 16-bit PCM
		/// has a block alignment of 2.
		/// </summary>
		private static int DefaultBufferSize {
            get {
                int blockSize = GladiatorAudioFormat.BlockAlignment;
                return GladiatorAudioFormat.NumSamplesPerSec * blockSize * 10;
            }
        }

        /// <summary>
        /// Appends a wave file to the end of stream. It reads Gladiator- or Romulus-format files
        /// directly and converts any other format to one of the two, throwing InvalidDataException
        /// if neither conversion is possible. With a nonzero amplitude the data is collected in
        /// memory, scaled into the open range (-max, max), and then written. The stream is always
        /// left as AudioDataSource.
        /// </summary>
        private static void ExtendAudioStreamFromWaveFile(AudioDataStream stream, string waveFileName, short maxSampleAmplitude) {
            // Checks the preconditions: a stream that can switch between sink and source, and a
            // non-negative amplitude.
            Debug.Assert(stream != null && stream.CanChangeStreamType && maxSampleAmplitude >= 0);

            FileInfo sourceFileInfo = new FileInfo(waveFileName);

            if (!sourceFileInfo.Exists)
                throw new FileNotFoundException();

            // The stream must be a sink for Write; seeking to the end makes the new data follow
            // the existing samples.
            if (stream.StreamType != AudioStreamType.AudioDataSink)
                stream.ChangeStreamType(AudioStreamType.AudioDataSink);

            stream.Seek(0, SeekOrigin.End);

            try {
                int blockSize = GladiatorAudioFormat.BlockAlignment;
                byte[] buffer = new byte[GladiatorAudioFormat.NumSamplesPerSec * blockSize * 10];

                WaveFileHandle srcWaveStream = new WaveFileHandle(new WaveFile(sourceFileInfo.FullName));

                try {
                    MemoryStreamHandle bigBuffer = new MemoryStreamHandle();

                    try {
                        // The memory buffer is created only when rescaling is needed; otherwise
                        // the handle stays empty and is never dereferenced below.
                        if (maxSampleAmplitude != MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE)
                            bigBuffer.reset(new MemoryStream(65536));

                        // Only formats other than the two native ones go through a converter.
                        if (srcWaveStream.GetWaveFile().AudioDataFormat != GladiatorAudioFormat && srcWaveStream.GetWaveFile().AudioDataFormat != RomulusAudioFormat) {
                            bool canConvertFromGladiator = PCMAudioConverter.CanConvertFromTo(srcWaveStream.GetWaveFile().AudioDataFormat, GladiatorAudioFormat);
                            bool canConvertFromRomulus = PCMAudioConverter.CanConvertFromTo(srcWaveStream.GetWaveFile().AudioDataFormat, RomulusAudioFormat);

                            if (!canConvertFromGladiator && !canConvertFromRomulus)
                                throw new InvalidDataException();

                            // Gladiator is preferred when both conversions are possible; Romulus
                            // is used only as the fallback.
                            WaveFormatEx targetWaveFormat = GladiatorAudioFormat;

                            if (canConvertFromGladiator)
                                targetWaveFormat = GladiatorAudioFormat;
                            else if (canConvertFromRomulus)
                                targetWaveFormat = RomulusAudioFormat;

                            PcmConverterHandle converter = new PcmConverterHandle(PCMAudioConverter.CreateReadingConverter(srcWaveStream.GetWaveFile(), targetWaveFormat, 10000));

                            try {
                                if (maxSampleAmplitude == MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE) {
                                    for (;;) {
                                        int readCount = converter.GetConverter().Read(buffer, 0, buffer.Length);

                                        if (readCount <= 0)
                                            break;

                                        stream.Write(buffer, 0, readCount);
                                    }
                                } else {
                                    for (;;) {
                                        int readCount = converter.GetConverter().Read(buffer, 0, buffer.Length);

                                        if (readCount <= 0)
                                            break;

                                        bigBuffer.op_MemberSelection().Write(buffer, 0, readCount);
                                    }
                                }
                            } finally {
                                converter.Dispose();
                            }
                        } else {
                            // A native source replaces the stream's data format with its own, so
                            // appending a Romulus file switches the stream to 16 kHz 8-bit.
                            stream.AssignNewAudioFormat(srcWaveStream.GetWaveFile().AudioDataFormat);

                            // Same as comparing against MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE: no
                            // rescaling, so bytes go straight to the stream.
                            if (maxSampleAmplitude == 0) {
                                for (;;) {
                                    int readCount = srcWaveStream.GetWaveFile().Read(buffer, 0, buffer.Length);

                                    if (readCount <= 0)
                                        break;

                                    stream.Write(buffer, 0, readCount);
                                }
                            } else {
                                for (;;) {
                                    int readCount = srcWaveStream.GetWaveFile().Read(buffer, 0, buffer.Length);

                                    if (readCount <= 0)
                                        break;

                                    bigBuffer.op_MemberSelection().Write(buffer, 0, readCount);
                                }
                            }
                        }

                        if (maxSampleAmplitude != MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE) {
                            // The buffered bytes read as 16-bit samples; totalCount leaves out an
                            // odd trailing byte.
                            int sampleCount = (int)(bigBuffer.op_MemberSelection().Length >> 1);

                            if (sampleCount > 0) {
                                int totalCount = sampleCount<<1;

                                float maxAmp = maxSampleAmplitude;

                                // GetBuffer exposes the MemoryStream's internal array, which may
                                // be longer than its length. The loops stay within totalCount and
                                // edit the data in place, so the later Read returns the scaled
                                // samples.
                                byte[] buffers = bigBuffer.op_MemberSelection().GetBuffer();
                                int newMaxAmp = 0;

                                // First pass: find the largest absolute sample.
                                for (int i = 0; i < totalCount - 1; i += 2) {
                                    short sample = (short)(buffers[i + 1] * 256 + buffers[i]);

                                    newMaxAmp = Math.Max(newMaxAmp, Math.Abs((int)sample));
                                }

                                // Scales only when some sample reaches the amplitude, and there is
                                // no +max offset here, so stored data stays centered on zero.
                                if (Math.Abs(newMaxAmp) >= maxSampleAmplitude) {
                                    ++newMaxAmp;
                                    float newMaxAmpFloat = newMaxAmp;

                                    for (int i = 0; i < totalCount - 1; i += 2) {
                                        short sample = (short)(buffers[i + 1] * 256 + buffers[i]);

                                        // For example, with max 100 and peak 999 (newMaxAmp 1000),
                                        // sample 999 becomes 99.9, truncated to 99, and -999
                                        // becomes -99. Results stay strictly inside ±max.
                                        sample = (short)(((double)sample / newMaxAmpFloat) * maxAmp);
                                        // The assertion checks that guarantee; it is active
                                        // because of the #define DEBUG.
                                        byte byteTest = (Math.Abs(sample) < maxSampleAmplitude ? (byte)1 : (byte)0);
                                        Debug.Assert(byteTest != 0);
                                        buffers[i] = (byte)sample;
                                        buffers[i + 1] = (byte)(sample >> 8);
                                    }
                                }

                                // now flush it into our source stream
                                bigBuffer.op_MemberSelection().Seek(0, SeekOrigin.Begin);

                                // Copies the whole buffered data, rewound to its start just above,
                                // to the end of the target stream.
                                for (;;) {
                                    int readCount = bigBuffer.op_MemberSelection().Read(buffer, 0, buffer.Length);

                                    if (readCount <= 0)
                                        break;

                                    stream.Write(buffer, 0, readCount);
                                }
                            }
                        }
                    } finally {
                        bigBuffer.Dispose();
                    }
                } finally {
                    srcWaveStream.Dispose();
                }
            } finally {
                // Runs even after an exception, so the stream can always be read afterwards.
                stream.ChangeStreamType(AudioStreamType.AudioDataSource);

            }
        }


        /// <summary>
        /// Allows amplitudes from 0 (or from MIN_HARDWARE_AUDIO_SAMPLE_AMPLITUDE when zero is not
        /// allowed) up to MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE, where a maximum of 0 means the
        /// largest value of the sample size. Any other value throws ArgumentException.
        /// </summary>
        private static void CheckMaxAudioSampleAmplitude(short amplitude, [MarshalAs(UnmanagedType.U1)] bool allowZero) {
            // For example, amplitude 1 passes with allowZero true but throws with allowZero false
            // (minimum 2), and any negative value throws. Because the maximum constant is 0, no
            // upper bound is applied.
            short minAmplitude = (short)(allowZero ? 0 : MIN_HARDWARE_AUDIO_SAMPLE_AMPLITUDE);

            if (amplitude < minAmplitude || (MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE != 0 && amplitude > MAX_HARDWARE_AUDIO_SAMPLE_AMPLITUDE))
            throw new ArgumentException("Invalid maximum audio sample amplitude value");
        }
    }

}

/// <summary>
/// Owns one WaveFile and disposes it on Dispose unless release() has handed it on first.
/// GetWaveFile and op_MemberSelection return the same object.
/// </summary>
internal class WaveFileHandle : IDisposable {

    private Selmetra.Thermography.AudioLib.WaveFile m_handle;

    public WaveFileHandle(Selmetra.Thermography.AudioLib.WaveFile _ptr) { m_handle = _ptr; }

    public Selmetra.Thermography.AudioLib.WaveFile GetWaveFile() { return m_handle; }

    [System.Runtime.CompilerServices.SpecialName]
    public Selmetra.Thermography.AudioLib.WaveFile op_MemberSelection() { return m_handle; }

    /// <summary>
    /// Gives up ownership: the caller now owns the file, and later Dispose calls on this handle do
    /// nothing.
    /// </summary>
    public Selmetra.Thermography.AudioLib.WaveFile release() {
        Selmetra.Thermography.AudioLib.WaveFile _tmp = m_handle;
        m_handle = null;
        return _tmp;
    }

    /// <summary>
    /// A released or null handle is skipped, so Dispose can be called more than once.
    /// </summary>
    private void DestroyHandle() {
        if (m_handle != null) m_handle.Dispose();
        GC.KeepAlive(this); // this gcroot should always be declared with lexical scope semantics, but better safe than sorry
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) this.DestroyHandle();
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
}

/// <summary>
/// Starts empty; op_MemberSelection returns null until reset() supplies a stream.
/// </summary>
internal class MemoryStreamHandle : IDisposable {

    private MemoryStream m_handle;

    public MemoryStreamHandle() { m_handle = null; }

    [System.Runtime.CompilerServices.SpecialName]
    public MemoryStream op_MemberSelection() { return m_handle; }

    /// <summary>
    /// Disposes the previously held stream before taking the new one; passing the stream already
    /// held does nothing.
    /// </summary>
    public void reset(MemoryStream _new_ptr) {
        MemoryStream _old_ptr = m_handle;
        if (_old_ptr != _new_ptr) {
            if (_old_ptr != null) _old_ptr.Dispose();
            m_handle = _new_ptr;
        }
    }

    private void DestroyHandle() {
        if (m_handle != null) m_handle.Dispose();
        GC.KeepAlive(this); // this gcroot should always be declared with lexical scope semantics, but better safe than sorry
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) this.DestroyHandle();
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
}

/// <summary>
/// Owns a PCMAudioConverter and disposes it on Dispose; a null converter is skipped.
/// </summary>
internal class PcmConverterHandle : IDisposable {

    private Selmetra.Thermography.AudioLib.PCMAudioConverter m_handle;

    public PcmConverterHandle(Selmetra.Thermography.AudioLib.PCMAudioConverter _ptr) { m_handle = _ptr; }

    public Selmetra.Thermography.AudioLib.PCMAudioConverter GetConverter() { return m_handle; }

    private void DestroyHandle() {
        if (m_handle != null) m_handle.Dispose();
        GC.KeepAlive(this); // this gcroot should always be declared with lexical scope semantics, but better safe than sorry
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) this.DestroyHandle();
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
}
