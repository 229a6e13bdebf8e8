// Stand-in for Catel's IoC configuration (not served by the registry): the dependency resolver over
// the default locator, as `IoCConfiguration.DefaultDependencyResolver.Resolve<T>()`.
using System;

namespace Catel.IoC
{
    public partial interface IDependencyResolver
    {
        object Resolve(Type type, object tag = null);
    }

    public static partial class IoCConfiguration
    {
        private static readonly IDependencyResolver Resolver = new ServiceLocatorDependencyResolver(ServiceLocator.Default);

        public static IDependencyResolver DefaultDependencyResolver
        {
            get { return Resolver; }
        }
    }

    public partial class ServiceLocatorDependencyResolver : IDependencyResolver
    {
        private readonly IServiceLocator _serviceLocator;

        public ServiceLocatorDependencyResolver(IServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        public object Resolve(Type type, object tag = null)
        {
            return _serviceLocator.ResolveType(type, tag);
        }
    }

    public static partial class DependencyResolverExtensions
    {
        public static T Resolve<T>(this IDependencyResolver dependencyResolver, object tag = null)
        {
            return (T)dependencyResolver.Resolve(typeof(T), tag);
        }
    }
}
