/*
 * Owns an IRImageBase and disposes it when it is replaced or when the handle is disposed. There is
 * no Get, so the held image can only be reached by taking it back with release.
 */
namespace SmartHandles
{
    using System;
    using Selmetra.Thermography.IRImage;

    class IRImageBaseHandle : IDisposable
    {
        private IRImageBase m_handle;

        public IRImageBaseHandle()
        {
            this.m_handle = null;
        }

        /// <summary>
        /// Reassigning the held image does nothing. Any other value, null included, disposes the
        /// previous image first.
        /// </summary>
        public void reset(IRImageBase _new_ptr)
        {
            IRImageBase current = this.m_handle;

            if (!(object.ReferenceEquals(current, _new_ptr)))
            {
                if (current != null)
                {
                    IRImageBase disposable = current;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                this.m_handle = _new_ptr;
            }
        }

        /// <summary>
        /// Empties the handle and returns the image undisposed. Ownership moves to the caller.
        /// </summary>
        public IRImageBase release()
        {
            IRImageBase current = this.m_handle;

            this.m_handle = null;

            return current;
        }

        /// <summary>
        /// Runs only from Dispose(true) and disposes the image when one is held.
        /// </summary>
        private void DisposeHandle()
        {
            if (this.m_handle != null)
            {
                IRImageBase current = this.m_handle;
                if (current != null)
                {
                    current.Dispose();
                }
            }
            System.GC.KeepAlive(this);
        }

        private bool valid()
        {
            return (this.m_handle != null);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DisposeHandle();
            }
        }

        /// <summary>
        /// Disposes any held image, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
