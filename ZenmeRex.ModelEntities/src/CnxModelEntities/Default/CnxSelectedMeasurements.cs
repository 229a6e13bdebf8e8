/*
 * Extends SelectedMeasurements with a capture date, an original name and a test duration. The
 * measured voltage, current and resistance are each held as a string, with the unit kept in a
 * separate string property.
 */
using System;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    public class CnxSelectedMeasurements : SelectedMeasurements, ICnxSelectedMeasurements
    {
        public DateTime DateCaptured { get; set; }

        public string OriginalName { get; set; }

        public string TestDuration { get; set; }

        public string MeasuredVoltage { get; set; }

        public string MeasuredCurrent { get; set; }

        /// <summary>
        /// This string carries no unit; the unit is in MeasuredResistanceUnit.
        /// </summary>
        public string MeasuredResistance { get; set; }

        public string MeasuredCurrentUnit { get; set; }

        public string MeasuredResistanceUnit { get; set; }

        public string MeasuredVoltageUnit { get; set; }
    }
}
