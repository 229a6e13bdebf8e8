namespace ZenmeRex.Services.Analytics
{
    /// <summary>
    /// Base contract for all services registering analytics data to sever
    /// </summary>
    public interface IAnalyticInterest
    {
        /// <summary>
        /// Implements the logic for logging of events against analytics server
        /// </summary>
        /// <param name="value">The value to be logged, can vary between event types</param>
        /// <param name="ticks">Time take for performing the action against analytics service</param>
        void Log(string value, long ticks);

        /// <summary>
        /// identify the user against the analytics server
        /// </summary>
        /// <param name="value">userId</param>
        void Identify(string value);
    }

    /// <summary>
    /// Contains all the functionalities exposed internal to app
    /// </summary>
    internal interface IAnalyticOlderInterst : IAnalyticInterest
    {
        /// <summary>
        /// register the upload on the website
        /// </summary>
        /// <param name="value"></param>
        void LogOld(string value, string apiKey);

        /// <summary>
        /// Get the end URL to be called
        /// </summary>
        string ImportLink { get; } 
    }
}
