/*
 * Property bag for one measurement test; the nullable number, ramp, time limit, duration and end
 * reason may each be null, so readers must handle missing values.
 */
using ZenmeRex.Base.Default;
using System;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class MeasurementTest : ZenmeRexSavableModelBase, IMeasurementTest
    {
        public string MeasTestId { get; set; }
        public string TestDesc { get; set; }
        public int? TestNum { get; set; }
        public bool? Ramp { get; set; }
        public int? TimeLimit { get; set; }
        public int? TestDuration { get; set; }
        public short? TestEndReason { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ObjectStatusId { get; set; }
        public ZenmeRex.ModelEntities.ObjectStatus ObjectStatus { get; set; }
    }
}
