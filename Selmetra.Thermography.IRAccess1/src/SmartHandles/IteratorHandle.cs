/*
 * Owns one marker iterator, hands it out through get or op_MemberSelection, and disposes it when
 * the handle is disposed.
 */
using Selmetra.Thermography.IRAccess;
using System;
using System.Runtime.CompilerServices;

namespace SmartHandles
{
	internal class IteratorHandle : IDisposable
	{
		private IRasterizedIRMarkerIterator m_handle;

		/// <summary>
		/// The handle takes ownership of the given iterator, which may be null; in that case
		/// disposal does nothing.
		/// </summary>
		public IteratorHandle(IRasterizedIRMarkerIterator _ptr)
		{
			m_handle = _ptr;
		}

		public IRasterizedIRMarkerIterator @get()
		{
			return m_handle;
		}

		[SpecialName]
		public IRasterizedIRMarkerIterator op_MemberSelection()
		{
			return m_handle;
		}

		private void object_ptr()
		{
			IRasterizedIRMarkerIterator iRasterizedIRMarkerIterator = m_handle;
			if (iRasterizedIRMarkerIterator != null && iRasterizedIRMarkerIterator is IDisposable)
			{
				iRasterizedIRMarkerIterator.Dispose();
			}
			GC.KeepAlive(this);
		}

		private bool valid()
		{
			return m_handle != null;
		}

		/// <summary>
		/// Only the explicit Dispose path disposes the iterator; when disposing is false, nothing
		/// is released.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				object_ptr();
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
