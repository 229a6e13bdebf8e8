/*
 * Owns a single PritaraImageInfoRoot and disposes it when the object is replaced or when the
 * handle itself is disposed. reset disposes the old object before storing the new one. get and
 * op_MemberSelection both return the current object, and Dispose releases it through
 * ReleaseHandle.
 */
namespace SmartHandles
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Selmetra.Thermography.IS2;

    internal class ImageInfoHandle : IDisposable
    {
        // Fields
        private PritaraImageInfoRoot m_handle;

        // Methods
        public ImageInfoHandle(PritaraImageInfoRoot _ptr)
        {
            this.m_handle = _ptr;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The held object is released only on the explicit Dispose path, not on the
                // finalizer path.
                this.ReleaseHandle();
            }
        }

        public PritaraImageInfoRoot get()
        {
            return this.m_handle;
        }

        private void ReleaseHandle()
        {
            PritaraImageInfoRoot InfoRoot = this.m_handle;
            if (null != InfoRoot)
            {
                ((IDisposable)InfoRoot).Dispose();
            }
            GC.KeepAlive(this);
        }

        [SpecialName]
        public PritaraImageInfoRoot op_MemberSelection()
        {
            return this.m_handle;
        }

        public void reset(PritaraImageInfoRoot _new_ptr)
        {
            PritaraImageInfoRoot InfoRoot = this.m_handle;
            // Resetting to the object already held does nothing, so the object being kept is not
            // disposed.
            if (InfoRoot != _new_ptr)
            {
                if (InfoRoot != null)
                {
                    ((IDisposable)InfoRoot).Dispose();
                }
                // The new object is stored only after the old one has been disposed; passing null
                // just empties the handle.
                this.m_handle = _new_ptr;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool valid()
        {
            return (null != this.m_handle);
        }
    }
}
