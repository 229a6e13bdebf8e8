namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Request panel for crash report
    /// </summary>
    public class ErrorReportDetailsDTO
    {
        /// <summary>
        /// Email Address  
        /// </summary>
        public string emailAddr { get; set; }

        /// <summary>
        /// Issue type  
        /// </summary>
        public string issueType { get; set; }

        /// <summary>
        /// App version  
        /// </summary>
        public string appVersion { get; set; }

        /// <summary>
        /// Os version
        /// </summary>
        public string osVersion { get; set; }

        /// <summary>
        /// Model of mobile device
        /// </summary>
        public string model { get; set; }

        /// <summary>
        /// Copy email to user 
        /// </summary>
        public bool copyToUser { get; set; }

        /// <summary>
        /// Error details  
        /// </summary>
        public string detailInfo { get; set; }

        /// <summary>
        /// Report type
        /// </summary>
        public string reportType { get; set; }

        /// <summary>
        /// Download links
        /// </summary>
        public string[] downloadlink { get; set; }
    }
}
