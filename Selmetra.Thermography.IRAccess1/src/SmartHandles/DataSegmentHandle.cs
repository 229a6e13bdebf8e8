/*
 * Holds a single DataSegment and owns it. reset disposes the segment it replaces, release gives
 * the segment up without disposing it, and Dispose disposes the held segment while leaving the
 * field set.
 */
using System;
using System.Linq;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.LibSupport1;

namespace SmartHandles
{
    internal class DataSegmentHandle : IDisposable
    {
        private DataSegment m_handle;

        public DataSegmentHandle()
        {
            m_handle = null;
        }

        public DataSegment get()
        {
            return m_handle;
        }

        public unsafe void reset(DataSegment _new_ptr__)
        {
            // Taken as Object so that != compares references, whatever operators DataSegment
            // defines.
            Object ptr = m_handle;
            // Resetting to the segment already held does nothing, so that segment is not disposed.
            if (ptr != _new_ptr__)
            {
                if (ptr != null)
                {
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
                // DataSegment converts directly to IDisposable, so this null check repeats the
                // outer one.
                IDisposable maybeDisposable = m_handle;
                if (maybeDisposable != null)
                    maybeDisposable.Dispose();
            }
            GC.KeepAlive(this);
        }

        private unsafe bool valid()
        {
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

        public DataSegment release()
        {
            // Ownership passes to the caller, and a later Dispose of this handle will not touch
            // the segment.
            DataSegment ptr = m_handle;
            m_handle = null;
            return ptr;
        }
    }
}
