using System;
using System.Net;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Http response failus call
    /// </summary>
    public class HttpResponseFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpResponseFailedException"/> class.
        /// </summary>
        /// <param name="httpStatusCode">The HTTP status code.</param>
        public HttpResponseFailedException(HttpStatusCode httpStatusCode)
        {
            // Only the status code is kept. No message reaches the base constructor, so Message
            // shows the default Exception text, not the status.
            HttpStatusCode = httpStatusCode;
        }

        /// <summary>
        /// Gets the HTTP status code.
        /// </summary>
        /// <value>
        /// The HTTP status code.
        /// </value>
        public HttpStatusCode HttpStatusCode { get; private set; }
    }
}
