/*
 * Wraps calls to the ZenmeRex REST service and to a separate measurement service. Each public
 * method builds a resource path with its query string and hands it to one of three private
 * senders. Every sender attaches the inherited XtUserAgent and the session token from _loginData
 * as headers. The isMicroService flag chooses between the measurement-service URL from app
 * settings and the inherited ZenmeRexBaseUrl. SendAuthRequest and SendAuthRequestAsync return null
 * without sending anything when no user is logged in, so callers must treat null as "not sent".
 */
using ZenmeRex.DAL;
using ZenmeRex.Logger;
using ZenmeRex.Utils;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Threading.Tasks;

namespace ZenmeRex.Services.WebApiClients.Default
{
    public class ZenmeRexServiceClient : BaseZenmeRexServiceClient, IZenmeRexServiceClient
    {
        /// <summary>
        /// Holds the same IWebApiClient that is passed to the base class, for use by the senders
        /// below.
        /// </summary>
        private readonly IWebApiClient _webApiClient;
        public ZenmeRexServiceClient(IWebApiClient webApiClient) : base(webApiClient)
        {
            _webApiClient = webApiClient;
        }

        
        private async Task<TResponseData> SendAuthRequestAsync<TResponseData>(string resource, Method method, object data = null, bool isMicroService = false) where TResponseData : ResponseDto, new()
        {
            // When signed out this returns a completed task holding null, and no request is made.
            if (!_loginData.IsLoggedIn) { return null; }

            // The debug lines record the user agent, the method and the chosen URL flag, but not
            // the token.
            ZenmeRexLogger.Logger.LogDebug("SendAuthRequestAsync:XtUserAgent\n" + XtUserAgent + "\nmethod:" + method.ToString());
            ZenmeRexLogger.Logger.LogDebug("SendAuthRequestAsync:\nisMicroService" + isMicroService.ToString() + "\nZenmeRexMeasurementServiceBaseUrl:" + ZenmeRexMeasurementServiceBaseUrl);

            // isMicroService picks the measurement service base URL from app settings; otherwise
            // the inherited ZenmeRexBaseUrl is used. Both paths send the same two headers.
            return await _webApiClient.SendRequestAsync<TResponseData>(
                isMicroService ? ZenmeRexMeasurementServiceBaseUrl : ZenmeRexBaseUrl,
                resource,
                method,
                new Dictionary<string, string>
                {
                    {"XT-UserAgent", XtUserAgent},
                    {"Authenticate", _loginData.Token},
                },
                data);
        }
        
        private TResponseData SendAuthRequest<TResponseData>(string resource, Method method, object data = null, bool isMicroService = false) where TResponseData : ResponseDto, new()
        {
            if (!_loginData.IsLoggedIn) { return null; }

            TResponseData retval = _webApiClient.SendRequest<TResponseData>(
                isMicroService ? ZenmeRexMeasurementServiceBaseUrl : ZenmeRexBaseUrl,
                resource,
                method,
                new Dictionary<string, string>
                {
                    {"XT-UserAgent", XtUserAgent},
                    {"Authenticate", _loginData.Token},
                },
                data,
                false);
             
            return retval;
        }

        /// <summary>
        /// Unlike SendAuthRequest, this variant does not check IsLoggedIn and always targets
        /// ZenmeRexBaseUrl, so it is sent even when no session exists, with whatever token
        /// _loginData holds.
        /// </summary>
        private TResponseData SendAuthRequest_Ex<TResponseData>(string resource, Method method) where TResponseData : ResponseDto, new()
        {
            TResponseData retval = _webApiClient.SendRequest<TResponseData>(
                 ZenmeRexBaseUrl,
                 resource,
                 method,
                 new Dictionary<string, string>
                 {
                    {"XT-UserAgent", XtUserAgent},
                    {"Authenticate", _loginData.Token},
                 },
                 null,
                 false);
            return retval;
        }


        /// <summary>
        /// This setting has no fallback, so it is null when the key is absent from app settings.
        /// </summary>
        private readonly string ZenmeRexMeasurementServiceBaseUrl = ConfigurationManager.AppSettings["ZenmeRexMeasurementServiceBaseUrl"];

        #region Measurement Api Calls

        #region MeasurementGroup Api Calls  

        /// <summary>
        /// A zero ifModifiedSince is sent as -1. For example, user 7 with offset 0 and count 50
        /// gives
        /// "user/7/sync/measurementgroup?activeOnly=false&amp;details=true&amp;offset=0&amp;count=50&amp;ifModifiedSince=-1".
        /// Inactive groups are included. The login check here also guards the read of
        /// _loginData.User.
        /// </summary>
        public MeasurementGroupResponseDto GetModifiedMeasurements_SC(long ifModifiedSince, int offset, int count)
        {
            if (_loginData.IsLoggedIn)
            {
                string resource = string.Format("user/{0}/sync/measurementgroup?activeOnly=false&details=true&offset={1}&count={2}&ifModifiedSince={3}", _loginData.User.UserId, offset, count, (ifModifiedSince == 0) ? -1 : ifModifiedSince);

                return SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.GET,null,true);                
            }
            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetModifiedMeasurements  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Asks for active groups only, with details=all and no modification-time filter; paging
        /// uses offset and count as given.
        /// </summary>
        public MeasurementGroupResponseDto GetNewMeasurements_SC(int offset, int count)
        {
            if (_loginData.IsLoggedIn)
            {
                string resource = string.Format("user/{0}/sync/measurementgroup?details=all&activeOnly=true&offset={1}&count={2}", _loginData.User.UserId, offset, count);

                return SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.GET,null,true);                
            }
            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetModifiedMeasurements  User Not Logged in");
            return null;
        }

        public MeasurementGroupResponseDto InsertMeasurementGroup_SC(MeasurementDto measurementGroup, bool details)
        {
            // Convert.ToString(true) yields "True", and the invariant lower-casing turns it into
            // "true", so the query reads details=true or details=false.
            string resource = string.Format("measurementgroup?details={0}", Convert.ToString(details).ToLower(CultureInfo.InvariantCulture));
            // PUT inserts a group and POST in EditMeasurementGroup_SC edits one; both go to the
            // measurement service.
            return SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.PUT, measurementGroup, isMicroService: true);
        }

        public MeasurementGroupResponseDto EditMeasurementGroup_SC(MeasurementDto measurementGroup, bool details)
        {
            string resource = string.Format("measurementgroup?details={0}", Convert.ToString(details).ToLower(CultureInfo.InvariantCulture));
            return SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.POST, measurementGroup, isMicroService: true);            
        }

        public DeleteDto DeleteMeasurementGroup_SC(string measurementGroupId)
        {
            string resource = string.Format("measurementgroup/{0}", measurementGroupId);
            // Deletes go to the measurement service, with the group id placed directly in the
            // path.
            return SendAuthRequest<DeleteDto>(resource, Method.DELETE,null,isMicroService: true);           
        }
        #endregion

        #region TextNote Api Calls
        public DeleteDto DeleteTextNote(string textNoteId)
        {            
            string resource = string.Format("textnote/{0}", textNoteId);            
            // isMicroService defaults to false, so text-note deletes go to ZenmeRexBaseUrl.
            return SendAuthRequest<DeleteDto>(resource, Method.DELETE);            
        }
        #endregion 

        #region MeasurementHeader Api Calls

        public MeasurementHeaderResponceDto EditMeasurementHeader_SC(MeasurementHeaderDto measurementHeader)
        {
            // The positional true sends header edits to the measurement service.
            return SendAuthRequest<MeasurementHeaderResponceDto>("measurementheader", Method.POST, measurementHeader, true);            
        }

        public MeasurementDetailListResponseDto GetMeasurementDetailByMeasurementHeaderID_SC(string measurementHeaderId)
        {
            string resource = string.Format("measurementheader/{0}/measurementdetail?activeOnly=true", measurementHeaderId);
            // The detail list is read from ZenmeRexBaseUrl, even though detail edits and inserts
            // go to the measurement service.
            return SendAuthRequest<MeasurementDetailListResponseDto>(resource, Method.GET);            
        }

        #endregion        

        #region MeasurementDetail Api Calls        

        public MeasurementDetailResponseDto EditMeasurementDetail_SC(MeasurementDetailDto measurementDetail)
        {
            return SendAuthRequest<MeasurementDetailResponseDto>("measurementdetail", Method.POST, measurementDetail, isMicroService:true);            
        }

        public MeasurementDetailResponseDto InsertMeasurementDetail(MeasurementDetailBatchDTO measurementDetail)
        {
            // Batch insert of measurement details uses PUT against the measurement service.
            return SendAuthRequest<MeasurementDetailResponseDto>("/batch/cnx/measurementdetails", Method.PUT, measurementDetail, isMicroService: true);            
        }
        public ReportListAPIResponse CreateReport_SC(ReportDTO reportDto)
        {
            // Report creation goes to the main service; details=false and activeOnly=true are
            // fixed in the query.
            return SendAuthRequest<ReportListAPIResponse>("report?details=false&activeOnly=true", Method.PUT, reportDto);
        }
        public Task<ReportsAPIResponseDto> GetReportsByOrganizationIdAsync_SC()
        {
            if (_loginData.IsLoggedIn)
            {
                // Fetches a fixed first page of up to 200 active reports for the user's
                // organization; later pages are never requested.
                string resource = string.Format("organization/{0}/report?details=false&offset=0&count=200&activeOnly=true", _loginData.User.OrganizationId);
                return SendAuthRequestAsync<ReportsAPIResponseDto>(resource, Method.GET);

            }
            else
            {
                // Returns a completed Task holding null when signed out, so callers must handle
                // a null response.
                return Task.FromResult<ReportsAPIResponseDto>(null);
            }
        }
        #endregion
        #endregion

        #region AppConfigService Api Calls
        /// <summary>
        /// This uses SendAuthRequest_Ex, so feature toggles are requested even when no user is
        /// logged in.
        /// </summary>
        public FeatureToggleResponseDto GetFeatureToggleFromService()
        {
            return SendAuthRequest_Ex<FeatureToggleResponseDto>("featuretoggles", Method.GET);
        }
        #endregion
    }
}
