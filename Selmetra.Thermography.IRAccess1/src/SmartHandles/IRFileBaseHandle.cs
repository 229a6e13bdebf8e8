/*
 * Takes ownership of an IRFile_Base given at construction and disposes it when the wrapper is
 * disposed. If release has handed the object out first, null is left behind and nothing is
 * disposed. Get reads the object without changing ownership.
 */
namespace SmartHandles
{
    class IRFileBaseHandle : System.IDisposable
    {
        Selmetra.Thermography.IRAccess.IRFile_Base m_handle;
        public IRFileBaseHandle(Selmetra.Thermography.IRAccess.IRFile_Base _ptr)
        {
            m_handle = _ptr;
        }
    
        public Selmetra.Thermography.IRAccess.IRFile_Base Get()
        {
            return m_handle;
        }
    
        public Selmetra.Thermography.IRAccess.IRFile_Base release()
        {
            Selmetra.Thermography.IRAccess.IRFile_Base result = m_handle;
            m_handle = null;
            return result;
        }
    
        /// <summary>
        /// A null handle, left by release or by constructing with null, makes this a no-op.
        /// </summary>
        void DestroyHandle()
        {
            Selmetra.Thermography.IRAccess.IRFile_Base cache = m_handle;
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
        /// A false argument disposes nothing.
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
