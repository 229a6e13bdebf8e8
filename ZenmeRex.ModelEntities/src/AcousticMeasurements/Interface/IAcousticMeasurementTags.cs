/*
 * Tags of one measurement detail: gas and leak type with manual variants, location, pressure and
 * unit, action and calibration fields, and nested electrical, general and mechanical tag records.
 */
using ZenmeRex.Utils;
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementTags : IDisposable
    {
        string TagId { get; set; }
        string AcousticMeasurementDetailId { get; set; }
        string GasType { get; set; }
        string LeakType { get; set; }
        string Location { get; set; }
        /// <summary>
        /// Decimal and nullable, so a pressure can be left unset.
        /// </summary>
        decimal? Pressure { get; set; }
        string PressureUnit { get; set; }
        IAcousticMeasurementElectricalTags AcousticMeasurementElectricalTags { get; set; }
        IAcousticMeasurementGeneralTags AcousticMeasurementGeneralTags { get; set; }
        /// <summary>
        /// ManualLeakType and ManualGasType sit beside LeakType and GasType as separate strings.
        /// </summary>
        string ManualLeakType { get; set; }
        string ManualGasType { get; set; }
        AssetCalibrationStatus AssetCalibrationStatus { get; set; }
        ActionRequired ActionRequired { get; set; }
        ActionPriority ActionPriority { get; set; }
        string ActionNotes { get; set; }
        IAcousticMeasurementMechanicalTags AcousticMeasurementMechanicalTags { get; set; }
    }
}
