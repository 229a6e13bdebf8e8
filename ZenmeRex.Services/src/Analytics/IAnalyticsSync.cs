using ZenmeRex.Services.DataAccess;
using System.Threading.Tasks;

namespace ZenmeRex.Services.Analytics
{
    /// <summary>
    /// Contains all the functionalities exposed by the analytics sync service
    /// </summary>
    public interface IAnalyticsSync : IMixPanelAnalytics
    {
        /// <summary>
        /// Handle all the pending requests to be uploaded into the server 
        /// </summary>
        Task<bool> SyncPending();
    }

}
