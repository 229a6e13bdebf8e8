/*
 * Turns the provider's device reports into typed tool wrappers and announces them, or holds them
 * back while paused. Each connect report has its identity loaded and is wrapped by kind; the
 * wrapper is tracked at once, then announced or queued until the next StartToolScanAndNotify.
 * Disconnect reports carry device ids, which are looked up among the tracked wrappers and passed
 * on as serial numbers. One lock guards both lists and the pause flag, and the events are raised
 * after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenmeRex.Logger;
using ZenmeRex.UsbScanner.Delegates;
using ZenmeRex.UsbScanner.Interface;
using ZenmeRex.Utils;

namespace ZenmeRex.UsbScanner.Default
{
    /// <summary>
    /// Reads the identity of each media device the provider reports and wraps it by its kind:
    /// acoustic imagers go to AcousticToolConnect, 100SELMETRA devices to RoverToolConnect.
    /// Devices of neither kind are ignored. Disconnects are reported by serial number.
    /// </summary>
    public class UsbToolScanner : IUsbToolScanner
    {
        /// <summary>
        /// Owned by the scanner: Dispose detaches from it and disposes it.
        /// </summary>
        private readonly IMediaDeviceProvider _mediaDeviceProvider;
        /// <summary>
        /// Every wrapper still connected, announced or not, so a device id in a disconnect report
        /// can be turned into a serial number.
        /// </summary>
        private readonly List<IBaseMediaDeviceWrapper> _mediaDeviceWrappers = new List<IBaseMediaDeviceWrapper>();
        /// <summary>
        /// Wrappers that connected while paused; they are announced on the next start.
        /// </summary>
        private readonly List<IBaseMediaDeviceWrapper> _pendingWrappers = new List<IBaseMediaDeviceWrapper>();
        private readonly object _lock = new object();
        /// <summary>
        /// Starts false; set by PauseNotifyToolScan and cleared by StartToolScanAndNotify.
        /// </summary>
        private bool _isPauseScan;

        public event AcousticToolConnect AcousticToolConnect;
        public event RoverToolConnect RoverToolConnect;
        public event ToolDisconnect OnToolDisconnect;

        /// <summary>
        /// The provider's events are subscribed here and unsubscribed in Dispose.
        /// </summary>
        public UsbToolScanner(IMediaDeviceProvider mediaDeviceProvider)
        {
            _mediaDeviceProvider = mediaDeviceProvider;
            _mediaDeviceProvider.OnToolConnect += MediaDeviceProvider_OnToolConnect;
            _mediaDeviceProvider.OnToolDisconnect += MediaDeviceProvider_OnToolDisconnect;
        }

        public void StartToolScanAndNotify()
        {
            List<IBaseMediaDeviceWrapper> pending;
            lock (_lock)
            {
                // Clearing the flag and taking the pending list in one locked step means a wrapper
                // is either already queued, and announced below, or arrives later and announces
                // itself; it is never announced twice or lost.
                _isPauseScan = false;
                pending = _pendingWrappers.ToList();
                _pendingWrappers.Clear();
            }
            // Runs outside the lock, so event handlers never run while the lock is held.
            Notify(pending);
            _mediaDeviceProvider.StartToolScan();
        }

        public void PauseNotifyToolScan()
        {
            lock (_lock)
            {
                // Tracking continues while paused; only the announcements wait.
                _isPauseScan = true;
            }
        }

        private void MediaDeviceProvider_OnToolConnect(IList<IMediaDeviceInfo> mediaDevices)
        {
            List<IBaseMediaDeviceWrapper> wrappers = new List<IBaseMediaDeviceWrapper>();
            foreach (IMediaDeviceInfo mediaDeviceInfo in mediaDevices)
            {
                // Must come first, because the tool type is read right after it.
                mediaDeviceInfo.LoadFirmwareSerialInfo();
                if (mediaDeviceInfo.ConnectedToolType == ConnectedToolType.Acoustic)
                {
                    wrappers.Add(new MediaDeviceWrapper(mediaDeviceInfo));
                }
                else if (mediaDeviceInfo.ConnectedToolType == ConnectedToolType.Rover)
                {
                    wrappers.Add(new RoverMediaDeviceWrapper(mediaDeviceInfo));
                }
                else
                {
                    // Devices of no known kind are not tracked, so when they go away no disconnect
                    // is reported.
                    ZenmeRexLogger.Logger.LogDebug("UsbToolScanner: no tool found on media device " + mediaDeviceInfo.DeviceId);
                }
            }

            lock (_lock)
            {
                // Tracked even while paused, so a disconnect during the pause still finds the
                // wrapper.
                _mediaDeviceWrappers.AddRange(wrappers);
                if (_isPauseScan)
                {
                    // The return skips Notify; these wrappers are announced by the next
                    // StartToolScanAndNotify.
                    _pendingWrappers.AddRange(wrappers);
                    return;
                }
            }
            Notify(wrappers);
        }

        private void Notify(List<IBaseMediaDeviceWrapper> wrappers)
        {
            // Sorted by the interface each wrapper implements: one acoustic and two rover wrappers
            // raise AcousticToolConnect with 1 item and RoverToolConnect with 2, and a kind with
            // no items raises nothing.
            IList<IMediaDeviceWrapper> acousticTools = wrappers.OfType<IMediaDeviceWrapper>().ToList();
            IList<IRoverMediaDeviceWrapper> roverTools = wrappers.OfType<IRoverMediaDeviceWrapper>().ToList();
            if (acousticTools.Any())
            {
                // The selmetraDevices argument is not passed and keeps its default, null.
                AcousticToolConnect?.Invoke(acousticTools);
            }
            if (roverTools.Any())
            {
                RoverToolConnect?.Invoke(roverTools);
            }
        }

        private void MediaDeviceProvider_OnToolDisconnect(IList<string> deviceIds)
        {
            IList<string> serialNumbers;
            lock (_lock)
            {
                // Device ids with no tracked wrapper match nothing and are ignored.
                List<IBaseMediaDeviceWrapper> gone = _mediaDeviceWrappers.Where(x => deviceIds.Contains(x.DeviceId)).ToList();
                // Also taken out of the pending list, so a device that came and went during a
                // pause is never announced.
                gone.ForEach(x => { _mediaDeviceWrappers.Remove(x); _pendingWrappers.Remove(x); });
                serialNumbers = gone.Select(x => x.SerialNumber).ToList();
            }
            // Raised only when at least one tracked tool went away.
            if (serialNumbers.Any())
            {
                OnToolDisconnect?.Invoke(serialNumbers);
            }
        }

        public void Dispose()
        {
            // Detached before the provider is disposed, so no report reaches the scanner during
            // teardown.
            _mediaDeviceProvider.OnToolConnect -= MediaDeviceProvider_OnToolConnect;
            _mediaDeviceProvider.OnToolDisconnect -= MediaDeviceProvider_OnToolDisconnect;
            // The provider disposes the device infos, which the wrappers share.
            _mediaDeviceProvider.Dispose();
            _mediaDeviceWrappers.Clear();
            _pendingWrappers.Clear();
        }
    }
}
