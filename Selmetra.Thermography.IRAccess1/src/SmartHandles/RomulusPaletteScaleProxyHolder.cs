/*
 * Holds at most one IRPaletteScaleProxyRomulusInternal and disposes it when it is replaced or when
 * the holder is disposed. reset swaps in a new proxy, Dispose(true) runs destruct, and get returns
 * the current proxy while the holder keeps it.
 */
using System;
using Selmetra.Thermography.IRAccess;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;

namespace SmartHandles
{
    partial class RomulusPaletteScaleProxyHolder : IDisposable
    {
        private void destruct()
        {
            IRImageRomulus.IRPaletteScaleProxyRomulusInternal p;
            if (null != (p = m_handle))
                ((IDisposable)p).Dispose();
        }

        #region Smart Pointer Operators/fns

        /// <summary>
        /// return bool
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs (UnmanagedType.U1)]
        bool valid()
        {
            // True when a proxy is held.
            return ((null != m_handle) ? 1 : 0) != 0;
        }

        /// <summary>
        /// Disposes important resources.
        /// </summary>
        /// <param name="disposing">Specifies whether it comes from an explicit call. This argument is needed to remember the destructor semantics in the code.</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only explicit disposal releases the proxy; a false argument does nothing.
            if (disposing)
            {
                this.destruct();
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public RomulusPaletteScaleProxyHolder()
        {
            this.m_handle = null;
        }

        public IRImageRomulus.IRPaletteScaleProxyRomulusInternal get()
        {
            return m_handle;
        }

        public void reset()
        {
            reset(null);
        }
        
        public void reset (IRImageRomulus.IRPaletteScaleProxyRomulusInternal _new_ptr)
        {
            IRImageRomulus.IRPaletteScaleProxyRomulusInternal old_ptr = m_handle;
            // Resetting to the proxy already held does nothing, so that proxy is not disposed
            // while still in use. Otherwise the old proxy is disposed before the new one is
            // stored.
            if (old_ptr != _new_ptr)
            {
                IRImageRomulus.IRPaletteScaleProxyRomulusInternal p;
                if (old_ptr != null && null != (p = old_ptr))
                    ((IDisposable)p).Dispose();
                m_handle = _new_ptr;
            }
        }
    }
}
