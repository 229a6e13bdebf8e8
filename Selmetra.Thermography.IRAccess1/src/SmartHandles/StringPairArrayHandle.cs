/*
 * Holds a StringPair array with the same reset and release interface as the other handles. The
 * array is managed memory, so reset and Dispose only drop or replace the reference and leave the
 * rest to the garbage collector. Unlike the other handles, Dispose clears the field, so get()
 * returns null afterwards.
 */
using System;
using Selmetra.Thermography.IS2;

namespace SmartHandles
{
    internal class StringPairArrayHandle : IDisposable
    {
        private StringPair[] m_handle;

        public StringPairArrayHandle()
        {
            m_handle = null;
        }

        public StringPairArrayHandle(StringPair[] _ptr)
        {
            m_handle = _ptr;
        }

        public StringPair[] get()
        {
            return m_handle;
        }

        public StringPair[] release()
        {
            // Returns the array and empties the handle, so a later reset or Dispose does not
            // affect the returned array.
            StringPair[] ptr = m_handle;
            m_handle = null;
            return ptr;
        }

        public unsafe void reset(StringPair[] _new_ptr)
        {
            StringPair[] ptr = m_handle;
            if (ptr != _new_ptr)
            {
                // Clearing the field here is overwritten by the next statement.
                if (ptr != null)
                    m_handle = null;
                m_handle = _new_ptr;
            }
        }

        private unsafe void doDelete()
        {
            // Dropping the reference is all the cleanup an array needs.
            if (m_handle != null) m_handle = null;
        }

        private unsafe bool valid()
        {
            return m_handle != null;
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
        }


    }
}
