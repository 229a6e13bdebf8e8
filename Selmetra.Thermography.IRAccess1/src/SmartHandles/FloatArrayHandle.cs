/*
 * Holds a reference to a float array with single-owner rules. release hands the array out and
 * empties the handle, op_Assign moves the array from another handle into this one, and Dispose or
 * reset drop the current reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SmartHandles
{
	internal class FloatArrayHandle : IDisposable
	{
		private float[] m_handle;

		public float[] GetFloatArray()
		{
			return m_handle;
		}

		private void Destroy()
		{
			if (m_handle != null)
			{
				m_handle = null;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid()
		{
			return m_handle != null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Destroy();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public FloatArrayHandle()
		{
			m_handle = null;
		}

		/// <summary>
		/// Passing the array already held changes nothing; any other value, including null,
		/// replaces the reference.
		/// </summary>
		public void reset(float[] _new_ptr)
		{
			float[] handle = m_handle;
			if (handle != _new_ptr)
			{
				if (handle != null)
				{
					m_handle = null;
				}
				m_handle = _new_ptr;
			}
		}

		public float[] release()
		{
			float[] handle = m_handle;
			m_handle = null;
			return handle;
		}

		public FloatArrayHandle(float[] _ptr)
		{
			m_handle = _ptr;
		}

		/// <summary>
		/// The right-hand handle is emptied before the reset, so only one handle ever holds the
		/// array.
		/// </summary>
		[SpecialName]
		public FloatArrayHandle op_Assign(FloatArrayHandle _right)
		{
			float[] handle = _right.m_handle;
			_right.m_handle = null;
			reset(handle);
			return this;
		}
	}
}
