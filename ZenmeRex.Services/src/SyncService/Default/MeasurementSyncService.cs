/*
 * Reports whether the backend service answers with HTTP 200 by asking for its status through the
 * injected web client. The constructor accepts several other services but keeps only that client.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using Catel.Data;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.Services.SyncService.Default
{
    public class MeasurementSyncService : IMeasurementSyncService
    {
        private readonly IZenmeRexClient _zenmeRexClient;

        public MeasurementSyncService(IAmazonS3Plugin amazonS3Plugin,
            IZenmeRexClient zenmeRexClient,
            ISettingsManager settingsManager,
            IApplicationAuthenticationProvider authProvider,
            IMeasurementService measurementService)
        {
            _zenmeRexClient = zenmeRexClient;
        }
        public async Task<bool> CheckInternetConnectionAvailable()
        {
            var serverStatus = await _zenmeRexClient.CheckServerStatusAsync();
            // A null status reply counts as unavailable.
            if (serverStatus != null)
            {
                var service_status = serverStatus.httpStatusCode;
                // Non-200 codes are logged at debug level, and the method then returns false.
                if (service_status != HttpStatusCode.OK)
                {
                    ZenmeRexLogger.Logger.LogDebug("service status " + service_status.ToString());
                }
                return service_status == HttpStatusCode.OK ? true : false;
            }
            return false;
        }
    }
}
