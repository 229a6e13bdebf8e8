/*
 * Mechanical tag record made up of an identifier, an optional base rotational frequency, a
 * component value and a severity value.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementMechanicalTags : IAcousticMeasurementMechanicalTags
    {
        public string MechanicalTagsId { get; set; }

        /// <summary>
        /// Nullable, so an unset rotational frequency stays distinguishable from a real value of
        /// zero.
        /// </summary>
        public int? BaseRotationalFrequency { get; set; }

        public MechanicalComponent MechanicalComponent { get; set; }

        public Severity Severity { get; set; }

        /// <summary>
        /// Empty: this class holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
