/*
 * Model record of discharge-type likelihoods. PdQId links it to its parent. It carries the same
 * seven values as the JSON-mapped DischargeTypeLikelyhood, under names without the underscore.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementPdQDischargeTypeLikelyhood : IAcousticMeasurementPdQDischargeTypeLikelyhood
    {
        public string PdQDischargeTypeLikelyhoodId { get; set; }

        public string PdQId { get; set; }

        /// <summary>
        /// Each likelihood is int?, so a discharge type that was never reported stays null rather
        /// than reading as zero.
        /// </summary>
        public int? DischargeTypeExternal { get; set; }

        public int? DischargeTypeInternal { get; set; }

        public int? DischargeTypeOther { get; set; }

        public int? DischargeTypeTracking { get; set; }

        public int? DischargeTypeCorona { get; set; }

        public int? DischargeTypeFloating { get; set; }

        public int? DischargeTypeSurface { get; set; }

        /// <summary>
        /// Empty: there are no resources to free.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
