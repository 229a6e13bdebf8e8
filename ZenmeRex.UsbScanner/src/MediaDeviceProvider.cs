/*
 * Polls for MTP devices each time the injected timer fires, keeping a list of the devices it has
 * already announced, keyed by DeviceId. Each tick enumerates all devices and wraps unseen ones in
 * MediaDeviceInfo without loading their identity. It raises one connect event for all of those new
 * devices together. It then disposes and drops tracked entries whose ids are gone and raises one
 * disconnect event with their ids. StartToolScan starts the timer, and Dispose detaches the
 * handler and disposes the tracked entries and the timer.
 */
using System;
using MediaDevices;
using System.Collections.Generic;
using ZenmeRex.Utils.Interface;
using ZenmeRex.UsbScanner.Interface;
using ZenmeRex.Logger;
using System.Linq;

namespace ZenmeRex.UsbScanner.Default
{
    public class MediaDeviceProvider : IMediaDeviceProvider
    {
        private readonly ITimerWrapper _timerWrapper;
        private readonly List<IMediaDeviceInfo> _connectedMediaDevices;
        public event Delegates.ToolConnect OnToolConnect;
        public event Delegates.ToolDisconnect OnToolDisconnect;
        /// <summary>
        /// Makes a tick return at once if the previous scan has not finished yet.
        /// </summary>
        private bool _isDeviceScanInProgress;

        public MediaDeviceProvider(ITimerWrapper timerWrapper)
        {
            _timerWrapper = timerWrapper;
            _timerWrapper.TimerElapsed += TimerWrapper_TimerElapsed;

            _connectedMediaDevices = new List<IMediaDeviceInfo>();
        }

        private void TimerWrapper_TimerElapsed()
        {
            if (_isDeviceScanInProgress == true)
            {
                return;
            }

            _isDeviceScanInProgress = true;

            CheckForDevice();

            // This line is not inside a finally block. It is still always reached, because
            // CheckForDevice catches every exception itself.
            _isDeviceScanInProgress = false;
        }

        private void CheckForDevice()
        {
            IList<MediaDevice> mediaDevices = null;
            try
            {
                // Leaves mediaDevices null if enumeration throws or if the result is not an IList.
                // The tick then does nothing, not even the disconnect check.
                mediaDevices = MediaDevice.GetDevices() as IList<MediaDevice>;
            }
            catch (Exception)
            {

            }

            try
            {
                if (mediaDevices == null)
                {
                    return;
                }
                // Holds the ids seen in this tick. An empty device list leaves it empty, so every
                // tracked device is then treated as disconnected.
                IList<string> connectedDevices = new List<string>();
                if (mediaDevices.Any() == true)
                {
                    IList<IMediaDeviceInfo> newMediaDevices = new List<IMediaDeviceInfo>();
                    
                    int count = mediaDevices.Count;

                    for (int i = 0; i < count; i++)
                    {
                        MediaDevice mediaDevice = mediaDevices[i];

                        connectedDevices.Add(mediaDevice.DeviceId);
                        // Matches on DeviceId. For a device already tracked, the MediaDevice
                        // object enumerated in this tick is not kept; the old wrapper stays.
                        if (_connectedMediaDevices.Exists(x => x.DeviceId.Equals(mediaDevice.DeviceId)) == false)
                        {
                            newMediaDevices.Add(new MediaDeviceInfo(mediaDevice));
                        }
                    }
                    if(newMediaDevices.Any() == true)
                    {
                        _connectedMediaDevices.AddRange(newMediaDevices);
                        // New devices are added to the tracked list before the event fires, so a
                        // handler sees them as tracked.
                        OnToolConnect?.Invoke(newMediaDevices);
                    }
                    
                }

                if (_connectedMediaDevices.Any() == true)
                {
                    ProcessDisconnectDevices(connectedDevices);
                }
            }
            catch (InvalidOperationException)
            {

            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("CheckForDevice : ", exception);
            }
        }

        /// <summary>
        /// Walks the list backwards so that RemoveAt does not shift entries still to be visited.
        /// Each vanished entry is disposed before it is removed.
        /// </summary>
        private void ProcessDisconnectDevices(IList<string> mediaDevices)
        {
            IList<string> disconnectedDeviceIds = new List<string>();
            for (int i = _connectedMediaDevices.Count - 1; i >= 0; i--)
            {
                IMediaDeviceInfo mediaDeviceWrapper = _connectedMediaDevices[i];
                if (mediaDevices.FirstOrDefault(x => x.Equals(mediaDeviceWrapper.DeviceId)) == null)
                {
                    disconnectedDeviceIds.Add(mediaDeviceWrapper.DeviceId);
                    _connectedMediaDevices[i].Dispose();
                    _connectedMediaDevices.RemoveAt(i);
                }
            }

            if (disconnectedDeviceIds.Any() == true)
            {
                OnToolDisconnect?.Invoke(disconnectedDeviceIds);
            }
        }

        public void StartToolScan()
        {
            _timerWrapper.StartTimer();
        }

        public void Dispose()
        {
            _timerWrapper.TimerElapsed -= TimerWrapper_TimerElapsed;
            _connectedMediaDevices.ForEach(x => x.Dispose());
            _connectedMediaDevices.Clear();
            _timerWrapper.Dispose();
        }
    }
}
