/*
 * Registers and unregisters the application's services in Catel's global ServiceLocator.Default.
 * Most interfaces are bound by naming convention through RegisterDefaultFor_New, which looks up a
 * class in a Default sub-namespace; the rest are bound explicitly with RegisterType.
 * UnRegisterTypes removes bindings through RemoveTypeSafe_New, which only removes types that are
 * registered, so it can run before or after RegisterTypes without failing on absent entries.
 */
namespace ZenmeRex.Services.Utils.ServiceLoactor
{
    using System;
    using System.Reflection;

    using Interfaces;
    using ZenmeRex.DAL.Factory;
    using ZenmeRex.DAL.Factory.Default;
    using ZenmeRex.ModelEntities.Membership;
    using ZenmeRex.Services.DataAccess;
    using ZenmeRex.Services.DataAccess.Default;
    using ZenmeRex.Services.FeatureToggle;
    using ZenmeRex.Services.FeatureToggle.Default;
    using ZenmeRex.Services.Membership;
    using ZenmeRex.Services.WebApiClients;

    using Catel.IoC;
    using ZenmeRex.CommonServices.EnumMapping;
    using ZenmeRex.Services.Analytics;
    using ZenmeRex.Services.Analytics.Default;
    using ZenmeRex.Services.Assets;
    using ZenmeRex.Services.Measurements;
    using ZenmeRex.Services.Settings;
    using ZenmeRex.Utils;

    using ModelEntities.ReportGeneration;
    using Emails;
    using ZenmeRex.Services.S3Plugin;
    using ZenmeRex.Services.Tools.Default;
    using Factory.Interface;
    using Factory.Default;
  using SoftwareUpdate;
  using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
  using DAL.Default;
  using DAL.Interface.Assets;
  using DAL.Interface;
  using Tools;

    /// <summary>
    /// The service locator util.
    /// </summary>
    public static class ServiceLocatorUtil
    {
        /// <summary>
        /// The register default for_ new.
        /// </summary>
        /// <param name="serviceLocator">
        /// The service locator.
        /// </param>
        /// <param name="registrationType">
        /// The registration type.
        /// </param>
        /// <typeparam name="T">
        /// Object type
        /// </typeparam>
        /// <exception cref="Exception">
        /// Default of interface is not found.
        /// </exception>
        public static void RegisterDefaultFor_New<T>(this IServiceLocator serviceLocator, RegistrationType registrationType = RegistrationType.Singleton) where T : class
        {
            // A non-interface T skips the whole body, so the call does nothing and raises no
            // error.
            Type interfaceType = typeof(T);
            if (interfaceType.IsInterface)
            {
                var interfaceTypeAssembly = interfaceType.Assembly;
                var appAssembly = AssemblyUtilsInstance.Instance.GetApplicationAssembly();
                string typeName = interfaceType.Name.StartsWith("I") ? interfaceType.Name.Substring(1) : interfaceType.Name;
                // Builds "<namespace>.Default.<name>", e.g. Acme.Foo.Default.Widget, so the class
                // must live in a Default sub-namespace under exactly this name.
                string type = string.Format("{0}.Default.{1}", interfaceType.Namespace, typeName);

                // The interface's own assembly is searched first; the application assembly is only
                // tried when that lookup returns null.
                var typeFromInterface = interfaceTypeAssembly.GetType(type);
                if (typeFromInterface == null)
                {
                    typeFromInterface = appAssembly.GetType(type);
                }

                if (typeFromInterface != null)
                {
                    // An existing registration for the interface is left in place, so a binding
                    // made earlier wins over this convention.
                    serviceLocator.RegisterTypeIfNotYetRegistered(interfaceType, typeFromInterface, registrationType);
                }
                else
                {
                    // The message is the full type name that was searched for. Because
                    // RegisterTypes has no catch, one missing class stops registration there,
                    // leaving the earlier types registered and the later ones not.
                    throw new Exception(type);
                }
            }
        }

        public static void RemoveTypeSafe_New<T>(this IServiceLocator serviceLocator) where T : class
        {
            // Checking first means removal is only attempted for registered types, so
            // unregistering twice, or before registering, does nothing.
            if (serviceLocator.IsTypeRegistered<T>())
            {
                serviceLocator.RemoveType<T>();
            }
        }

        /// <summary>
        /// Register required type when application start
        /// </summary>
        public static void RegisterTypes()
        {
            // All bindings go into the process-wide default locator, the same one UnRegisterTypes
            // clears.
            var serviceLocator = ServiceLocator.Default;

            // These are singletons, the default registration type of RegisterDefaultFor_New, and
            // each needs a matching class under a Default namespace.
            serviceLocator.RegisterDefaultFor_New<IZenmeRexClient>();           
            serviceLocator.RegisterDefaultFor_New<IApplicationAuthenticationProvider>();
            serviceLocator.RegisterDefaultFor_New<IMembershipService>();
            serviceLocator.RegisterDefaultFor_New<IToolManager>();
            serviceLocator.RegisterDefaultFor_New<IEnumMappingService>();
            serviceLocator.RegisterDefaultFor_New<IMeasurementService>();
            serviceLocator.RegisterDefaultFor_New<IAmazonS3Plugin>();
            serviceLocator.RegisterDefaultFor_New<IEmailService>();
            serviceLocator.RegisterDefaultFor_New<ISoftwareUpdateManager>();
            serviceLocator.RegisterDefaultFor_New<IWirelessConnectionManager>();
            // Constructor parameters of the services above (MembershipService, SoftwareUpdateManager).
            serviceLocator.RegisterDefaultFor_New<IGoogleClient>();
            serviceLocator.RegisterDefaultFor_New<IAppleClient>();
            serviceLocator.RegisterDefaultFor_New<IBasicWebClient>();


            // From here on most bindings name both interface and class; ISettingsManager and
            // IAssetService still use the convention.
            serviceLocator.RegisterType<IDatabaseAccessFactory, DatabaseAccessFactory>(RegistrationType.Singleton);
            serviceLocator.RegisterDefaultFor_New<ISettingsManager>();
            serviceLocator.RegisterType<IReportAccessController<IReport>, ReportAccessController>(RegistrationType.Singleton);
            serviceLocator.RegisterType<ITemplateAccessController<ITemplate>, TemplateAccessController>(RegistrationType.Singleton);
            serviceLocator.RegisterType<IDataFilter<IReport>, ReportFilter>(RegistrationType.Singleton);
            serviceLocator.RegisterType<IFeatureToggleService, FeatureToggleService>(RegistrationType.Singleton);
            serviceLocator.RegisterType<IMixPanelAnalytics, MixPanelAnalyticsManager>(RegistrationType.Singleton);
            serviceLocator.RegisterType<IAnalyticsSync, MixPanelAnalyticsManager>(RegistrationType.Singleton);
            serviceLocator.RegisterType<INetworkInterface, NetworkInterfaceManager>(RegistrationType.Singleton);
            // Transient, unlike the singletons around it, so each resolve creates a new
            // AnalyticUserIdentify.
            serviceLocator.RegisterType<IAnalyticIdentify, AnalyticUserIdentify>(RegistrationType.Transient);
            serviceLocator.RegisterType<IAnalyticsTypeResolver, AnalyticsTypeResolver>(RegistrationType.Singleton);

            // No registration type is passed here or for IInternetConnectivityService, so Catel's
            // own default for RegisterType applies.
            serviceLocator.RegisterType<IFcServicesFactory, FcServicesFactory>();
            serviceLocator.RegisterDefaultFor_New<IAssetService>();
            serviceLocator.RegisterType<IInternetConnectivityService, Services.NetworkMonitor.InternetConnectivityService.InternetConnectivityService>();

            serviceLocator.RegisterType<IAssetDataAccessLayer, AssetDataAccessLayer>(RegistrationType.Singleton);
            serviceLocator.RegisterType<IDataAccessLayer, DataAccessLayer>(RegistrationType.Singleton);
        }

        /// <summary>
        /// Uneregisters the types.
        /// </summary>
        public static void UnRegisterTypes()
        {
            var serviceLocator = ServiceLocator.Default;

            // Each removal checks registration first, so a partial RegisterTypes run stopped by a
            // missing Default class can still be undone.
            serviceLocator.RemoveTypeSafe_New<IZenmeRexClient>();
            serviceLocator.RemoveTypeSafe_New<IApplicationAuthenticationProvider>();
            serviceLocator.RemoveTypeSafe_New<IMembershipService>();
            serviceLocator.RemoveTypeSafe_New<IToolManager>();
            serviceLocator.RemoveTypeSafe_New<IEnumMappingService>();
            serviceLocator.RemoveTypeSafe_New<IMeasurementService>();
            serviceLocator.RemoveTypeSafe_New<IAmazonS3Plugin>();           
            serviceLocator.RemoveTypeSafe_New<IEmailService>();
            serviceLocator.RemoveTypeSafe_New<ISoftwareUpdateManager>();
            serviceLocator.RemoveTypeSafe_New<IWirelessConnectionManager>();
            serviceLocator.RemoveTypeSafe_New<IGoogleClient>();
            serviceLocator.RemoveTypeSafe_New<IAppleClient>();
            serviceLocator.RemoveTypeSafe_New<IBasicWebClient>();


            // Generic interfaces are removed by their closed type, which must match the registered
            // one exactly, e.g. ITemplateAccessController<ITemplate>.
            serviceLocator.RemoveTypeSafe_New<IDatabaseAccessFactory>();
            serviceLocator.RemoveTypeSafe_New<ISettingsManager>();
            serviceLocator.RemoveTypeSafe_New<ITemplateAccessController<ITemplate>>();
            serviceLocator.RemoveTypeSafe_New<IDataFilter<IReport>>();
            serviceLocator.RemoveTypeSafe_New<IFeatureToggleService>();
            serviceLocator.RemoveTypeSafe_New<IMixPanelAnalytics>();
            serviceLocator.RemoveTypeSafe_New<IAnalyticsSync>();
            serviceLocator.RemoveTypeSafe_New<INetworkInterface>();
            serviceLocator.RemoveTypeSafe_New<IAnalyticIdentify>();
            serviceLocator.RemoveTypeSafe_New<IAnalyticsTypeResolver>();

            serviceLocator.RemoveTypeSafe_New<IFcServicesFactory>();
            serviceLocator.RemoveTypeSafe_New<IAssetService>();
            serviceLocator.RemoveTypeSafe_New<IInternetConnectivityService>();

            serviceLocator.RemoveTypeSafe_New<IAssetDataAccessLayer>();
            serviceLocator.RemoveTypeSafe_New<IDataAccessLayer>();
        }
    }
}
