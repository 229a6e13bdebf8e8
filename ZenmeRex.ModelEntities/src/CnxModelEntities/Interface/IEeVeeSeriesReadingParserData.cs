/*
 * Parser data that also carries a capture date.
 */
using System;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface IEeVeeSeriesReadingParserData : IEeVeeParserData, IEeVeeBaseData
    {
        DateTime CaptureDate { get; set; }
    }
}
