/*
 * Read-only measurement type with symbol, multiplier, category and base type links; only
 * MeasurementCategory can be set.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
	public interface IMeasurementType
	{
		string MeasurementTypeId { get; }

		string Description { get; }

		int? BaseMultiplier { get; }

		string Symbol { get; }

		string MeasurementCategoryId { get; }

		string BaseMeasurementTypeId { get; }

        short? BaseMeasurementTypeKey { get; }

		MeasurementCategory MeasurementCategory { get; set; }
	}
}
