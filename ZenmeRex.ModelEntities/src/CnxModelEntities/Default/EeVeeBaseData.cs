/*
 * Reading fields shared by parsed EeVee data: ramp flag, reading number and tag, end reason,
 * duration, test voltage and time limit.
 */
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    public class EeVeeBaseData : IEeVeeBaseData
    {
        public bool RampOn { get; set; }

        public int ReadingNumber { get; set; }

        public string ReadingTag { get; set; }

        public string ReasonForTestEnd { get; set; }

        public string TestDuration { get; set; }

        public int TestVoltage { get; set; }

        public string TimeLimit { get; set; }
    }
}
