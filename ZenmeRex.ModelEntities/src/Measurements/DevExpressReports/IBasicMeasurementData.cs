using System;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
	/// <summary>
	/// Adds dates and a preview to the base report data.
	/// </summary>
	public interface IBasicMeasurementData : IMeasurementData
	{
        /// <summary>
        /// Gets the created date.
        /// </summary>
		DateTime CreatedDate { get; }

		/// <summary>
		/// Gets the modified date.
		/// </summary>
		DateTime ModifiedDate { get; }

		/// <summary>
		/// Gets the capture date.
		/// </summary>
		DateTime CaptureDate { get; }

        /// <summary>
        /// Gets the capture date/time.
        /// </summary>
        /// <returns>The capture date of the measurement that was generated when the measurement was created.</returns>
        DateTime PreviewDate { get; }

        /// <summary>
        /// Gets the image associated with the measurement.
        /// </summary>
		byte[] Preview { get; }
	}
}
