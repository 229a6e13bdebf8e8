/*
 * Owns at most one IRFileObject and starts empty. reset installs an object and disposes any
 * different previous one, and Dispose disposes whatever is held. The object is reached through
 * op_MemberSelection. There is no release, so ownership ends only in disposal, either directly or
 * through a reset.
 */
namespace SmartHandles
{
    class IRFileObjectHandle : System.IDisposable
    {
        Selmetra.Thermography.IRAccess1.IRFileObject m_handle;
        public IRFileObjectHandle()
        {
            m_handle = default(Selmetra.Thermography.IRAccess1.IRFileObject);
        }
    
        [System.Runtime.CompilerServices.SpecialName]
        public Selmetra.Thermography.IRAccess1.IRFileObject op_MemberSelection()
        {
            return m_handle;
        }
    
        /// <summary>
        /// Passing the same reference does nothing, so the held object is not disposed while this
        /// handle still keeps it. Passing null disposes the current object and empties the handle.
        /// </summary>
        public void reset(Selmetra.Thermography.IRAccess1.IRFileObject _new_ptr)
        {
            if (m_handle != _new_ptr)
            {
                if (null != m_handle)
                {
                    Selmetra.Thermography.IRAccess1.IRFileObject cache = m_handle;
                    if (null != cache)
                    {
                        cache.Dispose();
                    }
                }
                m_handle = _new_ptr;
            }
        }
    
        void DestroyHandle()
        {
            Selmetra.Thermography.IRAccess1.IRFileObject cache = m_handle;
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
        /// Only the true path disposes the held object.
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
    }
}
