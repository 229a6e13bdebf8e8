/*
 * Declares generic REST request methods that send a resource path under a base URL with an HTTP
 * method, optional headers and an optional body. Every response type must derive from ResponseDto
 * and have a parameterless constructor.
 */
using RestSharp;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Defines a web api client
    /// </summary>
    public interface IWebApiClient
    {
        /// <summary>
        /// The asynchronous form returns a task of the response and has no throw-on-failure option.
        /// </summary>
        Task<TResponseData> SendRequestAsync<TResponseData>(string url, string resource, Method method,
            IDictionary<string, string> headers = null, object data = null)
            where TResponseData : ResponseDto, new();

        /// <summary>
        /// The blocking form adds throwOnRequestFailed, which defaults to false, so callers opt in
        /// to exceptions on a failed request.
        /// </summary>
        TResponseData SendRequest<TResponseData>(string url, string resource, Method method, IDictionary<string, string> headers = null,
            object data = null, bool throwOnRequestFailed = false) where TResponseData : ResponseDto, new();
    }
}
