/*
 * Holds at most one ControlImageGladiator and ties its lifetime to this handle, in the style of a
 * single-owner pointer. reset swaps in a new instance and disposes the old one. release gives the
 * instance back to the caller without disposing it. Dispose disposes whatever is still held.
 */
namespace SmartHandles
{
    using Selmetra.Thermography.IRAccess1;
    using System;

    class ControlImageGladiatorHandle : IDisposable
    {
        private ControlImageGladiator m_handle;

        public ControlImageGladiatorHandle()
        {
            this.m_handle = null;
        }

        /// <summary>
        /// Returns the held instance, possibly null. Ownership stays with the handle.
        /// </summary>
        public ControlImageGladiator Get()
        {
            return this.m_handle;
        }

        /// <summary>
        /// Passing the instance already held is a no-op, so it is not disposed. Passing null
        /// disposes the current instance and leaves the handle empty.
        /// </summary>
        public void reset(ControlImageGladiator _new_ptr)
        {
            ControlImageGladiator current = this.m_handle;

            if (!(object.ReferenceEquals(current, _new_ptr)))
            {
                if (current != null)
                {
                    ControlImageGladiator disposable = current;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                this.m_handle = _new_ptr;
            }
        }

        /// <summary>
        /// Clears the field before returning, so a later Dispose of the handle leaves the returned
        /// instance alone. The caller must dispose it.
        /// </summary>
        public ControlImageGladiator release()
        {
            ControlImageGladiator current = this.m_handle;

            this.m_handle = null;

            return current;
        }

        /// <summary>
        /// Called only from Dispose(true). It disposes the held instance when one is present.
        /// </summary>
        private void DisposeHandle()
        {
            if (this.m_handle != null)
            {
                ControlImageGladiator current = this.m_handle;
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
        /// Disposes the held instance, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
