using ZenmeRex.ModelEntities.DevExpressReports.LeakQ;

namespace ZenmeRex.Services.DevExpressReports.LeakQ
{
    /// <summary>
    /// Interface to handle LeakQ calculations.
    /// </summary>
    public interface ILeakRateService
    {
        /// <summary>
        /// Method to calculate leak rate based on LeakQ weights for a given LeakType
        /// (indoor or outdoor).
        /// </summary>
        /// <param name="measurementValueDbSpl">Measurement value in dB</param>
        /// <param name="leakType">LeakType</param>
        /// <returns>Results of LeakQ calculation in various unit systems.</returns>
        LeakqResult CalculateLeakRate(double measurementValueDbSpl, As2LeakType leakType);
    }
}
