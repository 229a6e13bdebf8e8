/*
 * JSON mapping of operating conditions, with camelCase keys set through JsonProperty. Its
 * properties match AcousticMeasurementProfileOpConditionSettings name for name: this class fixes
 * the serialized form, and that one is the profile model.
 */
using Newtonsoft.Json;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class OperatingCondition
    {
        /// <summary>
        /// Non-nullable double: an absent key leaves 0, so a zero cost cannot be told apart from a
        /// missing one.
        /// </summary>
        [JsonProperty("costsOfElectricity")]
        public double CostsOfElectricity { get; set; }

        [JsonProperty("costsOfGas")]
        public double CostsOfGas { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("operatingPressure")]
        public double OperatingPressure { get; set; }

        [JsonProperty("operatingPressureUnit")]
        public string OperatingPressureUnit { get; set; }

        [JsonProperty("operatingConditionsDecimals")]
        public int OperatingConditionsDecimals { get; set; }

        [JsonProperty("operatingFrequencyPDQ")]
        public string OperatingFrequencyPDQ { get; set; }

        [JsonProperty("operatingHoursPerYear")]
        public double OperatingHoursPerYear { get; set; }

        [JsonProperty("ratioOfPowerToFlowRate")]
        public double RatioOfPowerToFlowRate { get; set; }

        /// <summary>
        /// Display flags read as false when their key is absent.
        /// </summary>
        [JsonProperty("showCostsPerYear")]
        public bool ShowCostsPerYear { get; set; }

        [JsonProperty("showLeakQScale")]
        public bool ShowLeakQScale { get; set; }

        [JsonProperty("showLeakRate")]
        public bool ShowLeakRate { get; set; }
    }
}
