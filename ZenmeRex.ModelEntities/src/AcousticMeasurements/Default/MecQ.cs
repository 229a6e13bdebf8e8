/*
 * JSON root whose soundSources key is read into a MecQSoundSources object.
 */
using Newtonsoft.Json;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class MecQ
    {
        [JsonProperty("soundSources")]
        public MecQSoundSources MecQSoundSources { get; set; }
    }
}
