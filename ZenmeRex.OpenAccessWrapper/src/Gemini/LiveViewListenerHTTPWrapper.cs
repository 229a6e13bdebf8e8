using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using ZenmeRex.OpenAccessWrapper.Gemini.Interface;

namespace ZenmeRex.OpenAccessWrapper.Gemini
{
    /// <summary>
    /// Re-raises the HTTP live-view listener's frames through its own event. The inner handler
    /// is hooked while at least one subscriber is attached.
    /// </summary>
    public class LiveViewListenerHTTPWrapper : ILiveViewListenerWrapper
    {
        ILiveViewListener _liveViewListener;

        ImageReceivedEventHandler _imageReceived;
        public event ImageReceivedEventHandler ImageReceived
        {
            add 
            { 
                bool hadSubscribers = _imageReceived != null;
                _imageReceived += value;
                // The inner handler is hooked once for the first outer subscriber and unhooked
                // when the last one is removed, so each frame reaches every subscriber once.
                if (!hadSubscribers && _imageReceived != null)
                    _liveViewListener.ImageReceived += ImageReceived_Handler;
            }
            remove 
            { 
                bool hadSubscribers = _imageReceived != null;
                _imageReceived -= value;
                if (hadSubscribers && _imageReceived == null)
                    _liveViewListener.ImageReceived -= ImageReceived_Handler;
            }
        }

        private void ImageReceived_Handler(object sender, int frameIndex, int imageType, Bitmap image)
        {
            _imageReceived?.Invoke(sender, frameIndex, imageType, image);
        }


        public LiveViewListenerHTTPWrapper()
        {
            _liveViewListener = new LiveViewListener_HTTP();
        }

        #region IDisposable
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // After dispose, adding a handler, StartListening or StopThread throws because the
            // listener is null.
            if (!disposedValue && _liveViewListener != null)
            {
                _liveViewListener.StopThread();
                _liveViewListener.ImageReceived -= ImageReceived_Handler;
                _imageReceived = null;
            }
            _liveViewListener = null;
            disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        public void StartListening(IGeminiEngineWrapper engine)
        {
            _liveViewListener.StartListening(engine.Engine);
        }

        public void StopThread()
        {
            _liveViewListener.StopThread();
        }
    }
}
