/*
 * Links one measurement detail to a text tag under a measurement category. The detail and tag are
 * read-only to other classes after construction, while the category can still be changed through
 * its public setter.
 */
using ZenmeRex.Base.Default;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class TagMeasurementDetails : ZenmeRexSavableModelBase, ITagMeasurementDetail
    {
        /// <summary>
        /// When no category is given, the tag is placed under ThermalImage.
        /// </summary>
        public TagMeasurementDetails(IMeasurementDetail detail, string tag,ZenmeRex.ModelEntities.MeasurementCategory categoty= ZenmeRex.ModelEntities.MeasurementCategory.ThermalImage)
        {
            MeasurementDetail = detail;
            Tag = tag;
            Category = categoty;
        }
        public IMeasurementDetail MeasurementDetail { get; private set; }
        public string Tag { get; private set; }
        public ZenmeRex.ModelEntities.MeasurementCategory Category { get; set; }
    }
}
