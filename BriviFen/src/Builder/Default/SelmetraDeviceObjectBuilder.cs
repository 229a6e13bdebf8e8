/*
 * Builds a device object from a device's connection info. It finds the plugin registered for the
 * configured family and lets that plugin build the object from the stored response, address and
 * connection type. The builder holds the info reference until its managed resources are freed.
 * After that, Build throws.
 */
using System;
using BriviFen.Builder;
using BriviFen.Models;
using BriviFen.Plugins;
using BriviFen.Services.Default;
namespace BriviFen.Builder.Default
{
    class SelmetraDeviceObjectBuilder : Disposable, ISelmetraDeviceObjectBuilder<ISelmetraDevice>
    {
        private ISelmetraDeviceConnectionInfo _deviceConnectionInfo;
        private readonly ConnectionType _connectionType;
        public SelmetraDeviceObjectBuilder(ISelmetraDeviceConnectionInfo devicConnectionInfo, ConnectionType connectionType)
        {
            // Build later reads both the info and its Configuration, so a missing one fails here
            // at construction rather than inside Build.
            if (devicConnectionInfo == null || devicConnectionInfo.Configuration == null)
            {
                throw new InvalidOperationException();
            }

            _deviceConnectionInfo = devicConnectionInfo;
            this._connectionType = connectionType;
        }
        public ISelmetraDevice Build()
        {
            // The info is null only after OnFreeManagedResource has run, so this check is what
            // turns use after disposal into ObjectDisposedException.
            if (_deviceConnectionInfo == null)
            {
                throw new ObjectDisposedException("Configuration info already disposed");
            }
            // Returns null rather than throwing when no plugin matches the family or the plugin
            // rejects the stored Result.
            var plugin = PluginFactory.GetPluginByFamily(_deviceConnectionInfo.Configuration.Family);
            if (plugin != null && plugin.IsValidResponse(_deviceConnectionInfo.Result))
            {
                return plugin.GetObject(_deviceConnectionInfo.Result, _deviceConnectionInfo.ConnectionAddress, this._connectionType, _deviceConnectionInfo.Configuration);
            }
            return null;
        }
        protected override void OnFreeManagedResource()
        {
            _deviceConnectionInfo = null;
        }
        protected override void OnFreeUnManagedResource()
        {
            //No-op
        }
    }
}
