/*
 * Status code and error text pair; neither property carries a JsonProperty name.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace BriviFen.Models.Response
{
    public class ErrorResponse
    {
        public int StatusCode { get; set; }

        public string Error { get; set; }
    }
}
