/*
 * A measurement detail that adds the EeVee reading fields to BaseMeasurementDetail. C# allows only
 * one base class, so the IEeVeeBaseData members are declared again in the region below.
 * Capacitance, current, resistance and voltage are ICnxComplexData, while DAR and PI are plain
 * strings here.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    public class EeVeeMeasurementDetail : BaseMeasurementDetail, IEeVeeMeasurementDetail
    {
        #region IEeVeeBaseData

        public bool RampOn { get; set; }

        public int ReadingNumber { get; set; }

        public string ReadingTag { get; set; }

        public string ReasonForTestEnd { get; set; }

        public string TestDuration { get; set; }

        public int TestVoltage { get; set; }

        public string TimeLimit { get; set; }
        #endregion
        public ICnxComplexData Measured_Capacitance { get; set; }

        public ICnxComplexData Measured_Current { get; set; }

        public ICnxComplexData Measured_Resistance { get; set; }

        public ICnxComplexData Measured_Voltage { get; set; }

        public string Measured_DAR { get; set; }

        public string Measured_PI { get; set; }

        public string DeviceModelName { get; set; }

        /// <summary>
        /// The constructor does not create this list, so it stays null until a caller assigns one.
        /// </summary>
        public IList<ISeriesReadingComplexData> Measured_SeriesReading { get; set; } 

        public double TemperatureCompensation { get; set; }
        public double Humidity { get; set; }
    }
}
