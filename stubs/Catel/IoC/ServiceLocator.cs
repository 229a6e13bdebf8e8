// Stand-in for Catel's IoC (not served by the registry): a working service locator that keeps
// registrations by type and tag, builds singletons once and transients per call, and fills
// constructor parameters from its own registrations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Catel.IoC
{
    public enum RegistrationType
    {
        Singleton,
        Transient
    }

    public partial interface IServiceLocator : IServiceProvider
    {
        void RegisterType(Type serviceType, Type serviceImplementationType, object tag = null, RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true);
        void RegisterInstance(Type serviceType, object instance, object tag = null);
        bool IsTypeRegistered(Type serviceType, object tag = null);
        object ResolveType(Type serviceType, object tag = null);
        void RemoveType(Type serviceType, object tag = null);
    }

    public partial class ServiceLocator : IServiceLocator
    {
        private sealed class Registration
        {
            public Type ImplementationType;
            public RegistrationType RegistrationType;
            public object Instance;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<(Type, object), Registration> _registrations = new Dictionary<(Type, object), Registration>();

        public static IServiceLocator Default { get; } = new ServiceLocator();

        public void RegisterType(Type serviceType, Type serviceImplementationType, object tag = null, RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true)
        {
            lock (_lock)
            {
                if (!registerIfAlreadyRegistered && _registrations.ContainsKey((serviceType, tag)))
                {
                    return;
                }
                _registrations[(serviceType, tag)] = new Registration { ImplementationType = serviceImplementationType, RegistrationType = registrationType };
            }
        }

        /// <summary>
        /// A null instance is accepted here and then built on the first ResolveType like an
        /// unfilled singleton, whereas Catel rejects a null instance with ArgumentNullException.
        /// </summary>
        public void RegisterInstance(Type serviceType, object instance, object tag = null)
        {
            lock (_lock)
            {
                _registrations[(serviceType, tag)] = new Registration { ImplementationType = instance?.GetType() ?? serviceType, RegistrationType = RegistrationType.Singleton, Instance = instance };
            }
        }

        public bool IsTypeRegistered(Type serviceType, object tag = null)
        {
            lock (_lock)
            {
                return _registrations.ContainsKey((serviceType, tag));
            }
        }

        public void RemoveType(Type serviceType, object tag = null)
        {
            lock (_lock)
            {
                _registrations.Remove((serviceType, tag));
            }
        }

        public object GetService(Type serviceType)
        {
            return ResolveType(serviceType);
        }

        /// <summary>
        /// A null service type ends in a NullReferenceException below, whereas Catel checks the
        /// argument and throws ArgumentNullException.
        /// </summary>
        public object ResolveType(Type serviceType, object tag = null)
        {
            Registration registration;
            lock (_lock)
            {
                _registrations.TryGetValue((serviceType, tag), out registration);
            }
            if (registration == null)
            {
                // Like Catel, an unregistered concrete class is built on the spot; an interface
                // with no registration resolves to null.
                return serviceType.IsInterface || serviceType.IsAbstract ? null : CreateInstance(serviceType);
            }
            if (registration.RegistrationType == RegistrationType.Transient)
            {
                return CreateInstance(registration.ImplementationType);
            }
            lock (registration)
            {
                if (registration.Instance == null)
                {
                    registration.Instance = CreateInstance(registration.ImplementationType);
                }
                return registration.Instance;
            }
        }

        private bool CanResolve(Type type)
        {
            return IsTypeRegistered(type) || (!type.IsInterface && !type.IsAbstract && !type.IsPrimitive && type != typeof(string) && !type.IsValueType);
        }

        /// <summary>
        /// Builds the type through the constructor with the most parameters that this locator can
        /// fill, as Catel's type factory does.
        /// </summary>
        public object CreateInstance(Type type)
        {
            // Constructors marked with Catel's InjectionConstructorAttribute get no priority here,
            // and a dependency cycle recurses until the stack overflows, whereas Catel's type
            // factory detects it and throws CircularDependencyException.
            var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType) || p.IsOptional))
                {
                    var values = parameters.Select(p => IsTypeRegistered(p.ParameterType) || !p.IsOptional ? ResolveType(p.ParameterType) : p.DefaultValue).ToArray();
                    return constructor.Invoke(values);
                }
            }
            return Activator.CreateInstance(type, true);
        }
    }

    public static partial class ServiceLocatorExtensions
    {
        public static void RegisterType<TService, TServiceImplementation>(this IServiceLocator serviceLocator, RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true)
            where TServiceImplementation : TService
        {
            serviceLocator.RegisterType(typeof(TService), typeof(TServiceImplementation), null, registrationType, registerIfAlreadyRegistered);
        }

        public static void RegisterTypeIfNotYetRegistered<TService, TServiceImplementation>(this IServiceLocator serviceLocator, RegistrationType registrationType = RegistrationType.Singleton)
            where TServiceImplementation : TService
        {
            serviceLocator.RegisterType(typeof(TService), typeof(TServiceImplementation), null, registrationType, false);
        }

        public static void RegisterTypeIfNotYetRegistered(this IServiceLocator serviceLocator, Type serviceType, Type serviceImplementationType, RegistrationType registrationType = RegistrationType.Singleton)
        {
            serviceLocator.RegisterType(serviceType, serviceImplementationType, null, registrationType, false);
        }

        public static void RegisterInstance<TService>(this IServiceLocator serviceLocator, TService instance, object tag = null)
        {
            serviceLocator.RegisterInstance(typeof(TService), instance, tag);
        }

        public static T ResolveType<T>(this IServiceLocator serviceLocator, object tag = null)
        {
            return (T)serviceLocator.ResolveType(typeof(T), tag);
        }

        public static bool IsTypeRegistered<T>(this IServiceLocator serviceLocator, object tag = null)
        {
            return serviceLocator.IsTypeRegistered(typeof(T), tag);
        }

        public static void RemoveType<T>(this IServiceLocator serviceLocator, object tag = null)
        {
            serviceLocator.RemoveType(typeof(T), tag);
        }
    }

    public static partial class ObjectExtensions
    {
        public static IServiceLocator GetServiceLocator(this object obj)
        {
            return ServiceLocator.Default;
        }
    }
}
