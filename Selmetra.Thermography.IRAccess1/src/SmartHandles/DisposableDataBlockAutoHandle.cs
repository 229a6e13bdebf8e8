using System;

namespace SmartHandles {
	/// <summary>
	/// Owns a disposable data block and disposes it when released.
	/// </summary>
	internal class DisposableDataBlockAutoHandle : IDisposable {
		#region Data members

		/// <summary>
		/// The block is disposed only if the runtime object also implements IDisposable.
		/// </summary>
		private Selmetra.Thermography.LibSupport.IDisposableDataBlock m_handle;

		#endregion

		public DisposableDataBlockAutoHandle(Selmetra.Thermography.LibSupport.IDisposableDataBlock _ptr) {
			m_handle = _ptr;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Selmetra.Thermography.LibSupport.IDisposableDataBlock op_MemberSelection() {
			return m_handle;
		}

		#region Private members
		void ReleaseHandle() {
			if (m_handle != null) {
				IDisposable disp = (m_handle);
				if (disp != null) disp.Dispose();
			}
			GC.KeepAlive (this);
		}

		bool valid() {
			return (m_handle != null);
		}
		#endregion

		#region Implementation of IDisposable

		///<summary>
		///
		///Used to allow the *ScopedUnmanagedPointer* family of classes to clean up
		///derived unmanaged resources.  To free these resources, override 
		///this method and call Dispose.  See the <see href="Resource Management Guidelines" />
		///for more details about how to properly use this method.
		///</summary>
		///
		/// <param name="disposing">
		/// Set to *true* when first disposing the derived object to indicate that both
		/// managed and unmanaged resources need to be freed.  Otherwise, set to *false*
		/// (typically from the finalizer) to indicate that *only unmanaged* resources
		/// need to be freed.</param>
		///
		protected virtual void Dispose( bool disposing ) {
			// Release happens only on explicit Dispose. The class has no finalizer, so an
			// unreleased block is not cleaned up by this class.
			if( disposing ) {
				ReleaseHandle( );
			}
		}

		///<summary>
		///Releases the owned data block.
		///</summary>
		public void Dispose() {
			Dispose( true );
			GC.SuppressFinalize( this );

			GC.KeepAlive (this);
		}
		#endregion Implementation of IDisposable

		#region Public members
		public DisposableDataBlockAutoHandle() {
			m_handle = null;
		}

		public void reset () {
			reset (null);
		}

		public void reset (Selmetra.Thermography.LibSupport.IDisposableDataBlock _new_ptr) {
			// Resetting to the block already held is a no-op, which prevents disposing the object
			// that is being kept. Passing null disposes and clears the current block.
			if (m_handle != _new_ptr) {
				if (m_handle != null) {
					IDisposable disp = (m_handle);
					if (disp != null) disp.Dispose();
				}
				m_handle = _new_ptr;
			}
		}

		#endregion
	}
}
