/*
 * Scale settings record holding an identifier and a show-scale flag; Dispose is empty.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementProfileScaleSettings : IAcousticMeasurementProfileScaleSettings
    {
        public string ProfileScaleSettingsId { get; set; }

        public bool ShowScale { get; set; }
        public void Dispose()
        {

        }
    }
}
