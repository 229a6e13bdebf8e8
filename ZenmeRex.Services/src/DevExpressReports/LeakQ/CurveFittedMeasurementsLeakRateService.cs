/*
 * Converts a sound pressure level in dB SPL into a leak rate using one fitted curve per leak type.
 * CalculateLeakRate picks the curve, and each private method clamps the reading to its own lower
 * bound (60, 55 or 50 dB) and to an upper bound of 120 dB, records in Range whether clamping
 * happened, then evaluates the curve. The quick-connect curve is a quadratic in dB; the others are
 * straight lines in the pressure that the dB level corresponds to. Every call builds a new result,
 * and the class holds no state beyond the constant.
 */
using ZenmeRex.ModelEntities.DevExpressReports.LeakQ;
using System;

namespace ZenmeRex.Services.DevExpressReports.LeakQ
{
    public class CurveFittedMeasurementsLeakRateService : ILeakRateService
    {
        /// <summary>
        /// dB SPL converts to pascals as P0 * 10^(dB/20), so 120 dB gives 20 Pa and 60 dB gives
        /// 0.02 Pa.
        /// </summary>
        private const double P0 = 20e-6;        // Reference pressure, Pa.

        /// <summary>
        /// Calculates the LeakQ Leak Rate based on
        /// the measurement value in dB SPL and the type of leak.
        /// </summary>
        /// <param name="measurementValueDbSpl">The dB SPL level of the leak.</param>
        /// <param name="leakType">The type of leak.</param>
        /// <returns>A <see cref="LeakqResult"/> containing the leak rate, type and range status.</returns>
        /// <exception cref="ArgumentException">Thrown when an unknown leak type is specified.</exception>
        /// <remarks>The dB SPL value is clamped to the valid range of the selected leak type before the leak rate
        /// is calculated; the range flag of the result must be checked to determine if the result is valid or not.</remarks>
        public LeakqResult CalculateLeakRate(double measurementValueDbSpl, As2LeakType leakType)
        {
            switch (leakType)
            {
                case As2LeakType.QuickConnect:
                    {
                        return CalculateQuickConnect(measurementValueDbSpl);
                    }

                case As2LeakType.ThreadedCap:
                    {
                        return CalculateThreadedCap(measurementValueDbSpl);
                    }

                case As2LeakType.HoleInHose:
                    {
                        return CalculateHoleInHose(measurementValueDbSpl);
                    }

                case As2LeakType.OpenEnd:
                    {
                        return CalculateOpenEnd(measurementValueDbSpl);
                    }

                // Custom shares the Other curve, and its result then reports LeakType Other rather
                // than Custom.
                case As2LeakType.Other:
                case As2LeakType.Custom:
                    {
                        return CalculateOther(measurementValueDbSpl);
                    }

                // Reached by any enum value not listed above, for example an integer cast to
                // As2LeakType.
                default:
                    {
                        throw new ArgumentException("Unknown leak type specified", "leakType");
                    }
            }
        }

        private LeakqResult CalculateQuickConnect(double dbSpl)
        {
            var result = new LeakqResult();

            result.Range = LeakResultRange.InRange;
            result.LeakType = As2LeakType.QuickConnect;

            // The bounds are strict, so exactly 60 or 120 dB stays InRange. A NaN reading fails
            // both comparisons and comes back InRange with a NaN leak rate.
            if (dbSpl < 60.0d)
            {
                dbSpl = 60.0d;
                result.Range = LeakResultRange.SmallerOrEqual;
            }
            else if (dbSpl > 120.0d)
            {
                dbSpl = 120.0d;
                result.Range = LeakResultRange.GreaterOrEqual;
            }

            // This expands to 0.03136x² − 3.623x + 106.56. At 60 dB it gives about 2.08, and at
            // 120 dB about 123.38.
            result.LeakRate = ((0.0313593588641051d * Math.Pow(dbSpl, 2d)) - ((3.62299059057632d * dbSpl) - 106.563788253437d));

            return result;
        }

        private LeakqResult CalculateThreadedCap(double dbSpl)
        {
            var result = new LeakqResult();

            result.Range = LeakResultRange.InRange;
            result.LeakType = As2LeakType.ThreadedCap;

            if (dbSpl < 55.0d)
            {
                dbSpl = 55.0d;
                result.Range = LeakResultRange.SmallerOrEqual;
            }
            else if (dbSpl > 120.0d)
            {
                dbSpl = 120.0d;
                result.Range = LeakResultRange.GreaterOrEqual;
            }

            // The rate is linear in pressure, so it grows exponentially with dB. At 55 dB pFit is
            // about 0.0112 Pa and the rate about 0.67; at 120 dB pFit is 20 Pa and the rate about
            // 725.25.
            var pFit = P0 * Math.Pow(10.0, dbSpl / 20.0d);

            result.LeakRate = ((36.2494856216002d * pFit) + 0.265638167706628d);

            return result;
        }

        private LeakqResult CalculateHoleInHose(double dbSpl)
        {
            var result = new LeakqResult();

            result.Range = LeakResultRange.InRange;
            result.LeakType = As2LeakType.HoleInHose;

            if (dbSpl < 50.0d)
            {
                dbSpl = 50.0d;
                result.Range = LeakResultRange.SmallerOrEqual;
            }
            else if (dbSpl > 120.0d)
            {
                dbSpl = 120.0d;
                result.Range = LeakResultRange.GreaterOrEqual;
            }

            var pFit = P0 * Math.Pow(10.0, dbSpl / 20.0);

            // At 50 dB pFit is about 0.00632 Pa, giving about 0.105; at 120 dB it gives about
            // 182.82.
            result.LeakRate = ((9.13846093971313d * pFit) + 0.0470568417026811d);

            return result;
        }

        private LeakqResult CalculateOpenEnd(double dbSpl)
        {
            var result = new LeakqResult();
            result.Range = LeakResultRange.InRange;
            result.LeakType = As2LeakType.OpenEnd;

            if (dbSpl < 50.0d)
            {
                dbSpl = 50.0d;
                result.Range = LeakResultRange.SmallerOrEqual;
            }
            else if (dbSpl > 120.0d)
            {
                dbSpl = 120.0d;
                result.Range = LeakResultRange.GreaterOrEqual;
            }

            var pFit = P0 * Math.Pow(10.0, dbSpl / 20.0d);

            // The larger intercept keeps low readings near 1. At 50 dB this gives about 1.077; at
            // 120 dB it gives about 184.68.
            result.LeakRate = ((9.183017946853441d * pFit) + 1.0192599467431618d);
            return result;
        }

        private LeakqResult CalculateOther(double dbSpl)
        {
            // Reuses the quick-connect bounds and quadratic, and carries Range through unchanged;
            // only the reported type is overwritten.
            var result = CalculateQuickConnect(dbSpl);
            result.LeakType = As2LeakType.Other;

            return result;
        }

        public CurveFittedMeasurementsLeakRateService()
        {
        }
    }
}
