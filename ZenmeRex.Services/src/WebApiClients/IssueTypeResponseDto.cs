namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    /// Issue Type ResponseDto
    /// </summary>
    public class IssueTypeResponseDto : ResponseDto
    {
        /// <summary>
        /// Issue types
        /// </summary>
        public List<string> data { get; set; }
    }
}
