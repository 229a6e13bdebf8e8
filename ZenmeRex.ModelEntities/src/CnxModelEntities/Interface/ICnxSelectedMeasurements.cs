/*
 * Extends the selected measurement id and type with a capture date, name and duration, and with
 * voltage, current and resistance readings.
 */
using ZenmeRex.ModelEntities.BaseMeasurementData;
using System;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface ICnxSelectedMeasurements : ISelectedMeasurements
    {
        DateTime DateCaptured { get; set; }

        string OriginalName { get; set; }

        string TestDuration { get; set; }

        /// <summary>
        /// Each reading is a string value, with its unit held in a separate string.
        /// </summary>
        string MeasuredVoltage { get; set; }

        string MeasuredVoltageUnit { get; set; }

        string MeasuredCurrent { get; set; }

        string MeasuredCurrentUnit { get; set; }

        string MeasuredResistance { get; set; }

        string MeasuredResistanceUnit { get; set; }
    }
}
