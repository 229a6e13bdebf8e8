/*
 * Downloads the asset hierarchy for assets that measurements of one variant refer to, for the
 * logged-in user's organization. It first checks the user, the deployment, client-app activity and
 * the token, and then logs in to the service. For each referenced asset it fetches the root asset,
 * stores the root's hierarchy and its containers, and removes the reference row once those
 * downloads succeed.
 */
using System;
using System.Threading.Tasks;
using ZenmeRex.CloudSyncronizer;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Logger;
using ZenmeRex.Services;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    /// <summary>
    /// MeasurementsAssetsDownload.
    /// </summary>
    public class MeasurementsAssetsDownload : BaseAssetsDownload
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementsAssetsDownload"/> class.
        /// </summary>
        /// <param name="serviceClient">The service client.</param>
        /// <param name="assetDbController">The asset database controller.</param>
        /// <param name="syncFactory">The sync factory.</param>
        /// <param name="dataService">The data service.</param>
        public MeasurementsAssetsDownload(IAssetZenmeRexServiceClient serviceClient, IAssetDBController assetDbController, IAssetSyncronizationHandlerFactory syncFactory, IAssetDataService dataService):
            base(serviceClient, assetDbController, syncFactory, dataService)
        {

        }

        #endregion Constructors

        /// <summary>
        /// Downloads the entire asset heirarchy.
        /// </summary>
        /// <param name="measurementVarint">The measurement variant.</param>
        public void DownloadEntireAssetHeirarchy(MeasurementTypeVariants measurementVarint)
        {
            try
            {
                // Set before any early return, so the finally block clears it on every exit,
                // including the returns below and exceptions.
                IsDownloadInProgress = true;
                var userDetails = GetCurrentLoggedUser();

                if (userDetails == null)
                {
                    return;
                }

                if (!_zenmeRexClient.IsUserBelongsToHostDeployment(userDetails.Item1.Deployment))
                {
                    return;
                }

                if (!CheckIfClientApplicationIsRunning() || IsApplicationIdle(userDetails.Item1.UserId))
                {
                    ZenmeRexLogger.Logger.LogDebug($"{measurementVarint}: App is idle: MeasurementsAssetsDownload > DownloadEntireAssetHeirarchy");
                    return;
                }
                // Computed before the null-token check; when an update is needed, the token and
                // token time held in userDetails are saved for the user.
                var isTokenUpdateRequired = _zenmeRexClient.IsTokenUpdateRequired(GetLoginDto(userDetails), userDetails.Item1);

                if (userDetails.Item1.Token == null)
                    return;

                if (isTokenUpdateRequired)
                {
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(userDetails.Item1.UserId, userDetails.Item1.Token, userDetails.Item1.TokenTime);
                }
                _zenmeRexClient.Login_SC(userDetails.Item1);
                // Ids come from the measurement-related assets table for this variant and
                // organization.
                var assetIds = _assetDBController.GetAllAssetIdsFromMeasurementRelatedToAssetsTable(measurementVarint, userDetails.Item1.OrganizationId);
                foreach (var assetID in assetIds)
                {
                    // Each referenced asset is resolved to its root and the hierarchy is
                    // downloaded from the root, so assets that share a root each trigger a
                    // download of the same tree.
                    var assetResponse = _zenmeRexClient.GetAssetByAssetId(assetID);
                    var root = assetResponse?.asset?.rootAssetId;
                    var assetResponseAdd = _zenmeRexClient.GetAssetByAssetId(root);
                    if (assetResponseAdd?.asset != null)
                    {
                        UpdateDbWithAssetHeirarchy(assetResponseAdd?.asset);
                    }

                    DownloadAllContainersHeirarchy(root);
                    // Waits on the asset and container download tasks held by the base class
                    // before their results are read.
                    _assetDownloadTask?.Wait();
                    _containerDownloadTask?.Wait();
                    // A failed download keeps the row for a later pass; otherwise the row is deleted,
                    // even when the root lookup returned nothing, so that asset is not retried.
                    if (_assetDownloadTask?.Result == false || _containerDownloadTask?.Result == false)
                        continue;
                    _assetDBController.DeleteFromeasurementRelatedToAssetsTable(assetID);
                }
            }
            catch (Exception ex)
            {
                // An exception ends the whole loop, and rows not yet deleted stay for a later
                // call.
                ZenmeRexLogger.Logger.LogException("Exception in DownloadEntireAssetHeirarchy", ex);
            }
            finally
            {
                IsDownloadInProgress = false;
            }
        }
    }
}
