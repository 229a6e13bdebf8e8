namespace ZenmeRex.Services.WebApiClients
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request panel - Error report or Send Feedback or Technical support
    /// </summary>
    public class FeedbackDetailsDTO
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
    }
}
