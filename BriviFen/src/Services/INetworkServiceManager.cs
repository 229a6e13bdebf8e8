/*
 * Declares one call that returns device information as a string.
 */
using BriviFen.Base;

namespace BriviFen.Services
{
    internal interface INetworkServiceManager : IBaseLocator
    {
        string GetDevicInfo();
    }
}
