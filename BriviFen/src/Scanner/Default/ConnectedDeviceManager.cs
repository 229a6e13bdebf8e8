using BriviFen.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriviFen.Scanner.Default
{
    /// <summary>
    /// Keeps the devices seen on the last scan, keyed by DeviceId, and tells which are new and
    /// which are gone on the next one. A device still present keeps its first object.
    /// </summary>
    internal class ConnectedDeviceManager : IConnectedDeviceManager
    {
        private Dictionary<string, ISelmetraDevice> _knownDevices = new Dictionary<string, ISelmetraDevice>();
        private readonly object _lock = new object();

        public void GetConnectedAndDisConnectedDevices(IEnumerable<ISelmetraDevice> currentConnectedDevices,
            Action<IEnumerable<ISelmetraDevice>> connectedDevices, Action<IEnumerable<ISelmetraDevice>> disConnecteDevices)
        {
            List<ISelmetraDevice> connected;
            List<ISelmetraDevice> disconnected;
            lock (_lock)
            {
                var current = new Dictionary<string, ISelmetraDevice>();
                foreach (var device in currentConnectedDevices ?? Enumerable.Empty<ISelmetraDevice>())
                {
                    if (device?.DeviceId != null && !current.ContainsKey(device.DeviceId))
                    {
                        current[device.DeviceId] = _knownDevices.TryGetValue(device.DeviceId, out var known) ? known : device;
                    }
                }
                connected = current.Where(d => !_knownDevices.ContainsKey(d.Key)).Select(d => d.Value).ToList();
                disconnected = _knownDevices.Where(d => !current.ContainsKey(d.Key)).Select(d => d.Value).ToList();
                _knownDevices = current;
            }
            connectedDevices?.Invoke(connected);
            disConnecteDevices?.Invoke(disconnected);
        }

        /// <summary>
        /// Forgets every known device, so the next scan reports all devices as new.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                _knownDevices = new Dictionary<string, ISelmetraDevice>();
            }
        }
    }
}
