using ZenmeRex.ModelEntities;
using RestSharp;
using System.Collections.Generic;
using System.Configuration;
using ZenmeRex.Logger;

namespace ZenmeRex.Services.WebApiClients.Default
{
    /// <summary>
    /// Provides interface for various operations to perform on Client side at Service level.
    /// </summary>
    public class ReportServiceClient : BaseZenmeRexServiceClient, IReportServiceClient
    {
        /// <summary>
        /// The login state comes from the base class; Login_SC must be called on this instance
        /// before any report call.
        /// </summary>
        private readonly IWebApiClient _webApiClient;
        private readonly string ZenmeRexMeasurementServiceBaseUrl = ConfigurationManager.AppSettings["ZenmeRexMeasurementServiceBaseUrl"];

        public ReportServiceClient(IWebApiClient webApiClient)
            : base(webApiClient)
        {
            _webApiClient = webApiClient;
        }

        /// <summary>
        ///  Gets report for all the reports created by the User from webservice
        /// </summary>
        /// <returns>List Reports based on User <see cref="NewReportListAPIResponse"/> </returns>
        /// <remarks>
        /// Http Call for New Reports is == curl --request GET "organization/:organizationId/
        ///      report?details=flag
        ///     [    &activeOnly=flag
        ///         ][&offset=offset
        ///         ][&count=count ]"
        /// Response:
        /// {
        ///   "data": [
        ///     {
        ///       "id": "aa205b25:92b27d768d:-8000",
        ///       "activityFeed": [
        ///         {
        ///         }
        ///       ],
        ///       "data": {
        ///         "audio": "W3siYXVkaW9faWQiOi...",
        ///         "frequencyAverage": 0,
        ///         "createdDate": 1399414532056,
        ///         "modifiedDate": 1431039355565,
        ///         "reportType": 404,
        ///         "minimumValue": "-Infinity",
        ///         "emissivity": 50,
        ///         "startTime": 1399408500000,
        ///         "file": "[{ \"file_id\": \"df45eaf9:925ccf9598:-8000\", \"file_name\": \"test.pdf\", \"file_desc\": \"file description \", \"file_type\": \"application/pdf\", \"file_size\": \"7708\" }]",
        ///         "elapsedTime": 0,
        ///         "startLevel": 0,
        ///         "endLevel": 24.07546615600586,
        ///         "maximumValue": 19.964750289916992
        ///       }
        ///     }
        ///   ],
        ///   "status": 0
        /// }
        /// </remarks>
        public NewReportListAPIResponse GetNewReportsFromService(string orgId, int offset, int count)
        {
            // orgId is taken from the caller, not from the login data, and it is not checked for
            // empty.
            if (_loginData.IsLoggedIn)
            {
                string resource = string.Format("organization/{0}/report?details=true&offset={1}&count={2}&activeOnly=true",
                        orgId, offset, count);
                var reports = SendAuthRequest<NewReportListAPIResponse>(resource, Method.GET);
                return reports;
            }

            ZenmeRexLogger.Logger.LogWarning("ReportServiceClient GetReportsFromWebService User Not Logged in");
            return null;
        }

        /// <summary>
        /// Gets the report modified in service 
        /// </summary>
        /// <remarks>
        /// method=get
        /// Request Url:          curl --request GET "organization/:organizationId/report
        ///                                         [?ifModifiedSince=EPOCH_TIMESTAMP
        ///                                         ][&details=flag
        ///                                         ][&offset=OFFSET
        ///                                         ][&count=COUNT ]"
        /// </remarks>        
        public NewReportListAPIResponse GetModifiedReportsFromService(string orgId, long isModifiedSinceTime, int offset, int count)
        {
            if (_loginData.IsLoggedIn)
            {
                // 0 is mapped to -1 the same way as for measurement sync, so a first sync with no
                // timestamp never sends 0.
                string resource = string.Format("organization/{0}/report?ifModifiedSince={1}&details=true&offset={2}&count={3}&activeOnly=false",
                    orgId, isModifiedSinceTime == 0 ? -1 : isModifiedSinceTime, offset, count);

                var modifiedReportList = SendAuthRequest<NewReportListAPIResponse>(resource, Method.GET);

                return modifiedReportList;
            }

            ZenmeRexLogger.Logger.LogWarning("ReportServiceClient GetModifiedReportsFromService User Not Logged in");
            return null;
        }

        /// <summary>
        /// Deletes the newly from dataservice.
        /// </summary>
        /// <param name="reportId">Id of report to be deleted.</param>
        /// <returns>DeleteDTO</returns>
        /// <remarks>
        /// method=delete
        /// Request Url:          curl --request DELETE "report/:reportId"        
        /// Response:
        /// {status:0}
        /// </remarks>
        public DeleteDto DeleteReportInService(string reportId)
        {
            // No login check is made here; the call returns null when logged out and throws before
            // Login_SC.
            string resource = string.Format("report/{0}", reportId);
            var deleteReport = SendAuthRequest<DeleteDto>(resource, Method.DELETE);
            return deleteReport;
        }
        #region Private Methods

        /// <summary>
        /// Takes the login auth token into the headers section and performs the request on behalf of the user.
        /// </summary>
        /// <typeparam name="TResponseData">The type of response data expected to be converted to from JSON.</typeparam>
        /// <param name="resource">The resource to make the request for.</param>
        /// <param name="method">The type of request action to make for the resource.</param>
        /// <param name="data">The request data to send as part of the request.</param>
        /// <returns>
        /// The web request and response manager with the requested data from the server encapsulated.
        /// </returns>
        private TResponseData SendAuthRequest<TResponseData>(string resource, Method method, object data = null, bool isMicroService = false)
           where TResponseData : ResponseDto, new()
        {
            if (!_loginData.IsLoggedIn)
            {
                return null;
            }

            var response = _webApiClient.SendRequest<TResponseData>(isMicroService ? ZenmeRexMeasurementServiceBaseUrl : ZenmeRexBaseUrl, resource, method, new Dictionary<string, string> { { "XT-UserAgent", XtUserAgent }, { "Authenticate", _loginData.Token } }, data);

            return response;
        }

        #endregion
    }
}
