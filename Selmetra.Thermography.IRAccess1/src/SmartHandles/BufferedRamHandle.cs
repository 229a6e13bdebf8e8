/*
 * Owns at most one BufferedIO_RAM at a time and disposes it when it is replaced or when the
 * wrapper is disposed. reset swaps in a new object and disposes the old one. release hands the
 * object out without disposing it. Get and op_MemberSelection return it without changing
 * ownership.
 */
namespace SmartHandles
{
    class BufferedRamHandle : System.IDisposable
    {
        Selmetra.Thermography.LibSupport1.BufferedIO_RAM m_handle;
        public BufferedRamHandle()
        {
            m_handle = default(Selmetra.Thermography.LibSupport1.BufferedIO_RAM);
        }
    
        public Selmetra.Thermography.LibSupport1.BufferedIO_RAM Get()
        {
            return m_handle;
        }
    
        /// <summary>
        /// The old object is disposed only when the new one is a different reference, so resetting
        /// to the same object keeps it alive. reset(null) disposes the held object and empties the
        /// wrapper.
        /// </summary>
        public void reset(Selmetra.Thermography.LibSupport1.BufferedIO_RAM _new_ptr)
        {
            if (m_handle != _new_ptr)
            {
                if (null != m_handle)
                {
                    Selmetra.Thermography.LibSupport1.BufferedIO_RAM cache = m_handle;
                    if (null != cache)
                    {
                        cache.Dispose();
                    }
                }
                m_handle = _new_ptr;
            }
        }
    
        /// <summary>
        /// After release the wrapper holds null, so a later Dispose leaves the returned object to
        /// the caller.
        /// </summary>
        public Selmetra.Thermography.LibSupport1.BufferedIO_RAM release()
        {
            Selmetra.Thermography.LibSupport1.BufferedIO_RAM result = m_handle;
            m_handle = default(Selmetra.Thermography.LibSupport1.BufferedIO_RAM);
            return result;
        }
    
        void DestroyHandle()
        {
            Selmetra.Thermography.LibSupport1.BufferedIO_RAM cache = m_handle;
            if (null != cache)
            {
                cache.Dispose();
            }
            System.GC.KeepAlive(this);
        }
    
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool valid()
        {
            return null != m_handle;
        }
    
        /// <summary>
        /// Only the true path disposes the held object; with false nothing is touched.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.DestroyHandle();
            }
        }
    
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    
        [System.Runtime.CompilerServices.SpecialName]
        public Selmetra.Thermography.LibSupport1.BufferedIO_RAM op_MemberSelection()
        {
            return m_handle;
        }
    }
}
