using System.Globalization;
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
    public class CnxZenmeRexServiceClient : BaseZenmeRexServiceClient, ICnxZenmeRexServiceClient
    {
        /// <summary>
        /// Same token and URL handling as the other clients; the login state belongs to this
        /// instance only.
        /// </summary>
        private readonly IWebApiClient _webApiClient;
        private readonly string ZenmeRexMeasurementServiceBaseUrl = ConfigurationManager.AppSettings["ZenmeRexMeasurementServiceBaseUrl"];

        public CnxZenmeRexServiceClient(IWebApiClient webApiClient)
            : base(webApiClient)
        {
            _webApiClient = webApiClient;
        }

        #region Get ModifiedMeasurements
        /// <summary>
        /// Gets the ModifiedMeasurements for the measurments that have been modified or created since the service call was last made.
        /// </summary>
        //        curl --request GET "user/:userId/sync/measurementgroup
        //[?details=flag]
        // [ &activeOnly=flag ]"  
        // [&offset=100 ]"  
        //[&count=400 ]"   
        public MeasurementGroupResponseDto GetNewMeasurements(int offset, int count)
        {
            if (_loginData.IsLoggedIn)
            {
                string resource = string.Format("user/{0}/sync/measurementgroup?details=true&activeOnly=true&offset={1}&count={2}",
                        _loginData.User.UserId, offset, count);

                // Measurement group calls go to the measurement service base URL, not to the main
                // one.
                var newlyMeasurements = SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.GET, isMicroService: true);

                return newlyMeasurements;
            }


            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetModifiedMeasurements  User Not Logged in");
            return null;
        }


        /// <summary>
        /// Gets the InsertMeasurement for measurement
        /// </summary>
        /// <param name="measurementGroup">details required to insert measurement record</param>
        /// <param name="details">details required to insert measurement record</param>
        /// <returns>MeasurementGroupResponseDto</returns>
        public MeasurementGroupResponseDto InsertMeasurementGroup_SC(MeasurementDto measurementGroup, bool details)
        {
            // The flag is lowercased with the invariant culture, so "true" or "false" is sent no
            // matter what the current locale is.
            string resource = string.Format("measurementgroup?details={0}",
                details.ToString().ToLower(CultureInfo.InvariantCulture));
            // The fourth argument is isMicroService, so the insert goes to the measurement
            // service.
            MeasurementGroupResponseDto addNewMeasurement = SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.PUT, measurementGroup, true);

            return addNewMeasurement;
        }

        /// <summary>
        /// Deletes the InsertMeasurement from database
        /// </summary>
        /// <param name="measurementGroupId">Id of the measurement record to delete</param>
        /// <returns>DeleteDto</returns>
        public DeleteDto DeleteMeasurementGroup_SC(string measurementGroupId)
        {
            string resource = string.Format("measurementgroup/{0}", measurementGroupId);
            // Named argument puts the delete on the measurement service URL.
            DeleteDto deletemeasurementInformation = SendAuthRequest<DeleteDto>(resource, Method.DELETE, isMicroService: true);
            return deletemeasurementInformation;
        }

        /// <summary>
        /// Updates the InsertMeasurement to dataservice.
        /// </summary>
        /// <remarks>
        /// method=post
        /// Update
        /// Request Url:curl "measurementgroup
        /// Request - POST, Json Input
        /// {"data":{"name":"Test from dsotest","note":"Notes","tags":["Tag1","Tag2"]},"id":"677ce2ce:15f1ba048d5:-7f98"}
        /// Response
        /// {"data":[{"id":"677ce2ce:15f1ba048d5:-7f98","data":{"name":"Test from dsotest","deviceAssetId":" - ","createdDate":1496016094286,
        /// "firmwareVersion":"-","modifiedDate":1529997124466,"note":"Notes","deviceSerialNumber":"5888888","tags":["Tag1","Tag2"],
        /// "reports":[{"reportId":"7a7e1238:16029eba51c:-7e81","title":"New Report 1","reportType":2},{"reportId":"7a7e1238:16045d6f28c:-7d3a","title":"New Report 2","reportType":5}]}}],"status":0}
        /// </remarks>
        public MeasurementGroupResponseDto EditMeasurementGroup_SC(MeasurementDto measurementGroup, bool details)
        {
            string resource = string.Format("measurementgroup?details={0}",
               details.ToString().ToLower(CultureInfo.InvariantCulture));
            MeasurementGroupResponseDto editmeasurement = SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.POST, measurementGroup, true);
            return editmeasurement;
        }

        /// <summary>
        /// Delete text note
        /// </summary>
        /// <param name="textNoteId">text note id to delete</param>
        /// <returns>Delete Dto</returns>
        /// <remarks>
        /// method=Delete
        /// Delet TextNoteText
        /// Request curl --request DELETE "textnote/:textNoteId"        
        /// Response:
        /// {status:0}
        /// </remarks>
        public DeleteDto DeleteTextNote(string textNoteId)
        {
            string resource = string.Format("textnote/{0}", textNoteId);
            // No isMicroService flag is given, so text notes are deleted through the main base
            // URL.
            var deleteMeasurementTextNote = SendAuthRequest<DeleteDto>(resource, Method.DELETE);
            return deleteMeasurementTextNote;
        }

        /// <summary>
        /// Get the CnxMeasurements. 
        /// It gets the data from Webservice 
        /// </summary>
        /// <param name="ifModifiedSince"> When the measurement was updated in Cloud. </param>
        /// <param name="offset"> Position in the DataBase where the Data Retrieval should Start </param>
        /// <param name="count"> Count to Obtain from the DataBase</param>
        /// <remarks>
        /// user/:userId/sync/measurementgroup
        /// Request
        /// curl --request GET user/:userId/sync/measurementgroup
        /// [?details=flag|
        /// &activeOnly=flag&offset=200&count=100
        /// &ifModifiedSince=epochTimestampInUTC
        ///]
        /// request
        ///curl --request GET user/b0ab9c87:14dd90bcafc:-7fd3/sync/measurementgroup
        /// Response    
        ///status: 0 - Success
        ///</remarks>
        public MeasurementGroupResponseDto RetrieveCnxModifiedMeasurements_SC(long ifModifiedSince, int offset, int count)
        {
            if (_loginData.IsLoggedIn)
            {
                // An ifModifiedSince of 0 is sent as -1, so 0 never reaches the server.
                // activeOnly=false lets deleted or deactivated groups reach the sync.
                string resource = string.Format("user/{0}/sync/measurementgroup?activeOnly=false&details=true&offset={1}&count={2}&ifModifiedSince={3}",
                    _loginData.User.UserId, offset, count, ifModifiedSince == 0 ? -1 : ifModifiedSince);

                MeasurementGroupResponseDto updatedMeasurement = SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.GET, isMicroService: true);

                return updatedMeasurement;
            }
            // Unlike the other methods, this path returns null without logging.
            return null;
        }

        /// <summary>
        /// Retrieves a series readings list from the web service
        /// </summary>
        /// <param name="measurementHeaderId">Measurement Header Id</param>
        /// <param name="activeOnly">Flag to include inactive measurements or not</param>
        /// <param name="offset">used by the request for pagination. Specifies the offset position to start from in the dataset.</param>
        /// <param name="count">used by the request for pagination. Specifies the amount of data to be retrieved.</param>
        /// <returns>Measurement Detail List response</returns>
        /// <remarks>
        /// Request
        /// {
        /// "id": "c10212d2:177cca6448b:-7cf7"        
        ///  }   
        /// </remarks>
        public MeasurementDetailListResponseDto GetSeriesReadingListFromWebService(string measurementHeaderId, bool activeOnly, int offset, int count)
        {
            if (_loginData.IsLoggedIn)
            {
                // activeOnly is written as "True" or "False" by bool.ToString().
                string resource = string.Format("insulation/{0}/seriesreadings?activeOnly={1}&offset={2}&count={3}", measurementHeaderId, activeOnly.ToString(), offset, count);
                MeasurementDetailListResponseDto seriesReadingList = SendAuthRequest<MeasurementDetailListResponseDto>(resource, Method.GET, isMicroService: true);
                return seriesReadingList;
            }

            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetSeriesReadingListFromWebService  User Not Logged in");
            return null;
        }

        #endregion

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
