using System;
using Selmetra.Thermography.SmartView.GeminiPlugIn;

namespace ZenmeRex.OpenAccessWrapper.Gemini.Interface
{
    /// <summary>
    /// Receives live view frames from a camera engine on a background thread, and ImageReceived
    /// fires once for each frame.
    /// </summary>
    public interface ILiveViewListenerWrapper : IDisposable
    {
        event ImageReceivedEventHandler ImageReceived;

        //
        // Summary:
        //     Start listening for new live view images from the camera
        //
        // Parameters:
        //   engine:
        //     Engine to listen to
        void StartListening(IGeminiEngineWrapper engine);
        /// <summary>
        /// Stops the listening thread that StartListening started.
        /// </summary>
        void StopThread();
    }
}
