/*
 * Declares the winmm wave-out functions and the two native structures they take, together with the
 * audio library's argument checks and error helper. winmm expects a device opened with a
 * WAVEFORMATEX (built here from WaveFormatEx), each WaveHdr buffer prepared before it is written
 * and unprepared after it is done, and the handle closed last. Each of these calls returns
 * MMSYSERR_NOERROR on success.
 */
using System;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>
    /// The Windows wave-out API (winmm) and the checks of the audio library. Where winmm is not
    /// present there are no wave-out devices.
    /// </summary>
    public static class AudioAPI
    {
        public const int MMSYSERR_NOERROR = 0;
        /// <summary>
        /// With WAVE_FORMAT_QUERY, waveOutOpen only tests whether a format is supported;
        /// WAVE_MAPPER as the device id lets Windows choose the device.
        /// </summary>
        internal const uint WAVE_FORMAT_QUERY = 0x0001;
        internal const int WAVE_MAPPER = -1;

        /// <summary>Wave header as the device reads it; kept as a class so it can be pinned.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public class WaveHdr
        {
            private const uint WHDR_DONE = 0x01;
            private const uint WHDR_PREPARED = 0x02;
            private const uint WHDR_INQUEUE = 0x10;

            public IntPtr lpData;
            public uint dwBufferLength;
            public uint dwBytesRecorded;
            public IntPtr dwUser;
            public uint dwFlags;
            public uint dwLoops;
            public IntPtr lpNext;
            public IntPtr reserved;

            /// <summary>
            /// Passed as uSize to the header calls. It is 32 bytes in a 32-bit process and 48 in a
            /// 64-bit one, since the four pointer fields widen and align to 8.
            /// </summary>
            public static int MarshalSize
            {
                get { return Marshal.SizeOf(typeof(WaveHdr)); }
            }

            public bool IsQueued
            {
                // Reads dwFlags, which the device updates while the buffer plays.
                get { return (dwFlags & WHDR_INQUEUE) != 0; }
            }

            public bool IsDone
            {
                get { return (dwFlags & WHDR_DONE) != 0; }
            }

            public void ClearQueuedAndSetDoneFlags()
            {
                // Clears only INQUEUE and sets DONE, keeping the other bits; for example, flags
                // 0x12 (prepared, queued) become 0x03 (prepared, done).
                dwFlags = (dwFlags & ~WHDR_INQUEUE) | WHDR_DONE;
            }

            public void ClearHeader()
            {
                // Resets every field to zero; the memory behind lpData is not freed here.
                lpData = IntPtr.Zero;
                dwBufferLength = 0;
                dwBytesRecorded = 0;
                dwUser = IntPtr.Zero;
                dwFlags = 0;
                dwLoops = 0;
                lpNext = IntPtr.Zero;
                reserved = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Pack = 2 keeps the struct at the native 18 bytes (2+2+4+4+2+2+2) instead of padding it
        /// to 20.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public struct WAVEFORMATEX
        {
            public ushort wFormatTag;
            public ushort nChannels;
            public uint nSamplesPerSec;
            public uint nAvgBytesPerSec;
            public ushort nBlockAlign;
            public ushort wBitsPerSample;
            public ushort cbSize;

            public static implicit operator WAVEFORMATEX(WaveFormatEx format)
            {
                WAVEFORMATEX wf = new WAVEFORMATEX();
                // Fields are cast down without checks, so values beyond ushort or uint range wrap;
                // cbSize 0 means no extra format bytes follow.
                wf.wFormatTag = (ushort)format.FormatTag;
                wf.nChannels = (ushort)format.NumChannels;
                wf.nSamplesPerSec = (uint)format.NumSamplesPerSec;
                wf.nAvgBytesPerSec = (uint)format.AvgBytesPerSec;
                wf.nBlockAlign = (ushort)format.BlockAlignment;
                wf.wBitsPerSample = (ushort)format.BitsPerSample;
                wf.cbSize = 0;
                return wf;
            }
        }

        [DllImport("winmm.dll")]
        public static extern int waveOutGetNumDevs();
        [DllImport("winmm.dll")]
        public static extern int waveOutOpen(ref IntPtr hWaveOut, IntPtr uDeviceID, ref WAVEFORMATEX lpFormat, IntPtr dwCallback, IntPtr dwInstance, uint dwFlags);
        [DllImport("winmm.dll")]
        public static extern int waveOutClose(IntPtr hWaveOut);
        [DllImport("winmm.dll")]
        public static extern int waveOutPrepareHeader(IntPtr hWaveOut, WaveHdr lpWaveOutHdr, uint uSize);
        [DllImport("winmm.dll")]
        public static extern int waveOutUnprepareHeader(IntPtr hWaveOut, WaveHdr lpWaveOutHdr, uint uSize);
        [DllImport("winmm.dll")]
        public static extern int waveOutWrite(IntPtr hWaveOut, WaveHdr lpWaveOutHdr, uint uSize);
        [DllImport("winmm.dll")]
        public static extern int waveOutPause(IntPtr hWaveOut);
        [DllImport("winmm.dll")]
        public static extern int waveOutRestart(IntPtr hWaveOut);
        [DllImport("winmm.dll")]
        public static extern int waveOutReset(IntPtr hWaveOut);

        /// <summary>Number of wave-out devices; 0 where the wave API is missing.</summary>
        public static int NumWaveOutDevices
        {
            get
            {
                try
                {
                    // Only a missing winmm.dll or entry point maps to 0; other exceptions pass
                    // through.
                    return waveOutGetNumDevs();
                }
                catch (DllNotFoundException)
                {
                    return 0;
                }
                catch (EntryPointNotFoundException)
                {
                    return 0;
                }
            }
        }

        public static void ThrowMMException(int err)
        {
            // Always throws, with the raw code in the message; for example, 11 gives "Wave audio
            // device error 11".
            throw new AudioException("Wave audio device error " + err);
        }

        /// <summary>A format must be given and be valid.</summary>
        public static void CheckAudioFormat(WaveFormatEx format)
        {
            if (format == null)
            {
                throw new ArgumentNullException("format");
            }
            if (!format.IsValid)
            {
                throw new ArgumentException("Invalid audio format");
            }
        }

        /// <summary>A duration must not be negative, nor zero unless allowed.</summary>
        public static void CheckAudioDuration(int durationMs, bool allowZero)
        {
            // A duration of -1 fails, 0 fails unless allowZero is true, and 1 or more passes.
            if (durationMs < 0 || (durationMs == 0 && !allowZero))
            {
                throw new ArgumentOutOfRangeException("durationMs");
            }
        }
    }
}
