/*
 * Holds at most one IRPaletteScaleProxyNemesisInternal and owns it: the proxy is disposed when the
 * holder is disposed or when reset replaces it. Calling reset with the instance already held does
 * nothing, so reapplying the current proxy does not dispose it. reset(null) disposes the old proxy
 * and leaves the holder empty.
 */
using System;
using System.Runtime.InteropServices;
using static Selmetra.Thermography.IRImage.IRImageNemesis;

namespace SmartHandles
{
    // Owning handle for a palette scale proxy: the held proxy is disposed when the holder
    // is disposed or when a different proxy is set.
    internal partial class PaletteScaleProxyHolder : IDisposable
    {
        private void ReleaseHandle()
        {
            IRPaletteScaleProxyNemesisInternal handle = m_handle;
            if (handle != null)
                ((IDisposable)handle).Dispose();
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool valid()
        {
            return m_handle != null;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only explicit disposal releases the proxy; Dispose(false) leaves it alone.
            if (disposing)
            {
                ReleaseHandle();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        public PaletteScaleProxyHolder()
        {
            m_handle = null;
        }

        public IRPaletteScaleProxyNemesisInternal GetHandle()
        {
            return m_handle;
        }

        public void reset(IRPaletteScaleProxyNemesisInternal _new_ptr)
        {
            IRPaletteScaleProxyNemesisInternal old_ptr = m_handle;
            if (old_ptr != _new_ptr)
            {
                if (old_ptr != null)
                    ((IDisposable)old_ptr).Dispose();
                m_handle = _new_ptr;
            }
        }
    }
}
