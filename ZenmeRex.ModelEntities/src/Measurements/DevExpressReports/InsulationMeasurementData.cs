/*
 * Holds one insulation test for report output. Each quantity appears in several forms, such as a
 * numeric value, a display string, magnitude text, a graph value and a unit. All of these are set
 * independently, so nothing keeps them consistent. Test settings and results such as PI, DAR, ramp
 * and time limit are plain strings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class InsulationMeasurementData : IInsulationMeasurementData
    {
        public InsulationMeasurementData()
        {
        }

        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime CaptureDate { get; set; }
        public byte[] Preview { get; set; }
        public string MeasurementId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string TestTag { get; set; }
        public double ResistanceValue { get; set; }
        public string ResistanceDisplayValue { get; set; }
        public double ResistanceGraphValue { get; set; }
        public string ResistanceMagnitude { get; set; }
        public string ResistanceGraphMagnitude { get; set; }
        public string ResistanceUnit { get; set; }
        public double VoltageGraphValue { get; set; }
        public string VoltageMagnitude { get; set; }
        public string VoltageGraphMagnitude { get; set; }
        public double VoltageValue { get; set; }
        public string VoltageDisplayValue { get; set; }
        public string VoltageUnit { get; set; }
        public double CurrentValue { get; set; }
        public string CurrentDisplayValue { get; set; }
        public string CurrentMagnitude { get; set; }
        public string CurrentGraphMagnitude { get; set; }
        public string CurrentUnit { get; set; }
        public double CurrentGraphValue { get; set; }
        public string TestDuration { get; set; }
        /// <summary>
        /// Capacitance is kept in three strings, CapacitanceValue, CapacitanceUnit and Capacitance,
        /// and each is set separately.
        /// </summary>
        public string CapacitanceValue { get; set; }
        public string CapacitanceUnit { get; set; }
        public string Capacitance { get; set; }
        public string PI { get; set; }
        public string DAR { get; set; }
        public string TestConditionVoltage { get; set; }
        public string Ramp { get; set; }
        public string TimeLimit { get; set; }
        public string TestEnded { get; set; }

        /// <summary>
        /// Derived from ModifiedDate and skipped by Newtonsoft.Json, so it is neither written nor
        /// read.
        /// </summary>
        [JsonIgnore]
        public DateTime PreviewDate => ModifiedDate;
        public IList<ITextNoteData> TextNotes { get; set; }

        /// <summary>
        /// Empty: disposing releases nothing, and Preview and TextNotes keep their references.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
