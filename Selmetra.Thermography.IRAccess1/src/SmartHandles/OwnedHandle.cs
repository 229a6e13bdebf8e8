/*
 * Holds at most one FrameCacheList and disposes it when it is replaced or when the holder is
 * disposed. reset compares by reference: passing the held list again does nothing, while a
 * different list, or null from reset(), disposes the old list before m_handle takes the new value.
 */
using System;
using System.Runtime.InteropServices;
using Selmetra.Thermography.LibSupport1;

namespace SmartHandles
{
    internal class OwnedHandle : IDisposable
    {
        private FrameCacheList m_handle;

        public OwnedHandle(FrameCacheList _ptr)
        {
            m_handle = _ptr;
        }

        /// <summary>
        /// Disposes the held list, if there is one; m_handle itself is not cleared here, so
        /// GetHandle still returns that object afterwards.
        /// </summary>
        void destroyMembers()
        {
            FrameCacheList tLocal = m_handle;

            if (tLocal != null)
            {
                if (tLocal is IDisposable)
                {
                    IDisposable d = tLocal;
                    d?.Dispose();
                }
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        bool valid()
        {
            return m_handle != null;
        }

        /// <summary>
        /// Only disposing == true touches the held list.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                destroyMembers();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        public FrameCacheList GetHandle()
        {
            return m_handle;
        }

        public void reset()
        {
            reset(null);
        }

        /// <summary>
        /// Disposing comes before reassignment, so a replaced list is never left undisposed once
        /// m_handle points elsewhere.
        /// </summary>
        public void reset(FrameCacheList _new_ptr)
        {
            FrameCacheList tLocal = m_handle;
            if (tLocal != _new_ptr)
            {
                if (tLocal != null)
                {
                    if (tLocal is IDisposable)
                    {
                        IDisposable d = tLocal;
                        d?.Dispose();
                    }
                }
                m_handle = _new_ptr;
            }
        }
    }
}
