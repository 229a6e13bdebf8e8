/*
 * Runs the periodic asset tag sync on the caller's thread until cancelled. Each pass reads the
 * stored tag details for the current user's organization, fetches the matching tag DTOs and
 * processes them in batches of ten, then pauses for five seconds. For every non-null asset
 * returned, it downloads the asset and container hierarchy and assigns the tagged measurements to
 * that asset. Pending tag rows are deleted only after the assignment succeeds. The current user
 * can be replaced between passes.
 */
#region NameSpaces

using AssetWcfService.AssetContainer.Base.Interface;
using AssetWcfService.Assets.Base.Interface;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion NameSpaces

namespace AssetWcfService.Default
{
    /// <summary>
    /// The asset tag facade.
    /// </summary>
    public class AssetTagFacade : AssetWcfService.AssetTag.Default.AssetTagBase, IAssetTagFacade
    {
        /// <summary>
        /// The asset database controller.
        /// </summary>
        private IAssetDBController _assetDBController;

        /// <summary>
        /// Unlike the on-demand facade, every non-null asset is processed and then has its
        /// measurements assigned; null entries are skipped.
        /// </summary>
        protected override void ProcessDownloadAssetAndContainerHeirarchy(List<AssetDto> assetDto, List<IAssetTagDetail> assetTagDetails)
        {
            foreach (var asset in assetDto)
            {
                if (asset != null)
                {
                    DownloadAssetAndContainerHeirarchy(asset);
                    AssignAssetsToMeasurements(assetTagDetails, asset);
                }
            }
        }

        /// <summary>
        /// Assigns the asset to measurement.
        /// </summary>
        /// <param name="assetTagDetails">The asset tag details.</param>
        /// <param name="assetDto">The asset dto.</param>
        private void AssignAssetsToMeasurements(List<IAssetTagDetail> assetTagDetails, AssetDto assetDto)
        {
            try
            {
                // Matched on serial number only, so tags with the same serial and different model
                // names all apply to this asset. The query is lazy and is re-run by Any, the
                // foreach and the Select below.
                var assetTags = assetTagDetails.Where(x => x.SerialNumber == assetDto.serialNum);
                if (assetTags.Any())
                {
                    bool IsIIDevice = false;
                    string assetName = string.Empty;
                    string assetType = string.Empty;

                    List<KeyValuePair<string, MeasurementCategory>> measurementCategories = new List<KeyValuePair<string, MeasurementCategory>>();
                    foreach (var assetTag in assetTags)
                    {
                        // Case-insensitive match against seven listed model names; a null or empty
                        // model name falls to Other. For example, a tag with model "ii910" gets
                        // Spectrum, while one with model "X1" gets Other.
                        if (!string.IsNullOrEmpty(assetTag.ModelName) && (assetTag.ModelName.Equals("II900", StringComparison.InvariantCultureIgnoreCase) ||
                            assetTag.ModelName.Equals("II910", StringComparison.InvariantCultureIgnoreCase) ||
                             assetTag.ModelName.Equals("II905", StringComparison.InvariantCultureIgnoreCase) ||
                              assetTag.ModelName.Equals("II915", StringComparison.InvariantCultureIgnoreCase) ||
                              assetTag.ModelName.Equals("II500", StringComparison.InvariantCultureIgnoreCase) ||
                              assetTag.ModelName.Equals("II1030", StringComparison.InvariantCultureIgnoreCase) ||
                              assetTag.ModelName.Equals("II1050", StringComparison.InvariantCultureIgnoreCase)
                            ))
                        {
                            // When several matching tags have listed models, the last one's name
                            // and type are used; for tags A then B, both listed, B's name and type
                            // are written.
                            IsIIDevice = true;
                            assetName = assetTag.AssetName;
                            assetType = assetTag.AssetType;
                            // One pair per tag, keyed by measurement id; duplicate ids are not
                            // merged.
                            measurementCategories.Add(new KeyValuePair<string, MeasurementCategory>(assetTag.MeasurementId, MeasurementCategory.Spectrum));
                        }
                        else
                        {
                            measurementCategories.Add(new KeyValuePair<string, MeasurementCategory>(assetTag.MeasurementId, MeasurementCategory.Other));
                        }
                    }

                    if (IsIIDevice)
                    {
                        // The type string is mapped to an id through the enum mapping service,
                        // resolved on each call.
                        var assetTypeId = ServiceLocator.Default.ResolveType<IEnumMappingService>().RetrieveAssetTypeId(assetType);
                        _assetDBController.UpdateAssetNameAndType(assetName, assetTypeId, assetDto.assetId);
                    }

                    // The pending rows are deleted only when the assignment reports true, so after
                    // a false result they stay for a later pass; every matching tag's measurement
                    // id is deleted, whichever category it got.
                    if (_assetDBController.AssignAssetsToMeasurement(measurementCategories, assetDto.assetId, assetDto.adminDesc, null, DateTime.UtcNow))
                    {
                        _assetDBController.DeleteAssetAssignedMeasurements(new List<string>(assetTags.Select(x => x.MeasurementId)));
                    }
                }
            }
            catch (Exception ex) 
            {
                // Caught here so one asset's failure does not stop the loop over the remaining
                // assets in the caller.
                ZenmeRexLogger.Logger.LogException("Exception in AssetTagFacade:AssignAssetsToMeasurements", ex);
            }
        }

        /// <summary>
        /// Downloads all asset tag details and processes it.
        /// </summary>
        private void DownloadAllAssetsBasedOnSerialNumberAndModelName()
        {
            try
            {
                // With no user, a null organization id is passed.
                var assetTagDetails = _assetDBController.GetAssetTagDetails(_currentUser?.OrganizationId, 0);
                var assetTagDtoList = GetAssetTagDtoDetails(assetTagDetails);
                // An empty DTO list skips the body once and ends the loop.
                do
                {
                    if (assetTagDtoList.Any())
                    {
                        // Batch size is ten: 23 DTOs are handled as 10, 10 and 3. Every batch
                        // receives the full detail list, and cancellation is checked between
                        // batches, not within one.
                        int range = assetTagDtoList.Count > 10 ? 10 : assetTagDtoList.Count;
                        List<AssetTagDto> tagsToProcess = assetTagDtoList.GetRange(0, range);
                        DownloadAssetTagDetails(assetTagDetails, tagsToProcess);
                        assetTagDtoList.RemoveRange(0, range);
                    }
                } while (assetTagDtoList.Any() && !_cancellationToken.IsCancellationRequested);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in AssetTagFacade: DownloadAllAssetsBasedOnSerialNumberAndModelName", ex);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetTagFacade"/> class.
        /// </summary>
        /// <param name="serviceClient">The service client.</param>
        /// <param name="dbController">The database controller.</param>
        /// <param name="syncFactory">The synchronize factory.</param>
        /// <param name="dataservice">The dataservice.</param>
        /// <param name="assetContainerDownload">The asset container download.</param>
        /// <param name="assetDownload">The asset download.</param>
        /// <param name="cloudSyncDatabaseControllor"></param>
        public AssetTagFacade(IAssetZenmeRexServiceClient serviceClient, IAssetDBController dbController, IAssetSyncronizationHandlerFactory syncFactory, IAssetDataService dataservice, IThreadSleeper threadSleeper, IAssetContainerDownload assetContainerDownload, IAssetDownload assetDownload, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IUser currentUser) : base(syncFactory, assetContainerDownload, assetDownload, serviceClient, cloudSyncDatabaseControllor, currentUser)
        {
            // The sleeper is taken from the caller, so every pause below goes through this
            // interface.
            _assetDBController = dbController;
            ThreadSleeper = threadSleeper;
        }

        /// <summary>
        /// Gets or sets the thread sleeper.
        /// </summary>
        /// <value>The thread sleeper.</value>
        public IThreadSleeper ThreadSleeper { get; set; }

        /// <summary>
        /// Processes the data.
        /// </summary>
        public void SyncronizeData(System.Threading.CancellationToken cancellationToken)
        {
            // Stored before the loop so the batch loop in
            // DownloadAllAssetsBasedOnSerialNumberAndModelName checks the same token.
            _cancellationToken = cancellationToken;
            try
            {
                // A do-while, so one pass runs even if the token is already cancelled. Download
                // errors are caught inside that method and the loop goes on; an exception from
                // Sleep ends the loop.
                do
                {
                    DownloadAllAssetsBasedOnSerialNumberAndModelName();
                    ThreadSleeper.Sleep(5000);
                } while (!_cancellationToken.IsCancellationRequested);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AssetTagFacade: SyncronizeData", ex);
            }
        }

        /// <summary>
        /// Read at the start of each pass, so a change takes effect on the next pass, not during
        /// one.
        /// </summary>
        public void UpdateCurrentUser(IUser currentUser)
        {
            _currentUser = currentUser;
        }
    }
}
