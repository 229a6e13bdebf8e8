/*
 * Single-owner holders, each wrapping at most one disposable object: an auto-reset event, a
 * manual-reset event, a semaphore or a PCM playback buffer. reset replaces the held object and
 * disposes the previous one, and Dispose disposes whatever is currently held. The buffer holder
 * can also hand its buffer on without disposing it, either to another holder through op_Assign or
 * to the caller through release.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;

using Selmetra.Thermography.AudioLib;

namespace msclr
{
	internal class AutoResetEventHandle : IDisposable {
		private AutoResetEvent m_handle;

		public AutoResetEventHandle() {
			m_handle = null;
		}

		public System.Threading.AutoResetEvent get() {
			return m_handle;
		}

		public void reset() {
			reset(null);
		}

		/// <summary>
		/// Disposes the old object only when the new one is a different reference, so passing in
		/// the object already held keeps it alive; calling reset() with no argument disposes the
		/// held object and leaves the holder empty.
		/// </summary>
		public void reset(AutoResetEvent _new_ptr)
		{
			AutoResetEvent ptr = m_handle;
			if(object.ReferenceEquals(ptr, _new_ptr) == false) {
				if (ptr != null) { ptr.Dispose(); }
				m_handle = _new_ptr;
			}
		}
		/// <summary>
		/// Disposes the held object but does not clear m_handle, so get() still returns that object
		/// after Dispose.
		/// </summary>
		private void UsedInCppOnly_Dispose() {
			AutoResetEvent ptr = m_handle;
			if (ptr != null) { ptr.Dispose(); }
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid()	{
			return (m_handle != null);
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.UsedInCppOnly_Dispose();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}

	/// <summary>
	/// Same ownership rules as AutoResetEventHandle, applied to a ManualResetEvent.
	/// </summary>
	internal class ManualResetEventHandle : IDisposable {
		private ManualResetEvent m_handle;

		public ManualResetEventHandle() {
			m_handle = null;
		}

		public System.Threading.ManualResetEvent get() {
			return m_handle;
		}

		public void reset() {
			reset(null);
		}

		public void reset(ManualResetEvent _new_ptr)
		{
			ManualResetEvent ptr = m_handle;
			if(object.ReferenceEquals(ptr, _new_ptr) == false) {
				if (ptr != null) { ptr.Dispose(); }
				m_handle = _new_ptr;
			}
		}
		private void UsedInCppOnly_Dispose() {
			ManualResetEvent ptr = m_handle;
			if (ptr != null) { ptr.Dispose(); }
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid()	{
			return (m_handle != null);
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.UsedInCppOnly_Dispose();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}

	/// <summary>
	/// Same ownership rules as AutoResetEventHandle, applied to a Semaphore.
	/// </summary>
	internal class SemaphoreHandle : IDisposable {
		private Semaphore m_handle;

		public SemaphoreHandle() {
			m_handle = null;
		}

		public System.Threading.Semaphore get() {
			return m_handle;
		}

		public void reset() {
			reset(null);
		}

		public void reset(Semaphore _new_ptr)
		{
			Semaphore ptr = m_handle;
			if(object.ReferenceEquals(ptr, _new_ptr) == false) {
				if (ptr != null) { ptr.Dispose(); }
				m_handle = _new_ptr;
			}
		}
		private void UsedInCppOnly_Dispose() {
			Semaphore ptr = m_handle;
			if (ptr != null) { ptr.Dispose(); }
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid()	{
			return (m_handle != null);
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.UsedInCppOnly_Dispose();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}

	internal class PCMAudioPlaybackBufferHandle : IDisposable {
		private PCMAudioPlaybackBuffer m_handle;

		/// <summary>
		/// Takes ownership of _ptr, so disposing or resetting this holder disposes the buffer.
		/// </summary>
		public PCMAudioPlaybackBufferHandle(PCMAudioPlaybackBuffer _ptr) {
			m_handle = _ptr;
		}

		public PCMAudioPlaybackBufferHandle() {
			m_handle = null;
		}

		/// <summary>
		/// Moves the buffer out of _right and into this holder, leaving _right empty; for example,
		/// if a holds B1 and b holds B2, then after a.op_Assign(b) B1 is disposed, a holds B2 and b
		/// holds nothing.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public PCMAudioPlaybackBufferHandle op_Assign(PCMAudioPlaybackBufferHandle _right)
		{
			PCMAudioPlaybackBuffer _right_ptr = _right.m_handle;
			_right.m_handle = null;
			reset(_right_ptr);
			GC.KeepAlive(this);
			return this;
		}

		public Selmetra.Thermography.AudioLib.PCMAudioPlaybackBuffer get() {
			return m_handle;
		}

		/// <summary>
		/// Returns the buffer just as get() does, with no transfer of ownership.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public PCMAudioPlaybackBuffer op_MemberSelection() {
			return m_handle;
		}

		public void reset() {
			reset(null);
		}

		public void reset(PCMAudioPlaybackBuffer _new_ptr)
		{
			PCMAudioPlaybackBuffer ptr = m_handle;
			if(object.ReferenceEquals(ptr, _new_ptr) == false) {
				if (ptr != null) { ((IDisposable)ptr).Dispose(); }
				m_handle = _new_ptr;
			}
		}

		/// <summary>
		/// Gives up ownership without disposing anything: the holder becomes empty, and disposing
		/// the returned buffer becomes the caller's job.
		/// </summary>
		public PCMAudioPlaybackBuffer release() {
			PCMAudioPlaybackBuffer ptr = m_handle;
			m_handle = null;
			return ptr;
		}
		private void UsedInCppOnly_Dispose() {
			PCMAudioPlaybackBuffer ptr = m_handle;
			if (ptr != null) { ((IDisposable)ptr).Dispose(); }
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid()	{
			return (m_handle != null);
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.UsedInCppOnly_Dispose();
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
