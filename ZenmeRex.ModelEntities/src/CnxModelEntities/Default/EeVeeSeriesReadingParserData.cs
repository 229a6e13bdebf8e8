/*
 * A parsed series reading that also records when it was captured.
 */
using System;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    public class EeVeeSeriesReadingParserData : EeVeeParserData, IEeVeeSeriesReadingParserData
    {
        public DateTime CaptureDate { get; set; }
    }
}
