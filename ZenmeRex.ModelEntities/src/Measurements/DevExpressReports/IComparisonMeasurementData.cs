using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    /// <summary>
    /// Pairs two lists of electromechanical measurements so they can be compared side by side.
    /// </summary>
    public interface IComparisonMeasurementData : IBasicMeasurementData
    {
        
        /// <summary>
        /// Gets a enumerable collection of the electromechanical measurements in this comparison.
        /// </summary>
        /// <returns>The collection of measurements.</returns>
        IList<IElectromechanicalMeasurementData> FirstComparisonMeasurement { get; set; }

        /// <summary>
        /// The second side of the pair, set against FirstComparisonMeasurement.
        /// </summary>
        IList<IElectromechanicalMeasurementData> SecondComparisonMeasurement { get; set; }

        /// <summary>
        /// Gets the potential problems for this comparison measurement.
        /// </summary>
        /// <returns>The potential problems for this comparison measurement.</returns>
        string PotentialProblem { get; set; }

        /// <summary>
        /// Gets the recommended action for this comparison measurement.
        /// </summary>
        /// <returns>The recommended action for this comparison measurement.</returns>
        string RecommendedAction { get; set; }

        /// <summary>
        /// Gets the repair priority for this comparison measurement.
        /// </summary>
        /// <returns>The repair priority for this comparison measurement.</returns>
        string RepairPriority { get; set; }

        /// <summary>
        /// Identifies which pair the two lists belong to.
        /// </summary>
        string ComparisonPairId { get; set; }

    }
}
