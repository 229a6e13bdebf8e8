/*
 * Identity helper that posts the encoded identify payload through the network interface and
 * returns its reply. It returns an empty string when no network interface was supplied.
 */
namespace ZenmeRex.Services.Analytics.Default
{
    public class AnalyticUserIdentify : IAnalyticIdentify
    {
        private readonly INetworkInterface _networkInterface;

        public AnalyticUserIdentify(INetworkInterface networkInterface)
        {
            _networkInterface = networkInterface;
        }
        public string Identify(string link, string bas64String, string prefix, string sufix)
        {
            return _networkInterface != null ? _networkInterface.HttpPostRequest(link, bas64String, prefix, sufix) : "";
        }
    }
}
