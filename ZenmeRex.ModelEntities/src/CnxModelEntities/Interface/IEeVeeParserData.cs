/*
 * Parsed reading data: the shared reading fields plus complex values for voltage, current,
 * resistance, capacitance, PI and DAR.
 */
namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface IEeVeeParserData : IEeVeeBaseData
    {
        ICnxComplexData Measured_Voltage { get; set; }

        ICnxComplexData Measured_Current { get; set; }

        ICnxComplexData Measured_Resistance { get; set; }

        ICnxComplexData Measured_Capacitance { get; set; }

        ICnxComplexData Measured_PI { get; set; }

        ICnxComplexData Measured_DAR { get; set; }
    }
}
