/*
 * Holds one IS2Loader and owns it, in the manner of a C++ unique pointer. The held loader is
 * disposed when the handle is reset to a different loader or when the handle is disposed.
 * Ownership can be handed out with release, or moved into a new handle with the transfer
 * constructor, which leaves the source handle empty.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Selmetra.Thermography.IS2;


namespace SmartHandles
{
    internal class LoaderHandle : System.IDisposable 
    {
        /// <summary>
        /// The owned loader. Null means the handle is empty.
        /// </summary>
        private IS2Loader m_handle;

        #region Constructor Destructor etc

        /// <summary>
        /// Transfer constructor. It takes the loader from _right and clears _right, so only one
        /// handle will ever dispose that loader.
        /// </summary>
        public LoaderHandle(LoaderHandle _right)
        {
            IS2Loader ptr = _right.m_handle;
            _right.m_handle = null;
            m_handle = ptr;
        }

        public LoaderHandle(IS2Loader _ptr)
        {
            m_handle = _ptr;
        }

        public LoaderHandle()
        {
            m_handle = null;
        }

        // Disposal helper
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // Only the explicit path (true) disposes the loader. With false, nothing is done.
            if (A_0)
            {
                DestroyHandle();
            }
        }

        // default destructor 
        public void Dispose()
        {
            // Disposes the held loader, then suppresses finalization because cleanup has already
            // run.
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        #endregion

        #region Non Copyable Operations (C++/ref classes)

        // operator->
        [SpecialName]
        public IS2Loader op_MemberSelection()
        {
            return m_handle;
        }

        #endregion

        #region Public Methods

        // get
        public IS2Loader Get()
        {
            return m_handle;
        }


        // release
        public IS2Loader release()
        {
            // Hands the loader to the caller without disposing it and empties the handle. From
            // then on the caller is responsible for disposing it.
            IS2Loader ptr = m_handle;
            m_handle = null;
            return ptr;
        }


        // reset
        public void reset()
        {
            // Disposes the current loader, if there is one, and leaves the handle empty.
            reset(null);
        }


        // reset
        public void reset(IS2Loader _new_ptr)
        {
            IS2Loader ptr = m_handle;
            // Passing the loader already held does nothing, so a loader being kept is never
            // disposed. For example, holding A, reset(B) disposes A and stores B, while reset(A)
            // leaves A untouched.
            if (!Object.ReferenceEquals(ptr, _new_ptr))
            {
                if (ptr != null)
                {
                    IS2Loader ptr2 = ptr;
                    if (ptr2 != null)
                    {
                        ((IDisposable)ptr2).Dispose();
                    }
                }
                // Stores the new loader, which may be null, only after the old one has been
                // disposed.
                m_handle = _new_ptr;
            }
        }
        #endregion

        #region Private Methods

        // disposes the held loader
        private void DestroyHandle()
        {
            IS2Loader ptr = m_handle;
            if (ptr != null)
            {
                ((IDisposable)ptr).Dispose();
            }
            GC.KeepAlive(this);
        }


        // valid
        private bool valid()
        {
            return m_handle != null;
        }
        #endregion
    }
}
