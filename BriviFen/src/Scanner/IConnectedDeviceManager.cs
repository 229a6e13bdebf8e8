/*
 * Declares a disposable step that takes the current device list and reports newly connected and
 * disconnected devices through two callbacks rather than a return value.
 */
using BriviFen.Base;
using BriviFen.Models;
using System;
using System.Collections.Generic;

namespace BriviFen.Scanner
{
    internal interface IConnectedDeviceManager : IDisposable, IBaseLocator
    {
        void GetConnectedAndDisConnectedDevices(
       IEnumerable<ISelmetraDevice> currentConnectedDevices,
       Action<IEnumerable<ISelmetraDevice>> connectedDevices,
       Action<IEnumerable<ISelmetraDevice>> disConnecteDevices);
    }
}
