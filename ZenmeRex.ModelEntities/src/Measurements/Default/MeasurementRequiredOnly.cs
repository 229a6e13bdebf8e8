/*
 * Extends MeasurementBaseData with a Preview byte array, which the property stores and returns as
 * the same reference without copying.
 */
using Catel.Data;
using Catel.IoC;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class MeasurementRequiredOnly:MeasurementBaseData, IMeasurementRequiredOnly
    { 
        private byte[] _preview;

		
        public byte[] Preview
        {
            get { return _preview; }
            set { _preview = value; }
        }
    }
}
