using System;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
	/// <summary>
	/// Base for all report data; disposable so held image data can be released.
	/// </summary>
	public interface IMeasurementData : IDisposable
	{
        /// <summary>
        /// Gets the measurement identifier.
        /// </summary>
        string MeasurementId { get; }

        /// <summary>
        /// Gets the title of the measurement.
        /// </summary>
        string Title { get; }
	}
}
