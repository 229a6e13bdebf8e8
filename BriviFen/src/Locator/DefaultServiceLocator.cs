/*
 * Fills the Unity container inherited from BaseServiceLocator with a default implementation for
 * each service interface, so later resolutions through that container get these concrete types.
 */
using BriviFen.Base;
using BriviFen.Builder;
using BriviFen.Builder.Default;
using BriviFen.Configuration;
using BriviFen.Configuration.Default;
using BriviFen.FileSystem.Default;
using BriviFen.FileSystems;
using BriviFen.FileSystems.Default;
using BriviFen.Locator;
using BriviFen.Model.Response;
using BriviFen.Models;
using BriviFen.Models.Default;
using BriviFen.Scanner;
using BriviFen.Scanner.Default;
using BriviFen.Services;
using BriviFen.Services.Default;
using BriviFen.Utils;
using BriviFen.Utils.Default;
using Unity;
using Unity.Lifetime;

namespace BriviFen.Locator
{
    public sealed class DefaultServiceLocator : BaseServiceLocator
    {
        public DefaultServiceLocator() : base()
        {
            // Runs after the base constructor, so the inherited _container field is only used once
            // base initialisation has finished.
            RegisterDefaultTypes();
        }
        private void RegisterDefaultTypes()
        {
            // ContainerControlledLifetimeManager makes the container share one ConnectionManager
            // across resolves, as it does for ConnectedDeviceManager below.
            _container.RegisterType<IConnectionManager, ConnectionManager>(new ContainerControlledLifetimeManager());
            // Registers the existing object from GetInstance, so resolving the interface yields it
            // rather than a new one.
            _container.RegisterInstance<ISelmetraConfigurationManager>(SelmetraConfigurationManager.GetInstance());
            _container.RegisterType<IConnectedDeviceManager, ConnectedDeviceManager>(new ContainerControlledLifetimeManager());
            // Without a lifetime manager, Unity builds a new instance on each resolve.
            _container.RegisterType<IFlashAirResponseCreator, FlashAirResponseCreator>();
            _container.RegisterType<INetworkManager, SelvevoNetworkManager>();
            _container.RegisterType<INetworkServiceManager, SelmetraNetworkServiceManager>();
            _container.RegisterType<ISelmetraDeviceConnectionInfo, SelmetraDeviceConnectionInfo>();
            _container.RegisterType<IStreamableFileCrud, GeminiFileCrud>();
            // Named IFileCrud registrations let callers choose Romulus, Rover or Rex by name.
            _container.RegisterType<IFileCrud, RomulusFileCrud>("Romulus");
            _container.RegisterType<IFileCrud, RoverFileCrud>("Rover");
            _container.RegisterType<ISelmetraDeviceObjectBuilder<ISelmetraDevice>, SelmetraDeviceObjectBuilder>();
            _container.RegisterType<IFileOperations, FileOperations>();
            _container.RegisterType<IBitMapProvider, GeminiBitmapProvider>();
            _container.RegisterType<ISelmetraUSBDeviceManager, SelmetraUSBDeviceManager>();
            _container.RegisterType<IFileCrud, BriviFen.FileSystems.Default.RexFileCrud>("Rex");
        }
    }
}
