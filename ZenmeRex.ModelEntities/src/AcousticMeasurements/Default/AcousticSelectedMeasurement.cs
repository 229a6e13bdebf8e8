/*
 * Selected-measurement entry from SelectedMeasurements with an added Preview byte array.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticSelectedMeasurement : SelectedMeasurements, IAcousticSelectedMeasurement
    {
        public byte[] Preview { get; set; }
    }
}
