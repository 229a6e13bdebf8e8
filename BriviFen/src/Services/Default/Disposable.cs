using System;

namespace BriviFen.Services.Default
{
    /// <summary>
    /// Abstract class for Disposing of SafeWrapper Handles along with Standard IDisposable pattern implementation
    /// </summary>
    public abstract class Disposable : IDisposable
    {
        private bool _disposed;
        
        /// <summary> 
        /// Use C# finalizer syntax for finalization code. 
        /// This finalizer will run only if Dispose(bool disposing) method 
        /// does not get called. 
        /// It gives the base class the opportunity to finalize. 
        /// Do not provide finalization code in Dispose(bool disposing) methods. 
        /// </summary> 
        ~Disposable()
        {
            // Runs only when Dispose was never called. Then only unmanaged cleanup runs, since
            // managed objects may already be finalized.
            Dispose(false);
        }

        
        //Free managed resources
        protected abstract void OnFreeManagedResource();

        //Free unmanaged resources
        protected abstract void OnFreeUnManagedResource();

        /// <summary> 
        /// Implements Dispose(bool disposing) 
        /// </summary> 
        /// <remarks>
        /// This code added to correctly implement the disposable pattern.
        /// dispose should call Dispose(true).Value must promise that the finalializer doesn't execute
        /// When need finalizer just call Dispose() from within the finalizer
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            // Calling it again does nothing, so Dispose can be called many times.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Free other state (managed objects) 
                OnFreeManagedResource();
            }
            // Free your own state (unmanaged objects) 
            OnFreeUnManagedResource();

            _disposed = true;
        }

        /// <summary>
        ///  use C# destructor syntax for finalization code.
        ///  This destructor will run only if the Dispose method
        ///  does not get called.
        ///  This gives your base class the opportunity to finalize.
        ///  Do not provide destructors in types derived from this class. 
        /// </summary>
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above. 
            Dispose(true);
            // After an explicit dispose the finalizer is skipped, so cleanup does not run twice.
            GC.SuppressFinalize(this);      
        }
    }

}
