using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.Analytics
{
    /// <summary>
    /// Picks the analytics sink for a log type; the data layer, network and identify services are
    /// handed to whichever implementation is chosen.
    /// </summary>
    public interface IAnalyticsTypeResolver
    {
        /// <summary>
        /// Method to resolve the service type required to log device failure
        /// </summary>
        /// <returns></returns>
        IAnalyticInterest ResolveType(LogTypes logType, IDataAccessLayer dbLayer, INetworkInterface networkInterface,IAnalyticIdentify analyticIdentity);
    }
}
