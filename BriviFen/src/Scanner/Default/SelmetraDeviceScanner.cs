/*
 * Turns the connection manager's address maps into device objects and reports which devices
 * appeared or disappeared. The shared Instance is built with a DefaultServiceLocator, which
 * becomes the global AppServiceLocator before any dependency is resolved. Start clears the
 * connected-device manager and then, on a thread-pool task, subscribes to OnNewNetworksIdentified
 * and starts the connection manager. Each event runs a fixed sequence: match addresses to stored
 * configurations, query device info, build device objects, let the connected-device manager
 * compare them with earlier devices, then raise OnDeviceConnected and OnDeviceDisConnected.
 */
using BriviFen.Base;
using BriviFen.Builder;
using BriviFen.Configuration;
using BriviFen.CustomException;
using BriviFen.Locator;
using BriviFen.Models;
using BriviFen.Models.Default;
using BriviFen.Services;
using BriviFen.Services.Default;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Resolution;

namespace BriviFen.Scanner.Default
{
    public class SelmetraDeviceScanner : Disposable, IScanner<ISelmetraDevice>
    {
        private readonly IConnectionManager _connectionMgr;
        private readonly ISelmetraConfigurationManager _configMgr;
        private readonly IConnectedDeviceManager _connectedDeviceMgr;

        private SelmetraDeviceScanner() : this(new DefaultServiceLocator())
        {
        }

        internal SelmetraDeviceScanner(IServiceLocator serviceLocator)
        {
            // Assigned first because the Get calls below, and any resolved service that reads
            // AppServiceLocator itself, depend on it.
            AppServiceLocator.ServiceLocator = serviceLocator;
            _connectionMgr = AppServiceLocator.ServiceLocator.Get<IConnectionManager>();
            _configMgr = AppServiceLocator.ServiceLocator.Get<ISelmetraConfigurationManager>();
            _connectedDeviceMgr = AppServiceLocator.ServiceLocator.Get<IConnectedDeviceManager>();
        }

        /// <summary>
        /// New networks is identified, process it
        /// </summary>
        private void ConnectioMgr_OnNewNetworksIdentified(object sender, Dictionary<string, ConnectionInfo> connectedDevices)
        {
            // Order matters: device info is written into the connection-info keys before
            // CreateDeviceModels hands those keys to the builders.
            var configurations = ReadAllConfigurations(connectedDevices);            
            RunAndSetDeviceInfoForAllDevices(configurations);
            var eventData = CreateDeviceModels(configurations);
            IEnumerable<ISelmetraDevice> newlyConnectedDevs = null;
            IEnumerable<ISelmetraDevice> newlyDisConnectedDevs = null;
            // The callbacks capture the two lists; a callback that is not invoked leaves its list
            // null, which the firing step treats as no change.
            _connectedDeviceMgr.GetConnectedAndDisConnectedDevices(eventData,
                                 (conDev) => { newlyConnectedDevs = conDev; },
                                 (disCon) => { newlyDisConnectedDevs = disCon; });

            ManageAndFireConnectedAndDisConnectedEvents(newlyConnectedDevs, newlyDisConnectedDevs);
        }

        public event EventHandler<IEnumerable<ISelmetraDevice>> OnDeviceConnected;
        public event EventHandler<IEnumerable<ISelmetraDevice>> OnDeviceDisConnected;

        private void ManageAndFireConnectedAndDisConnectedEvents(IEnumerable<ISelmetraDevice> connectdeSelvevoDevices, IEnumerable<ISelmetraDevice> disConnectdeSelvevoDevices)
        {
            // Each event fires only for a non-empty list, so subscribers never receive an empty
            // set.
            if (connectdeSelvevoDevices != null && connectdeSelvevoDevices.Any())
            {
                OnDeviceConnected?.Invoke(this, connectdeSelvevoDevices);
            }

            if (disConnectdeSelvevoDevices != null && disConnectdeSelvevoDevices.Any())
            {
                OnDeviceDisConnected?.Invoke(this, disConnectdeSelvevoDevices);
            }
        }

        private IEnumerable<ISelmetraDevice> CreateDeviceModels(IDictionary<ISelmetraDeviceConnectionInfo, string> configurations)
        {
            var deviceList = new List<ISelmetraDevice>();
            foreach (var item in configurations)
            {
                ConnectionType conntype = GetConnectionType(item.Value);

                // Unity ParameterOverride matches by constructor parameter name, so these strings
                // must stay identical to the builder's parameter names; a builder result of null
                // is dropped below.
                var devInstance = AppServiceLocator.ServiceLocator.Get<ISelmetraDeviceObjectBuilder<ISelmetraDevice>>(new ResolverOverride[] {
                                                    new ParameterOverride("devicConnectionInfo", item.Key),
                                                    new ParameterOverride("connectionType", conntype) })
                                                    .Build();
                if (devInstance != null)
                {
                    deviceList.Add(devInstance);
                }
            }

            return deviceList;
        }

        /// <summary>
        /// Parses a Type string such as "USB" or "WIFI" by enum member name; on a failed parse,
        /// TryParse sets type to the enum's default value.
        /// </summary>
        private ConnectionType GetConnectionType(string value)
        {
            ConnectionType type;
            try
            {
                Enum.TryParse(value, out type);
            }
            catch
            {
                type = ConnectionType.WIFI;
            }
            return type;
        }

        /// <summary>
        /// Hits the connected devices and gets device info, stopping at the first that answers
        /// </summary>
        private void RunAndSetDeviceInfoForAllDevices(IDictionary<ISelmetraDeviceConnectionInfo, string> configurations)
        {
            if (configurations != null && configurations.Any())
            {
                foreach (var item in configurations)
                {
                    var service = AppServiceLocator.ServiceLocator.Get<INetworkServiceManager>(new ParameterOverride("connectionInfo", item.Key));
                    var deviceInfo = service.GetDevicInfo();
                    // Result is set on every entry queried, empty answers included; entries after
                    // the first non-empty answer keep whatever Result they already had.
                    item.Key.Result = deviceInfo;

                    if (!string.IsNullOrEmpty(deviceInfo))
                        break;
                }
            }
        }

        private IDictionary<ISelmetraDeviceConnectionInfo, string> ReadAllConfigurations(Dictionary<string, ConnectionInfo> connectedDevices)
        {
            // Returns null for a null map. Addresses without a stored configuration are skipped,
            // so the result can hold fewer entries than the input. Each value is the
            // ConnectionInfo Type string.
            Dictionary<ISelmetraDeviceConnectionInfo, string> config = null;

            if (connectedDevices != null)
            {
                config = new Dictionary<ISelmetraDeviceConnectionInfo, string>();
                foreach (var connectedDevice in connectedDevices)
                {
                    var configurationXml = _configMgr.GetConfigByIpOrDhcp(connectedDevice.Key, connectedDevice.Value.ConnectionIndentity);
                    if (configurationXml != null)
                    {
                        // The cast assumes the container returns the concrete
                        // SelmetraDeviceConnectionInfo type, and it throws otherwise.
                        var instance = (SelmetraDeviceConnectionInfo)AppServiceLocator.ServiceLocator.Get<ISelmetraDeviceConnectionInfo>();
                        if (instance != null)
                        {
                            instance.ConnectionAddress = connectedDevice.Key;
                            // The Clone result is cast to the concrete configuration type, so
                            // Clone must return a SelmetraDeviceConfiguration.
                            instance.Configuration = (SelmetraDeviceConfiguration)configurationXml.Clone();
                            config.Add(instance, connectedDevice.Value.Type);
                        }
                    }
                }
            }

            return config;
        }

        /// <summary>
        /// Created during type initialisation through the private constructor, so first use of the
        /// type builds the default service locator and resolves all three dependencies.
        /// </summary>
        static readonly SelmetraDeviceScanner _selmetraDeviceScanner = new SelmetraDeviceScanner();
        public static SelmetraDeviceScanner Instance
        {
            get
            {
                return _selmetraDeviceScanner;
            }
        }

        public System.Threading.Tasks.Task Start()
        {
            // IsStarted is set before the task runs, so a second Start throws even while the first
            // one is still subscribing.
            if (IsStarted)
            {
                throw new AlreadyRunningException("Already running");
            }

            IsStarted = true;

            return (System.Threading.Tasks.Task.Factory
            .StartNew(() => {
                _connectedDeviceMgr.Dispose();
                _connectionMgr.OnNewNetworksIdentified += ConnectioMgr_OnNewNetworksIdentified;
                _connectionMgr.Start();
            })); ;
        }

        public void Stop()
        {
            // Throws AlreadyRunningException when not started; otherwise it detaches, stops the
            // connection manager and disposes the connected-device manager before clearing
            // IsStarted.
            if (!IsStarted)
            {
                throw new AlreadyRunningException("Task is already stopped");
            }

            _connectionMgr.OnNewNetworksIdentified -= ConnectioMgr_OnNewNetworksIdentified;
            _connectionMgr.Stop();
            _connectedDeviceMgr?.Dispose();
            IsStarted = false;
        }

        protected override void OnFreeManagedResource()
        {
            // Disposal stops the connection manager without the started check that Stop performs,
            // and leaves the connected-device manager alone.
            _connectionMgr.Stop();
            _connectionMgr.OnNewNetworksIdentified -= ConnectioMgr_OnNewNetworksIdentified;
            IsStarted = false;
        }

        protected override void OnFreeUnManagedResource() { }

        public bool IsStarted { get; set; }
    }
}
