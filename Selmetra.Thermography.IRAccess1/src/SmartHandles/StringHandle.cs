/*
 * Holds a string with the same reset, release and op_Assign interface as the other handles.
 * Strings need no disposal, so reset and Dispose only swap or keep the reference and never release
 * anything. op_Assign moves the string out of the source handle and leaves that handle empty.
 */
using System;
using System.Linq;

namespace SmartHandles
{
    internal class StringHandle : IDisposable
    {
        private string m_handle;

        public StringHandle()
        {
            m_handle = null;
        }

        public StringHandle(string _ptr)
        {
            m_handle = _ptr;
        }

        public string get()
        {
            return m_handle;
        }

        public unsafe void reset(string _new_ptr)
        {
            string ptr = m_handle;
            // String != compares contents, so resetting to an equal string keeps the instance
            // already held.
            if (ptr != _new_ptr)
            {
                // Only keeps the handle reachable; the old string is not released in any other
                // way.
                if (ptr != null)
                    GC.KeepAlive(this);
                m_handle = _new_ptr;
            }
        }

        public void reset()
        {
            reset(null);
        }

        // takes over the string held by the other handle
        public StringHandle op_Assign(StringHandle _right)
        {
            // The source is cleared before reset, so assigning a handle to itself still keeps its
            // string.
            string ptr = _right.m_handle;
            _right.m_handle = null;
            reset(ptr);
            GC.KeepAlive(this);
            return this;
        }

        public string release()
        {
            string ptr = m_handle;
            m_handle = null;
            return ptr;
        }

        // destructor without altering pointer protects from a second deletion
        private unsafe void doDelete()
        {
            // Only keeps the handle reachable; Dispose leaves the string in place.
            if (m_handle != null) GC.KeepAlive(this);
        }

        private unsafe bool valid()
        {
            bool isValid = m_handle != null;
            GC.KeepAlive(this);
            return isValid;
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
