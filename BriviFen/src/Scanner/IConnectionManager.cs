/*
 * A startable connection source that raises OnNewNetworksIdentified with a string-keyed dictionary
 * of ConnectionInfo.
 */
using BriviFen.Base;
using BriviFen.Models.Default;
using System;
using System.Collections.Generic;

namespace BriviFen.Scanner
{
    internal interface IConnectionManager : IConnect, IBaseLocator
    {
        event EventHandler<Dictionary<string, ConnectionInfo>> OnNewNetworksIdentified;
    }
}
