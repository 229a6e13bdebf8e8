/*
 * Single-owner handle for a ControlImageFlexCam. reset replaces the held instance and disposes the
 * one it replaces. release detaches the instance and hands it to the caller. Dispose disposes the
 * instance if it is still attached.
 */
namespace SmartHandles
{
    using Selmetra.Thermography.IRAccess1;
    using System;

    class ControlImageFlexCamHandle : IDisposable
    {
        private ControlImageFlexCam m_handle;

        public ControlImageFlexCamHandle()
        {
            this.m_handle = null;
        }

        /// <summary>
        /// Gives access to the held instance, possibly null, without transferring ownership.
        /// </summary>
        public ControlImageFlexCam Get()
        {
            return this.m_handle;
        }

        /// <summary>
        /// If the same reference is passed again, nothing happens. Otherwise the previous instance,
        /// if any, is disposed before the new one is stored.
        /// </summary>
        public void reset(ControlImageFlexCam _new_ptr)
        {
            ControlImageFlexCam current = this.m_handle;

            if (!(object.ReferenceEquals(current, _new_ptr)))
            {
                if (current != null)
                {
                    ControlImageFlexCam disposable = current;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                this.m_handle = _new_ptr;
            }
        }

        /// <summary>
        /// After this call the handle is empty, and disposing the returned object becomes the
        /// caller's job.
        /// </summary>
        public ControlImageFlexCam release()
        {
            ControlImageFlexCam current = this.m_handle;

            this.m_handle = null;

            return current;
        }

        /// <summary>
        /// Reached only through Dispose(true), and skipped when the handle is empty.
        /// </summary>
        private void DisposeHandle()
        {
            if (this.m_handle != null)
            {
                ControlImageFlexCam current = this.m_handle;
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
        /// Disposes the attached instance, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
