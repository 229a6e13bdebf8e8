using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using System.Threading.Tasks;

namespace ZenmeRex.Services.Analytics
{
    /// <summary>
    /// Contains all the functionalities exposed by the analytics log service
    /// </summary>
    public interface IMixPanelAnalytics
    {
        /// <summary>
        /// Handle all the pending requests to be uploaded into the server 
        /// </summary>
        Task LogAsync(LogTypes logType, LogTrack logTrack);
    }
}
