using BriviFen.Models;
using BriviFen.Models.Default;

namespace BriviFen.Plugins.Default
{
    /// <summary>
    /// Fallback plugin: rejects every response and never builds a device.
    /// </summary>
    class DefaultPlugin : SelmetraPluginBase<IPriraTor>
    {
        #region ISelmetraPlugin implementation

        public override bool IsValidResponse(string response) => false;

        public override IPriraTor GetObject(string response, string address, ConnectionType type, ISelmetraDeviceConfiguration config) => null;
        #endregion
    }
}
