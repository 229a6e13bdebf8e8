/*
 * Loads device configurations from a JSON resource embedded in the assembly and looks one up by
 * address. GetInstance creates one shared instance lazily, and the private constructor parses the
 * resource once. Disposal clears both the loaded list and the shared instance. The next
 * GetInstance call then builds a fresh manager and re-reads the resource, while a reference to the
 * old manager throws IOException on lookup.
 */
using BriviFen.Configuration;
using BriviFen.Models;
using BriviFen.Models.Default;
using BriviFen.Services.Default;
using System.IO;
using System.Linq;
using System.Reflection;
namespace BriviFen.Configuration.Default
{
    class SelmetraConfigurationManager : Disposable, ISelmetraConfigurationManager
    {
        private SelmetraDeviceConfiguration[] _configRoot;
        private const string CONFIG_FILE_PATH = "ConfigFiles.cameraipconfig.json";
        private static ISelmetraConfigurationManager _configMgr;
        private SelmetraConfigurationManager()
        {
            Parse(CONFIG_FILE_PATH);
        }
        public static ISelmetraConfigurationManager GetInstance()
        {
            if (_configMgr == null)
            {
                _configMgr = new SelmetraConfigurationManager();
            }
            return _configMgr;
        }
        public ISelmetraDeviceConfiguration GetConfigByIp(string ipAddress)
        {
            if (!string.IsNullOrEmpty(ipAddress))
            {
                if (_configRoot == null)
                {
                    throw new IOException("Configurations not loaded / disposed");
                }
                return _configRoot.FirstOrDefault((item) =>
                {
                    return item.IpAddress.Equals(ipAddress) || (!string.IsNullOrEmpty(item.UsbIpAddress) && ipAddress.Contains(item.UsbIpAddress));
                });
            }
            return null;
        }
        public ISelmetraDeviceConfiguration GetConfigByIpOrDhcp(string ipAddress, string dhcpAddress)
        {
            if (!string.IsNullOrEmpty(ipAddress))
            {
                if (_configRoot == null)
                {
                    throw new IOException("Configurations not loaded / disposed");
                }
                return _configRoot.FirstOrDefault((item) =>
                {
                    // Unlike GetConfigByIp, the USB address must equal dhcpAddress exactly. A
                    // non-empty ipAddress is still required even when only dhcpAddress would
                    // match.
                    return item.IpAddress.Equals(ipAddress) || (!string.IsNullOrEmpty(item.UsbIpAddress) && !string.IsNullOrEmpty(dhcpAddress) && dhcpAddress.Equals(item.UsbIpAddress));
                });
            }
            return null;
        }
        private void Parse(string path)
        {
            string json = GetFromResources(path);
            // The per-family override in the next line runs after parsing, so both lookups compare
            // against the overridden IpAddress.
            _configRoot = SelmetraDeviceConfiguration.FromJson(json);
            // A family's fixed address can be replaced by the "CameraIpAddress.<family>" setting.
            foreach (var item in _configRoot) item.IpAddress = System.Configuration.ConfigurationManager.AppSettings["CameraIpAddress." + item.Family] ?? item.IpAddress;
        }
        internal static string GetFromResources(string resourceName)
        {
            Assembly thisExe = Assembly.GetExecutingAssembly();
            // The resource name is the assembly name, a dot, then the path. A missing resource
            // gives a null stream, and the StreamReader constructor then throws.
            using (Stream file = thisExe.GetManifestResourceStream(thisExe.GetName().Name + "." + resourceName))
            {
                using (var reader = new StreamReader(file))
                {
                    return reader.ReadToEnd();
                }
            }
        }
        protected override void OnFreeManagedResource()
        {
            _configRoot = null;
            _configMgr = null;
        }
        protected override void OnFreeUnManagedResource()
        {
            // No-Op
        }
    }
}
