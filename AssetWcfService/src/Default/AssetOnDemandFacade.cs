/*
 * Looks up one asset by serial number and model name on request and returns its id. It wraps the
 * two values in a one-item tag detail list, fetches the matching tag DTOs through the inherited
 * lookup and, if any exist, runs the inherited download step. Its override of the hierarchy step
 * downloads only the first non-null asset and records its id in _assetId, which the public method
 * returns. Unlike the periodic tag facade, it assigns no measurements.
 */
using System;
using AssetWcfService.AssetContainer.Base.Interface;
using AssetWcfService.Assets.Base.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.WebApiClients;
using System.Collections.Generic;
using Catel.IoC;
using System.Linq;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;

namespace AssetWcfService.Default
{
    /// <summary>
    /// The asset on demand facade.
    /// </summary>
    public class AssetOnDemandFacade : AssetWcfService.AssetTag.Default.AssetTagBase, IAssetOnDemandFacade
    {
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        private readonly IMeasurementService _measurementService;
        private readonly ZenmeRex.Services.Assets.IAssetService _assetService;
        private readonly IInternetConnectivityService _internetConnectivityService;
        private string _assetId = string.Empty;

        /// <summary>
        /// Stops at the first non-null asset, so if several DTOs come back only one hierarchy is
        /// downloaded and only that asset's id is kept; null entries are skipped.
        /// </summary>
        protected override void ProcessDownloadAssetAndContainerHeirarchy(List<AssetDto> assetDto, List<IAssetTagDetail> assetTagDetails)
        {
            foreach (var asset in assetDto)
            {
                if (asset != null)
                {
                    DownloadAssetAndContainerHeirarchy(asset);
                    _assetId = asset.assetId;
                    break;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetOnDemandFacade"/> class.
        /// </summary>
        public AssetOnDemandFacade(IAssetSyncronizationHandlerFactory syncFactory,
            IAssetZenmeRexServiceClient zenmeRexClient, IAssetContainerDownload assetContainerDownload, IAssetDownload assetDownload, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IUser currentUser) : base(syncFactory, assetContainerDownload, assetDownload, zenmeRexClient, cloudSyncDatabaseControllor,  currentUser)
        {
            // Resolved from Catel's default service locator at construction, so these types must
            // already be registered when a facade is created.
            _authenticationProvider = ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>();
            _assetService = ServiceLocator.Default.ResolveType<ZenmeRex.Services.Assets.IAssetService>();
            _internetConnectivityService = ServiceLocator.Default.ResolveType<IInternetConnectivityService>();
            _measurementService = ServiceLocator.Default.ResolveType<IMeasurementService>();
        }

        /// <summary>
        /// Retrieve the perform asset tag on demand using webservice.
        /// </summary>
        /// <param name="assetSerialNumber">The asset serial number.</param>
        /// <param name="modelName">Name of the model.</param>
        /// <returns>
        ///   The asset identifier, or an empty string.
        /// </returns>
        public string PerformAssetTagOnDemandSync(string assetSerialNumber, string modelName, System.Threading.CancellationToken cancellationToken)
        {
            // Reset on each call so an id from an earlier request is never returned when this
            // lookup finds nothing.
            _assetId = string.Empty;
            _cancellationToken = cancellationToken;
            try
            {
                // A one-item list lets the single request go through the same list-based lookup
                // and download steps the periodic sync uses.
                List<IAssetTagDetail> assetTagDetail = new List<IAssetTagDetail>()
                {
                     new ZenmeRex.ModelEntities.Assets.Defualt.AssetTagDetail(){
                         SerialNumber = assetSerialNumber,
                         ModelName = modelName
                     }
                };

                var assetTagDto = GetAssetTagDtoDetails(assetTagDetail);
                // No matching DTOs means no download and an empty string; _assetId is only set by
                // the override above, so it also stays empty if every returned asset is null.
                if (assetTagDto.Any())
                {
                    DownloadAssetTagDetails(assetTagDetail, assetTagDto);
                    return _assetId;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in DownloadOnDemandAssetsBasedOnSerialNumberAndModelName", ex);
            }

            // Also reached after an exception, which is logged rather than thrown to the caller.
            return string.Empty;
        }
    }
}
