using System;
using System.Collections.Generic;
using BriviFen.Base;

namespace BriviFen.Scanner
{
    /// <summary>
    /// Connection Manager that scans the USB connections
    /// </summary>
    public interface ISelmetraUSBDeviceManager : IBaseLocator
    {
        /// <summary>
        /// Read all already connected devices over USB.
        /// </summary>
        void GetAlreadyConnectedDevices();

        /// <summary>
        /// Reports status changes as a string-to-string map.
        /// </summary>
        event EventHandler<Dictionary<string, string>> OnDeviceConnectionStatusChanged;

        /// <summary>
        /// Unlike IConnect.Start, this is synchronous.
        /// </summary>
        void Start();

        void Stop();
    }
}
