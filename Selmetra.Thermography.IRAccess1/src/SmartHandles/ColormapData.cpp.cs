/*
 * Owns an optional ImageAttributes through IDisposable, and disposes it on Dispose when one is
 * held.
 */
namespace SmartHandles
{
    using System;

    class ImageAttributesHandle: IDisposable
    {
        private System.Drawing.Imaging.ImageAttributes m_handle;

        public ImageAttributesHandle()
        {
            this.m_handle = null;
        }

        /// <summary>
        /// Runs only on the Dispose(true) path and disposes the held instance when it is non-null.
        /// </summary>
        private void DisposeHandle()
        {
            if (this.m_handle != null)
            {
                System.Drawing.Imaging.ImageAttributes current = this.m_handle;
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
        /// Disposes the held object, then suppresses finalization so it is not cleaned up a second
        /// time.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
