using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Class to define Resend mail response message
    /// </summary>
    /// <seealso cref="ZenmeRex.Services.WebApiClients.ResponseDto" />
    public class ResendMailResponseDto : ResponseDto
    {
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public string status { get; set; }
    }
}
