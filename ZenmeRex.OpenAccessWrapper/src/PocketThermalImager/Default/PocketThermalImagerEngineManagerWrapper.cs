/*
 * Creates its own engine manager and an engine wrapper built on that same manager. Camera-list
 * refreshing, timer-event processing and thread stopping are forwarded straight to the manager.
 * Dispose acts only on the engine wrapper, which in turn disposes its media device wrapper.
 */
using Selmetra.Thermography.SmartView.PTIToolPlugin;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface;
using System.Collections.Generic;

namespace ZenmeRex.OpenAccessWrapper.PocketThermalImager.Default
{
    public class PocketThermalImagerEngineManagerWrapper : IPocketThermalImagerEngineManagerWrapper
    {
        private readonly EngineManager _engineManager;
        private readonly IPocketThermalImagerEngineWrapper _engine;

        public PocketThermalImagerEngineManagerWrapper()
        {
            _engineManager = new EngineManager();
            _engine = new PocketThermalImagerEngineWrapper(_engineManager);
        }

        public EngineManager EngineManager => _engineManager;

        public IPocketThermalImagerEngineWrapper Engine => _engine;

        /// <summary>
        /// Reads and writes go straight through to the manager, so this wrapper keeps no copy of
        /// the flag.
        /// </summary>
        public bool ProcessAvailableCameraTimerEvents
        {
            get => _engineManager.ProcessAvailableCameraTimerEvents;
            set => _engineManager.ProcessAvailableCameraTimerEvents = value;
        }

        public Dictionary<string, string> RefreshAvailableCamerasCollection()
        {
            return _engineManager.RefreshAvailableCamerasCollection();
        }

        public void StartRefreshingAvailableCamerasList()
        {
            _engineManager.StartRefreshingAvailableCamerasList();
        }

        public void StopRefreshingAvailableCamerasList()
        {
            _engineManager.StopRefreshingAvailableCamerasList();
        }

        public void StopThreads()
        {
            _engineManager.StopThreads();
        }
        public void Dispose()
        {
            _engine.Dispose();
        }
    }
}
