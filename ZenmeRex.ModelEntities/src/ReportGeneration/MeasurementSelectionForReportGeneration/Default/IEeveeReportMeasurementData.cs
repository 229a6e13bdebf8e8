/*
 * Defines two report data shapes. One is a measurement row that extends the shared base with a
 * capture date, model, tag and measured readings. The other is a separate test-results row that
 * does not extend the base.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default
{
    using System;

    public interface IEeveeReportMeasurementData: IReportMeasurementsBaseData
    {
        DateTime CaptureDate { get; set; }
        string ModelName { get; set; }
        string ReadingTag { get; set; }
        string TestDuration { get; set; }
        /// <summary>
        /// Each reading is a value string paired with a unit string, so an implementation must set
        /// both for the pair to print together. The values stay as text, not numbers.
        /// </summary>
        string MeasuredResistanceValue { get; set; }
        string MeasuredResistanceUnit { get; set; }
        string MeasuredVoltageValue { get; set; }
        string MeasuredVoltageUnit { get; set; }
        string MeasuredCurrentValue { get; set; }
        string MeasuredCurrentUnit { get; set; }
    }

    public interface IEeveeTestResultsTableReportData
    {
        string TestTag { get; set; }

        string MeasuredResistance { get; set; }
        string MeasuredResistanceUnit { get; set; }

        string MeasuredVoltage { get; set; }
        string MeasuredVoltageUnit { get; set; }

        string MeasuredCurrent { get; set; }
        string MeasuredCurrentUnit { get; set; }

        string TestDuration { get; set; }

        string MeasuredCapacitance { get; set; }
        string MeasuredCapacitanceUnit { get; set; }

        string MeasuremedPI { get; set; }
        string MeasuremedDAR { get; set; }
        string Voltage { get; set; }

        string Ramp { get; set; }
        string TimeLimit { get; set; }
        string TestEnded { get; set; }
    }
}
