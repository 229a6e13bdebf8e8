namespace ZenmeRex.Utils.Interface
{
    /// <summary>
    /// Utilities for network operations.
    /// </summary>
    /// <tags>ExcludeFromCodeCoverage</tags>
    public interface INetworkUtilsInstance
    {
        /// <summary>
        /// Https post request.
        /// </summary>
        /// <param name="link">Web site link.</param>
        /// <param name="postData">Outgoing request.</param>
        /// <param name="prefix">Prefix</param>
        /// <param name="suffix">Suffix</param>
        /// <returns>Returns the string</returns>
        string HttpPostRequest(string link,string postData, string prefix ="", string suffix="");

        /// <summary>
        /// Does the ping if network is non ICMP
        /// </summary>
        /// <returns>if active network, true else false</returns>
        bool IsAvailableNetworkActive();
    }
}
