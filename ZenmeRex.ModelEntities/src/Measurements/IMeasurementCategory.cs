namespace ZenmeRex.ModelEntities.Measurements
{
    /// <summary>
    /// Read-only id and description for a category.
    /// </summary>
    public interface IMeasurementCategory
    {
        /// <summary>
        /// Gets or sets the MeasurementCategoryId
        /// </summary>
        string MeasurementCategoryId { get; }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        string Description { get; }
    }
}
