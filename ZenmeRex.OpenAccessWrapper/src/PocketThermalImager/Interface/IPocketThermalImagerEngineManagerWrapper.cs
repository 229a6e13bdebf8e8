/*
 * Wraps the PTI EngineManager and its engine. It adds a flag for timer-event processing, starts
 * and stops refreshing the camera list, refreshes on demand into a string dictionary, and stops
 * threads.
 */
using System;
using System.Collections.Generic;
using Selmetra.Thermography.SmartView.PTIToolPlugin;

namespace ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface
{
    public interface IPocketThermalImagerEngineManagerWrapper : IDisposable
    {
        EngineManager EngineManager { get;  }
        IPocketThermalImagerEngineWrapper Engine { get; }
        bool ProcessAvailableCameraTimerEvents { get; set; }

        void StopRefreshingAvailableCamerasList();
        void StartRefreshingAvailableCamerasList();

        Dictionary<string, string> RefreshAvailableCamerasCollection();
        void StopThreads();
    }
}
