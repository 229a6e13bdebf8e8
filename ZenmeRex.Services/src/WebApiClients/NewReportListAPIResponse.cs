namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    /// Response coming from the new GET report API
    /// </summary>
    public class NewReportListAPIResponse : ResponseDto
    {
        /// <summary>
        /// list of report object
        /// </summary>
        public List<ReportDTO> report { get; set; }

        /// <summary>
        /// Modified Since Time
        /// </summary>
        public long? lastModified { get; set; }

        /// <summary>
        /// COunt
        /// </summary>
        public int? count { get; set; }
    }
}
