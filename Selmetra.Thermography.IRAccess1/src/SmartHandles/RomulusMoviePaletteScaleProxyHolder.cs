/*
 * Holds at most one palette-scale proxy and owns it. Reset disposes the old proxy when a different
 * one is stored, and storing the same instance again changes nothing. Dispose(true) disposes the
 * held proxy; the finalizer path does not touch it.
 */
using System;

namespace SmartHandles
{
    internal partial class RomulusMoviePaletteScaleProxyHolder : IDisposable
    {
		//****************************
		private void ReleaseHandle() { if (m_handle != null) { m_handle.Dispose(); } GC.KeepAlive(this); }

		protected virtual void Dispose(
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		bool A_0)
		{
			if (A_0)
				ReleaseHandle();
		}

		//****************************
		public void Dispose() { this.Dispose(true); GC.SuppressFinalize(this); GC.KeepAlive(this); }
		//****************************
		public RomulusMoviePaletteScaleProxyHolder() { m_handle = null; }

		public Selmetra.Thermography.IRImage.IRMovieObjectRomulus.IRPaletteScaleProxyRomulusInternal Get()
		{
			return m_handle;
		}

		public void reset(Selmetra.Thermography.IRImage.IRMovieObjectRomulus.IRPaletteScaleProxyRomulusInternal _new_ptr )
		{
			// The current proxy is disposed only when it differs from the new one, so storing the
			// same instance again does not dispose it.
			Selmetra.Thermography.IRImage.IRMovieObjectRomulus.IRPaletteScaleProxyRomulusInternal del_tmp = m_handle;
			if (_new_ptr != del_tmp)
			{
				if (del_tmp != null)
				{
					del_tmp.Dispose();
				}
				m_handle = _new_ptr;
			}
		}
    }
}
