// Stand-in for Catel.MVVM's start (not served): like Catel, loading the MVVM assembly registers
// its default services in the default locator, unless the program registered its own first.
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Catel
{
    internal static class ModuleInitializer
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<IUIVisualizerService, UIVisualizerService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IDispatcherService, DispatcherService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ICommandManager, CommandManager>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IOpenFileService, OpenFileService>(RegistrationType.Transient);
            serviceLocator.RegisterTypeIfNotYetRegistered<ISelectDirectoryService, SelectDirectoryService>(RegistrationType.Transient);
        }
    }
}
