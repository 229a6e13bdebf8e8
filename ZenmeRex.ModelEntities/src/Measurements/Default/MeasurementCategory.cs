/*
 * Category model whose id is fixed at construction: the constructor sets MeasurementCategoryId,
 * which has a private setter, and the inherited Description.
 */
using ZenmeRex.Base.Default;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class MeasurementCategory:ZenmeRexSavableModelBase ,IMeasurementCategory
    {
        public string MeasurementCategoryId { get; private set; }

        public MeasurementCategory(string measurementCategoryId, string description)
        {
            MeasurementCategoryId = measurementCategoryId;
            Description = description;
        }

    }
}
