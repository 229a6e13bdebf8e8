/*
 * A parsed EeVee reading: the base reading fields plus six measured quantities. Each quantity is
 * an ICnxComplexData carrying a state, magnitude, unit, value and display text, and here DAR and
 * PI are complex data too.
 */
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    public class EeVeeParserData : EeVeeBaseData, IEeVeeParserData
    {
        public ICnxComplexData Measured_Capacitance { get; set; }

        public ICnxComplexData Measured_Current { get; set; }

        public ICnxComplexData Measured_DAR { get; set; }

        public ICnxComplexData Measured_PI { get; set; }

        public ICnxComplexData Measured_Resistance { get; set; }

        public ICnxComplexData Measured_Voltage { get; set; }
    }
}
