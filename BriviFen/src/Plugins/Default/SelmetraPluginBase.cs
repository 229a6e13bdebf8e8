/*
 * Common base for device plugins: derived classes supply response checking and device building,
 * while the disposal hooks are empty.
 */
using BriviFen.Models;
using BriviFen.Services.Default;

namespace BriviFen.Plugins.Default
{
    abstract class SelmetraPluginBase<T> : Disposable, ISelmetraPlugin<T> where T : class
    {
        public abstract bool IsValidResponse(string response);

        public abstract T GetObject(string response, string address, ConnectionType type, ISelmetraDeviceConfiguration config);

        public SelmetraPluginBase()
        {
            // A derived override of this virtual call runs before the derived constructor body, so
            // it cannot rely on fields that body sets.
            LoadSupportedPlugnsIfAny();
        }

        public virtual void LoadSupportedPlugnsIfAny()
        {
        }

        protected override void OnFreeManagedResource()
        {
        }

        protected override void OnFreeUnManagedResource()
        {
        }
    }
}
