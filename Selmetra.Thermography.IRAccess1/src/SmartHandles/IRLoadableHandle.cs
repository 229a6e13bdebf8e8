/*
 * Wraps one IRLoadable given at construction and disposes it when the handle is disposed, so a
 * using block ties the loadable's lifetime to a scope. get and op_MemberSelection return the
 * wrapped object without transferring ownership. With no reset or release, the wrapped object
 * stays the same for the handle's life.
 */
using System;
using System.Runtime.CompilerServices;
using Selmetra.Thermography.IRAccess;

namespace SmartHandles
{
	internal class IRLoadableHandle : IDisposable
	{
		private IRLoadable m_handle;

		/// <summary>
		/// A null argument is accepted, and disposing the handle then does nothing.
		/// </summary>
		public IRLoadableHandle(IRLoadable _ptr)
		{
			this.m_handle = _ptr;
		}

		public IRLoadable get()
		{
			return this.m_handle;
		}

		[SpecialName]
		public IRLoadable op_MemberSelection()
		{
			return this.m_handle;
		}

		private void ReleaseHandle()
		{
			IRLoadable irloadable = this.m_handle;
			int hasHandle;
			if (irloadable != null)
			{
				hasHandle = 1;
			}
			else
			{
				hasHandle = 0;
			}
			if ((byte)hasHandle != 0)
			{
				IRLoadable toDispose = irloadable;
				if (toDispose != null)
				{
					(toDispose).Dispose();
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
