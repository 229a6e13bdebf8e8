using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using ZenmeRex.OpenAccessWrapper.Gemini.Interface;

namespace ZenmeRex.OpenAccessWrapper.Gemini
{
    /// <summary>
    /// Re-raises the HTTP live-view listener's frames through its own event. Each add or remove
    /// also hooks or unhooks the inner handler once.
    /// </summary>
    public class LiveViewListenerHTTPWrapper : ILiveViewListenerWrapper
    {
        ILiveViewListener _liveViewListener;

        ImageReceivedEventHandler _imageReceived;
        public event ImageReceivedEventHandler ImageReceived
        {
            add 
            { 
                _imageReceived += value;
                // One inner subscription is added per outer subscriber, so each frame reaches
                // every subscriber once per subscriber count. Removal unhooks one each time, which
                // keeps the counts matched.
                _liveViewListener.ImageReceived += ImageReceived_Handler;
            }
            remove 
            { 
                _imageReceived -= value;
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
