/*
 * Holds one measurement's readings and test results, as carried by EeveeMeasurementDetailResponse:
 * a series of detail readings, four single readings (primary, secondary, tertiary, capacitance),
 * and test data such as range, time limit, duration and the reason the test ended.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    public class EeveeMeasurementDetail
    {
        public List<MeasurementDetailDto> seriesReading { get; set; }
        public MeasurementDetailDto primaryReading { get; set; }
        public MeasurementDetailDto secondaryReading { get; set; }
        public MeasurementDetailDto tertiaryReading { get; set; }
        public MeasurementDetailDto capacitanceReading { get; set; }
        public string rampStatus { get; set; }
        public int eeveeTestRange { get; set; }
        public string timeLimit { get; set; }
        public string duration { get; set; }
        public ReasonForTestEnd endedBy { get; set; }
        public string tagName { get; set; }
        /// <summary>
        /// These dates are nullable longs, so a missing value stays null rather than becoming zero.
        /// </summary>
        public long? createdDate { get; set; }
        public long? modifiedDate { get; set; }
        public string eeveeMeasDetailId { get; set; }
        public string piResult { get; set; }
        public string darResult { get; set; }
        public string temparatureCompansation { get; set; }
        public string humidity { get; set; }
    }
}
