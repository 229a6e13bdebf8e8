/*
 * Holds a BitmapData reference, which can be given at construction or later through reset. Get and
 * op_MemberSelection both return the same reference. No member disposes or releases the held
 * object, and Dispose leaves the reference in place.
 */
namespace SmartHandles
{
    using System;

    class BitmapDataHandle : IDisposable
    {
        private System.Drawing.Imaging.BitmapData m_handle;
        public BitmapDataHandle(System.Drawing.Imaging.BitmapData _ptr)
        {
            this.m_handle = _ptr;
        }

        public BitmapDataHandle()
        {
            this.m_handle = null;
        }

        public System.Drawing.Imaging.BitmapData Get()
        {
            return this.m_handle;
        }

        public System.Drawing.Imaging.BitmapData op_MemberSelection()
        {
            return this.m_handle;
        }

        /// <summary>
        /// Clears the reference through reset(null) when one is held, and does nothing when the
        /// handle is already empty.
        /// </summary>
        public void reset()
        {
            if (m_handle != null)
            {
                this.reset(null);
            }
        }

        /// <summary>
        /// Replaces the reference without acting on the previous BitmapData.
        /// </summary>
        public void reset(System.Drawing.Imaging.BitmapData _new_ptr)
        {
            if (object.ReferenceEquals(m_handle, _new_ptr) == false)
            {
                this.m_handle = _new_ptr;
            }
        }

        private void DisposeHandle()
        {

        }

        private bool valid()
        {
            return (this.m_handle != null);
        }

        /// <summary>
        /// The body is empty, so disposing the handle leaves m_handle as it was.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
