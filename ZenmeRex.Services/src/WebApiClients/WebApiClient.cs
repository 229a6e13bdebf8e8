using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Sends REST calls through RestSharp and maps the JSON reply onto a ResponseDto subtype.
    /// Failures are logged and come back as null, except an HttpResponseFailedException, which the
    /// sync path can rethrow.
    /// </summary>
    public class WebApiClient : IWebApiClient
    {
        /// <summary>
        /// Supplies the RestClient and RestRequest instances, so tests can pass their own creator
        /// through the internal constructor.
        /// </summary>
        private readonly IWebApiClientViewModelCreator _webApiClientViewModelCreator;

        /// <summary>
        /// Accepts only text that is wrapped in braces or brackets and also parses as JSON. A bare
        /// JSON value such as "42" or "\"text\"" is rejected even though it is valid JSON.
        /// </summary>
        private bool ValidateJsonData(string jsonData)
        {
            // Trimming first lets leading or trailing whitespace pass the bracket checks.
            jsonData = jsonData.Trim();
            if (((jsonData.StartsWith("{") && jsonData.EndsWith("}")) || //For object
                 (jsonData.StartsWith("[") && jsonData.EndsWith("]"))))
            {
                try
                {
                    // The parse result is thrown away; the call only proves the text is well
                    // formed. For example "{a:" passes the bracket test but fails here unless it
                    // ends with "}".
                    JToken.Parse(jsonData);
                    return true;
                }
                catch (JsonReaderException ex)
                {
                    ZenmeRexLogger.Logger.LogException("ValidateJsonData1", ex);
                    return false;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("ValidateJsonData2", ex); //some other exception
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks weather data object is not null and flake json string of it is valid schema.
        /// Also, if above both criteria matches, it adds the generated JSON schema to current <see cref="IRestRequest"/>
        /// </summary>
        /// <param name="request"> </param>
        /// <param name="data">Data object</param>
        /// <returns>
        /// Returns <c>true</c> if criteria is matched.
        /// Returns <c>false</c> otherwise.
        /// </returns>
        private bool IsRequestBodyAdded(object data, IRestRequest request)
        {
            // Serializing a null object gives "null", which fails the bracket check, so a null
            // body is refused here instead of being sent.
            var jsonData = JsonConvert.SerializeObject(data);
            if (!string.IsNullOrEmpty(jsonData))
            {
                if (ValidateJsonData(jsonData))
                {
                    // RestSharp treats the first argument as the content type when the parameter
                    // type is RequestBody. The JSON string goes out as the raw body.
                    request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Checks weather the string form of the data object is not empty.
        /// If so, it adds each property of the data object as a parameter to current <see cref="IRestRequest"/>
        /// </summary>
        /// <param name="request"> </param>
        /// <param name="data">Data object</param>
        /// <returns>
        /// Returns <c>true</c> if criteria is matched.
        /// Returns <c>false</c> otherwise.
        /// </returns>
        private bool IsRequestBodyAddedForApple(object data, IRestRequest request)
        {

            // Sends each top-level property as a separate parameter instead of one JSON body, for
            // the one endpoint that SendRequestAsync routes here.
            if (!string.IsNullOrEmpty(data.ToString()))
            {
                // The cast requires a JObject. Any other type throws an InvalidCastException,
                // which SendRequestAsync's outer catch logs, and the call then returns null.
                var values = (JObject)data;
                foreach (var item in values)
                {
                    // Nested values are flattened with ToString, so an object or array property
                    // arrives as its JSON text.
                    request.AddParameter(item.Key, item.Value.ToString());
                }

                return true;
            }
            return false;

        }


        /// <summary>
        /// Uses the shared creator singleton.
        /// </summary>
        public WebApiClient()
        {
            _webApiClientViewModelCreator = WebApiClientViewModelCreator.Instance;
        }

        /// <summary>
        /// Lets callers inside the assembly inject a creator.
        /// </summary>
        internal WebApiClient(IWebApiClientViewModelCreator webApiClientViewModel)
        {
            _webApiClientViewModelCreator = webApiClientViewModel;
        }

        /// <summary>
        /// Use this method to send API calls with body data in Async mode.
        /// Main purpose of the defining 'data' parameter is to pass a dynamically defined object in query using ‘Dynamic’ keyword and create dynamic JSON body for particular API.
        /// Passing null as ‘data’ parameter will not add the body to the request.
        /// </summary>
        /// <typeparam name="TResponseData">Data structure for response</typeparam>
        /// <param name="url">API BaseURl</param>
        /// <param name="resource">API end point</param>
        /// <param name="method">API method type</param>
        /// <param name="headers">API headers</param>
        /// <param name="data">API body</param>
        /// <returns>Returns the response data asynchronously</returns>
        public async Task<TResponseData> SendRequestAsync<TResponseData>(string url, string resource, Method method, IDictionary<string, string> headers = null, object data = null) where TResponseData : ResponseDto, new()
        {
            try
            {
                var restClient = _webApiClientViewModelCreator.CreateRestClient(url);
                var restRequest = _webApiClientViewModelCreator.CreateRestRequest(resource, method);
                // Marks the request as JSON even when no body is added.
                restRequest.RequestFormat = DataFormat.Json;

                if (headers != null)
                {
                    foreach (var item in headers)
                    {
                        restRequest.AddHeader(item.Key, item.Value);
                    }
                }
                if (data != null)
                {
                    // Matched by exact string equality. A base URL without the trailing slash, or
                    // a resource with a leading slash, falls through to the JSON body path.
                    if (url == Default.AppleClient.AppleApiBaseUrl && resource == "auth/token")
                    {
                        // A body that cannot be built aborts the call with null instead of sending
                        // a request without it.
                        if (!IsRequestBodyAddedForApple(data, restRequest))
                            return default(TResponseData);
                    }
                    else
                    {
                        if (!IsRequestBodyAdded(data, restRequest))
                            return default(TResponseData);
                    }
                }

                try
                {
                    // ConfigureAwait(false) continues off the caller's context, so nothing after
                    // this line may touch UI-bound state.
                    var response = await restClient.ExecuteTaskAsync<TResponseData>(restRequest).ConfigureAwait(false);

                    if (response == null)
                    {
                        return default(TResponseData);
                    }
                    else if (response.ErrorException != null)
                    {
                        return default(TResponseData);
                    }
                    else
                    {
                        TResponseData responseData = response.Data;
                        // Data can be null when the reply body did not deserialize. Setting the
                        // status here then throws, and the inner catch turns that into a logged
                        // null.
                        responseData.httpStatusCode = response.StatusCode;
                        // The status is written onto the DTO before this check, but the object is
                        // dropped if the transport failed.
                        if (response.ResponseStatus == ResponseStatus.Aborted || response.ResponseStatus == ResponseStatus.Error || response.ResponseStatus == ResponseStatus.TimedOut)
                        {
                            return default(TResponseData);
                        }
                        // A non-OK HTTP status still returns data here, with httpStatusCode set so
                        // callers can check it. The sync path behaves differently.
                        return responseData;
                    }
                }
                catch (WebException webex)
                {
                    ZenmeRexLogger.Logger.LogException($"WebException in SendRequestAsync: {resource}", webex);
                    return default(TResponseData);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException($"WebException_1: {resource}", ex);
                    return default(TResponseData);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"WebException: {resource}", ex);
                return default(TResponseData);
            }
        }

        /// <summary>
        /// Use this method to Send API calls in Sync mode.
        /// </summary>
        /// <typeparam name="TResponseData">Data structure for response</typeparam>
        /// <param name="url">API BaseURl</param>
        /// <param name="resource">API end point</param>
        /// <param name="method">API method type</param>
        /// <param name="headers">API headers</param>
        /// <param name="data">API body</param>
        /// <returns>Returns the response data in Synchronous manner</returns>
        public TResponseData SendRequest<TResponseData>(string url, string resource, Method method, IDictionary<string, string> headers = null,
            object data = null, bool throwOnRequestFailed = false) where TResponseData : ResponseDto, new()
        {
            try
            {
                var restClient = _webApiClientViewModelCreator.CreateRestClient(url);
                var restRequest = _webApiClientViewModelCreator.CreateRestRequest(resource, method);
                restRequest.RequestFormat = DataFormat.Json;
                if (headers != null)
                {
                    foreach (var item in headers)
                    {
                        restRequest.AddHeader(item.Key, item.Value);
                    }
                }
                // Unlike the async path, there is no special case for the form-parameter endpoint;
                // every body is sent as JSON.
                if (data != null && !IsRequestBodyAdded(data, restRequest))
                    return default(TResponseData);
                var responseData = default(TResponseData);
                try
                {
                    var response = restClient.Execute<TResponseData>(restRequest);
                    // Any status other than 200 counts as failure, including 201 or 204. A null
                    // response skips this check and then fails on response.Data below.
                    if (response != null && response.StatusCode != HttpStatusCode.OK)
                    {
                        if (throwOnRequestFailed)
                        {
                            // Only thrown when the caller opts in. Otherwise a failed status
                            // yields a plain null, like every other failure.
                            throw new HttpResponseFailedException(response.StatusCode);
                        }
                        return default(TResponseData);
                    }
                    responseData = response.Data;
                    responseData.httpStatusCode = response.StatusCode;
                    return responseData;
                }
                catch (HttpResponseFailedException)
                {
                    // Rethrown so the generic catch below does not log it and swallow it into a
                    // null.
                    throw;
                }
                catch (WebException webex)
                {
                    ZenmeRexLogger.Logger.LogException($"WebException in SendRequest: {resource}", webex);
                    return default(TResponseData);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException($"SendRequest_1: {resource}", ex);
                    return default(TResponseData);
                }
            }
            catch (HttpResponseFailedException)
            {
                // The inner catch already rethrows this exception; this clause keeps the outer
                // generic catch from swallowing it as well.
                throw;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"SendRequest: {resource}", ex);
                return default(TResponseData);
            }
        }
    }
}
