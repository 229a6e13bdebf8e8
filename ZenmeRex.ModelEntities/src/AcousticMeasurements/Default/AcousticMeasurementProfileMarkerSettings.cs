/*
 * Marker settings record with an identifier and one flag for showing the centre point; Dispose
 * releases nothing.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementProfileMarkerSettings : IAcousticMeasurementProfileMarkerSettings
    {
        public string ProfileMarkerSettingsId { get; set; }

        public bool ShowCenterpoint { get; set; }

        public void Dispose()
        {
        }
    }
}
