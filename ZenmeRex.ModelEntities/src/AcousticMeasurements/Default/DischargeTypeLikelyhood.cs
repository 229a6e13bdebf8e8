/*
 * JSON shape of discharge-type likelihoods: seven nullable ints, each bound through JsonProperty
 * to an underscored key that matches the property name. The same values appear on
 * AcousticMeasurementPdQDischargeTypeLikelyhood without the underscore.
 */
using Newtonsoft.Json;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class DischargeTypeLikelyhood
    {
        /// <summary>
        /// The explicit key keeps the JSON name fixed even if the property is renamed. A missing
        /// key leaves the value null.
        /// </summary>
        [JsonProperty("DischargeType_External")]
        public int? DischargeType_External { get; set; }

        [JsonProperty("DischargeType_Internal")]
        public int? DischargeType_Internal { get; set; }

        [JsonProperty("DischargeType_Other")]
        public int? DischargeType_Other { get; set; }

        [JsonProperty("DischargeType_Tracking")]
        public int? DischargeType_Tracking { get; set; }

        [JsonProperty("DischargeType_Corona")]
        public int? DischargeType_Corona { get; set; }

        [JsonProperty("DischargeType_Floating")]
        public int? DischargeType_Floating { get; set; }

        [JsonProperty("DischargeType_Surface")]
        public int? DischargeType_Surface { get; set; }
    }
}
