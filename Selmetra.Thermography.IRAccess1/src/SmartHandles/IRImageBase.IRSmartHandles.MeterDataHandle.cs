/*
 * Owns a single IFWCSData instance, following the same unique-pointer pattern used for loaders.
 * Replacing or dropping the held object disposes it, but only when that object implements
 * IDisposable. An image's MeterData getter fills this handle lazily through reset and reads it
 * back with Get, and the image disposes the handle when it is disposed explicitly.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Selmetra.Thermography.IRData;


namespace SmartHandles
{    
    internal class MeterDataHandle : System.IDisposable {
        /// <summary>
        /// The held meter data. Null means nothing has been loaded.
        /// </summary>
        private IFWCSData m_handle;

        #region Constructor Destructor etc

        // default constructor
        public MeterDataHandle() {
            m_handle = null;
        }


        public MeterDataHandle(IFWCSData _ptr) {
            m_handle = _ptr;
        }
        

        // Disposal helper
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            // Disposal of the held data happens only on the explicit path (true).
            if (A_0) {
                DestroyHandle();
            }
        }


        // default destructor 
        public void Dispose() {
            
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
        
        
        #region Non Copyable Operations (C++/ref classes)

        // operator->
        [SpecialName]
        public IFWCSData op_MemberSelection() {
            return m_handle;
        }
        #endregion


        #region Public Methods

        // get
        public IFWCSData Get() {
            return m_handle;
        }


        // reset
        public void reset(IFWCSData _new_ptr) {

            IFWCSData ptr = m_handle;

            // Resetting to the same reference is a no-op, so the data that is being kept is not
            // disposed.
            if (false == Object.ReferenceEquals(ptr, _new_ptr)) {
                if (null != ptr) {
                    // The data is disposed only when its runtime type implements IDisposable.
                    // Otherwise the old reference is simply dropped.
                    IDisposable ptr2 = ((object)ptr) as IDisposable;
                    if (ptr2 != null) {
                        ptr2.Dispose();
                    }
                }
                // Takes ownership of the new data, which may be null to leave the handle empty.
                m_handle = _new_ptr;
            }
        }
        #endregion


        #region Private Methods

        // disposes the held meter data
        private void DestroyHandle() {
            IFWCSData ptr = m_handle;
            if (null != ptr) {
                // Uses the same conditional check as reset, so data that cannot be disposed is
                // skipped without error.
                IDisposable ptr2 = ((object)ptr) as IDisposable;
                if (ptr2 != null) {
                    ptr2.Dispose();
                }
            }
            GC.KeepAlive(this);
        }


        // valid
        private bool valid() {
            return m_handle != null;
        }
        #endregion
    }
}
