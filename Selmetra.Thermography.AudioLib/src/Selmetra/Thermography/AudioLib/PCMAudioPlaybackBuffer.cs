using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.AudioLib
{
	/// <summary>
	/// Represents an audio playback buffer.
	/// </summary>
	internal class PCMAudioPlaybackBuffer : IDisposable
	{	// Needs to be alive for as long as this buffer instance.
		/// <summary>
		/// Pinned so the header keeps a fixed address while the wave device holds a pointer to it
		/// between prepare, write and unprepare.
		/// </summary>
		private GCHandle _hdrHandle;
		// Needs to be alive for as long as needed to playback this buffer.
		private GCHandle _bufferHandle;
		/// <summary>
		/// Refers to the same object held by _hdrHandle, so flag changes made by the device through
		/// the pinned address are visible here.
		/// </summary>
		private AudioAPI.WaveHdr _hdr;
		private byte[] _buffer;
		// Total duration spent playing back this buffer expressed in milliseconds.
		private int _preparedDurationMs;

		/// <summary>Initializes a new instance of the PCMAudioPlaybackBuffer class.</summary>
		/// <param name="bufferSize">The estimated number of bytes that can be accommodated by
		/// the blocks of audio read in.</param>
		internal PCMAudioPlaybackBuffer(int bufferSize)
		{
			Debug.Assert(bufferSize > 0);

			// Both objects are pinned before any header is prepared; moving either one while
			// queued would leave the device writing to or reading from a stale address.
			_hdrHandle = GCHandle.Alloc(new AudioAPI.WaveHdr(), GCHandleType.Pinned);
			_bufferHandle = GCHandle.Alloc(new Byte[bufferSize], GCHandleType.Pinned);
			_buffer = (byte[])_bufferHandle.Target;
			_hdr = (AudioAPI.WaveHdr)_hdrHandle.Target;
			GC.KeepAlive(this);
		}

		/// <summary>Indicates whether or not this instance is prepared
		/// for playback.</summary>
		/// <value>TRUE if this instance is prepared for playback or false otherwise.</value>
		internal bool IsPrepared
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Tests bit 1 of dwFlags, the flag read here as "prepared".
				bool rv = ((_hdr.dwFlags >> 1) & 1) != 0;
				GC.KeepAlive(this);
				return rv;
			}
		}

		/// <summary>Indicates whether or not this instance has been
		/// queued for playback.</summary>
		/// <value>TRUE if this instance has been queued for playback, FALSE otherwise.</value>
		internal bool IsQueued
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool rv = _hdr.IsQueued;
				GC.KeepAlive(this);
				return rv;
			}
		}

		/// <summary>Indicates whether or not playback of this instance
		/// is done.</summary>
		/// <value>TRUE if playback of this instance is done, FALSE otherwise.</value>
		internal bool IsDone
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool rv = _hdr.IsDone;
				GC.KeepAlive(this);
				return rv;
			}
		}

		/// <summary>Performs maintenance on this playback buffer so that it's
		/// able to be reused.</summary>
		/// <param name="waveHandle">A wave device handle.</param>
		internal void Reset(IntPtr waveHandle)
		{
			Debug.Assert(waveHandle != IntPtr.Zero);

			// Only a prepared header is unprepared. The queued flag is cleared and done is set
			// first so the device accepts the unprepare even when the header was still marked
			// queued.
			if (this.IsPrepared)
			{
				_hdr.ClearQueuedAndSetDoneFlags();
				GC.KeepAlive(this);
				int err;
				err = AudioAPI.waveOutUnprepareHeader(waveHandle, _hdr, (uint)AudioAPI.WaveHdr.MarshalSize);
				if (err != AudioAPI.MMSYSERR_NOERROR)
				{
					AudioAPI.ThrowMMException(err);
				}
			}

			// Clears the header and resets the duration on every path, so a reset buffer always
			// reports 0 ms and no prepared state.
			_hdr.ClearHeader();
			GC.KeepAlive(this);
			_preparedDurationMs = 0;
		}

		/// <summary>
		/// Syntactic shortcut for clearing the <see cref="AudioAPI.WaveHdr.IsQueued"/> flag
		/// then setting the <see cref="AudioAPI.WaveHdr.IsDone"/> flag.
		/// </summary>
		internal void ClearQueuedAndSetDoneFlags()
		{
			_hdr.ClearQueuedAndSetDoneFlags();
			GC.KeepAlive(this);
		}

		/// <summary>Indicates the estimated playback time for
		/// the prepared block of audio data.</summary>
		/// <value>An estimate of the playback time for the prepared
		/// block of audio data expressed in milliseconds or exactly <b>0</b>
		/// if this instance doesn't contain any significant audio data.</value>
		internal int PreparedDurationMs
		{
			get
			{
				return _preparedDurationMs;
			}
		}

		/// <summary>Unprepares this instance.</summary>
		/// <param name="waveHandle">The handle to a wave audio output device.</param>
		/// <remarks>This method is safe to call regardless of whether or not
		/// this instance is prepared.</remarks>
		internal void Unprepare(IntPtr waveHandle)
		{
			Debug.Assert(waveHandle != IntPtr.Zero);
			// Unprepares when the header is either prepared or done; either way it must not still
			// be queued, as the assertion requires.
			if (this.IsPrepared || _hdr.IsDone)
			{
				int err;
				Debug.Assert(!_hdr.IsQueued);
				err = AudioAPI.waveOutUnprepareHeader(waveHandle, _hdr, (uint)AudioAPI.WaveHdr.MarshalSize);
				if (err != AudioAPI.MMSYSERR_NOERROR)
				{
					AudioAPI.ThrowMMException(err);
				}
			}

			_hdr.ClearHeader();
			GC.KeepAlive(this);
			_preparedDurationMs = 0;
		}

		/// <summary>Prepares the next block of audio for playback.</summary>
		/// <param name="waveHandle">The handle to a wave audio output device.</param>
		/// <param name="audioStream">The stream from which to read audio bytes.</param>
		/// <returns>TRUE if the next block audio of content was successfully read and FALSE if
		/// no audio content remains.</returns>
		/// <remarks><p>Upon successful completion, this instance contains a block of
		/// audio and is prepared for playback.</p><p><see cref="IsPrepared"/> will
		/// be TRUE when audio content is successfully read.</p></remarks>
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool Prepare(IntPtr waveHandle, AudioDataStream audioStream)
		{
			Debug.Assert(waveHandle != IntPtr.Zero && audioStream != null);

			// Always starts from a clean header, so calling Prepare twice never prepares the same
			// header twice.
			this.Unprepare(waveHandle);

			// The offset values are read here but are not used further in this method.
			long offset = audioStream.Position;
			int read = audioStream.Read(_buffer, 0, _buffer.Length);
			long nextOffset = audioStream.Position;       // Next offset to read from
			if (read > 0)
			{
				// Only the bytes actually read are handed to the device; a short final read plays
				// just that many bytes, not the whole buffer.
				_hdr.dwBufferLength = (uint)read;
				IntPtr bufferPtr = _bufferHandle.AddrOfPinnedObject();
				_hdr.lpData = bufferPtr;
				int err;
				err = AudioAPI.waveOutPrepareHeader(waveHandle, _hdr, (uint)AudioAPI.WaveHdr.MarshalSize);
				if (err != AudioAPI.MMSYSERR_NOERROR)
				{
					AudioAPI.ThrowMMException(err);
				}
				// The duration is set only after a successful prepare, so a failed prepare (which
				// throws) leaves it at 0 from Unprepare.
				_preparedDurationMs = audioStream.AudioDataFormat.EstimatePlaybackTimeMs(read);
				GC.KeepAlive(this);
				return true;
			}
			else
			{
				// We've reached the end of the audio stream
				Debug.Assert(read == 0);
				GC.KeepAlive(this);
				// At end of stream the header stays cleared and unprepared, so IsPrepared is false
				// and the caller should not submit this buffer.
				return false;
			}
		}

		/// <summary>Submits this instance for playback.</summary>
		/// <param name="waveHandle">The wave output device handle.</param>
		internal void SubmitForPlayback(IntPtr waveHandle)
		{
			Debug.Assert(waveHandle != IntPtr.Zero && IsPrepared);
			Debug.Assert(IsPrepared);
			Debug.Assert(!_hdr.IsQueued);
			int err;
			// After this call the device owns the header and buffer until it marks them done, so
			// neither may be unprepared or freed while queued.
			err = AudioAPI.waveOutWrite(waveHandle, _hdr, (uint)AudioAPI.WaveHdr.MarshalSize);
			if (err != AudioAPI.MMSYSERR_NOERROR)
			{
				AudioAPI.ThrowMMException(err);
			}
			GC.KeepAlive(this);
		}

		private void FreeBuffer()
		{
			if (_buffer != null)
			{
				// Freeing expects all header flags to be zero, i.e. the buffer must be unprepared
				// or reset first; freeing a handle the device still uses would release memory it
				// reads.
				Debug.Assert(_hdr != null && _hdr.dwFlags == 0);
				// The buffer handle is freed before the header handle; the fields are then nulled,
				// so a second Dispose skips this block.
				_bufferHandle.Free();
				_hdrHandle.Free();
				// Clear the references.
				_buffer = null;
				_hdr = null;
			}
		}

		/// <summary>Initializes the playback buffer header with
		/// zeroes.</summary>
		private void ClearHeader()
		{
			_hdr.ClearHeader();
			GC.KeepAlive(this);
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.FreeBuffer();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
