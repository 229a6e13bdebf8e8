/*
 * Two owning wrappers, one for video data and one for a video IR frame, dispose the wrapped object
 * when the wrapper is disposed or when reset replaces it with a different object. Get and
 * op_MemberSelection both return the current reference without giving up ownership. Neither type
 * has a finalizer, so the object is released only through Dispose; Dispose(false) does nothing.
 */
namespace SmartHandles
{
    internal class VideoDataHandle : System.IDisposable
    {
        private Selmetra.Thermography.IRData.IVideoData m_handle;
        public Selmetra.Thermography.IRData.IVideoData Get()
        {
            return m_handle;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public Selmetra.Thermography.IRData.IVideoData op_MemberSelection()
        {
            return m_handle;
        }
        /// <summary>
        /// Disposes the held object only if it implements IDisposable; the reference itself stays
        /// set afterwards.
        /// </summary>
        private void ReleaseHandle()
        {
            System.IDisposable disposable = m_handle as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        private bool valid()
        {
            return m_handle != null;
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseHandle();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        public VideoDataHandle(Selmetra.Thermography.IRData.IVideoData _ptr)
        {
            m_handle = _ptr;
        }
        /// <summary>
        /// Disposes the old object before storing the new one. Passing the object already held does
        /// nothing, so it is not disposed while still kept. Passing null disposes the current
        /// object and empties the handle.
        /// </summary>
        public void reset(Selmetra.Thermography.IRData.IVideoData _new_ptr)
        {
            Selmetra.Thermography.IRData.IVideoData current = m_handle;
            if (current != _new_ptr)
            {
                System.IDisposable disposable = current as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                m_handle = _new_ptr;
            }
        }
    }
    /// <summary>
    /// Same ownership pattern as VideoDataHandle, applied to a single IR frame.
    /// </summary>
    internal class VideoFrameHandle : System.IDisposable
    {
        private Selmetra.Thermography.IRData.IVideoIRFrameData m_handle;
        private void ReleaseHandle()
        {
            System.IDisposable disposable = m_handle as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        private bool valid()
        {
            return m_handle != null;
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseHandle();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        public Selmetra.Thermography.IRData.IVideoIRFrameData Get()
        {
            return m_handle;
        }
        public VideoFrameHandle(Selmetra.Thermography.IRData.IVideoIRFrameData _ptr)
        {
            m_handle = _ptr;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public Selmetra.Thermography.IRData.IVideoIRFrameData op_MemberSelection()
        {
            return m_handle;
        }
        /// <summary>
        /// Same rule as VideoDataHandle.reset: the old frame is disposed only when a different
        /// object, null included, replaces it.
        /// </summary>
        public void reset(Selmetra.Thermography.IRData.IVideoIRFrameData _new_ptr)
        {
            Selmetra.Thermography.IRData.IVideoIRFrameData current = m_handle;
            if (current != _new_ptr)
            {
                System.IDisposable disposable = current as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                m_handle = _new_ptr;
            }
        }
    }
}
