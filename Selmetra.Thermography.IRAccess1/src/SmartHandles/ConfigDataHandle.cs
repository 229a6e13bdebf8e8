/*
 * Holds a single ConfigData and owns it, with move-style transfer. op_Assign takes the object out
 * of another handle and leaves that handle empty; release hands the object out without disposing
 * it; reset disposes the object it replaces. Disposing the handle disposes the held ConfigData but
 * keeps the reference.
 */
using System;
using System.Linq;
using Selmetra.Thermography.IS2;

namespace SmartHandles
{
    internal class ConfigDataHandle : IDisposable
    {
        private ConfigData m_handle;

        public ConfigDataHandle()
        {
            m_handle = null;
        }

        public ConfigDataHandle(ConfigData _ptr)
        {
            m_handle = _ptr;
        }

        // takes over the pointer held by the other handle
        public ConfigDataHandle op_Assign(ConfigDataHandle _right)
        {
            // The source is emptied before reset so that its later Dispose cannot destroy the
            // moved object. Assigning a handle to itself keeps the object: the field is cleared,
            // then reset puts the same object back without disposing anything.
            ConfigData ptr = _right.m_handle;
            _right.m_handle = null;
            reset(ptr);
            GC.KeepAlive(this);
            return this;
        }

        public ConfigData get()
        {
            return m_handle;
        }

        /// <summary>
        /// Same as get().
        /// </summary>
        public ConfigData op_MemberSelection()
        {
            return m_handle;
        }

        public unsafe void reset(ConfigData _new_ptr__)
        {
            ConfigData ptr = m_handle;
            // Resetting to the object already held is a no-op, so the current ConfigData is not
            // disposed.
            if (ptr != _new_ptr__)
            {
                if (ptr != null)
                {
                    ((IDisposable)ptr).Dispose();
                }
                m_handle = _new_ptr__;
            }
        }

        public ConfigData release()
        {
            // The handle gives up ownership without disposing; the caller now owns the object.
            ConfigData ptr = m_handle;
            m_handle = null;
            return ptr;
        }

        // destructor without altering pointer protects from a second deletion
        private unsafe void doDelete()
        {
            if (m_handle != null)
            {
                ((IDisposable)m_handle).Dispose();
            }
            GC.KeepAlive(this);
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
            GC.KeepAlive(this);
        }
    }
}
