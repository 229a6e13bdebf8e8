/*
 * Plain analytics sender that keeps all the base class behaviour. It posts to the inherited track
 * endpoint with the "data=" prefix and an empty suffix, so failed sends fall back to the offline
 * table.
 */
namespace ZenmeRex.Services.Analytics.Default
{
    public class AnalyticCommon : AnalyticInterestBase
    {
        public AnalyticCommon(ZenmeRex.DAL.Interface.IDataAccessLayer dbLayer, INetworkInterface networkInterface, IAnalyticIdentify analyticIdentity)
            : base(dbLayer, networkInterface, analyticIdentity)
        {
        }
        protected override string Link
        {
            get { return LINK; }
        }
        protected override string Prefix
        {
            get { return DEFAULT_PREFIX; }
        }
        protected override string Sufix
        {
            get { return ""; }
        }
    }
}
