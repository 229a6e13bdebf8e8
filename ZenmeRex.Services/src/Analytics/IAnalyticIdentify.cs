namespace ZenmeRex.Services.Analytics
{
    /// <summary>
    /// Base contract for services decode the encrypted base 64 string
    /// </summary>
    public interface IAnalyticIdentify
    {
        /// <summary>
        /// Method to decode the string
        /// </summary>
        string Identify(string link, string bas64String, string prefix, string sufix);
    }
}
