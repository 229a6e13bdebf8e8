/*
 * Single-owner holder for a NemesisThumbnailDataRoot. Reset disposes the held object before
 * replacing it, and Dispose disposes the held object.
 */
namespace SmartHandles
{
	using Selmetra.Thermography.IS2;

	using System;

	internal class ThumbnailDataHandle : IDisposable
	{
		private NemesisThumbnailDataRoot m_handle;

		public ThumbnailDataHandle(NemesisThumbnailDataRoot ptr)
		{
			m_handle = ptr;
		}

		public NemesisThumbnailDataRoot get()
		{
			return m_handle;
		}

		public NemesisThumbnailDataRoot op_MemberSelection()
		{
			return m_handle;
		}

		public void reset(NemesisThumbnailDataRoot newPtr)
		{
			NemesisThumbnailDataRoot current = m_handle;
			// Passing the currently held instance is a no-op, so that object is not disposed.
			if (current != newPtr)
			{
				if (current != null)
				{
					((IDisposable)current).Dispose();
				}
				m_handle = newPtr;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Release happens only on explicit disposal, not when disposing is false.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ReleaseHandle();
			}
		}

		/// <summary>
		/// m_handle keeps pointing at the disposed object after release, so get still returns it.
		/// </summary>
		private void ReleaseHandle()
		{
			NemesisThumbnailDataRoot current = m_handle;
			if (current != null)
			{
				((IDisposable)current).Dispose();
			}
			GC.KeepAlive(this);
		}
	}
}
