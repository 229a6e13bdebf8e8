using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using RestSharp;
using System.Collections.Generic;
using System.Configuration;

namespace ZenmeRex.Services.WebApiClients.Default
{
    /// <summary>
    /// Provides interface for various operations to perform on Client side at Service level.
    /// </summary>
    public class AssetZenmeRexServiceClient : BaseZenmeRexServiceClient, IAssetZenmeRexServiceClient
    {
        /// <summary>
        /// This client keeps its own reference to the web client because the base class field is
        /// private; both refer to the same instance passed to the constructor.
        /// </summary>
        private readonly IWebApiClient _webApiClient;
        /// <summary>
        /// Read once per instance from app settings; when the key is absent this is null and every
        /// request flagged as a microservice call goes to a null base URL.
        /// </summary>
        private readonly string ZenmeRexMeasurementServiceBaseUrl = ConfigurationManager.AppSettings["ZenmeRexMeasurementServiceBaseUrl"];
        public AssetZenmeRexServiceClient(IWebApiClient webApiClient)
            : base(webApiClient)
        {
            _webApiClient = webApiClient;
        }

        #region Asset Container Method
        /// <summary>
        /// Gets the AssetContainers and their associated Asset for a particular organization
        /// It is used for Asset Management.
        /// </summary>
        /// <remarks>
        /// Request Url:curl --request GET "organization/:organizationId/container
        ///            [?offset=0]
        ///            [&count=100]
        ///            [&activeOnly=true]"
        /// Response:
        /// {
        ///   "containerDtoCollection": [
        ///     {
        ///       "id": "fcc0dbee:15debc5e5c8:-79e5",
        ///       "data": {
        ///         "createdDate": 1487618802357,
        ///         "modifiedDate": 1487618802357,
        ///         "containerType": "AssetContainer",
        ///         "organizationId": "fec178fc:14e40768640:-7fcf",
        ///         "name": "Endymion"
        ///       }
        ///     }
        ///   ],
        ///   "status": 0
        /// }
        /// </remarks>
        public ContainerListResponseDto GetAssetConatiners(int offset, int count)
        {
            // _loginData is only assigned by Login_SC, so calling this before a login throws a
            // NullReferenceException rather than returning null.
            if (_loginData.IsLoggedIn)
            {
                // The resource path is built from the organization id, so without one there is no
                // valid URL; null is returned and nothing is logged.
                if (string.IsNullOrEmpty(_loginData.User.OrganizationId))
                {
                    return null;
                }

                // activeOnly is always true here, so inactive containers never come back from this
                // call, unlike GetUpdatedAssetContainers.
                string resource = string.Format("organization/{0}/container?offset={1}&count={2}&activeOnly=true", _loginData.User.OrganizationId,
                                                 offset, count);

                var containers = SendAuthRequest<ContainerListResponseDto>(resource, Method.GET);
                return containers;
            }

            // The log text names a different method; search logs for this text, not for
            // GetAssetConatiners.
            ZenmeRexLogger.Logger.LogDebug("FCServiceClient GetModifiedMeasurements  User Not Logged in");
            return null;
        }
        /// <summary>
        /// Gets AssetContainers that have been updated since the specified date (inclusive) or changed since the specified date.
        /// </summary>
        /// <param name="ifModifiedSince">Epoch timestamp in UTC which specifies the point in time to check for modified container.</param>
        /// <remarks>
        /// organization/:organizationId/container?ifModifiedSince=EPOCH_TIMESTAMP
        /// [ &amp;activeOnly=flag]
        /// [ &amp;offset=OFFSET]
        /// [ &amp;count=COUNT]
        /// </remarks>
        public ContainerListResponseDto GetUpdatedAssetContainers(long ifModifiedSince, int offset, int count)
        {
            if (_loginData.IsLoggedIn)
            {
                if (string.IsNullOrEmpty(_loginData.User.OrganizationId))
                {
                    return null;
                }

                // activeOnly=false is sent so that containers made inactive since the timestamp
                // are also returned and a sync can see them.
                var resource = string.Format("organization/{0}/container?ifModifiedSince={1}&offset={2}&count={3}&activeOnly=false",
                                             _loginData.User.OrganizationId, ifModifiedSince, offset, count);

                var updatedContainers = SendAuthRequest<ContainerListResponseDto>(resource, Method.GET);

                return updatedContainers;
            }

            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetUpdatedAssetContainers  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Post AssetContainer
        /// </summary>
        /// <param name="assetContainer">AssetContainer</param>
        /// <returns>ContainerAPIResponse</returns>
        /// <remarks>
        /// container
        /// Request
        /// {
        ///  "data": {
        ///   "containerType": "AssetContainer",
        ///   "name": "new Container inside org", *required
        ///   "organizationId": "fec178fc:14e40768640:-7fcf"  *required   OR  "parentId": "9857fc98:1324324318"
        ///  }  
        /// }
        /// </remarks>
        public ContainerAPIResponse InsertAssetContainer_SC(ContainerDto assetContainer)
        {
            // No login check is made here; SendAuthRequest returns null when logged out, and the
            // call throws if Login_SC was never called.
            string resource = "container?activeOnly=true";
            // PUT creates the container, while EditAssetContainer_SC uses POST on the same
            // resource to update it.
            ContainerAPIResponse addNewAssetContainer = SendAuthRequest<ContainerAPIResponse>(resource, Method.PUT, assetContainer);
            return addNewAssetContainer;
        }

        /// <summary>
        /// Deletes the AssetContainer from database
        /// </summary>
        /// <param name="containerId">Id of the AssetContainer</param>
        /// <returns>DeleteDTO</returns>
        /// <remarks>
        /// method=delete
        /// Delete AssetContainer
        /// Request Url: container/:containerId
        /// Response:
        /// {status: 0}
        /// </remarks>
        public DeleteDto DeleteAssetContainer_SC(string containerId)
        {
            // The id is placed into the path as given, with no URL encoding; ids in the documented
            // form contain ':' and '-'.
            string resource = string.Format("container/{0}", containerId);
            var deleteAssetContainer = SendAuthRequest<DeleteDto>(resource, Method.DELETE);
            return deleteAssetContainer;
        }

        /// <summary>
        /// Updates the AssetContainer to dataservice.
        /// </summary>
        /// <param name="assetContainer">AssetContainer</param>
        /// <returns>ContainerAPIResponse</returns>
        /// <remarks>
        /// method=post
        /// Update
        /// Request
        ///POST  {"data":{"name": "new Container inside org","parentId": "597f9fc1:14e3f157960:-7fd5", "companyName": "test company","technician": "tech_name "}} container
        /// Response
        /// {"containerDtoCollection":[{"id":"53304f4a:15242236bac:-7fc1","parentId":"597f9fc1:14e3f157960:-7fd5","data":{"createdDate":1489687578271,"modifiedDate":1493336770329,"containerType":"AssetContainer","organizationId":"fec178fc:14e40768640:-7fcf","name":"new Container inside org"}}],"status":0}
        /// </remarks>
        public ContainerAPIResponse EditAssetContainer_SC(ContainerDto assetContainer)
        {
            // Same resource as the insert; only the HTTP method, POST, marks this as an update.
            string resource = "container?activeOnly=true";
            var editAssetContainer = SendAuthRequest<ContainerAPIResponse>(resource, Method.POST, assetContainer);
            return editAssetContainer;
        }
        #endregion

        #region Asset Method
        /// <summary>
        /// Retrieves assets and associated information for one or more containers. Only active assets are retrieved by
        /// default unless activeOnly flag is explicitly marked false in the request parameters.
        /// </summary>
        /// <param name="containerID"> ParentDeviceObject(which we same as Container Id from web) Id that should be in Response</param>
        /// <param name="ifModifiedSince"> When the measurement was updated in Cloud. </param>
        /// <param name="ifModifiedSinceDirection">EpochTimeStampDirectionWebService Option</param>
        /// <param name="activeOnly">Flag to include INACTIVE measurements only to the request response or not</param>
        /// <param name="count"> Count to Obtain from the DataBase</param>
        /// <param name="offset"> Position in the DataBase where the Data Retrieval should Start </param>
        /// <returns>AssetListAPIResponse</returns>
        /// <remarks>
        /// method=get
        /// Retrieve All Assests Based on Container Id(which is called as ParentDeviceObject in the App)
        /// Request Url:          curl --request GET "container/asset/:containerId
        ///                                         [?count=200            ]
        ///                                         [&ifModifiedSince=lupd ]
        ///                                         [&offset=offset        ]
        ///                                         [&basedOnDate=modifiedDate]
        ///                                         [&modifiedSinceDir=down| up]
        ///                                         [&activeOnly=true | false]"
        /// Response:
        /// {
        ///"assetDtoCollection": [
        ///{
        ///    "id": "315f0e4c:150576a783b:-54ba",
        ///    "data": {
        ///      "createdDate": 1488775545444,
        ///      "modifiedDate": 1488892466291,
        ///      "gpsVersion": "1.0.0.0",
        ///     "modelName": "IR0e IR SELVEVO-IR0-4R",
        ///      "deviceType": "IR0e",
        ///      "softwareVersion": "V3.03",
        ///      "hardwareVersion": "1.0.0.0",
        ///      "serialNumber": "tst000001"
        ///    }
        ///  }
        /// ],
        /// "status": 0
        ///}
        /// </remarks>
        public AssetListAPIResponse GetAssetLists(string containerID, long ifModifiedSince, string ifModifiedSinceDirection, bool activeOnly, int offset, int count)
        {
            if (_loginData.IsLoggedIn)
            {
                // The format string has a doubled '&' before offset, which yields an empty query
                // segment. bool.ToString() gives "True" or "False" with a capital letter, unlike
                // the lowercased flag in CnxZenmeRexServiceClient. For example, containerID "c1",
                // ifModifiedSince 5, count 200, direction "down", offset 0, activeOnly false gives
                // "container/asset/c1?ifModifiedSince=5&basedOnDate=modifiedDate&count=200&modifiedSinceDir=down&&offset=0&activeOnly=False".
                string resource = string.Format("container/asset/{0}?ifModifiedSince={1}&basedOnDate=modifiedDate&count={2}&modifiedSinceDir={3}&&offset={4}&activeOnly={5}",
                             containerID, ifModifiedSince, count, ifModifiedSinceDirection, offset, activeOnly.ToString());

                var assets = SendAuthRequest<AssetListAPIResponse>(resource, Method.GET);

                return assets;
            }

            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetAssetLists  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Retrieves assets and associated information for one or more containers. Only active assets are retrieved by
        /// default unless activeOnly flag is explicitly marked false in the request parameters.
        /// </summary>
        /// <param name="offset"> Position in the DataBase where the Data Retrieval should Start </param>
        /// <param name="count"> Count to Obtain from the DataBase</param>
        /// <param name="ifModifiedSince"> When the measurement was updated in Cloud. </param>
        /// <returns>AssetListAPIResponse</returns>
        /// <remarks>
        /// method=get
        /// Retrieve All Assests Based on OrganizationId(which is called as from Context)
        /// Request Url:          curl --request GET "asset
        ///                                         [?offset=offset]                                    
        ///                                         [&ifModifiedSince=lupd]                            
        ///                                         [&orgId=fec178fc:14e40768640:-7fcf]                                 
        ///                                         [&count=200]     
        /// Response:
        /// {
        ///"assetDtoCollection": [
        ///{
        ///    "id": "315f0e4c:150576a783b:-54ba",
        ///    "data": {
        ///      "createdDate": 1488775545444,
        ///      "modifiedDate": 1488892466291,
        ///      "gpsVersion": "1.0.0.0",
        ///     "modelName": "IR0e IR SELVEVO-IR0-4R",
        ///      "deviceType": "IR0e",
        ///      "softwareVersion": "V3.03",
        ///      "hardwareVersion": "1.0.0.0",
        ///      "serialNumber": "tst000001"
        ///    }
        ///  }
        /// ],
        /// "status": 0
        ///}
        /// </remarks>
        public AssetListAPIResponse GetAssetListsBasedonOrganizationId(long ifModifiedSince, int count, int offset)
        {
            if (_loginData.IsLoggedIn)
            {
                // The organization id is sent as orgId, so a user without one gets null back and
                // no request is sent.
                if (string.IsNullOrEmpty(_loginData.User.OrganizationId))
                {
                    return null;
                }

                // activeOnly=false is sent so that assets deactivated since ifModifiedSince are
                // included in the sync.
                string resource = $"asset?ifModifiedSince={ifModifiedSince}&orgId={_loginData.User.OrganizationId}&offset={offset}&count={count}&activeOnly=false";

                var assets = SendAuthRequest<AssetListAPIResponse>(resource, Method.GET);
                return assets;
            }

            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetAssetListsBasedonOrganizationID  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Retrieves asset updated activity feed information for a particular asset by asset Id.
        /// </summary>
        /// <param name="assetId">The identifier for the desire asset. If not provided all
        /// assets will be returned.</param>
        /// <param name="offset">The start position for data retrieval</param>
        /// <param name="count">The number of records to be retrieved</param>
        /// <returns>AssetFeedListAPIResponse</returns>
        /// <remarks>
        /// method=get
        /// Thi gets list of AssetFeed based on asset Id.
        /// Request Url:          curl --request GET "assetfeed/:assetId
        ///                                  [?offset=OFFSET]
        ///                                  [&count=COUNT]"
        /// Response:
        /// {
        ///"assetFeedDToCollection": [
        ///{
        ///"type": "Society",
        ///"updatedDate": 1488776990114,
        ///"dataChanged": [
        ///{
        ///  "strValue": "IR0e IR SELVEVO-IR0-4R",
        ///  "field": "modelName"
        ///},
        ///{
        ///  "numValue": 0,
        ///  "field": "civilSociety"
        ///}
        ///],
        ///"state": "Pass"
        /// }
        /// ],
        /// "status": 0
        /// }
        ///</remarks>
        public AssetFeedListAPIResponse GetAssetFeed(string assetId, int offset, int count)
        {
            if (_loginData.IsLoggedIn)
            {
                // If assetId is null or empty, the path becomes "assetfeed/?offset=..."; what the
                // server does with that depends on the service.
                string resource = string.Format("assetfeed/{0}?offset={1}&count={2}", assetId, offset, count);

                var assetFeed = SendAuthRequest<AssetFeedListAPIResponse>(resource, Method.GET);

                return assetFeed;
            }

            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetAssetFeed  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Retrieves one or more asset containers by id accessible by the logged in client. The container
        /// Id used will be the data service container Id not the client container Id.
        /// </summary>
        /// <param name="containerId">ID of the container to get.</param>
        /// <returns>ContainerAPIResponse</returns>
        public ContainerAPIResponse GetContainerByContainerId(string containerId)
        {
            if (_loginData.IsLoggedIn)
            {
                // activeOnly=false lets an inactive container still be looked up by its id.
                string resource = string.Format("container/{0}?activeOnly=false", containerId);

                var container = SendAuthRequest<ContainerAPIResponse>(resource, Method.GET);

                return container;
            }

            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetContainerByContainerId  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Creates an asset.
        /// </summary>
        /// <param name="assetDto"> Defines asset to be added to dataservice.</param>
        /// <returns>AssetAPIResponse</returns>
        /// <remarks>
        /// method=put
        /// Request Url:          curl --request PUT "asset
        ///                                          [?activeOnly=true | false]"                                    
        /// Input Request:
        /// {"data":{"deviceType":"TiX1","modelName":"TiX1234","serialNumber":"MyTestSN586498","softwareVersion":"TiSW50.15.5","hardwareVersion":"Schrodinger’s HW v0.1.0","gpsVersion":"none"}}
        /// Response:
        /// {"id":"3ef0462:1838cbccce2:-7fb0","data":{"createdDate":1516656249040,"modifiedDate":1516656249040,"gpsVersion":"none","modelName":"TiX1234","deviceType":"TiX1","softwareVersion":"TiSW50.15.5","hardwareVersion":"Schrodinger’s HW v0.1.0","serialNumber":"MyTestSN586498"},"status":0}
        /// </remarks>
        public AssetAPIResponse InsertAsset(AssetDto assetDto)
        {
            if (_loginData.IsLoggedIn)
            {
                // Creation uses PUT; EditAsset posts to the same resource with activeOnly=false.
                string resource = "asset?activeOnly=true";
                var asset = SendAuthRequest<AssetAPIResponse>(resource, Method.PUT, assetDto);
                return asset;
            }
            ZenmeRexLogger.Logger.LogWarning("FCServiceClient InsertAsset  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Updates an asset.
        /// </summary>
        /// <param name="assetDto"> Defines asset to be updated in dataservice.</param>
        /// <returns>AssetAPIResponse</returns>
        /// <remarks>
        /// method=post
        /// Request Url:          curl --request POST "asset
        ///                                           [?activeOnly=flag]"                                    
        /// Input Request:
        /// {       
        ///  "data": {
        ///    "deviceType":"IR0e",
        ///    "modelName": "TEMP-TEST-12345",
        ///    "modifiedDate": 1519096515607,
        ///    "serialNumber":"TEMP-TEST-12345",
        ///    "softwareVersion": "1",
        ///    "hardwareVersion": "1",
        ///    "gpsVersion": "1",
        ///    "containerId": ":3ef486dd::-7d57"
        ///    },
        ///  "id":"3ef486f3:1831e9ff80c:-7d84"
        ///}
        /// Response:
        /// {"data":[{"id":"3ef486f3:1831e9ff80c:-7d84","data":{"createdDate":1519035849138,"modifiedDate":1519096615302,"gpsVersion":"1","modelName":"TEMP-TEST-12346","deviceType":"IR0e","softwareVersion":"1","hardwareVersion":"1","serialNumber":"TEMP-TEST-12346"}}],"status":        0}
        /// </remarks>        
        public AssetAPIResponse EditAsset(AssetDto assetDto)
        {
            if (_loginData.IsLoggedIn)
            {
                // activeOnly=false is sent, unlike InsertAsset, presumably so an inactive asset
                // can still be edited.
                string resource = "asset?activeOnly=false";
                var asset = SendAuthRequest<AssetAPIResponse>(resource, Method.POST, assetDto);
                return asset;
            }
            ZenmeRexLogger.Logger.LogWarning("FCServiceClient EditAsset  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Deletes an asset from dataservice.
        /// </summary>
        /// <param name="assetId"> AssetId of the asset to be deleted.</param>
        /// <returns>DeleteDto</returns>
        /// <remarks>
        /// method=delete
        /// Request Url:          curl --request DELETE "asset/:assetId"        
        /// Response:
        /// {status:0}
        /// </remarks>  
        public DeleteDto DeleteAsset(string assetId)
        {
            if (_loginData.IsLoggedIn)
            {
                string resource = string.Format("asset/{0}", assetId);
                var asset = SendAuthRequest<DeleteDto>(resource, Method.DELETE);

                return asset;
            }
            ZenmeRexLogger.Logger.LogWarning("FCServiceClient DeleteAsset  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Retrieves one or more active assets by id. The asset Id used will be the data
        /// service asset Id not the client container Id.        
        /// </summary>
        /// <param name="assetId">The identifier for the desire asset. If not provided all
        /// assets will be returned.</param>
        /// <returns>AssetAPIResponse</returns>
        public AssetAPIResponse GetAssetByAssetId(string assetId)
        {
            if (_loginData.IsLoggedIn)
            {
                string resource = string.Format("asset/{0}", assetId);
                var asset = SendAuthRequest<AssetAPIResponse>(resource, Method.GET);

                return asset;
            }
            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetAssetByAssetId  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Creates new severity level for an asset
        /// </summary>
        /// <remarks>
        /// assetseverity
        /// Method: PUT
        /// Request Body:
        /// {
        /// "data": {
        /// "assetId": "1caee8b1:15cc67ac3d2:-7fcf",// Required text
        /// "measurementHeaderId":"6b68390:126ee1663f1:-7fb5",Required text
        /// "name": "some name",// optional text
        /// "severityCategory": 4, // Required Int 
        /// "multiplier":3, // required Int
        /// "isReportable": true, // required bool
        /// "isDownloadable": false, // required bool
        /// "severityLabel": "some label", // optional text
        /// "commentText": "some comment" // optional text
        /// }
        /// }
        /// </remarks>
        public AssetSeverityAPIResponse InsertAssetSeverity(AssetSeverityDto severityDto)
        {
            if (_loginData.IsLoggedIn)
            {
                string resource = "assetseverity";
                var severity = SendAuthRequest<AssetSeverityAPIResponse>(resource, Method.PUT,severityDto);

                return severity;
            }
            // The log text names GetAssetByAssetId, not InsertAssetSeverity.
            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetAssetByAssetId  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Updates the composite image for an asset
        /// </summary>
        /// <returns>CompositeViewAPIResponse</returns>
        /// <remarks>
        /// method=post
        /// Request Url:          curl --request POST 
        /// "asset/:assetId/compositeview[?defaultFlag=true|false][&activeOnly=flag]       
        /// Input Request:
        /// {
        /// "data": {
        ///   "isDefault" : "true",
        ///   "imageId" : "bbd2254a:1599767c586:-7ff4"
        /// },
        /// "id" : "a6a429b:15dd5e6a85f:-7fb2"
        /// }
        /// Response:
        /// {"id":"a6a7000:17ef91f21dc:-7fca","data":{"compositeCreatedDate":"2018-06-20T11:19:30Z","placeholderImageId":"6e418421:17ef6feda2a:-7fcb","thumbnailImageId":"6e418421:17ef6feda2a:-7fcb","isDefault":true}
        /// </remarks>
        public CompositeViewAPIResponse EditAssetImage(CompositeViewDto compositeDto, string assetId, bool defaultFlag)
        {
            if (_loginData.IsLoggedIn)
            {
                // defaultFlag is written as "True" or "False" by bool.ToString().
                string resource = string.Format("asset/{0}/compositeview?defaultFlag={1}&activeOnly=true", assetId,
                    defaultFlag.ToString());
                var compositeView = SendAuthRequest<CompositeViewAPIResponse>(resource, Method.POST, compositeDto);
                return compositeView;
            }
            ZenmeRexLogger.Logger.LogWarning("FCServiceClient EditAssetImage  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Deletes the composite image.
        /// </summary>
        /// <returns>DeleteDto</returns>
        /// <remarks>
        /// method=delete
        /// Request Url:          curl --request DELETE "asset/:assetId/compositeview/:compositeId"
        /// Response:
        /// {status:0}
        /// </remarks>
        public DeleteDto DeleteAssetImage(string assetId, string compositeId)
        {
            if (_loginData.IsLoggedIn)
            {
                string resource = string.Format("asset/{0}/compositeview/{1}", assetId, compositeId);
                var compositeView = SendAuthRequest<DeleteDto>(resource, Method.DELETE);

                return compositeView;
            }
            ZenmeRexLogger.Logger.LogWarning("FCServiceClient DeleteAssetImage  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Get all the container associated to the asset with assetId
        /// </summary>
        public ContainerListResponseDto GetContainersRelatedToAsset(string orgId, List<string> assetIds, int offset, int count)
        {
            // The organization id check runs before the login check, so a missing orgId returns
            // null without any log entry.
            if (string.IsNullOrEmpty(orgId))
            {
                return null;
            }

            if (_loginData.IsLoggedIn)
            {
                // All asset ids in the list are sent, separated by commas. An empty list sends an
                // empty assetIds value, and a null list throws ArgumentNullException.
                var resource = string.Format("sync/{0}/asset/container?assetIds={1}&offset={2}&count={3}&activeOnly=true",
                                             orgId, string.Join(",", assetIds), offset, count);

                var containers = SendAuthRequest<ContainerListResponseDto>(resource, Method.GET);

                return containers;
            }

            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetContainersRelatedToAsset  User Not Logged in");
            return null;
        }

        /// <summary>
        /// Get the Asset Details based on their Serial Number and Model Name
        /// </summary>
        public AssetListAPIResponse GetAssetDetailsBasedonSerialNumberAndModelName(List<AssetTagDto> assetTagListDto)
        {
            if (_loginData.IsLoggedIn)
            {
                // The leading '/' differs from every other resource in this class; how it joins
                // with the base URL depends on the web client.
                string resource = string.Format("/asset/tagging");
                // The request is a PUT with a body of tags, but the call only looks assets up and
                // returns the matching list.
                var assets = SendAuthRequest<AssetListAPIResponse>(resource, Method.PUT, assetTagListDto);

                return assets;
            }

            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetAssetDetailsBasedonSerialNumberAndModelName: User Not Logged in");
            return null;
        }

        /// <summary>
        /// Get the Asset Details based on their Serial Number
        /// </summary>
        public AssetListAPIResponse GetAssetDetailsBasedonSerialNumber(string serialNumber)
        {
            if (_loginData.IsLoggedIn)
            {
                string resource = string.Format("/asset/serialnum");
                // The single serial number is wrapped in a list because the endpoint takes a JSON
                // array.
                var assets = SendAuthRequest<AssetListAPIResponse>(resource, Method.POST,new List<string> { serialNumber });

                return assets;
            }

            ZenmeRexLogger.Logger.LogWarning("FCServiceClient GetAssetDetailsBasedonSerialNumber: User Not Logged in");
            return null;
        }
        #endregion

        #region Private Method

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
            // Returns null when logged out, so callers without their own check pass null on to
            // their callers.
            if (!_loginData.IsLoggedIn)
            {
                return null;
            }

            // Every request carries the user-agent header and the current token in the
            // "Authenticate" header. isMicroService picks the measurement service base URL over
            // the main one.
            var response = _webApiClient.SendRequest<TResponseData>(isMicroService ? ZenmeRexMeasurementServiceBaseUrl : ZenmeRexBaseUrl, resource, method, new Dictionary<string, string> { { "XT-UserAgent", XtUserAgent }, { "Authenticate", _loginData.Token } }, data);

            return response;
        }

        #endregion
    }
}
