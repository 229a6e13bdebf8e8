/*
 * JSON mapping of sound-source results: distance to the source with its unit and variance, a
 * normalisation distance, frequency peaks, and the units for peaks and sound pressure level. The
 * camelCase keys are set through JsonProperty.
 */
using Newtonsoft.Json;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class MecQSoundSources
    {
        [JsonProperty("distanceToSource")]
        public double DistanceToSource { get; set; }

        [JsonProperty("distanceUnit")]
        public string DistanceUnit { get; set; }

        [JsonProperty("distanceVariance")]
        public double DistanceVariance { get; set; }

        /// <summary>
        /// Jagged array in which each inner array is one entry; this type does not fix the inner
        /// length. If the key is absent, the property stays null.
        /// </summary>
        [JsonProperty("frequencyPeaks")]
        public double[][] FrequencyPeaks { get; set; }

        [JsonProperty("normalisationDistance")]
        public double NormalisationDistance { get; set; }

        [JsonProperty("soundSourcesFrequencyPeakUnit")]
        public string SoundSourcesFrequencyPeakUnit { get; set; }

        [JsonProperty("soundSourcesSoundPressureLevelUnit")]
        public string SoundSourcesSoundPressureLevelUnit { get; set; }
    }
}
