/*
 * Identity helper that does nothing: Identify makes no network call and always returns null.
 */
namespace ZenmeRex.Services.Analytics.Default
{
    internal class AnalyticNoUserIdentify : IAnalyticIdentify
    {
        public string Identify(string link, string bas64String, string prefix, string sufix)
        {
            return null;
        }
    }
}
