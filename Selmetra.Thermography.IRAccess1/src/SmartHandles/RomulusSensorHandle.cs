/*
 * Owns at most one IRSensorRomulus and disposes it when the holder is disposed, unless ownership
 * was first handed out through release. reset swaps in a new object and disposes the old one, so a
 * creator can keep a partly built sensor here and have it cleaned up on any early exit.
 */
namespace SmartHandles
{
    using Selmetra.Thermography.IRImage;
    using System;
    using System.Runtime.InteropServices;

    internal class RomulusSensorHandle : IDisposable
    {
        private IRSensorRomulus m_handle;

        public RomulusSensorHandle()
        {
            this.m_handle = null;
        }

        public IRSensorRomulus get()
        {
            return this.m_handle;
        }

        /// <summary>
        /// The previous object is disposed only when it differs from the new one, so resetting to
        /// the object already held leaves it alive; reset(null) disposes the held object and
        /// empties the holder.
        /// </summary>
        public void reset(IRSensorRomulus _new_ptr)
        {
            IRSensorRomulus current = this.m_handle;
            if (current != _new_ptr)
            {
                if (current != null)
                {
                    current.Dispose();
                }
                this.m_handle = _new_ptr;
            }
        }

        /// <summary>
        /// Empties the holder without disposing, so the returned object becomes the caller's to
        /// dispose.
        /// </summary>
        public IRSensorRomulus release()
        {
            IRSensorRomulus ptr;
            ptr = this.m_handle;
            this.m_handle = null;
            return ptr;
        }

        private void DestroyHandle()
        {
            IRSensorRomulus current = this.m_handle;
            if (current != null)
            {
                current.Dispose();
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.I1)]
        private bool valid()
        {
            return this.m_handle != null;
        }

        /// <summary>
        /// Only the explicit Dispose path disposes the held object; a false argument does nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
        {
            if (disposing)
            {
                this.DestroyHandle();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
