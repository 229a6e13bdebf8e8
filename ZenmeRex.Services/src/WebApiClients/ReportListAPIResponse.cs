namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Response coming from the DELETE report API
    /// </summary>
    public class ReportListAPIResponse : ResponseDto
    {
        /// <summary>
        /// single report object
        /// </summary>
        public ReportDTO report { get; set; }
    }
}
