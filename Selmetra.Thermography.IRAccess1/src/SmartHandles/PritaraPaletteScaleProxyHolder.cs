/*
 * Holds at most one palette scale proxy and disposes it when replaced through reset or when the
 * holder is disposed.
 */
using Selmetra.Thermography.IRImage;
using System;
using System.Runtime.InteropServices;

namespace SmartHandles
{
	internal partial class PritaraPaletteScaleProxyHolder : IDisposable
	{
		private void DisposeHandle()
		{
			IRImagePritara.IRPaletteScaleProxyPritaraInternal handle = m_handle;
			if (handle != null)
			{
				((IDisposable)handle).Dispose();
			}
			GC.KeepAlive(this);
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
				DisposeHandle();
			}
		}

		/// <summary>
		/// Dispose(true) disposes the held proxy but leaves m_handle set, so GetHandle still
		/// returns that disposed object afterwards.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		public PritaraPaletteScaleProxyHolder()
		{
			m_handle = null;
		}

		public IRImagePritara.IRPaletteScaleProxyPritaraInternal GetHandle()
		{
			return m_handle;
		}

		public void reset()
		{
			reset(null);
		}

		/// <summary>
		/// Swapping in the same instance does nothing; a different instance disposes the old one
		/// before storing the new, and passing null just releases the current one.
		/// </summary>
		public void reset(IRImagePritara.IRPaletteScaleProxyPritaraInternal _new_ptr)
		{
			IRImagePritara.IRPaletteScaleProxyPritaraInternal old = m_handle;
			if (old != _new_ptr)
			{
				if (old != null)
				{
					((IDisposable)old).Dispose();
				}
				m_handle = _new_ptr;
			}
		}
	}
}
