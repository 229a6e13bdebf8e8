/*
 * Holds a capture date, hot, cold and center point values and a severity string.
 */
using System;
namespace ZenmeRex.ModelEntities.Measurements
{
	public interface IMeasurementProperties
	{
		DateTime CaptureDate { get; set; }

		double HotPoint { get; set; }

		double ColdPoint { get; set; }

		double CenterPoint { get; set; }

		string Severity { get; set; }
	}
}
