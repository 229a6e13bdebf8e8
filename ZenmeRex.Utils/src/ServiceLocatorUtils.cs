/*
 * Catel service-locator extensions: one registers the default class for an interface, found by a
 * naming rule; the other removes a registration only if it exists.
 */
using System;
using System.Reflection;
using Catel.IoC;
using ZenmeRex.Utils;

namespace ZenmeRex.UserControls.Helpers
{
    public static class ServiceLocatorUtils
    {
        public static void RegisterDefaultFor<T>(this IServiceLocator serviceLocator, RegistrationType registrationType = RegistrationType.Singleton) where T : class
        {
            var type = typeof(T);
            // Non-interface types are ignored without registering anything.
            if (type.IsInterface)
            {
                var assembly = type.Assembly;
                var applicationAssembly = AssemblyUtilsInstance.Instance.GetApplicationAssembly();
                
                // IFooService in namespace A.B yields "A.B.Default.FooService", searched for in
                // the interface's assembly and then in the application assembly.
                var typeName = type.Name.StartsWith("I") ? type.Name.Substring(1) : type.Name;
                var defaultTypeFullName = string.Format("{0}.Default.{1}", type.Namespace, typeName);

                var defaultType = assembly.GetType(defaultTypeFullName);
                if (defaultType == null)
                {
                    defaultType = applicationAssembly.GetType(defaultTypeFullName);
                }

                if (defaultType != null)
                {
                    // An existing registration for the interface is left in place.
                    serviceLocator.RegisterTypeIfNotYetRegistered(type, defaultType, registrationType);
                }
                else
                {
                    // The exception message is just the name that was searched for.
                    throw new Exception(defaultTypeFullName);
                }
            }
        }

        public static void RemoveTypeSafe<T>(this IServiceLocator serviceLocator) where T : class
        {
            if (serviceLocator.IsTypeRegistered<T>()) serviceLocator.RemoveType<T>();
        }
    }
}
