/*
 * Declares the cloneable, locatable settings of a device family: network and USB addresses, port,
 * family name, model elements and a string-to-string map of resource paths.
 */
using BriviFen.Base;
using BriviFen.Model;
using BriviFen.Model.Response;
using BriviFen.Models.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security;

namespace BriviFen.Models
{
    public interface ISelmetraDeviceConfiguration : ICloneable, IBaseLocator
    {
        string IpAddress { get; }

        string UsbIpAddress { get; }

        string Port { get; }

        string Family { get; }

        ModelElement[] Models { get; }

        Dictionary<string, string> ResourcePaths { get; }
    }
}
