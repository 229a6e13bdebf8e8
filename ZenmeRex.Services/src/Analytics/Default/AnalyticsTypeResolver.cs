/*
 * Picks the analytics sender for a log type: AGGREGATED yields AnalyticAggregated, and every other
 * LogTypes value falls back to AnalyticCommon. Both receive the same dependencies, so a null data
 * layer or network interface makes either constructor throw InvalidOperationException.
 */
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.Analytics.Default
{
    public class AnalyticsTypeResolver : IAnalyticsTypeResolver
    {
        public IAnalyticInterest ResolveType(LogTypes logType, IDataAccessLayer dbLayer, INetworkInterface networkInterface, IAnalyticIdentify analyticIdentity)
        {
            IAnalyticInterest logger = null;
            if (logType == LogTypes.AGGREGATED)
            {
                logger = new AnalyticAggregated(dbLayer, networkInterface, analyticIdentity);
            }
            else
            {
                logger = new AnalyticCommon(dbLayer, networkInterface, analyticIdentity);
            }
            return logger;
        }
    }
}
