/*
 * Describes one measurement type. Its id, symbol, category id and base-type link are set once by
 * the constructor and are read-only to other classes, while the description is stored on the
 * savable base class. MeasurementCategory is the only publicly settable property, and nothing here
 * keeps it in step with MeasurementCategoryId.
 */
using ZenmeRex.Base.Default;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class MeasurementType:ZenmeRexSavableModelBase,IMeasurementType
    {
        public string MeasurementTypeId { get; private set; }
        public int? BaseMultiplier { get; private set; }
        public string Symbol { get; private set; }
        public string MeasurementCategoryId { get; private set; }

        /// <summary>
        /// This refers to another type by its id. The constructor takes it as a required argument,
        /// so a caller with no base type must pass null explicitly.
        /// </summary>
        public string BaseMeasurementTypeId { get; private set; }
        public short? BaseMeasurementTypeKey { get; private set; }
        public ZenmeRex.ModelEntities.MeasurementCategory MeasurementCategory { get; set; }

        /// <summary>
        /// All ids are fixed at construction. The base multiplier and base type key default to null
        /// when not given.
        /// </summary>
        public MeasurementType(string measurementTypeId, string description, string symbol, string measurementCategoryId, string baseMeasurementTypeId, int? baseMultiplier = null,short? baseMeasurementTypeKey = null)
        {
            MeasurementTypeId = measurementTypeId;
            Description = description;
            Symbol = symbol;
            MeasurementCategoryId = measurementCategoryId;
            BaseMeasurementTypeId = baseMeasurementTypeId;
            BaseMultiplier = baseMultiplier;
            BaseMeasurementTypeKey = baseMeasurementTypeKey;
        }

    }
}
