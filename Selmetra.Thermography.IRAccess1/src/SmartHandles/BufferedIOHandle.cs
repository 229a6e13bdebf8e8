/*
 * Holds a single BufferedIO and owns it. reset swaps in a new object and disposes the old one if
 * it implements IDisposable; Dispose disposes the current object. Dispose does not clear the
 * field, so get() still returns the disposed object afterwards.
 */
using System;
using System.Linq;
using Selmetra.Thermography.LibSupport1;

namespace SmartHandles
{
    using BufferedIO = Selmetra.Thermography.LibSupport1.BufferedIO;
    internal class BufferedIOHandle : IDisposable
    {
        private BufferedIO m_handle;

        public BufferedIOHandle()
        {
            m_handle = null;
        }

        public BufferedIO get()
        {
            return m_handle;
        }

        public unsafe void reset(BufferedIO _new_ptr__)
        {
            BufferedIO ptr = m_handle;
            // Resetting to the object already held does nothing, so that object is not disposed
            // while still in use.
            if (ptr != _new_ptr__)
            {
                if (ptr != null)
                {
                    // Objects that do not implement IDisposable are simply dropped.
                    IDisposable maybeDisposable = ptr as IDisposable;
                    if (maybeDisposable != null)
                        maybeDisposable.Dispose();
                }
                m_handle = _new_ptr__;
            }
        }

        // destructor without altering pointer protects from a second deletion
        private unsafe void doDelete()
        {
            if (m_handle != null)
            {
                IDisposable maybeDisposable = m_handle as IDisposable;
                if (maybeDisposable != null)
                    maybeDisposable.Dispose();
            }
            GC.KeepAlive(this);
        }

        private unsafe bool valid()
        {
            // True only while an object is held.
            return m_handle != null; ;
        }

        protected virtual void Dispose(bool A_0)
        {
            if (A_0)
                doDelete();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

    }
}
