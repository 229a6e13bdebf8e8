/*
 * Owns one GraphicsPath. reset swaps in a new path and disposes the one it replaces, and Dispose
 * disposes whatever path is held.
 */
using System;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace SmartHandles
{
	internal class GraphicsPathHandle : IDisposable
	{
		private GraphicsPath m_handle;

		public GraphicsPathHandle()
		{
			m_handle = null;
		}

		public GraphicsPath @get()
		{ 
			return m_handle;
		}

		[SpecialName]
		public GraphicsPath op_MemberSelection()
		{
			return m_handle;
		}

		public void reset(GraphicsPath _new_ptr)
		{
			// Passing the path already held does nothing, so that path is not disposed while it is
			// still in use.
			if (m_handle != _new_ptr)
			{
				if (m_handle != null)
				{
					(m_handle).Dispose();
				}
				m_handle = _new_ptr;
			}
		}

		private void object_ptr()
		{
			GraphicsPath graphicsPath = m_handle;
			if (graphicsPath != null)
			{
				(graphicsPath).Dispose();
			}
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
