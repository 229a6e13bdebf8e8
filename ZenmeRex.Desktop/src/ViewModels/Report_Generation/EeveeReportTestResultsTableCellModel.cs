/*
 * Builds one Test Results table row for an EEVE report by copying a test-results record into
 * display strings and joining measured values with their units.
 */
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    /// <summary>
    /// Class to hold values for each cell on Test Results table
    /// </summary>
    public class EeveeReportTestResultsTableCellModel
    {
        public EeveeReportTestResultsTableCellModel(IEeveeTestResultsTableReportData model)
        {
            // Description always starts empty and is not taken from the model.
            Description = string.Empty;
            TestTag = model.TestTag;
            // A measured value gets its unit only when it is non-empty; otherwise the property
            // keeps its string.Empty initializer. For example, resistance "12.5" with unit "MOhm"
            // gives "12.5MOhm", and an empty resistance gives "".
            if (!string.IsNullOrEmpty(model.MeasuredResistance))
            {
                Ohms = model.MeasuredResistance + model.MeasuredResistanceUnit;
            }

            if (!string.IsNullOrEmpty(model.MeasuredVoltage))
            {
                VDC = model.MeasuredVoltage + model.MeasuredVoltageUnit;
            }
            if (!string.IsNullOrEmpty(model.MeasuredCurrent))
            {
                ADC = model.MeasuredCurrent + model.MeasuredCurrentUnit;
            }
            TestDuration = model.TestDuration;
            if (!string.IsNullOrEmpty(model.MeasuredCapacitance))
            {
                Capacit = model.MeasuredCapacitance + model.MeasuredCapacitanceUnit;
            }
            Pi = model.MeasuremedPI;
            Dar = model.MeasuremedDAR;
            // VoltageUnit already holds the localized VAC string here, because property
            // initializers run before the constructor body; a null model voltage yields just the
            // unit.
            Voltage = model.Voltage + VoltageUnit;
            Ramp = model.Ramp;
            TimeLimit = model.TimeLimit;
            TestEnded = model.TestEnded;
        }

        public string TestTag { get; set; }
        public string Description { get; set; }
        public string Ohms { get; set; } = string.Empty;
        public string VDC { get; set; } = string.Empty;
        public string ADC { get; set; } = string.Empty;
        public string TestDuration { get; set; }
        public string Capacit { get; set; } = string.Empty;
        public string Pi { get; set; }
        public string Dar { get; set; }
        public string Voltage { get; set; }
        public string VoltageUnit { get; set; } = LanguageLookup.GetString("VAC");
        public string Ramp { get; set; }
        public string TimeLimit { get; set; }
        public string TestEnded { get; set; }
    }
}
