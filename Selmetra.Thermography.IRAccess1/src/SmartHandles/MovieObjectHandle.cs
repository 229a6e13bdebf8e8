/*
 * Owns at most one IRMovieObjectBase and disposes it when the holder is disposed, unless ownership
 * was first handed out through release. reset replaces the held object and disposes the old one,
 * so code building a movie object can keep it here until construction succeeds.
 */
namespace SmartHandles
{
    using Selmetra.Thermography.IRImage;
    using System;
    using System.Runtime.InteropServices;

    internal class MovieObjectHandle : IDisposable
    {
        private IRMovieObjectBase m_handle;

        public MovieObjectHandle()
        {
            this.m_handle = null;
        }

        /// <summary>
        /// The previous object is disposed only when it differs from the new one, so resetting to
        /// the same object keeps it alive; reset(null) disposes the held object and empties the
        /// holder.
        /// </summary>
        public void reset(IRMovieObjectBase _new_ptr)
        {
            IRMovieObjectBase current = this.m_handle;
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
        /// Empties the holder without disposing; the caller then owns the returned object.
        /// </summary>
        public IRMovieObjectBase release()
        {
            IRMovieObjectBase ptr;
            ptr = this.m_handle;
            this.m_handle = null;
            return ptr;
        }

        private void DestroyHandle()
        {
            IRMovieObjectBase current = this.m_handle;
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
