using ZenmeRex.Services.Tools;
using BriviFen.Models;
using System.Collections.Generic;

namespace ZenmeRex.Services.Delegates
{
    /// <summary>
    /// Device connection has changed
    /// </summary>
    public delegate void ConnectionChanged();

    /// <summary>
    /// Settings Changed
    /// </summary>
    public delegate void SettingsChanged();

    /// <summary>
    /// Tool Connected
    /// </summary>
    public delegate void ToolsConnect(IList<ITool> tools, IList<ISelmetraDevice> selmetraDevices = null);

    /// <summary>
    /// Tool Disconnected
    /// </summary>
    public delegate void ToolsDisconnect(IEnumerable<string> tools);

    /// <summary>
    /// The firmware check returned one or more firmware availabe but no firmware was selected
    /// </summary>
    public delegate void FirmwareAvailable(string serialNumber);

    /// <summary>
    /// Internet Connection Change event
    /// </summary>
    /// <param name="connection">True: InternetConnection is available, False: Other wise</param>
    public delegate void InternetConnectionChanged(bool connection);
}
