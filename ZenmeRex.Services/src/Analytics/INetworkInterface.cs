/*
 * Declares a contract that sends string data by HTTP POST and returns a string.
 */
namespace ZenmeRex.Services.Analytics
{
    public interface INetworkInterface
    {
        string HttpPostRequest(string link, string postData, string prefix, string suffix);
    }
}
