using System;
using Selmetra.Thermography.LibSupport1;

namespace SmartHandles
{
	/// <summary>
	/// Owns at most one DisposableDataBlock and disposes it when it is replaced or when this handle
	/// is disposed.
	/// </summary>
	internal class DisposableDataBlockHandle : IDisposable
	{
		private DisposableDataBlock m_handle;

		public DisposableDataBlockHandle()
		{
			m_handle = null;
		}

		// access the stored handle.
		public DisposableDataBlock get()
		{
			return m_handle;
		}

		// dispose of the stored handle and (optionally) save a new handle.
		public void reset(DisposableDataBlock _new_ptr)
		{
			// Resetting to the same block is a no-op, so a block is never disposed while still
			// being stored.
			if (!ReferenceEquals(m_handle, _new_ptr))
			{
				if (m_handle != null)
				{
					IDisposable ptr = m_handle;
					if (ptr != null)
						ptr.Dispose();
				}
				m_handle = _new_ptr;
			}
		}

		// return the stored handle and replace it with null
		public DisposableDataBlock release()
		{
			// Ownership passes to the caller, and Dispose will no longer touch the block.
			DisposableDataBlock ptr = m_handle;
			m_handle = null;
			return ptr;
		}

		// cleanup the stored handle.
		private void cleanup()
		{
			// Disposes the block but leaves the field set, so a later get() returns a disposed
			// block.
			IDisposable ptr = m_handle;
			if (ptr != null)
				ptr.Dispose();
			GC.KeepAlive(this);
		}

		private bool valid()
		{
			return m_handle != null;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				cleanup();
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
