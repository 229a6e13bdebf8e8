/*
 * Declares a single asynchronous check whose boolean task result says whether an internet
 * connection is available.
 */
using ZenmeRex.DAL;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Properties;
using ZenmeRex.Services.Utils.Interfaces;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Windows;


namespace ZenmeRex.Services.SyncService
{
    public interface IMeasurementSyncService
    {
        /// <summary>
        /// Callers await the result rather than blocking, and the interface leaves the way
        /// availability is tested to implementations.
        /// </summary>
        Task<bool> CheckInternetConnectionAvailable();
    }
}
