/*
 * Contract for builders that produce a specific device type through Build.
 */
using BriviFen.Base;
using BriviFen.Models;

namespace BriviFen.Builder
{
    interface ISelmetraDeviceObjectBuilder<T> : IBaseLocator
    where T : ISelmetraDevice
    {
        T Build();
    }
}
