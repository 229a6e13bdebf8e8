namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    /// <summary>
    /// Insulation test data, with each quantity held as a raw number, a display string, a magnitude
    /// and a unit.
    /// </summary>
    public interface IInsulationMeasurementData : IBasicMeasurementData
    {
        /// <summary>
        /// Gets the capacitance value and unit needed to display the capacitance to two decimal places.
        /// </summary>
        string Capacitance { get; set; }

        /// <summary>
        /// Gets the capacitance value.
        /// This may include a magnitude prefix (e.g. 'm').
        /// </summary>
        string CapacitanceValue { get; set; }

        /// <summary>
        /// Gets the capacitance unit.
        /// This excludes the magnitude prefix (e.g. the 'm').
        /// </summary>
        string CapacitanceUnit { get; set; }

        /// <summary>
        /// Graph values go with the graph magnitudes used to draw the waveforms.
        /// </summary>
        double CurrentGraphValue { get; set; }


        /// <summary>
        /// Raw current; CurrentDisplayValue holds the text form with its unit.
        /// </summary>
        double CurrentValue { get; set; }

        /// <summary>
        /// Gets the current value and unit needed to display the current to two decimal places.
        /// </summary>
        string CurrentDisplayValue { get; set; }

        /// <summary>
        /// Gets the current unit.
        /// </summary>
        string CurrentUnit { get; set; }

        /// <summary>
        /// Gets the current magnitude.
        /// </summary>
        string CurrentMagnitude { get; set; }

        /// <summary>
        /// Gets the display magnitude of current.
        /// Used for displaying current on waveforms.
        /// </summary>
        string CurrentGraphMagnitude { get; set; }

        /// <summary>
        /// Gets the resistance value to two decimal places.
        /// </summary>
        double ResistanceValue { get; set; }

        /// <summary>
        /// Gets the resistance value needed to display the resistance to two decimal places.
        /// </summary>
        string ResistanceDisplayValue { get; set; }

        /// <summary>
        /// Resistance scaled to ResistanceGraphMagnitude for plotting.
        /// </summary>
        double ResistanceGraphValue { get; set; }

        /// <summary>
        /// Gets the resistance magnitude.
        /// </summary>
        string ResistanceMagnitude { get; set; }

        /// <summary>
        /// Gets the resistance magnitude.
        /// Used for displaying resistance on waveforms.
        /// </summary>
        string ResistanceGraphMagnitude { get; set; }

        /// <summary>
        /// Gets the resistance unit.
        /// </summary>
        string ResistanceUnit { get; set; }

        /// <summary>
        /// Gets the voltage value to two decimal places.
        /// </summary>
        double VoltageGraphValue { get; set; }


        /// <summary>
        /// Gets the voltage.
        /// </summary>
        double VoltageValue { get; set; }

        /// <summary>
        /// Gets the voltage value needed to display the voltage to two decimal places.
        /// </summary>
        string VoltageDisplayValue { get; set; }

        /// <summary>
        /// Gets the magnitude of voltage.
        /// </summary>
        string VoltageMagnitude { get; set; }

        /// <summary>
        /// Gets the display magnitude of voltage.
        /// Used for displaying voltage on waveforms.
        /// </summary>
        string VoltageGraphMagnitude { get; set; }

        /// <summary>
        /// Gets the voltage unit.
        /// </summary>
        string VoltageUnit { get; set; }

        /// <summary>
        /// Test ratios held as preformatted text.
        /// </summary>
        string DAR { get; set; }
        string PI { get; set; }

        /// <summary>
        /// Test settings held as display strings here, while the test record keeps them as nullable
        /// values.
        /// </summary>
        string Ramp { get; set; }

        string TestDuration { get; set; }

        string TestEnded { get; set; }

        string TestTag { get; set; }
        /// <summary>
        /// Display form of the test time limit.
        /// </summary>
        string TimeLimit { get; set; }

        /// <summary>
        /// Gets the voltage condition.
        /// </summary>
        string TestConditionVoltage { get; set; }

        /// <summary>
        /// Free text shown with the measurement.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Filled by the implementer; callers do not replace the list.
        /// </summary>
        System.Collections.Generic.IList<ITextNoteData> TextNotes { get; }
    }
}
