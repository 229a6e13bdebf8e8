using System;

namespace ZenmeRex.ModelEntities.Measurements
{
    /// <summary>
    /// One test run whose limits and outcome are stored as nullable values.
    /// </summary>
    public interface IMeasurementTest
    {
        /// <summary>
        /// The measurement test identifier.
        /// </summary>
        string MeasTestId { get; set; }

        /// <summary>
        /// The test description.
        /// </summary>
        string TestDesc { get; set; }

        /// <summary>
        /// The test number
        /// </summary>
        int? TestNum { get; set; }

        /// <summary>
        /// The ramp flag.
        /// </summary>
        bool? Ramp { get; set; }

        /// <summary>
        /// The time limit, in seconds.
        /// </summary>
        int? TimeLimit { get; set; }

        /// <summary>
        /// The test duration in seconds.
        /// </summary>
        int? TestDuration { get; set; }

        /// <summary>
        /// The encoded test end reason.
        /// </summary>
        short? TestEndReason { get; set; }

        /// <summary>
        /// The date that the test was created.
        /// </summary>
        DateTime CreatedDate { get; set; }

        /// <summary>
        /// The object status. "A" = Active, "D" = Deleted.
        /// <see cref="IObjectStatus"/>
        /// </summary>
        string ObjectStatusId { get; set; }

        /// <summary>
        /// The object status.
        /// </summary>
        ObjectStatus ObjectStatus { get; set; }
    }
}
