/*
 * Read-only measurement magnitude: identifier, key, description, symbol and optional multiplier.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
	public interface IMeasurementMagnitude
	{
		string MeasurementMagnitudeId { get; }

		short? MeasurementMagnitudeKey { get; }

		string Description { get; }

		string Symbol { get; }

		int? Multiplier { get; }
	}
}
