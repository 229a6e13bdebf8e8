namespace ZenmeRex.ModelEntities.Measurements
{
    /// <summary>
    /// Interface for TagMeasurementDetail data.
    /// </summary>
    public interface ITagMeasurementDetail
    {
		/// <summary>
		/// Pairs a detail with a tag and a category.
		/// </summary>
		IMeasurementDetail MeasurementDetail { get; }

		string Tag { get; }

        MeasurementCategory Category { get; }
    }
}
