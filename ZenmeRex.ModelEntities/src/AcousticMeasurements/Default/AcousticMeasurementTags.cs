/*
 * Tag record for one measurement detail. It holds gas and leak type, location, pressure with its
 * unit, manual leak and gas type strings, calibration status, action fields and references to
 * electrical, general and mechanical tag objects. Dispose is empty and does not dispose those
 * referenced tag objects.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementTags : IAcousticMeasurementTags
    {
        public string TagId { get; set; }

        public string AcousticMeasurementDetailId { get; set; }

        public string GasType { get; set; }

        public string LeakType { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// decimal? keeps a missing pressure null instead of zero; the unit is stored separately in
        /// PressureUnit.
        /// </summary>
        public decimal? Pressure { get; set; }

        public string PressureUnit { get; set; }

        public IAcousticMeasurementElectricalTags AcousticMeasurementElectricalTags { get; set; }

        public IAcousticMeasurementGeneralTags AcousticMeasurementGeneralTags { get; set; }
        /// <summary>
        /// Free-text values kept beside LeakType and GasType; this class does not choose between
        /// the two.
        /// </summary>
        public string ManualLeakType { get; set; }
        public string ManualGasType { get; set; }

        public AssetCalibrationStatus AssetCalibrationStatus { get; set; }

        public ActionRequired ActionRequired { get; set; }

        public ActionPriority ActionPriority { get; set; }

        public string ActionNotes { get; set; }

        public IAcousticMeasurementMechanicalTags AcousticMeasurementMechanicalTags { get; set; }

        public void Dispose()
        {
        }
    }
}
