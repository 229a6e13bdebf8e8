/*
 * Owns at most one Graphics object and disposes it when it is replaced or when the handle is
 * disposed. reset swaps in a new object and disposes the old one. get and op_MemberSelection
 * return the current object without giving up ownership, so callers must not dispose it
 * themselves.
 */
using System;
using System.Drawing;

namespace SmartHandles
{
	internal class GraphicsHandle : IDisposable
	{
		/// <summary>
		/// Null means nothing is held; whatever is stored here gets disposed by reset or Dispose.
		/// </summary>
		private Graphics m_handle;

		public GraphicsHandle()
		{
			this.m_handle = null;
		}

		public Graphics get()
		{
			return this.m_handle;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Graphics op_MemberSelection()
		{
			return this.m_handle;
		}

		public void reset()
		{
			this.reset(null);
		}

		/// <summary>
		/// Passing the object already held does nothing, so it is not disposed while still in use.
		/// The parameterless reset disposes the current object and leaves the handle empty.
		/// </summary>
		public void reset(Graphics _new_ptr)
		{
			Graphics graphics = this.m_handle;
			if (graphics != _new_ptr)
			{
				int hasHandle;
				if (graphics != null)
				{
					hasHandle = 1;
				}
				else
				{
					hasHandle = 0;
				}
				// hasHandle only records the null test above; a non-zero value means there is an
				// object to dispose.
				if ((byte)hasHandle != 0)
				{
					Graphics toDispose = graphics;
					if (toDispose != null)
					{
						toDispose.Dispose();
					}
				}
				this.m_handle = _new_ptr;
			}
		}

		private void ReleaseHandle()
		{
			Graphics graphics = this.m_handle;
			int hasHandle;
			if (graphics != null)
			{
				hasHandle = 1;
			}
			else
			{
				hasHandle = 0;
			}
			if ((byte)hasHandle != 0)
			{
				Graphics toDispose = graphics;
				if (toDispose != null)
				{
					toDispose.Dispose();
				}
			}
			GC.KeepAlive(this);
		}

		private bool valid()
		{
			int hasHandle;
			if (this.m_handle != null)
			{
				hasHandle = 1;
			}
			else
			{
				hasHandle = 0;
			}
			return (byte)hasHandle != 0;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.ReleaseHandle();
			}
		}

		public void Dispose()
		{
			try
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
				GC.KeepAlive(this);
			}
			catch
			{
				throw;
			}
		}
	}
}
