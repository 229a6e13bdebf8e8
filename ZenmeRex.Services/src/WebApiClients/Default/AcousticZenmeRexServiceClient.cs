namespace ZenmeRex.Services.WebApiClients.Default
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using RestSharp;
    using ZenmeRex.Logger;

    /// <summary>
    /// Service client for Acoustic.
    /// </summary>
    public class AcousticZenmeRexServiceClient : BaseZenmeRexServiceClient, IAcousticZenmeRexServiceClient
    {
        private readonly IWebApiClient _webApiClient;
        private readonly string ZenmeRexMeasurementServiceBaseUrl = ConfigurationManager.AppSettings["ZenmeRexMeasurementServiceBaseUrl"];

        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticZenmeRexServiceClient" /> class.
        /// </summary>
        /// <param name="webApiClient">The web API client.</param>
        public AcousticZenmeRexServiceClient(IWebApiClient webApiClient)
            : base(webApiClient)
        {
            _webApiClient = webApiClient;
        }

        /// <summary>
        /// Sends the authentication request.
        /// </summary>
        /// <typeparam name="TResponseData">Type of object to be returned</typeparam>
        /// <param name="resource">The resource/url for the api e.g asset</param>
        /// <param name="method">http method to use GET,POST,PUT,DELETE etc</param>
        /// <param name="data">Data for the put and post methods</param>
        /// <param name="isMicroService">if true, request will be sent to the measurement microservice</param>
        /// <returns>Response object of specified type</returns>
        private TResponseData SendAuthRequest<TResponseData>(string resource, Method method, object data = null, bool isMicroService = false) where TResponseData : ResponseDto, new()
        {
            // This returns null without logging when no one is logged in, so every public method
            // here can return null and callers must check for it.
            if (!_loginData.IsLoggedIn)
            {
                return null; // -not logged in
            }
            // Each request sends the user agent and the current login token. The token is read at
            // call time, so a refreshed token is picked up.
            var headers = new Dictionary<string, string>
            {
                { "XT-UserAgent", XtUserAgent },
                { "Authenticate", _loginData.Token },
            };
            // When isMicroService is true the request goes to the measurement service base URL
            // read from app settings, otherwise to the shared ZenmeRex base URL. If that setting
            // is missing the URL is null.
            var responseData = _webApiClient.SendRequest<TResponseData>(isMicroService ? ZenmeRexMeasurementServiceBaseUrl : ZenmeRexBaseUrl, resource, method, headers, data, false);
            return responseData;
        }

        /// <summary>
        /// Deletes the text note
        /// </summary>
        /// <param name="textNoteId">The text note Id.</param>
        /// <returns>Delete DTO</returns>
        public DeleteDto DeleteTextNote(string textNoteId)
        {
            var resource = $"textnote/{textNoteId}";
            return this.SendAuthRequest<DeleteDto>(resource, Method.DELETE);
        }

        /// <summary>
        /// Gets New measurements from service
        /// </summary>
        /// <param name="count">count</param>
        /// <param name="offset">transfer id max</param>
        /// <returns>List of measurement groups</returns>
        public MeasurementGroupResponseDto GetNewMeasurementsFromService(int offset, int count)
        {
            // The login check also guards the UserId lookup in the resource path, so no call is
            // built for a missing user.
            if (_loginData.IsLoggedIn)
            {
                // details=all together with activeOnly=true fetches only active groups with their
                // full details. Offset and count page through the results, for example offset 200
                // and count 100 returns the third page of 100.
                var resource = string.Format("user/{0}/sync/measurementgroup?details=all&activeOnly=true&offset={1}&count={2}", _loginData.User.UserId, offset, count);
                return this.SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.GET, null, true);
            }
            ZenmeRexLogger.Logger.LogWarning("AcousticZenmeRexServiceClient GetNewMeasurementsFromService User Not Logged in");
            return null;

        }

        /// <summary>
        /// Gets modified measurements from service
        /// </summary>
        /// <param name="count">count</param>
        /// <param name="offset">transfer id max</param>
        /// <param name="isModifiedSinceTime">Last modified time</param>
        /// <returns>List of measurement groups</returns>
        public MeasurementGroupResponseDto GetModifiedMeasurementsFromService(long isModifiedSinceTime, int offset, int count)
        {
            if (_loginData.IsLoggedIn)
            {
                // An ifModifiedSince of 0 is sent as -1, so a caller with no previous sync time
                // still gets a valid query. Unlike the new-measurements call, activeOnly=false
                // lets inactive groups come back as well, so deletions made on the service reach
                // the client.
                var resource = string.Format("user/{0}/sync/measurementgroup?activeOnly=false&details=true&offset={1}&count={2}&ifModifiedSince={3}", _loginData.User.UserId, offset, count, isModifiedSinceTime == 0 ? -1 : isModifiedSinceTime);
                return this.SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.GET, null, true);
            }
            ZenmeRexLogger.Logger.LogWarning("AcousticZenmeRexServiceClient GetModifiedMeasurementsFromService User Not Logged in");
            return null;

        }

        /// <summary>
        /// Insert asset given
        /// </summary>
        /// <param name="measurementGroup">measurementGroup</param>
        /// <param name="details">details</param>
        /// <returns>Measurement group</returns>
        public MeasurementGroupResponseDto InsertMeasurementGroup_SC(MeasurementDto measurementGroup, bool details)
        {
            // bool.ToString gives "True" or "False". Lowercasing with the invariant culture
            // produces "true" or "false" in every locale.
            var resource = string.Format("measurementgroup?details={0}",
                details.ToString().ToLower(CultureInfo.InvariantCulture));

            // Inserting a group uses PUT and editing uses POST. These verbs must stay matched to
            // the service.
            return this.SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.PUT, measurementGroup, true);
        }

        /// <summary>
        /// Edit Measurement group
        /// </summary>
        /// <param name="measurementGroup">measurementGroup</param>
        /// <param name="details">Details </param>
        /// <returns>Measurement group</returns>
        public MeasurementGroupResponseDto EditMeasurementGroup_SC(MeasurementDto measurementGroup, bool details)
        {
            var resource = string.Format("measurementgroup?details={0}",
                details.ToString().ToLower(CultureInfo.InvariantCulture));

            return this.SendAuthRequest<MeasurementGroupResponseDto>(resource, Method.POST, measurementGroup, true);
        }

        /// <summary>
        /// Delete Measurement Group
        /// </summary>
        /// <param name="measurementGroupId">Measurement Group Id</param>
        /// <returns>ResponseDTO</returns>
        public DeleteDto DeleteMeasurementGroup_SC(string measurementGroupId)
        {           
            // The id goes into the path as given, without URL escaping.
            var resource = string.Format("measurementgroup/{0}", measurementGroupId);
            return this.SendAuthRequest<DeleteDto>(resource, Method.DELETE, null, true);
        }
    }
}
