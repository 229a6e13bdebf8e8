/*
 * Posts data through the shared NetworkUtilsInstance, returning an empty string without sending
 * when postData is null or empty.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.Services.Analytics.Default
{
    public class NetworkInterfaceManager: INetworkInterface
    {
        public string HttpPostRequest(string link, string postData, string prefix, string suffix)
        {
            return string.IsNullOrEmpty(postData) ? "" : NetworkUtilsInstance.Instance.HttpPostRequest(link, postData, prefix, suffix);
        }
    }
}
