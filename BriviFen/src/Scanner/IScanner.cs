using BriviFen.Base;
using BriviFen.Models;
using System;
using System.Collections.Generic;

namespace BriviFen.Scanner
{
    /// <summary>
    /// Defines the functionality for Device scanning - both WIFI and USB.
    /// This Reads the devices available and raises a notification when a new device is connected or a device is disconnected.
    /// </summary>
    /// <typeparam name="T"></typeparam>

    public interface IScanner<T> : IConnect, IBaseLocator where T : class, ISelmetraDevice
    {
        /// <summary>
        /// Subscribe for the event to identify when a new device is connected.
        /// </summary>
        event EventHandler<IEnumerable<T>> OnDeviceConnected;

        /// <summary>
        /// Subscribe for the event to identify when a device is disconnected.
        /// </summary>
        event EventHandler<IEnumerable<T>> OnDeviceDisConnected;
    }
}
