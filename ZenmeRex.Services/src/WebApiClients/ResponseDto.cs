using System.Net;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration;
using RestSharp;


namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Authentication response DTO is an abstract class which contains common properties related to response which needs to be extended with .
    /// Different response type models.
    /// </summary>
    public abstract class ResponseDto
    {
        /// <summary>
        /// Hides nothing, but ResendMailResponseDto declares its own string status, which hides
        /// this one.
        /// </summary>
        public StatusCode status { get; set; }
        /// <summary>
        /// Filled in from the HTTP response by WebApiClient, not from the JSON body.
        /// </summary>
        public HttpStatusCode httpStatusCode { get; set; }
        public string message { get; set; }
    }
}
