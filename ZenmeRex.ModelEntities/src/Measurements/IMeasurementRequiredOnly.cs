/*
 * Extends IMeasurementBaseData with a settable preview image held as raw bytes.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IMeasurementRequiredOnly : IMeasurementBaseData
    {
        byte[] Preview { get; set; }
    }
}
