/*
 * Owns at most one IS2SegmentDescriptor and disposes it on Dispose or when reset replaces it.
 * release hands the descriptor to the caller and empties the handle, so a later Dispose leaves
 * that descriptor alone. Code can therefore keep a descriptor under scope-based cleanup and give
 * it up only once it has been handed on.
 */
using System;
using System.Runtime.CompilerServices;
using Selmetra.Thermography.IS2;

namespace SmartHandles
{
	internal class SegmentDescriptorHandle : IDisposable
	{
		private IS2SegmentDescriptor m_handle;

		public SegmentDescriptorHandle(IS2SegmentDescriptor _ptr)
		{
			this.m_handle = _ptr;
		}

		public IS2SegmentDescriptor get()
		{
			return this.m_handle;
		}

		[SpecialName]
		public IS2SegmentDescriptor op_MemberSelection()
		{
			return this.m_handle;
		}

		/// <summary>
		/// The caller now owns the returned descriptor, and get returns null until reset stores
		/// another.
		/// </summary>
		public IS2SegmentDescriptor release()
		{
			IS2SegmentDescriptor result = this.m_handle;
			this.m_handle = null;
			return result;
		}

		private void ReleaseHandle()
		{
			IS2SegmentDescriptor iS2SegmentDescriptor = this.m_handle;
			int hasHandle;
			if (iS2SegmentDescriptor != null)
			{
				hasHandle = 1;
			}
			else
			{
				hasHandle = 0;
			}
			if ((byte)hasHandle != 0)
			{
				IS2SegmentDescriptor toDispose = iS2SegmentDescriptor;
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

		public SegmentDescriptorHandle()
		{
			this.m_handle = null;
		}

		/// <summary>
		/// Resetting to the descriptor already held does nothing, so it is never disposed while
		/// still held. Resetting to null disposes the current descriptor and empties the handle.
		/// </summary>
		public void reset(IS2SegmentDescriptor _new_ptr)
		{
			IS2SegmentDescriptor iS2SegmentDescriptor = this.m_handle;
			if (iS2SegmentDescriptor != _new_ptr)
			{
				int hasHandle;
				if (iS2SegmentDescriptor != null)
				{
					hasHandle = 1;
				}
				else
				{
					hasHandle = 0;
				}
				if ((byte)hasHandle != 0)
				{
					IS2SegmentDescriptor toDispose = iS2SegmentDescriptor;
					if (toDispose != null)
					{
						toDispose.Dispose();
					}
				}
				this.m_handle = _new_ptr;
			}
		}
	}
}
