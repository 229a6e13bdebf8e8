/*
 * Plain set of numeric camera register values with its own id, reached from an instrument through
 * its AcousticMeasurementCameraRegisters property.
 */
namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementCameraRegisters
    {
        string AcousticMeasurementCameraRegistersId { get; set; }
        double AECPKEXPOSURE0 { get; set; }
        double AECPKEXPOSURE1 { get; set; }
        double AECPKEXPOSURE2 { get; set; }
        double AECPKMANUAL { get; set; }
        double AECPKREALGAIN0 { get; set; }
        double AECPKREALGAIN1 { get; set; }

    }
}
