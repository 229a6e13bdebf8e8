namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    /// for imports
    /// </summary>
    public class ReportsAPIResponseDto : ResponseDto
    {
        /// <summary>
        /// report list
        /// </summary>
        public List<ReportDTO> report { get; set; }

        /// <summary>
        /// count
        /// </summary>
        public int count { get; set; }
    }
}
