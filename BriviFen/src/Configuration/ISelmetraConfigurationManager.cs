/*
 * Looks up a device configuration by static address, or by static address or DHCP-assigned
 * address.
 */
using BriviFen.Base;
using BriviFen.Models;
using System;
namespace BriviFen.Configuration
{
    interface ISelmetraConfigurationManager : IDisposable, IBaseLocator
    {
        ISelmetraDeviceConfiguration GetConfigByIp(string ipAddress);
        ISelmetraDeviceConfiguration GetConfigByIpOrDhcp(string ipAddress, string dhcpAddress);
    }
}
