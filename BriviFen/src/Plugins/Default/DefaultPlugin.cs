/*
 * Fallback plugin that rejects every response and builds no device; PluginFactory hands it out for
 * any unrecognized family name.
 */
using BriviFen.Models;
using BriviFen.Models.Default;

namespace BriviFen.Plugins.Default
{
    class DefaultPlugin : SelmetraPluginBase<ISelmetraDevice>
    {
        #region ISelmetraPlugin implementation

        public override bool IsValidResponse(string response) => false;

        public override ISelmetraDevice GetObject(string response, string address, ConnectionType type, ISelmetraDeviceConfiguration config) => null;
        #endregion
    }
}
