/*
 * Describes a selected measurement: its id and name, modification time, center, hot and cold point
 * temperatures, and a preview.
 */
using System;

namespace ZenmeRex.ModelEntities.Assets
{
    public interface ISelectedMeasurement
    {
        DateTime ModifiedDateTime { get; set; }

        double CenterPointTemperature { get; set; }

        double HotPointTemperature { get; set; }

        double ColdPointTemperature { get; set; }

        /// <summary>
        /// Raw bytes; this interface fixes no image format for them.
        /// </summary>
        byte[] Preview { get; set; }

        string MeasurementId { get; set; }

        string MeasuremetName { get; set; }
    }
}
