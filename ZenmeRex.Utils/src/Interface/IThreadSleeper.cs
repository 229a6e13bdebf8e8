namespace ZenmeRex.Utils.Interface
{
    /// <summary>
    /// Provides method to sleep thread for particular time.
    /// </summary>
    /// <tags>ExcludeFromCodeCoverage</tags>
    public interface IThreadSleeper
    {
        /// <summary>
        /// Sleep thread for particular time.
        /// </summary>
        /// <param name="millisecondsTimeout">time</param>
        void Sleep(int millisecondsTimeout);
    }
}
