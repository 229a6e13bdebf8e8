namespace ZenmeRex.Services.WebApiClients
{
    using ZenmeRex.ModelEntities;

    /// <summary>
    /// EeveeMeasurement Detail Response
    /// </summary>
    public class EeveeMeasurementDetailResponse : ResponseDto
    {
        /// <summary>
        /// Measurement Detail
        /// </summary>
        public EeveeMeasurementDetail measurementDetail { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public StatusCode? Status { get; set; }
    }
}
