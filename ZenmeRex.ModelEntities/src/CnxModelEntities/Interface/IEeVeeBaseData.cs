/*
 * Reading fields shared by detail and parser data: number, tag, time limit, duration, test
 * voltage, end reason and ramp flag.
 */
namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface IEeVeeBaseData
    {
        int ReadingNumber { get; set; }
        string ReadingTag { get; set; }
        string TimeLimit { get; set; }
        string TestDuration { get; set; }
        int TestVoltage { get; set; }
        string ReasonForTestEnd { get; set; }
        bool RampOn { get; set; }
    }
}
