using System;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.LibSupport1;
namespace SmartHandles {
	/// <summary>
	/// Handle wrapper that disposes the wrapped segment descriptor list automatically.
	/// </summary>
	internal class AutoHandle : IDisposable {
		private SegmentDescriptorList m_handle;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public AutoHandle() {
			m_handle = null;
		}
		/// <summary>
		/// Allows access to the wrapped object.
		/// </summary>
		/// <returns>Wrapped object held by the wrapper.</returns>
		public SegmentDescriptorList op_MemberSelection() {
			return m_handle;
		}
		public void reset() {
			reset(null);
		}
		/// <summary>
		/// Set the new wrapped object.
		/// </summary>
		/// <param name="_new_ptr">New object to keep.</param>
		public void reset(SegmentDescriptorList _new_ptr) {
			// Resetting to the object already held is a no-op, so it is not disposed and then
			// kept.
			if (m_handle != _new_ptr) {
				// The previous object is disposed before the new one is stored, so callers must
				// not keep using a replaced list.
				if (m_handle != null) {
					IDisposable toDispose = m_handle;
					if (toDispose != null)
						toDispose.Dispose();
				}
				m_handle = _new_ptr;
			}
		}
		/// <summary>
		/// Disposes the held list but leaves the field set, so get() after Dispose can still return
		/// a disposed object.
		/// </summary>
		private void dispose() {
			if (valid()) {
				IDisposable _ptr = m_handle;
				if (_ptr != null)
					_ptr.Dispose();
			}
		}
		/// <summary>
		/// Check whether the wrapper holds a valid object.
		/// </summary>
		/// <returns>true - if the auto handle is holding a valid object.</returns>
		private bool valid() {
			return m_handle != null;
		}
		protected virtual void Dispose(bool A_0) {
			if (A_0) {
				this.dispose();
			}
		}
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Get the wrapped object.
		/// </summary>
		/// <returns>Wrapped object.</returns>
		public SegmentDescriptorList @get() {
			return m_handle;
		}
		/// <summary>
		/// Release the wrapped object.
		/// </summary>
		/// <returns>Wrapped object.</returns>
		public SegmentDescriptorList release() {
			SegmentDescriptorList ret = m_handle;
			m_handle = null;
			return ret;
		}
	}

	/// <summary>
	/// A general-purpose handle wrapper class that performs automatic disposal of the wrapped managed object.
	/// </summary>
	internal class AutoDescriptor : IDisposable {
		private IS2Descriptor m_handle;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public AutoDescriptor() {
			m_handle = null;
		}
		/// <summary>
		/// Allows access to the wrapped object.
		/// </summary>
		/// <returns>Wrapped object held by the wrapper.</returns>
		public IS2Descriptor op_MemberSelection() {
			return m_handle;
		}
		private void dispose() {
			IDisposable _ptr = null;
			if (valid()) {
				// The held descriptor is disposed only if it implements IDisposable; otherwise
				// disposal does nothing.
				_ptr = (object)m_handle as IDisposable;
				if (_ptr != null)
					_ptr.Dispose();
			}
		}
		private bool valid() {
			return m_handle != null;
		}
		protected virtual void Dispose(bool A_0) {
			if (A_0) {
				this.dispose();
			}
		}
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		public IS2Descriptor @get() {
			return m_handle;
		}
		/// <summary>
		/// Set the new wrapped object.
		/// </summary>
		/// <param name="_new_ptr">New managed object to set.</param>
		public void reset(IS2Descriptor _new_ptr) {
			if (m_handle != _new_ptr) {
				if (m_handle != null) {
					IDisposable toDispose = (object)m_handle as IDisposable;
					if (toDispose != null)
						toDispose.Dispose();
				}
				m_handle = _new_ptr;
			}
		}
		/// <summary>
		/// Release the wrapped object.
		/// </summary>
		/// <returns>Wrapped object, null if none available.</returns>
		public IS2Descriptor release() {
			IS2Descriptor ret = m_handle;
			m_handle = null;
			return ret;
		}
		/// <summary>
		/// Set existing reference to wrap.
		/// </summary>
		/// <param name="_ptr">Wrapped object.</param>
		public AutoDescriptor(IS2Descriptor _ptr) {
			m_handle = _ptr;
		}
		public void reset() {
			reset(null);
		}
	}
}
