/*
 * Hands out one shared instance per service interface, chosen by the requested type. The
 * constructor builds three services up front, and their getters return them without locking. Five
 * others are created on first request, each under its own lock, and cached in instance fields. Any
 * type that is not recognised yields null. Dispose releases the three services that expose Dispose
 * here.
 */
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Assets.Default;
using ZenmeRex.Services.CnxMeasurementService.Default;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Services.DevExpressReports;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.InspectionRounds.Default;
using ZenmeRex.Services.InspectionRounds.Interface;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.MixPanelAnalytics.Default;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
using ZenmeRex.Services.UserValidation;
using ZenmeRex.Services.UserValidation.Default;
using ZenmeRex.DAL.Default;
using ZenmeRex.Utils;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.AcousticMeasurements.Default;

namespace ZenmeRex.Services.Factory.Default
{
    public sealed class FcServicesFactory : IFcServicesFactory
    {

        /// <summary>
        /// These lock objects are static, so creation is serialized across all factory instances,
        /// even though each instance caches its own services.
        /// </summary>
        private static readonly object _cnxMeasurementServicelock = new object();
        private static readonly object _validationServicelock = new object();
        private static readonly object _mixPanelServiceLock = new object();
        private static readonly object _assetCloudServiceLock = new object();
        private static readonly object _acousticMeasurementServicelock = new object();

        private ICnxMeasurementService _cnxMeasurementService;
        private IUserValidationService _userValidationService; 
        private IInternetConnectivityService _internetConnectivityService;
        private IMixPanelAnalyticsService _mixPanelAnalyticsService;
        private IAssetCloudService _assetCloudService;
        private IInspectionRoundService _inspectionRoundService;
        private IAcousticMeasurementService _acousticMeasurementService;
        private IDevExpressReportService _devExpressReportService;

        public FcServicesFactory()
        {
            _internetConnectivityService = new InternetConnectivityService();
            // Each factory gives its inspection round service a fresh IRDataAccessLayer.
            _inspectionRoundService = new InspectionRoundService(new IRDataAccessLayer());
            _devExpressReportService = new DevExpressReportService();
        }

        /// <summary>
        /// Matches T by exact type equality, not assignability. Asking for a concrete class or any
        /// other type therefore falls through to null.
        /// </summary>
        public T GetFcService<T>() where T : class
        {
            var type = typeof(T);

            if (type == typeof(ICnxMeasurementService))
            {
                lock (_cnxMeasurementServicelock)
                {
                    // Checking and creating inside the lock means concurrent first requests build
                    // only one instance.
                    if (_cnxMeasurementService == null)
                    {
                        var dataParser = new CnxDataParser();
                        _cnxMeasurementService = new CnxMeasurementService.Default.CnxMeasurementService(dataParser);
                    }

                    return _cnxMeasurementService as T;
                }
            }

            if (type == typeof(IUserValidationService))
            {
                lock (_validationServicelock)
                {
                    if (_userValidationService == null)
                    {
                        _userValidationService = new UserValidationService();
                    }

                    return _userValidationService as T;
                }
            }

            // Set in the constructor and never reassigned, so no lock is taken.
            if (type == typeof(IInternetConnectivityService))
            {
                return _internetConnectivityService as T;
            }

            if (type == typeof(IMixPanelAnalyticsService))
            {
                lock (_mixPanelServiceLock)
                {
                    if (_mixPanelAnalyticsService == null)
                    {
                        _mixPanelAnalyticsService = new MixPanelAnalyticsService();
                    }

                    return _mixPanelAnalyticsService as T;
                }
            }

            if (type == typeof(IAssetCloudService))
            {
                lock (_assetCloudServiceLock)
                {
                    if (_assetCloudService == null)
                    {
                        _assetCloudService = new AssetCloudService();
                    }

                    return _assetCloudService as T;
                }
            }

            if (type == typeof(IInspectionRoundService))
            {
                return _inspectionRoundService as T;
            }

            if (type == typeof(IDevExpressReportService))
            {
                return _devExpressReportService as T;
            }

            if (type == typeof(IAcousticMeasurementService))
            {
                lock (_acousticMeasurementServicelock)
                {
                    if (_acousticMeasurementService == null)
                    {
                        // Receives the shared FileUtilInstance.Instance rather than a new object.
                        _acousticMeasurementService = new AcousticMeasurementService(FileUtilInstance.Instance);
                    }

                    return _acousticMeasurementService as T;
                }
            }
            // Callers must check for null, since unmatched types return it.
            return null;
        }

        public void Dispose()
        {
            // Null-conditional calls cover lazily created services that may never have been
            // requested.
            _mixPanelAnalyticsService?.Dispose();
            _inspectionRoundService?.Dispose();
            _acousticMeasurementService?.Dispose();
        }
    }
}
