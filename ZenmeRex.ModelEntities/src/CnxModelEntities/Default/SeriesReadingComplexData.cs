using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.Utils;
using System;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    /// <summary>
    /// Class SeriesReadingComplexData.
    /// Implements the <see cref="ZenmeRex.ModelEntities.CnxModelEntities.Interface.ISeriesReadingComplexData" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.CnxModelEntities.Interface.ISeriesReadingComplexData" />
    public class SeriesReadingComplexData : CnxComplexData, ISeriesReadingComplexData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesReadingComplexData"/> class.
        /// </summary>
        /// <param name="stateCode">The state code value of the measurement.</param>
        /// <param name="magnitude">Unit of the Magnitude.</param>
        /// <param name="unit">The measured unit.</param>
        /// <param name="value">The measured value.</param>
        /// <param name="captureDate">The capture date.</param>
        public SeriesReadingComplexData(EeVeeStateCode stateCode,string magnitude, string unit, double value, DateTime captureDate) : base(stateCode, magnitude,unit,value)
        {
            // The base constructor stores the state code, magnitude, unit and value, so only the
            // capture date is set here. CaptureDate stays settable, so a reading can be given a
            // new capture date after it is built.
            CaptureDate = captureDate;
        }

        /// <summary>
        /// Gets the capture date.
        /// </summary>
        /// <value>The capture date.</value>
        public DateTime CaptureDate { get; set; }
    }
}
