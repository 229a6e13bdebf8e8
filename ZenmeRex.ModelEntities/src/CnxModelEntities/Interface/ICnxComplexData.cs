/*
 * Describes one measured quantity of a detail: its state code, magnitude text, numeric value, unit
 * and display string.
 */
using ZenmeRex.Utils;


namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface ICnxComplexData
    {
        string MeasurementDetailId { get; set; }

        EeVeeStateCode StateCode { get; set; }

        string Magnitude { get; set; }

        double Value { get; set; }

        string Unit { get; set; }

        string DisplayValue { get; set; }
    }
}
