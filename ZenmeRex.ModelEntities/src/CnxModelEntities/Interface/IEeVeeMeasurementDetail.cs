/*
 * Combines the base detail, the base data and the shared reading fields with complex voltage,
 * current, resistance and capacitance values, series readings and environment values.
 */
using ZenmeRex.ModelEntities.BaseMeasurementData;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface IEeVeeMeasurementDetail : IBaseMeasurementDetail, IZenmeRexBaseData, IEeVeeBaseData
    {
        ICnxComplexData Measured_Voltage { get; set; }

        ICnxComplexData Measured_Current { get; set; }

        ICnxComplexData Measured_Resistance { get; set; }

        ICnxComplexData Measured_Capacitance { get; set; }

        /// <summary>
        /// PI and DAR are plain strings here, while the parser data holds them as complex values.
        /// </summary>
        string Measured_PI { get; set; }

        string Measured_DAR { get; set; }

        string DeviceModelName { get; set;}

        IList<ISeriesReadingComplexData> Measured_SeriesReading { get; set; }

        double TemperatureCompensation { get; set; }

        double Humidity { get; set; }
    }
}
