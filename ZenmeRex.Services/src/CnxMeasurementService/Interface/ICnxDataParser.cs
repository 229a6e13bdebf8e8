using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using System.Collections.Generic;

namespace ZenmeRex.Services.CnxMeasurementService.Interface
{
    /// <summary>
    /// Data Parser service
    /// </summary>
    public interface ICnxDataParser
    {
        /// <summary>
        /// Method to prepare basic (non-series) data
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        IList<IEeVeeParserData> PrepareEeVeeData(string stream);

        /// <summary>
        /// Method to prepare series data
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        IEeVeeSeriesReadingParserData PrepareSeriesEeVeeData(string stream);
    }
}
