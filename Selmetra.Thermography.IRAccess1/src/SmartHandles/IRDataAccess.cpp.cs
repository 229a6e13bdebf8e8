/*
 * Holds an int array in the same handle shape as the disposable wrappers. An array needs no
 * disposal, so reset and Dispose only drop the reference and leave the array to the garbage
 * collector.
 */
namespace SmartHandles
{
    using System;

    class IntArrayHandle : IDisposable
    {
        private int[] m_handle;
        public IntArrayHandle()
        {
            this.m_handle = null;
        }

        public int[] Get()
        {
            return this.m_handle;
        }

        /// <summary>
        /// Passing the same array is a no-op. Otherwise the new reference, possibly null, replaces
        /// the old one.
        /// </summary>
        public void reset(int[] _new_ptr)
        {
            int[] current = this.m_handle;

            if (!(object.ReferenceEquals(current, _new_ptr)))
            {
                if (current != null)
                {
                    this.m_handle = null;
                }

                this.m_handle = _new_ptr;
            }
        }

        /// <summary>
        /// Only drops the reference. The array's contents are not cleared.
        /// </summary>
        private void DisposeHandle()
        {
            if (this.m_handle != null)
            {
                this.m_handle = null;
            }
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
        /// Drops the array reference, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
