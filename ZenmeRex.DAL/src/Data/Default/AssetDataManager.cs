/*
 * Writes asset data into a local SQLite store: asset containers, assets with their severity, voice
 * notes, composite views and view markers, and also per-organization sync bookkeeping,
 * root-container rows, asset feeds, asset tags and client-service operation rows. Each public or
 * private write method builds a lambda that adds named SQLiteParameters and sets CommandText on
 * the DbCommand that the base-class QueryDatabase hands it. It passes that lambda, together with
 * the caller's SQLiteCommand, to QueryDatabase and returns its bool. Each lambda reports true only
 * when ExecuteNonQuery changed at least one row. The composite methods chain these writes with &&
 * or status checks, so later statements run only after earlier ones succeed. Deletes of assets,
 * containers and images are soft: they store a deleted object-status id, and only AssetTag and
 * AssetsRelatedToMeasurements rows are physically removed.
 */
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.Measurements;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ZenmeRex.Logger;
using Veracode;
using System.Data.Common;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Data.Default
{
    /// <summary>
    /// Stateless apart from the deleted-status id cached at construction, so one instance can serve
    /// many calls; every method needs an SQLiteCommand from the caller and leaves connection and
    /// transaction handling to the caller and the base class.
    /// </summary>
    public class AssetDataManager : DataManager, IAssetDataManager
    {
        /// <summary>
        /// Object-status id written into ObjectStatusId columns to soft-delete rows; it is resolved
        /// once in the constructor and reused by the container, asset and bulk delete methods.
        /// </summary>
        private readonly string _deletedObjectStatusId;

        public AssetDataManager(IEnumMappingService enumMappingService)
            : base(enumMappingService)
        {
            // The mapping service turns the ObjectStatus.Deleted enum value into the string id
            // stored in the database, so the delete statements never hard-code that id.
            _deletedObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
        }

        /// <summary>
        /// Upserts one container row; because it uses INSERT OR REPLACE, an existing row with the
        /// same key is replaced, and columns left out of the list, such as DataStatusId, take the
        /// schema's default rather than keeping their old value.
        /// </summary>
        public bool CreateAssetContainer(SQLiteCommand cmd, IAssetContainer container)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", container.ContainerId));
                query1.Parameters.Add(new SQLiteParameter("@ParentContainerId", container.ParentContainerId));
                query1.Parameters.Add(new SQLiteParameter("@OrganizationId", container.OrganizationId));
                query1.Parameters.Add(new SQLiteParameter("@AdminDesc", container.AdminDesc));
                query1.Parameters.Add(new SQLiteParameter("@CompositeViewId", container.CompositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", container.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", container.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", container.ModifiedDate));
                query1.Parameters.Add(new SQLiteParameter("@LastModified", container.LastModified));
                query1.Parameters.Add(new SQLiteParameter("@LastLocallyModified", container.LastLocallyModified));
                query1.Parameters.Add(new SQLiteParameter("@TotalAssetCount", container.TotalAssetCount));
                query1.Parameters.Add(new SQLiteParameter("@DownloadedAssetCount", container.DownloadedAssetCount));
                query1.Parameters.Add(new SQLiteParameter("@UpdatedAssetOffset", container.UpdatedAssetOffset));
                query1.Parameters.Add(new SQLiteParameter("@AssetIfModifiedSince", container.AssetIfModifiedSince));
                // NewAssetAvailability is always written as 1 here, whatever the container holds;
                // UpdateContainerNewAssetAvailablityStatus is the method that later sets it back
                // to 0.
                query1.Parameters.Add(new SQLiteParameter("@NewAssetAvailability", 1));


                // The parameter names in VALUES must match the names added above exactly, since
                // SQLite binds by name; a missing parameter would bind as null rather than fail at
                // this line.
                query1.CommandText = @"INSERT OR REPLACE INTO AssetContainers 
                        (ContainerId, ParentContainerId, OrganizationId, AdminDesc, CompositeViewId, ObjectStatusId, 
                            CreatedDate, ModifiedDate, LastModified, LastLocallyModified,TotalAssetCount,
                            DownloadedAssetCount,UpdatedAssetOffset,AssetIfModifiedSince, NewAssetAvailability) 
                      VALUES (@ContainerId, @ParentContainerId, @OrganizationId, @AdminDesc, @CompositeViewId, @ObjectStatusId, 
                                @CreatedDate, @ModifiedDate, @LastModified, @LastLocallyModified,
                                @TotalAssetCount,@DownloadedAssetCount,@UpdatedAssetOffset,@AssetIfModifiedSince, @NewAssetAvailability)"; return (query1.ExecuteNonQuery() > 0);
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Overwrites an existing container row matched by ContainerId and returns false when no
        /// such row exists, so it never creates one. Unlike CreateAssetContainer it writes
        /// DataStatusId and leaves DownloadedAssetCount and AssetIfModifiedSince untouched.
        /// </summary>
        public bool UpdateAssetContainer(SQLiteCommand cmd, IAssetContainer container)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", container.ContainerId));
                query1.Parameters.Add(new SQLiteParameter("@ParentContainerId", container.ParentContainerId));
                query1.Parameters.Add(new SQLiteParameter("@OrganizationId", container.OrganizationId));
                query1.Parameters.Add(new SQLiteParameter("@AdminDesc", container.AdminDesc));
                query1.Parameters.Add(new SQLiteParameter("@CompositeViewId", container.CompositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", container.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", container.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", container.ModifiedDate));
                query1.Parameters.Add(new SQLiteParameter("@LastModified", container.LastModified));
                // The LocalDataStatus enum is stored as its integer value, so reordering or
                // renumbering that enum would change the meaning of rows already stored.
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)container.DataStatus));
                query1.Parameters.Add(new SQLiteParameter("@LastLocallyModified", container.LastLocallyModified));
                query1.Parameters.Add(new SQLiteParameter("@TotalAssetCount", container.TotalAssetCount));
                query1.Parameters.Add(new SQLiteParameter("@UpdatedAssetOffset", container.UpdatedAssetOffset));
                query1.Parameters.Add(new SQLiteParameter("@NewAssetAvailability", 1));


                // ContainerId is both set and used as the filter with the same value, so the key
                // never changes through this statement.
                query1.CommandText = @"UPDATE AssetContainers 
                      SET ContainerId = @ContainerId,
                          ParentContainerId = @ParentContainerId,
                          OrganizationId = @OrganizationId,
                          AdminDesc = @AdminDesc,
                          CompositeViewId = @CompositeViewId,
                          ObjectStatusId = @ObjectStatusId,
                          CreatedDate = @CreatedDate,
                          ModifiedDate = @ModifiedDate,
                          LastModified = @LastModified,
                          LastLocallyModified = @LastLocallyModified,
                          DataStatusId = @DataStatusId,
                          TotalAssetCount = @TotalAssetCount,
                          UpdatedAssetOffset = @UpdatedAssetOffset,
                          NewAssetAvailability = @NewAssetAvailability
                      WHERE ContainerId=@ContainerId"; return (query1.ExecuteNonQuery() > 0);
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Rewrites the root-container row of one organization; the row must already exist, since
        /// this is an UPDATE keyed on OrganizationId, and
        /// AddAssetRootContainerOrganizationInformation is the method that inserts it.
        /// </summary>
        public bool UpdateAssetRootContainerOrganizationInformation(SQLiteCommand cmd, string organizationId, string rootContainerID, DateTime lastModified, DateTime lastLocallyModified)
        {
            // Any exception that escapes QueryDatabase is logged and turned into false, so callers
            // see a failed write the same way as an update that matched no row.
            try
            {
                Func<DbCommand, bool> query = (query1) =>
                {
                    query1.Parameters.Add(new SQLiteParameter("@OrganizationId", organizationId));
                    query1.Parameters.Add(new SQLiteParameter("@RootContainerID", rootContainerID));
                    query1.Parameters.Add(new SQLiteParameter("@LastModified", lastModified));
                    query1.Parameters.Add(new SQLiteParameter("@LastLocallyModified", lastLocallyModified));


                    // OrganizationId appears in both SET and WHERE with the same value, so only
                    // RootContainerID and the two timestamps actually change.
                    query1.CommandText = @"UPDATE AssetRootContainerOrganizationInformation SET OrganizationId =  @OrganizationId, 
                                                            RootContainerID = @RootContainerID, 
                                                            LastModified = @LastModified,
                                                            LastLocallyModified=@LastLocallyModified
                                                            WHERE OrganizationId=@OrganizationId"; return (query1.ExecuteNonQuery() > 0);
                };

                return QueryDatabase(cmd, query);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in UpdateAssetRootContainerOrganizationInformation", e);
                return false;
            }
        }

        /// <summary>
        /// Updates the container sync counters and the if-modified-since time for the organization
        /// given by assetSyncInfo.OrganizationId; it returns false when that organization has no
        /// sync row yet.
        /// </summary>
        public bool UpdateAssetSyncStatusInformation(SQLiteCommand cmd,IAssetSyncInformation assetSyncInfo)
        {
            try
            {
                Func<DbCommand, bool> query = (query1) =>
                {
                    query1.Parameters.Add(new SQLiteParameter("@ID", assetSyncInfo.Id));
                    query1.Parameters.Add(new SQLiteParameter("@TotalAssetConatinerCount", assetSyncInfo.TotalAssetConatinerCount));
                    query1.Parameters.Add(new SQLiteParameter("@ifModifiedSince", assetSyncInfo.IfModifiedSince));
                    query1.Parameters.Add(new SQLiteParameter("@DownloadedAssetConatinerCount", assetSyncInfo.DownloadedAssetConatinerCount));
                    query1.Parameters.Add(new SQLiteParameter("@OrganizationID", assetSyncInfo.OrganizationId));


                    // The WHERE clause keys the row on OrganizationID alone, so every sync row of
                    // that organization receives the same counters.
                    query1.CommandText = @"UPDATE AssetContainerSyncInformation SET TotalAssetConatinerCount =  @TotalAssetConatinerCount, 
                                                            IfModifiedSince = @ifModifiedSince, 
                                                                DownloadedAssetConatinerCount = @DownloadedAssetConatinerCount, 
                                                                OrganizationID=@OrganizationID 
                                                                WHERE OrganizationID=@OrganizationID"; return (query1.ExecuteNonQuery() > 0);
                };

                return QueryDatabase(cmd, query);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in UpdateAssetSyncStatusInformation", e);
                return false;
            }
        }

        /// <summary>
        /// Inserts a new sync row for orgID; because it is a plain INSERT, a key conflict raises an
        /// exception that the catch below logs and reports as false.
        /// </summary>
        public bool AddAssetSyncStatusInformation(SQLiteCommand cmd, IAssetSyncInformation data,string orgID)
        {
            try
            {
                Func<DbCommand, bool> query = (query1) =>
                {
                    query1.Parameters.Add(new SQLiteParameter("@TotalAssetConatinerCount", data.TotalAssetConatinerCount));
                    query1.Parameters.Add(new SQLiteParameter("@DownloadedAssetConatinerCount", data.DownloadedAssetConatinerCount));
                    // DataType is stored as its integer enum value, in the same way as the
                    // data-status columns elsewhere in this class.
                    query1.Parameters.Add(new SQLiteParameter("@DataType", (int)data.DataType));
                    query1.Parameters.Add(new SQLiteParameter("@CreatedTime", data.CreatedTime));
                    query1.Parameters.Add(new SQLiteParameter("@IfModifiedSince", data.IfModifiedSince));
                    query1.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));
                    // AssetListIfModifedSince always starts at DateTime.MinValue, whatever the
                    // passed data holds, so the first asset-list query after this insert has the
                    // earliest possible cut-off.
                    query1.Parameters.Add(new SQLiteParameter("@AssetListIfModifedSince",DateTime.MinValue));
                    query1.Parameters.Add(new SQLiteParameter("@TotalAssetListCount", data.TotalAssetListCount));
                    query1.Parameters.Add(new SQLiteParameter("@DownloadedAssetListCount", data.DownloadedAssetListCount));
                    
                    // The column list and the VALUES list are in different orders from the
                    // parameter additions above; this works because every value is bound by name,
                    // not by position.
                    query1.CommandText = @"INSERT INTO AssetContainerSyncInformation (TotalAssetConatinerCount, DownloadedAssetConatinerCount,TotalAssetListCount,DownloadedAssetListCount, DataType, CreatedTime, IfModifiedSince,OrganizationID,AssetListIfModifedSince)
                                                                  VALUES (@TotalAssetConatinerCount, @DownloadedAssetConatinerCount, @TotalAssetListCount,@DownloadedAssetListCount,@DataType,@CreatedTime, @IfModifiedSince,@OrganizationID,@AssetListIfModifedSince)"; return (query1.ExecuteNonQuery() > 0);
                };

                return QueryDatabase(cmd, query);
            }
            catch (Exception e)
            {
                // The logged text names the method so that failures of this insert can be told
                // apart from the other sync-row writes in the log.
                ZenmeRexLogger.Logger.LogException("Exception in AddAssetSyncStatusInformation", e);
                return false;
            }
        }

        /// <summary>
        /// Stores the paging offset for updated asset containers on the organization's sync row;
        /// like the other sync-row updates it changes nothing and returns false when the
        /// organization has no row.
        /// </summary>
        public bool UpdateUpdatedAssetConatinerOffset(SQLiteCommand cmd,int offset, string orgID)
        {
            Func<DbCommand, bool> query = (query1) => {

                query1.Parameters.Add(new SQLiteParameter("@UpdatedAssetConatinerOffset",offset));
                query1.Parameters.Add(new SQLiteParameter("@OrganizationID",orgID));
                query1.CommandText = @"UPDATE AssetContainerSyncInformation SET UpdatedAssetConatinerOffset=@UpdatedAssetConatinerOffset WHERE OrganizationID=@OrganizationID"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Stores the paging offset for the updated asset list. It only changes an existing
        /// organisation row and returns false when the organisation has none.
        /// </summary>
        public bool UpdateUpdatedAssetListOffset(SQLiteCommand cmd, int offset, string orgID)
        {
            Func<DbCommand, bool> query = (query1) => {

                query1.Parameters.Add(new SQLiteParameter("@UpdatedAssetListOffset", offset));
                query1.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));
                query1.CommandText = @"UPDATE AssetContainerSyncInformation SET UpdatedAssetListOffset=@UpdatedAssetListOffset WHERE OrganizationID=@OrganizationID"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Inserts the root-container row of an organization; paired with
        /// UpdateAssetRootContainerOrganizationInformation, which only changes a row that this
        /// method has already created.
        /// </summary>
        public bool AddAssetRootContainerOrganizationInformation(SQLiteCommand cmd, IAssetRootContainerOrganizationInformation data)
        {
            try
            {
                Func<DbCommand, bool> query = (query1) =>
                {
                    query1.Parameters.Add(new SQLiteParameter("@OrganizationId", data.OrganizationId));
                    query1.Parameters.Add(new SQLiteParameter("@RootContainerID", data.RootContainerId));
                    query1.Parameters.Add(new SQLiteParameter("@LastModified", data.LastModified));
                    query1.Parameters.Add(new SQLiteParameter("@LastLocallyModified", data.LastLocallyModified));

                    // Plain INSERT, so adding a second row for an organization that already has
                    // one depends on the table's constraints; any resulting exception is caught
                    // below and returned as false.
                    query1.CommandText = @"INSERT INTO AssetRootContainerOrganizationInformation (OrganizationId, RootContainerID, LastModified, LastLocallyModified)
                                                                  VALUES (@OrganizationId, @RootContainerID, @LastModified, @LastLocallyModified)"; return (query1.ExecuteNonQuery() > 0);
                };

                return QueryDatabase(cmd, query);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in AddAssetRootContainerOrganizationInformation", e);
                return false;
            }
        }

        /// <summary>
        /// Moves the organization's container if-modified-since time to the given value; callers
        /// pass the time they want the next incremental fetch to start from.
        /// </summary>
        public bool SetIfModifiedsinceInAssetSyncInformation(SQLiteCommand cmd, string orgID, DateTime time)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));
                query1.Parameters.Add(new SQLiteParameter("@IfModifiedSince", time));
                query1.CommandText = @"UPDATE AssetContainerSyncInformation SET IfModifiedSince=@IfModifiedSince WHERE OrganizationID=@OrganizationID"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        
        /// <summary>
        /// Renames a container and sets its data status to the value given by the caller, stamping
        /// ModifiedDate with the current UTC time; returns false if the container id is unknown.
        /// </summary>
        public bool UpdateCurrentAssetContainer(SQLiteCommand cmd, string containerId, string containerName, LocalDataStatus dataStatus)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                // DateTime.UtcNow is read when the lambda runs, inside QueryDatabase, not when
                // this method is entered.
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
                query1.Parameters.Add(new SQLiteParameter("@AdminDesc", containerName));
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));

                query1.CommandText = @"UPDATE AssetContainers SET ModifiedDate=@ModifiedDate, AdminDesc=@AdminDesc, DataStatusId=@DataStatusId
                    WHERE ContainerId=@ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Re-parents a container to parentContainerId and sets its data status to the caller's
        /// value; the same UTC ModifiedDate stamping as the rename applies.
        /// </summary>
        public bool MoveCurrentAssetContainer(SQLiteCommand cmd, string containerId, string parentContainerId, LocalDataStatus dataStatus)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
                query1.Parameters.Add(new SQLiteParameter("@ParentContainerId", parentContainerId));
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));

                query1.CommandText = @"UPDATE AssetContainers SET ModifiedDate=@ModifiedDate, ParentContainerId=@ParentContainerId, DataStatusId=@DataStatusId
                    WHERE ContainerId=@ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Touches only ModifiedDate with the current UTC time; data status and the sync timestamps
        /// are left as they are.
        /// </summary>
        public bool UpdateModifiedDateForContainer(SQLiteCommand cmd, string containerId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                query1.CommandText = @"UPDATE AssetContainers SET ModifiedDate=@ModifiedDate
                    WHERE ContainerId=@ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Soft-deletes a container by writing the deleted status id and the caller's
        /// LastLocallyModified string, which is bound as given without date parsing here.
        /// </summary>
        public bool DeleteAssetContainerById(SQLiteCommand cmd, string containerId, string lastLocallyModified)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _deletedObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@LastLocallyModified", lastLocallyModified));

                // The OR clause also marks containers whose ParentContainerId is this id, so
                // direct children are deleted with it; grandchildren are not reached by this
                // single statement. The assets inside are not changed here, see
                // DeleteAllAssetsContainerId.
                query1.CommandText = @"UPDATE AssetContainers SET ModifiedDate=@ModifiedDate, ObjectStatusId=@ObjectStatusId,
                    LastLocallyModified=@LastLocallyModified
                    WHERE ContainerId=@ContainerId or ParentContainerId=@ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Records how many assets of a container have been downloaded; the value is stored as
        /// given, with no check against TotalAssetCount.
        /// </summary>
        public bool UpdateDownloadedAssetCount(SQLiteCommand cmd, string containerID, int downloadedCount)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@DownloadedAssetCount", downloadedCount));
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerID));

                query1.CommandText = @"UPDATE AssetContainers SET DownloadedAssetCount=@DownloadedAssetCount WHERE ContainerId =@ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Sets the container's expected asset total, which pairs with DownloadedAssetCount to
        /// track download progress for that container.
        /// </summary>
        public bool UpdateTotalAssetCount(SQLiteCommand cmd, string containerID, int totalAssetCount)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerID));
                query1.Parameters.Add(new SQLiteParameter("@TotalAssetCount", totalAssetCount));

                query1.CommandText = @"UPDATE AssetContainers SET TotalAssetCount=@TotalAssetCount WHERE ContainerId =@ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Stores the per-container cut-off time for the next incremental asset fetch, separate
        /// from the organization-wide IfModifiedSince on the sync row.
        /// </summary>
        public bool UpdateAssetIfModifiedSince(SQLiteCommand cmd, string containerID, DateTime ifModifiedSince)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerID));
                query1.Parameters.Add(new SQLiteParameter("@AssetIfModifiedSince", ifModifiedSince));

                query1.CommandText = @"UPDATE AssetContainers SET AssetIfModifiedSince=@AssetIfModifiedSince WHERE ContainerId =@ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }


        /// <summary>
        /// Sets the organization-wide asset-list total on the sync row; returns false if the
        /// organization has no sync row.
        /// </summary>
        public bool UpdateTotalAssetListCount(SQLiteCommand cmd, int count,string orgID)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));
                query1.Parameters.Add(new SQLiteParameter("@TotalAssetListCount", count));

                query1.CommandText = @"UPDATE AssetContainerSyncInformation SET TotalAssetListCount=@TotalAssetListCount WHERE OrganizationID =@OrganizationID"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Sets how many asset-list entries have been downloaded for the organization; together
        /// with TotalAssetListCount it gives list download progress.
        /// </summary>
        public bool UpdateDownloadedAssetListCount(SQLiteCommand cmd, int count, string orgID)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));
                query1.Parameters.Add(new SQLiteParameter("@DownloadedAssetListCount", count));

                query1.CommandText = @"UPDATE AssetContainerSyncInformation SET DownloadedAssetListCount=@DownloadedAssetListCount WHERE OrganizationID =@OrganizationID"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Records an operation for the organization; responseNeeded is stored as an integer flag
        /// in IsResponseToBeNotifiedFromService.
        /// </summary>
        public bool UpdateClientServiceChanel(SQLiteCommand cmd,string orgID,string ID,string operationType,int responseNeeded)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));
                query1.Parameters.Add(new SQLiteParameter("@OperationID", ID));
                query1.Parameters.Add(new SQLiteParameter("@OperationType", operationType));
                query1.Parameters.Add(new SQLiteParameter("@IsResponseToBeNotifiedFromService", responseNeeded));

                // INSERT OR REPLACE means that writing an operation whose key already exists
                // replaces that row, so the call can be repeated with the same data without
                // producing an error.
                query1.CommandText = @"INSERT OR REPLACE INTO ClientServiceChanel 
                        (OrganizationID, OperationID, OperationType,IsResponseToBeNotifiedFromService) 
                      VALUES (@OrganizationID, @OperationID, @OperationType,@IsResponseToBeNotifiedFromService)"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Stores one asset activity event; its key columns are whatever the AssetFeed table
        /// defines, and a repeated event with the same key replaces the stored row.
        /// </summary>
        public bool CreateAssetFeed(SQLiteCommand cmd, IAssetFeed assetFeed)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetActivityLogId", assetFeed.AssetActivityLogId));
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetFeed.AssetId));
                query1.Parameters.Add(new SQLiteParameter("@OperationType", assetFeed.OperationType));
                query1.Parameters.Add(new SQLiteParameter("@EventType", assetFeed.EventType));
                query1.Parameters.Add(new SQLiteParameter("@OrganizationId", assetFeed.OrganizationId));
                query1.Parameters.Add(new SQLiteParameter("@EventCreatedDate", assetFeed.EventCreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@EventCreatedBy", assetFeed.EventCreatedBy));

                // Seven columns and seven parameters, all bound by name; a property left null is
                // stored as NULL.
                query1.CommandText = @"INSERT OR REPLACE INTO AssetFeed 
                        (AssetActivityLogId, AssetId, OperationType,EventType,OrganizationId,EventCreatedDate,EventCreatedBy)
                      VALUES (@AssetActivityLogId, @AssetId, @OperationType,@EventType,@OrganizationId,@EventCreatedDate,@EventCreatedBy)"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Stores one changed attribute of an activity event, with its old and new value and the
        /// alarm limits that applied, linked to the feed row through AssetActivityLogId.
        /// </summary>
        public bool CreateAssetFeedChange(SQLiteCommand cmd, IAssetFeedChange assetFeedChange)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetFeedChange.AssetId));
                query1.Parameters.Add(new SQLiteParameter("@AssetActivityLogId", assetFeedChange.AssetActivityLogId));
                query1.Parameters.Add(new SQLiteParameter("@Attribute", assetFeedChange.Attribute));
                query1.Parameters.Add(new SQLiteParameter("@NewValue", assetFeedChange.NewValue));
                query1.Parameters.Add(new SQLiteParameter("@OldValue", assetFeedChange.OldValue));
                query1.Parameters.Add(new SQLiteParameter("@AlarmDesc", assetFeedChange.AlarmDesc));
                query1.Parameters.Add(new SQLiteParameter("@AlarmType", assetFeedChange.AlarmType));
                query1.Parameters.Add(new SQLiteParameter("@High", assetFeedChange.High));
                query1.Parameters.Add(new SQLiteParameter("@Low", assetFeedChange.Low));
                query1.Parameters.Add(new SQLiteParameter("@MeasUnitId", assetFeedChange.MeasUnitId));

                query1.CommandText = @"INSERT OR REPLACE INTO AssetFeedChange 
                        (AssetId,AssetActivityLogId,Attribute,NewValue,OldValue,AlarmDesc,AlarmType,High,Low,MeasUnitId)
                      VALUES (@AssetId,@AssetActivityLogId,@Attribute,@NewValue,@OldValue,@AlarmDesc,@AlarmType,@High,@Low,@MeasUnitId)"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Writes an asset and, when it has a severity, the whole tree below it in a fixed order:
        /// severity, voice notes, sub-assets, composite views and then view markers. Each step runs
        /// only while every earlier step has returned true.
        /// </summary>
        public bool CreateAssetRelatedTables(SQLiteCommand cmd, IAsset asset)
        {
            bool transactionStatus = CreateAsset(cmd, asset);            

            // Everything after the asset row is nested in this check, so an asset without
            // AssetSeverity gets only its own row written: no sub-assets, composite views or view
            // markers.
            if (transactionStatus && asset.AssetSeverity != null)
            {
                // Copies the asset's organization onto the severity object before writing; the
                // caller's severity object keeps this change after the call.
                asset.AssetSeverity.OrganizationId = asset.OrganizationId;
                transactionStatus = CreateAssetSeverityTable(cmd, asset.AssetSeverity);

                // A null VoiceNotes collection is skipped; an empty one writes nothing and leaves
                // transactionStatus true.
                if (transactionStatus && asset.AssetSeverity.VoiceNotes != null)
                {
                    foreach (IAssetVoiceNote assetVoiceNote in asset.AssetSeverity.VoiceNotes)
                    {
                        transactionStatus = CreateAssetVoiceNotesTable(cmd, assetVoiceNote);
                        if(!transactionStatus)
                        {
                            // Stops at the first voice note that fails, so later notes are not
                            // written and the false result reaches the return.
                            break;
                        }
                    }
                }

                // FillSubAssets returns nothing, so sub-asset writes never change
                // transactionStatus; a failed sub-asset only skips its own descendants.
                if(transactionStatus) { FillSubAssets(cmd, asset.SubAssets); }

                if (transactionStatus)
                {
                    // CompositeViews is enumerated without a null check, so a null collection
                    // would throw NullReferenceException here; each view is written with status
                    // LocalDataStatus.Clean.
                    foreach (ICompositeView compositeView in asset.CompositeViews)
                    {
                        transactionStatus = CreateCompositeViewTable(cmd, compositeView, asset.AssetId, LocalDataStatus.Clean);
                        if (!transactionStatus)
                        {
                            break;
                        }
                    }
                }

                // ViewMarkers is enumerated in the same way; every marker goes in through INSERT
                // OR REPLACE, and the loop ends at the first marker that fails.
                if (transactionStatus)
                {
                    foreach (IViewMarker viewMarker in asset.ViewMarkers)
                    {
                        transactionStatus = CreateViewMarkersTable(cmd, viewMarker);
                        if (!transactionStatus)
                        {
                            break;
                        }
                    }
                }
            }

            return transactionStatus;
        }

        /// <summary>
        /// Mirrors CreateAssetRelatedTables but uses UPDATE statements for the asset, severity,
        /// voice notes and view markers, so each of those rows must already exist or the chain
        /// stops with false.
        /// </summary>
        public bool UpdateAssetRelatedTables(SQLiteCommand cmd, IAsset asset)
        {
            bool transactionStatus = UpdateAsset(cmd, asset);
            // As in the create path, the severity check gates every later step, so sub-assets,
            // views and markers are written only for assets that have a severity.
            if (transactionStatus && asset.AssetSeverity != null)
            {
                // This overload matches severity rows by AssetId and does not copy the asset's
                // organization onto the severity first.
                transactionStatus = UpdateAssetSeverityTable(cmd, asset.AssetSeverity);
                
                if (transactionStatus && asset.AssetSeverity.VoiceNotes != null)
                {
                    foreach (IAssetVoiceNote assetVoiceNote in asset.AssetSeverity.VoiceNotes)
                    {
                        transactionStatus = UpdateAssetVoiceNotesTable(cmd, assetVoiceNote);
                        if(!transactionStatus)
                        {
                            break;
                        }
                    }
                }

                // Sub-assets go through CreateAsset's INSERT OR REPLACE even here, so missing
                // sub-assets are added and existing ones are overwritten.
                if(transactionStatus) { FillSubAssets(cmd, asset.SubAssets); }

                if (transactionStatus)
                {
                    foreach (ICompositeView compositeView in asset.CompositeViews)
                    {
                        // Composite views are upserted with CreateCompositeViewTable and marked
                        // Clean, so a view missing locally is inserted instead of failing the
                        // chain.
                        transactionStatus = CreateCompositeViewTable(cmd, compositeView, asset.AssetId, LocalDataStatus.Clean);
                        if (!transactionStatus)
                        {
                            break;
                        }
                    }
                }

                if (transactionStatus)
                {
                    foreach (IViewMarker viewMarker in asset.ViewMarkers)
                    {
                        // Markers are matched by ViewMarkerId; a marker that does not exist
                        // locally makes the update return false and ends the loop.
                        transactionStatus = UpdateViewMarkersTable(cmd, viewMarker);
                        if (!transactionStatus)
                        {
                            break;
                        }
                    }
                }
            }

            return transactionStatus;
        }
        /// <summary>
        /// Moves every asset in one container to another container in one statement and returns
        /// false when the source container holds no assets.
        /// </summary>
        public bool UpdateAllAssetsContainerId(SQLiteCommand cmd, string orginalContainerId, string newContainerId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@orginalContainerId", orginalContainerId));
                query1.Parameters.Add(new SQLiteParameter("@newContainerId", newContainerId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                // The CASE keeps DataStatusId 2 and turns every other value into 1; for example, a
                // row at 0 becomes 1 and a row at 2 stays 2. The same rule recurs in the other
                // local-edit updates in this class.
                query1.CommandText = @"UPDATE Assets SET ModifiedDate=@ModifiedDate,ContainerId=@newContainerId,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE ContainerId =@orginalContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Moves only the listed assets to newContainerId; the id list becomes one bound parameter
        /// per id through AppendIds.
        /// </summary>
        public bool UpdateSelectedAssetsContainerId(SQLiteCommand cmd, List<string> selectedAssets, string newContainerId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                StringBuilder idsBuilder = new StringBuilder();
                query1.Parameters.Add(new SQLiteParameter("@newContainerId", newContainerId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                // The statement ends with an open "in(" so that AppendIds can add the parameter
                // names and the closing parenthesis.
                idsBuilder.Append(@"UPDATE Assets SET ModifiedDate=@ModifiedDate,ContainerId=@newContainerId,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE AssetId in(");
                // AppendIds must run before CommandText is set, because it both completes the SQL
                // text and adds the @Id parameters to the same command.
                AppendIds(query1, selectedAssets, idsBuilder);
                query1.CommandText = idsBuilder.ToString(); return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Soft-deletes every asset of a container using the cached deleted-status id and applies
        /// the same keep-2-else-1 status rule.
        /// </summary>
        public bool DeleteAllAssetsContainerId(SQLiteCommand cmd, string containerId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _deletedObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                query1.CommandText = @"UPDATE Assets SET ModifiedDate=@ModifiedDate,ObjectStatusId=@ObjectStatusId,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE ContainerId =@ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Soft-deletes the listed assets and, only when that changed at least one row, detaches
        /// the measurements that pointed at them.
        /// </summary>
        public bool DeleteSelectedAssetsContainerId(SQLiteCommand cmd, List<string> selectedAssets)
        {
            bool transactionStatus = DeleteSelectedAssetsContainerIdMethod(cmd, selectedAssets);

            if (transactionStatus)
            {
                // The result of detaching measurements is ignored, so the method reports success
                // as long as the assets were marked, even if no measurement referenced them.
                RemoveAssociatedMeasurements(cmd, selectedAssets);
            }

            return transactionStatus;
        }

        /// <summary>
        /// Physically deletes the asset's rows from AssetsRelatedToMeasurements; returns false when
        /// the asset had none.
        /// </summary>
        public bool DeleteFromeasurementRelatedToAssetsTable(SQLiteCommand cmd, string assetId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query1.CommandText = @"DELETE FROM AssetsRelatedToMeasurements WHERE AssetId =@AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Shared by DeleteSelectedAssetsContainerId; marks the listed assets with the deleted
        /// status id and the current UTC time in one statement.
        /// </summary>
        private bool DeleteSelectedAssetsContainerIdMethod(SQLiteCommand cmd, List<string> selectedAssets)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                StringBuilder idsBuilder = new StringBuilder();
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _deletedObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                idsBuilder.Append(@"UPDATE Assets SET ModifiedDate=@ModifiedDate,ObjectStatusId=@ObjectStatusId,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE AssetId in(");
                AppendIds(query1, selectedAssets, idsBuilder);
                query1.CommandText = idsBuilder.ToString(); return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Writes a sub-asset tree depth-first: each asset is upserted, then its own SubAssets are
        /// written before the next sibling.
        /// </summary>
        private void FillSubAssets(SQLiteCommand cmd, IList<IAsset> assetList)
        {
            // An empty list ends the recursion; a null list would throw on Count, so every asset
            // in the tree needs a non-null SubAssets collection.
            if (assetList.Count == 0) { return; }

            foreach (IAsset subAsset in assetList)
            {
                // A child tree is only descended into when its parent row was written, so a failed
                // insert skips that whole branch but the loop moves on to the next sibling.
                if (CreateAsset(cmd, subAsset))
                {
                    FillSubAssets(cmd, subAsset.SubAssets);
                }
            }
        }

        /// <summary>
        /// Upserts one asset row with all its columns, including the integer data status taken from
        /// the asset itself.
        /// </summary>
        private bool CreateAsset(SQLiteCommand cmd, IAsset asset)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetId", asset.AssetId));
                query1.Parameters.Add(new SQLiteParameter("@Cmms_AssetId", asset.Cmms_assetId));
                query1.Parameters.Add(new SQLiteParameter("@RootAssetId", asset.RootAssetId));
                query1.Parameters.Add(new SQLiteParameter("@ParentAssetId", asset.ParentAssetId));
                query1.Parameters.Add(new SQLiteParameter("@OrganizationId", asset.OrganizationId));
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", asset.ContainerId));
                query1.Parameters.Add(new SQLiteParameter("@AssetTypeId", asset.AssetTypeId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", asset.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@AdminDesc", asset.AdminDesc));
                query1.Parameters.Add(new SQLiteParameter("@AssetNum", asset.AssetNum));
                query1.Parameters.Add(new SQLiteParameter("@PhaseNum", asset.PhaseNum));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", asset.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", asset.ModifiedDate));
                query1.Parameters.Add(new SQLiteParameter("@DefaultCompositeViewId", asset.DefaultCompositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)asset.DataStatus));
                query1.Parameters.Add(new SQLiteParameter("@SerialNumber", asset.SerialNumber));

                // Sixteen named columns and sixteen parameters; because of INSERT OR REPLACE, any
                // column left out of this list would be reset on replace rather than kept.
                query1.CommandText = @"INSERT OR REPLACE INTO Assets 
                        (AssetId, Cmms_AssetId, RootAssetId, 
                         ParentAssetId, OrganizationId, ContainerId, 
                         AssetTypeId, ObjectStatusId, AdminDesc, 
                         AssetNum,PhaseNum,CreatedDate,
                         ModifiedDate,DefaultCompositeViewId,DataStatusId,SerialNumber) 
                      VALUES (@AssetId, @Cmms_AssetId, @RootAssetId, 
                              @ParentAssetId, @OrganizationId, @ContainerId,
                              @AssetTypeId, @ObjectStatusId, @AdminDesc,
                              @AssetNum, @PhaseNum, @CreatedDate, 
                              @ModifiedDate,@DefaultCompositeViewId,@DataStatusId,@SerialNumber)"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        private bool CreateAssetSeverityTable(SQLiteCommand cmd, IAssetSeverity assetSeverity)
        {
            // transactionStatus is captured and assigned by the lambda but is not what the method
            // returns; the returned value comes from QueryDatabase.
            bool transactionStatus = false;

            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetSeverityId", assetSeverity.AssetSeverityId));
                query1.Parameters.Add(new SQLiteParameter("@SeverityId", assetSeverity.SeverityId));
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetSeverity.AssetId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", assetSeverity.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@Note", assetSeverity.Note));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", assetSeverity.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@CreatedBy", assetSeverity.CreatedBy));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", assetSeverity.ModifiedDate));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedBy", assetSeverity.ModifiedBy));
                query1.Parameters.Add(new SQLiteParameter("@EntryDate", assetSeverity.EntryDate));

                // The severity row is keyed however the AssetSeverity table defines it; an upsert
                // with an existing key replaces the previous severity row completely.
                query1.CommandText = @"INSERT OR REPLACE INTO AssetSeverity 
                        (AssetSeverityId, SeverityId, AssetId,
                         ObjectStatusId, Note, CreatedDate, 
                         CreatedBy, ModifiedDate, ModifiedBy, 
                         EntryDate) 
                      VALUES (@AssetSeverityId, @SeverityId, @AssetId, 
                              @ObjectStatusId, @Note, @CreatedDate, 
                              @CreatedBy, @ModifiedDate, @ModifiedBy, 
                              @EntryDate)";
                transactionStatus = query1.ExecuteNonQuery() > 0; return transactionStatus;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Upserts a voice note; ObjectId and ObjectType link the note to the object it belongs to,
        /// which the asset paths do not check here.
        /// </summary>
        private bool CreateAssetVoiceNotesTable(SQLiteCommand cmd, IAssetVoiceNote assetVoiceNote)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@VoiceNoteId", assetVoiceNote.VoiceNoteId));
                query1.Parameters.Add(new SQLiteParameter("@VoiceNoteName", assetVoiceNote.VoiceNoteName));
                query1.Parameters.Add(new SQLiteParameter("@VoiceNoteFile", assetVoiceNote.VoiceNoteFile));
                query1.Parameters.Add(new SQLiteParameter("@Duration", assetVoiceNote.Duration));
                query1.Parameters.Add(new SQLiteParameter("@ObjectId", assetVoiceNote.ObjectId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectType", assetVoiceNote.ObjectType));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", assetVoiceNote.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", assetVoiceNote.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@CreatedBy", assetVoiceNote.CreatedBy));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", assetVoiceNote.ModifiedDate));
                query1.Parameters.Add(new SQLiteParameter("@EntryDate", assetVoiceNote.EntryDate));

                query1.CommandText = @"INSERT OR REPLACE INTO AssetVoiceNote 
                        (VoiceNoteId, VoiceNoteName, VoiceNoteFile,
                         Duration, ObjectId, ObjectType, 
                         ObjectStatusId, CreatedDate, CreatedBy, 
                         ModifiedDate,EntryDate) 
                      VALUES (@VoiceNoteId, @VoiceNoteName, @VoiceNoteFile, 
                              @Duration, @ObjectId, @ObjectType, 
                              @ObjectStatusId, @CreatedDate, @CreatedBy, 
                              @ModifiedDate,@EntryDate)"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Upserts a composite view row for assetId, with its data status given by the caller
        /// rather than taken from the view object.
        /// </summary>
        private bool CreateCompositeViewTable(SQLiteCommand cmd, ICompositeView compositeView,
                                                              string assetId, LocalDataStatus localDataStatus)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                // Parameters come from the shared helper, so the INSERT below and the UPDATE in
                // UpdateCompositeViewTable bind the same names.
                PrepareDbCommandParameters(query1, compositeView, assetId, localDataStatus);

                query1.CommandText = @"INSERT OR REPLACE INTO AssetCompositeView 
                        (CompositeViewId,AssetId, ObjectStatusId, OrganizationId,
                         ImageFile, ImageDesc, ImageHeight, 
                         ImageWidth, CreatedDate, ModifiedDate,DataStatusId,LocalImagePath) 
                      VALUES (@CompositeViewId,@AssetId, @ObjectStatusId, @OrganizationId, 
                              @ImageFile, @ImageDesc, @ImageHeight, 
                              @ImageWidth, @CreatedDate, @ModifiedDate,@DataStatusId,@LocalImagePath)"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Overwrites an existing composite view matched by CompositeViewId; returns false when the
        /// view is not stored yet.
        /// </summary>
        private bool UpdateCompositeViewTable(SQLiteCommand cmd, ICompositeView compositeView,
                                                              string assetId, LocalDataStatus localDataStatus)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                PrepareDbCommandParameters(query1, compositeView, assetId, localDataStatus);

                // AssetId is bound by the helper but is not in the SET list, so an update never
                // moves a view to another asset.
                query1.CommandText = @"UPDATE AssetCompositeView 
                        SET ObjectStatusId=@ObjectStatusId, OrganizationId=@OrganizationId, ImageFile=@ImageFile, ImageDesc=@ImageDesc,
                        ImageHeight=@ImageHeight, ImageWidth=@ImageWidth, CreatedDate=@CreatedDate,
                        ModifiedDate=@ModifiedDate, DataStatusId=@DataStatusId, LocalImagePath=@LocalImagePath
                        WHERE CompositeViewId=@CompositeViewId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Adds the twelve composite-view parameters shared by the insert and update statements;
        /// callers must not add any of these names again on the same command.
        /// </summary>
        private void PrepareDbCommandParameters(DbCommand query, ICompositeView compositeView,
                                                string assetId, LocalDataStatus localDataStatus)
        {
            query.Parameters.Add(new SQLiteParameter("@CompositeViewId", compositeView.CompositeViewId));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", compositeView.ObjectStatusId));
            query.Parameters.Add(new SQLiteParameter("@OrganizationId", compositeView.OrganizationId));
            query.Parameters.Add(new SQLiteParameter("@ImageFile", compositeView.ImageFile));
            query.Parameters.Add(new SQLiteParameter("@ImageDesc", compositeView.ImageDesc));
            query.Parameters.Add(new SQLiteParameter("@ImageHeight", compositeView.ImageHeight));
            query.Parameters.Add(new SQLiteParameter("@ImageWidth", compositeView.ImageWidth));
            query.Parameters.Add(new SQLiteParameter("@CreatedDate", compositeView.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", compositeView.ModifiedDate));
            query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
            // localDataStatus overrides whatever status the view object carries; for example, the
            // image-upload paths pass LocalDataStatus.New and the asset tree writes pass Clean.
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)localDataStatus));
            query.Parameters.Add(new SQLiteParameter("@LocalImagePath", compositeView.LocalImagePath));
        }

        /// <summary>
        /// Upserts one marker placed on a composite view, with its position and size in
        /// XCoordinate, YCoordinate, Width and Height as given.
        /// </summary>
        private bool CreateViewMarkersTable(SQLiteCommand cmd, IViewMarker viewMarker)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ViewMarkerId", viewMarker.ViewMarkerId));
                query1.Parameters.Add(new SQLiteParameter("@CompositeViewId", viewMarker.CompositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectId", viewMarker.ObjectId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectType", viewMarker.ObjectType));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", viewMarker.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@XCoordinate", viewMarker.XCoordinate));
                query1.Parameters.Add(new SQLiteParameter("@YCoordinate", viewMarker.YCoordinate));
                query1.Parameters.Add(new SQLiteParameter("@Width", viewMarker.Width));
                query1.Parameters.Add(new SQLiteParameter("@Height", viewMarker.Height));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", viewMarker.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", viewMarker.ModifiedDate));

                query1.CommandText = @"INSERT OR REPLACE INTO AssetViewMarker 
                        (ViewMarkerId, CompositeViewId, ObjectId,
                         ObjectType, ObjectStatusId, XCoordinate, 
                         YCoordinate, Width, Height,
                         CreatedDate, ModifiedDate) 
                      VALUES (@ViewMarkerId, @CompositeViewId, @ObjectId, 
                              @ObjectType, @ObjectStatusId, @XCoordinate, 
                              @YCoordinate, @Width, @Height,
                              @CreatedDate, @ModifiedDate)"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Overwrites an existing asset row by AssetId; DataStatusId is not in the SET list, so the
        /// row keeps whatever data status it had.
        /// </summary>
        private bool UpdateAsset(SQLiteCommand cmd, IAsset asset)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetId", asset.AssetId));
                query1.Parameters.Add(new SQLiteParameter("@Cmms_AssetId", asset.Cmms_assetId));
                query1.Parameters.Add(new SQLiteParameter("@RootAssetId", asset.RootAssetId));
                query1.Parameters.Add(new SQLiteParameter("@ParentAssetId", asset.ParentAssetId));
                query1.Parameters.Add(new SQLiteParameter("@OrganizationId", asset.OrganizationId));
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", asset.ContainerId));
                query1.Parameters.Add(new SQLiteParameter("@AssetTypeId", asset.AssetTypeId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", asset.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@AdminDesc", asset.AdminDesc));
                // The parameter name is spelled differently from the column, and the SET clause
                // below uses this same spelling; both must change together.
                query1.Parameters.Add(new SQLiteParameter("@AassetNum", asset.AssetNum));
                query1.Parameters.Add(new SQLiteParameter("@PhaseNum", asset.PhaseNum));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", asset.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", asset.ModifiedDate));
                query1.Parameters.Add(new SQLiteParameter("@DefaultCompositeViewId", asset.DefaultCompositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@SerialNumber", asset.SerialNumber));

                // Every listed column is replaced with the object's value, including CreatedDate,
                // so a stale object here overwrites newer local edits.
                query1.CommandText = @"UPDATE Assets 
                        SET ObjectStatusId=@ObjectStatusId,
                            Cmms_AssetId=@Cmms_AssetId,
                            RootAssetId=@RootAssetId,
                            ParentAssetId=@ParentAssetId,
                            OrganizationId=@OrganizationId,
                            ContainerId=@ContainerId,
                            AssetTypeId=@AssetTypeId,
                            AdminDesc=@AdminDesc,
                            AssetNum=@AassetNum,
                            PhaseNum=@PhaseNum,
                            CreatedDate=@CreatedDate,
                            ModifiedDate=@ModifiedDate,
                            DefaultCompositeViewId=@DefaultCompositeViewId,
                            SerialNumber=@SerialNumber
                        WHERE AssetId=@AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Updates every severity row whose AssetId matches, instead of keying on AssetSeverityId;
        /// AssetSeverityId is bound but not used by the statement.
        /// </summary>
        private bool UpdateAssetSeverityTable(SQLiteCommand cmd, IAssetSeverity assetSeverity)
        {
            bool transactionStatus = false;
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetSeverityId", assetSeverity.AssetSeverityId));
                query1.Parameters.Add(new SQLiteParameter("@SeverityId", assetSeverity.SeverityId));
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetSeverity.AssetId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", assetSeverity.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@Note", assetSeverity.Note));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", assetSeverity.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@CreatedBy", assetSeverity.CreatedBy));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", assetSeverity.ModifiedDate));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedBy", assetSeverity.ModifiedBy));
                query1.Parameters.Add(new SQLiteParameter("@EntryDate", assetSeverity.EntryDate));

                // AssetId is both set and used as the filter with the same value, so it stays
                // unchanged.
                query1.CommandText = @"UPDATE AssetSeverity 
                        SET SeverityId=@SeverityId,
                            AssetId=@AssetId,
                            ObjectStatusId=@ObjectStatusId,
                            Note=@Note,
                            CreatedDate=@CreatedDate,
                            CreatedBy=@CreatedBy,
                            ModifiedDate=@ModifiedDate,
                            ModifiedBy=@ModifiedBy,
                            EntryDate=@EntryDate 
                        WHERE AssetId=@AssetId";
                transactionStatus = query1.ExecuteNonQuery() > 0; return transactionStatus;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Overwrites a stored voice note matched by VoiceNoteId and returns false when that note
        /// is not stored yet, which stops the voice-note loop of UpdateAssetRelatedTables.
        /// </summary>
        private bool UpdateAssetVoiceNotesTable(SQLiteCommand cmd, IAssetVoiceNote assetVoiceNote)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@VoiceNoteId", assetVoiceNote.VoiceNoteId));
                query1.Parameters.Add(new SQLiteParameter("@VoiceNoteName", assetVoiceNote.VoiceNoteName));
                query1.Parameters.Add(new SQLiteParameter("@VoiceNoteFile", assetVoiceNote.VoiceNoteFile));
                query1.Parameters.Add(new SQLiteParameter("@Duration", assetVoiceNote.Duration));
                query1.Parameters.Add(new SQLiteParameter("@ObjectId", assetVoiceNote.ObjectId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectType", assetVoiceNote.ObjectType));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", assetVoiceNote.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", assetVoiceNote.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@CreatedBy", assetVoiceNote.CreatedBy));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", assetVoiceNote.ModifiedDate));
                query1.Parameters.Add(new SQLiteParameter("@EntryDate", assetVoiceNote.EntryDate));

                query1.CommandText = @"UPDATE AssetVoiceNote 
                        SET VoiceNoteId=@VoiceNoteId,
                            VoiceNoteName=@VoiceNoteName,
                            VoiceNoteFile=@VoiceNoteFile,
                            Duration=@Duration,
                            ObjectId=@ObjectId,
                            ObjectType=@ObjectType,
                            ObjectStatusId=@ObjectStatusId,
                            CreatedDate=@CreatedDate,
                            CreatedBy=@CreatedBy,
                            ModifiedDate=@ModifiedDate,
                            EntryDate=@EntryDate 
                        WHERE VoiceNoteId=@VoiceNoteId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Inserts a new container, with its data status taken from the container object; unlike
        /// CreateAssetContainer it does not replace an existing row or set NewAssetAvailability.
        /// </summary>
        public bool AddAssetGroup(SQLiteCommand cmd, IAssetContainer assetContainer)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", assetContainer.ContainerId));
                query1.Parameters.Add(new SQLiteParameter("@ParentContainerId", assetContainer.ParentContainerId));
                query1.Parameters.Add(new SQLiteParameter("@OrganizationId", assetContainer.OrganizationId));
                query1.Parameters.Add(new SQLiteParameter("@AdminDesc", assetContainer.AdminDesc));
                query1.Parameters.Add(new SQLiteParameter("@CompositeViewId", assetContainer.CompositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", assetContainer.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", assetContainer.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", assetContainer.ModifiedDate));
                query1.Parameters.Add(new SQLiteParameter("@LastModified", assetContainer.LastModified));
                query1.Parameters.Add(new SQLiteParameter("@LastLocallyModified", assetContainer.LastLocallyModified));
                query1.Parameters.Add(new SQLiteParameter("@TotalAssetCount", assetContainer.TotalAssetCount));
                query1.Parameters.Add(new SQLiteParameter("@DownloadedAssetCount", assetContainer.DownloadedAssetCount));
                query1.Parameters.Add(new SQLiteParameter("@UpdatedAssetOffset", assetContainer.UpdatedAssetOffset));
                query1.Parameters.Add(new SQLiteParameter("@AssetIfModifiedSince", assetContainer.AssetIfModifiedSince));
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)assetContainer.DataStatus));

                // A plain INSERT, so a container id that already exists fails according to the
                // table's constraints; no exception is caught here.
                query1.CommandText = @"INSERT INTO AssetContainers (ContainerId,ParentContainerId,OrganizationId,AdminDesc,CompositeViewId,ObjectStatusId,CreatedDate,ModifiedDate,LastModified,LastLocallyModified,TotalAssetCount,DownloadedAssetCount,UpdatedAssetOffset,AssetIfModifiedSince,DataStatusId) 
                                    VALUES (@ContainerId,@ParentContainerId,@OrganizationId,@AdminDesc,@CompositeViewId,@ObjectStatusId,@CreatedDate,@ModifiedDate,@LastModified,@LastLocallyModified,@TotalAssetCount,@DownloadedAssetCount,@UpdatedAssetOffset,@AssetIfModifiedSince,@DataStatusId)"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);

        }

        /// <summary>
        /// Renames a container and marks it as locally edited through the keep-2-else-1 status
        /// rule.
        /// </summary>
        public bool RenameAssetGroup(SQLiteCommand cmd, string newName, string containerId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                // One timestamp value is used for ModifiedDate, LastModified and
                // LastLocallyModified, so the three columns are equal after a rename.
                DateTime now = DateTime.UtcNow;
                query1.Parameters.Add(new SQLiteParameter("@AdminDesc", newName));
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", now));
                query1.Parameters.Add(new SQLiteParameter("@LastModified", now));
                query1.Parameters.Add(new SQLiteParameter("@LastLocallyModified", now));
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", LocalDataStatus.Modified));
                // Data status is decided by the CASE expression, not by a bound value, so the
                // stored status depends on the row's current one.
                query1.CommandText = @"UPDATE AssetContainers 
                        SET AdminDesc=@AdminDesc,ModifiedDate=@ModifiedDate,LastModified=@LastModified,LastLocallyModified=@LastLocallyModified,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END 
                        WHERE ContainerId=@ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Overwrites a stored marker matched by ViewMarkerId; like the other updates it reports
        /// false when the id is not stored.
        /// </summary>
        private bool UpdateViewMarkersTable(SQLiteCommand cmd, IViewMarker viewMarker)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ViewMarkerId", viewMarker.ViewMarkerId));
                query1.Parameters.Add(new SQLiteParameter("@CompositeViewId", viewMarker.CompositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectId", viewMarker.ObjectId));
                query1.Parameters.Add(new SQLiteParameter("@ObjectType", viewMarker.ObjectType));
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", viewMarker.ObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@XCoordinate", viewMarker.XCoordinate));
                query1.Parameters.Add(new SQLiteParameter("@YCoordinate", viewMarker.YCoordinate));
                query1.Parameters.Add(new SQLiteParameter("@Width", viewMarker.Width));
                query1.Parameters.Add(new SQLiteParameter("@Height", viewMarker.Height));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", viewMarker.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", viewMarker.ModifiedDate));

                query1.CommandText = @"UPDATE AssetViewMarker 
                        SET ViewMarkerId=@ViewMarkerId,
                            CompositeViewId=@CompositeViewId,
                            ObjectId=@ObjectId,
                            ObjectType=@ObjectType,
                            ObjectStatusId=@ObjectStatusId,
                            XCoordinate=@XCoordinate,
                            YCoordinate=@YCoordinate,
                            Width=@Width,
                            Height=@Height, 
                            CreatedDate=@CreatedDate,
                            ModifiedDate=@ModifiedDate 
                        WHERE ViewMarkerId=@ViewMarkerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Overload used for a status change entered locally: it updates only the editable severity
        /// fields and sets DataStatusId to LocalDataStatus.Modified as an integer.
        /// </summary>
        private bool UpdateAssetSeverityTable(SQLiteCommand cmd, string assetId, AssetSeverity severity)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)LocalDataStatus.Modified));
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query1.Parameters.Add(new SQLiteParameter("@Note", severity.Note));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", severity.ModifiedDate));
                query1.Parameters.Add(new SQLiteParameter("@EntryDate", severity.EntryDate));
                query1.Parameters.Add(new SQLiteParameter("@CreatedDate", severity.CreatedDate));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedBy", severity.ModifiedBy));
                query1.Parameters.Add(new SQLiteParameter("@SeverityId", severity.SeverityId));

                // Matches by AssetId, so every severity row of the asset gets the same SeverityId,
                // Note and dates.
                query1.CommandText = @"UPDATE AssetSeverity SET DataStatusId = @DataStatusId,EntryDate=@EntryDate,CreatedDate=@CreatedDate,SeverityId=@SeverityId,Note=@Note,ModifiedDate=@ModifiedDate,ModifiedBy=@ModifiedBy WHERE AssetId = @AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Soft-deletes a list of assets in one statement, stamping ModifiedDate and applying the
        /// keep-2-else-1 status rule; it is the first step of UpdateDbOnDeleteAssets.
        /// </summary>
        public bool MarkDeletedForAssetIds(SQLiteCommand cmd, List<string> assetIds)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                StringBuilder idsBuilder = new StringBuilder();
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _deletedObjectStatusId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
                idsBuilder.Append(@"UPDATE Assets SET ObjectStatusId=@ObjectStatusId,ModifiedDate=@ModifiedDate,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE AssetId in(");
                AppendIds(query1, assetIds, idsBuilder);
                query1.CommandText = idsBuilder.ToString(); return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Soft-deletes a list of containers in one statement; unlike the asset version it does not
        /// change ModifiedDate or touch child containers.
        /// </summary>
        public bool MarkDeletedForContainerIds(SQLiteCommand cmd, List<string> contIds)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                StringBuilder idsBuilder = new StringBuilder();
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _deletedObjectStatusId));
                idsBuilder.Append(
                    @"UPDATE AssetContainers SET ObjectStatusId=@ObjectStatusId,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE ContainerId in(");
                AppendIds(query1, contIds, idsBuilder);
                query1.CommandText = idsBuilder.ToString(); return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Re-parents a container and applies the keep-2-else-1 status rule, without changing
        /// ModifiedDate.
        /// </summary>
        public bool UpdateCurrentContainerParentId(SQLiteCommand cmd, string currentContainerId, string newParentContainerId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@ParentContainerId", newParentContainerId));
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", currentContainerId));
                query1.CommandText = @"UPDATE AssetContainers SET ParentContainerId = @ParentContainerId,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE ContainerId = @ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Sets a container's data status to the exact value given, with no CASE, so it can also
        /// move a row back to a status such as Clean.
        /// </summary>
        public bool UpdateAssetContainerDataStatus(SQLiteCommand cmd, LocalDataStatus dataStatus, string containerId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query1.CommandText = @"UPDATE AssetContainers SET DataStatusId = @DataStatusId WHERE ContainerId = @ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        private void AppendIds(DbCommand query, IList<string> ids, StringBuilder idsBuilder)
        {
            int index = 0;
            foreach (string assetId in ids)
            {
                // Names restart at @Id0 on each call, so AppendIds can be called only once per
                // command or the names would collide.
                string parameterName = "@Id" + index++;
                query.Parameters.Add(new SQLiteParameter(parameterName, assetId));
                idsBuilder.Append(parameterName);
                idsBuilder.Append(",");
            }

            // Removes the trailing comma left by the loop; with an empty list nothing is removed
            // and the statement ends with an empty "()".
            if (ids.Count > 0)
            {
                idsBuilder.Remove(idsBuilder.Length - 1, 1);
            }

            // Closes the IN list opened by each caller's statement text.
            idsBuilder.Append(")");
        }

        /// <summary>
        /// Marks an asset as edited locally through the keep-2-else-1 status rule and sets
        /// ModifiedDate to the given time; used as the last step of the image and severity change
        /// paths.
        /// </summary>
        private bool UpdateAssetDataStatusAndModifiedDate(SQLiteCommand cmd, string assetId, DateTime modifiedDate)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDate));

                query1.CommandText = @"UPDATE Assets SET ModifiedDate=@ModifiedDate,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE AssetId = @AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);

        }

        /// <summary>
        /// Updates name, type and serial number together in one statement and marks the asset as
        /// edited locally with the current UTC time.
        /// </summary>
        public bool UpdateAssetBasicInfoDetails(SQLiteCommand cmd, string name, string assetTypeId, string assetId, string assetSerialNumber)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query1.Parameters.Add(new SQLiteParameter("@AdminDesc", name));
                query1.Parameters.Add(new SQLiteParameter("@AssetTypeId", assetTypeId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
                query1.Parameters.Add(new SQLiteParameter("@SerialNumber", assetSerialNumber));

                query1.CommandText = @"UPDATE Assets SET ModifiedDate=@ModifiedDate,AdminDesc=@AdminDesc,AssetTypeId=@AssetTypeId,SerialNumber=@SerialNumber,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE AssetId = @AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);

        }

        /// <summary>
        /// Moves a test point, stored as an Assets row, under a new parent asset by changing
        /// ParentAssetId; the status comes from the CASE expression in the SQL.
        /// </summary>
        public bool UpdateCurrentTestPointParentId(SQLiteCommand cmd, string currentTestpointId, string newParentId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)LocalDataStatus.Modified));
                query1.Parameters.Add(new SQLiteParameter("@AssetId", currentTestpointId));
                query1.Parameters.Add(new SQLiteParameter("@ParentAssetId", newParentId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                query1.CommandText = @"UPDATE Assets SET ModifiedDate=@ModifiedDate,ParentAssetId=@ParentAssetId,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END  WHERE AssetId = @AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Renames an asset, stamping the current UTC time and marking it as edited locally.
        /// </summary>
        public bool RenameAsset(SQLiteCommand cmd, string name, string assetId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query1.Parameters.Add(new SQLiteParameter("@AdminDesc", name));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                query1.CommandText = @"UPDATE Assets SET AdminDesc=@AdminDesc,ModifiedDate=@ModifiedDate,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE AssetId = @AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Makes the view the asset's default image only when the asset has no default yet; an
        /// existing default is never replaced here.
        /// </summary>
        private bool CheckAndUpdateCurrentImageToDefault(SQLiteCommand cmd, string defaultCompositeViewId, string assetId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query1.Parameters.Add(new SQLiteParameter("@DefaultCompositeViewId", defaultCompositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                // The IS NULL test makes the statement match no row when a default exists, so a
                // false result here is normal and callers ignore it.
                query1.CommandText = @"UPDATE Assets SET DefaultCompositeViewId=@DefaultCompositeViewId,ModifiedDate=@ModifiedDate WHERE DefaultCompositeViewId IS NULL and AssetId=@AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Changes only the image file of a composite view, matched by CompositeViewId, and marks
        /// the view as edited locally.
        /// </summary>
        private bool UpdateAssetImagePath(SQLiteCommand cmd, string imagePath, string compositeViewId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@CompositeViewId", compositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@ImageFile", imagePath));

                query1.CommandText = @"UPDATE AssetCompositeView SET ImageFile=@ImageFile,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE CompositeViewId=@CompositeViewId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Soft-deletes a composite view; the row stays, with the deleted status id and a
        /// local-edit status.
        /// </summary>
        private bool MarkAssetImageDeleted(SQLiteCommand cmd, string compositeViewId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@CompositeViewId", compositeViewId));
                // The deleted status id is looked up through the mapping service on each call
                // instead of reading the cached field, and it yields the same kind of id.
                query1.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted)));

                query1.CommandText = @"UPDATE AssetCompositeView SET ObjectStatusId=@ObjectStatusId,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE CompositeViewId=@CompositeViewId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Makes a view the asset's default image unconditionally, replacing any existing default,
        /// and marks the asset as edited locally.
        /// </summary>
        public bool MarkAssetImageAsDefault(SQLiteCommand cmd, string compositeViewId, string assetId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@DefaultCompositeViewId", compositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                query1.CommandText = @"UPDATE Assets SET DefaultCompositeViewId=@DefaultCompositeViewId,ModifiedDate=@ModifiedDate,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE AssetId=@AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Detaches measurements from the listed assets by clearing their asset link and
        /// description columns instead of deleting the measurement rows.
        /// </summary>
        public bool RemoveAssociatedMeasurements(SQLiteCommand cmd, List<string> assetIds)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                StringBuilder idsBuilder = new StringBuilder();
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                // Status mapping: 0 becomes 1, 2 stays 2, any other value becomes 1; this gives
                // the same outcome as the keep-2-else-1 rule used elsewhere.
                idsBuilder.Append(
                    @"UPDATE MeasurementDetails SET AssetId = null, AssetDescription= null, AssetContainerDescription=null,ModifiedDate=@ModifiedDate,
                DataStatusId = case when DataStatusId = 0 then 1 when DataStatusId = 2 then 2 else 1 end WHERE AssetId in(");
                AppendIds(query1, assetIds, idsBuilder);
                query1.CommandText = idsBuilder.ToString(); return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Sets an asset's data status to the exact value passed, without the CASE rule, for
        /// example back to a status such as Clean after the change has been handled.
        /// </summary>
        public bool UpdateAssetDataStatus(SQLiteCommand cmd, LocalDataStatus dataStatus, string assetId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query1.CommandText = @"UPDATE Assets SET DataStatusId = @DataStatusId WHERE AssetId = @AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Sets a composite view's data status to the exact value passed.
        /// </summary>
        public bool UpdateAssetCompositeViewDataStatus(SQLiteCommand cmd, LocalDataStatus dataStatus, string compositeViewId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query1.Parameters.Add(new SQLiteParameter("@CompositeViewId", compositeViewId));
                query1.CommandText = @"UPDATE AssetCompositeView SET DataStatusId = @DataStatusId WHERE CompositeViewId = @CompositeViewId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Sets the data status of every severity row of the asset to the exact value passed.
        /// </summary>
        public bool UpdateAssetSeverityDataStatus(SQLiteCommand cmd, LocalDataStatus dataStatus, string assetId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query1.CommandText = @"UPDATE AssetSeverity SET DataStatusId = @DataStatusId WHERE AssetId = @AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Clears the asset's default image only if it currently points at this view; a different
        /// default is left in place.
        /// </summary>
        private bool RemoveDefaultCompositeViewId(SQLiteCommand cmd, string compositeViewId, string assetId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@DefaultCompositeViewId", compositeViewId));
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query1.CommandText = @"UPDATE Assets SET DefaultCompositeViewId=NULL WHERE DefaultCompositeViewId=@DefaultCompositeViewId and AssetId=@AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Handles an upload that replaces an already stored image: it may make the view the
        /// default, rewrites the view as New and then marks the asset as edited.
        /// </summary>
        public bool UpdateDbChangesOnAssetImageUpload(SQLiteCommand cmd, ICompositeView compositeView, string assetId)
        {
            // The result is ignored, because an asset that already has a default makes this update
            // match no row without that being a failure.
            CheckAndUpdateCurrentImageToDefault(cmd, compositeView.CompositeViewId, assetId);
            // Short-circuit &&: the asset's status and date change only if the composite view row
            // was updated.
            return UpdateCompositeViewTable(cmd, compositeView, assetId, LocalDataStatus.New)
                && UpdateAssetDataStatusAndModifiedDate(cmd, assetId, DateTime.UtcNow);
        }

        /// <summary>
        /// Same flow as the upload-update path, but the view is upserted, so it works for an image
        /// that is not stored yet.
        /// </summary>
        public bool AddDbChangesOnAssetImageUpload(SQLiteCommand cmd, ICompositeView compositeView, string assetId)
        {
            CheckAndUpdateCurrentImageToDefault(cmd, compositeView.CompositeViewId, assetId);
            return CreateCompositeViewTable(cmd, compositeView, assetId, LocalDataStatus.New)
                && UpdateAssetDataStatusAndModifiedDate(cmd, assetId, DateTime.UtcNow);
        }

        /// <summary>
        /// Changes the image path, then marks the asset as edited only when the view was found.
        /// </summary>
        public bool UpdateDbChangesOnAssetImageRename(SQLiteCommand cmd, string path, string compositeId, string assetId)
        {
            return UpdateAssetImagePath(cmd, path, compositeId) && UpdateAssetDataStatusAndModifiedDate(cmd, assetId, DateTime.UtcNow);
        }

        /// <summary>
        /// Writes the locally entered severity, then stamps the asset with the severity's own
        /// ModifiedDate rather than the current time, so both carry the same timestamp.
        /// </summary>
        public bool UpdateDbChangesonAssetStatusUpdate(SQLiteCommand cmd, AssetSeverity severity)
        {
            return this.UpdateAssetSeverityTable(cmd, severity.AssetId, severity) &&
                this.UpdateAssetDataStatusAndModifiedDate(cmd, severity.AssetId, severity.ModifiedDate);
        }

        /// <summary>
        /// Upserts the asset row and then its severity; the severity row is only written when the
        /// asset write succeeded. Sub-assets, views and markers are not written here.
        /// </summary>
        public bool UpdateDbOnNewAssetCreation(SQLiteCommand cmd, IAsset asset, IAssetSeverity severity)
        {
            return this.CreateAsset(cmd, asset) && this.CreateAssetSeverityTable(cmd, severity);
        }

        /// <summary>
        /// Soft-deletes an image and, only when the view was found, clears it as the asset's
        /// default and marks the asset as edited.
        /// </summary>
        public bool UpdateDbChangesOnAssetImageDelete(SQLiteCommand cmd, string compositeViewId, string assetId)
        {
            if (this.MarkAssetImageDeleted(cmd, compositeViewId))
            {
                // Returns false when the image was not the default; that is expected, so the
                // result is ignored.
                RemoveDefaultCompositeViewId(cmd, compositeViewId, assetId);
                return this.UpdateAssetDataStatusAndModifiedDate(cmd, assetId, DateTime.UtcNow);
            }

            return false;
        }

        /// <summary>
        /// Soft-deletes the assets and then detaches their measurements; it returns true only when
        /// both statements changed at least one row.
        /// </summary>
        public bool UpdateDbOnDeleteAssets(SQLiteCommand cmd, List<string> childAssetIds)
        {
            return this.MarkDeletedForAssetIds(cmd, childAssetIds) && this.RemoveAssociatedMeasurements(cmd, childAssetIds);
        }

        public bool DeleteAssetAssignedMeasurements(SQLiteCommand cmd, List<string> measurementIds)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                StringBuilder idsBuilder = new StringBuilder();

                idsBuilder.Append("DELETE FROM AssetTag WHERE MeasurementId in (");
                int index = 0;
                foreach (string measurementId in measurementIds)
                {
                    string parameterName = "@MeasurementId" + index++;
                    query1.Parameters.Add(new SQLiteParameter(parameterName, measurementId));
                    idsBuilder.Append(parameterName);
                    idsBuilder.Append(",");
                }

                // Same trailing-comma handling as AppendIds: for ids "m1" and "m2" the list
                // becomes "@MeasurementId0,@MeasurementId1)", and an empty list leaves "()".
                if (measurementIds.Count > 0)
                {
                    idsBuilder.Remove(idsBuilder.Length - 1, 1);
                }

                idsBuilder.Append(")");
                query1.CommandText = idsBuilder.ToString(); return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Upserts the tag details of one measurement for an organization; syncOnDemand is stored
        /// with the row and later cleared by UpdateAssetTag.
        /// </summary>
        public bool CreateAssetTag(SQLiteCommand cmd, IAssetTagDetail assetTagDetail, string orgId, bool syncOnDemand)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@MeasurementId", assetTagDetail.MeasurementId));
                query1.Parameters.Add(new SQLiteParameter("@SerialNumber", assetTagDetail.SerialNumber));
                query1.Parameters.Add(new SQLiteParameter("@ModelName", assetTagDetail.ModelName));
                query1.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
                // The bool is bound directly as the parameter value, so its stored form is
                // whatever the SQLite provider makes of a .NET bool.
                query1.Parameters.Add(new SQLiteParameter("@SyncOnDemand", syncOnDemand));
                query1.Parameters.Add(new SQLiteParameter("@AssetName", assetTagDetail.AssetName));
                query1.Parameters.Add(new SQLiteParameter("@AssetType", assetTagDetail.AssetType));

                query1.CommandText = @"INSERT OR REPLACE INTO AssetTag 
                        (MeasurementId, SerialNumber, ModelName, OrganizationId, SyncOnDemand, AssetName, AssetType) 
                      VALUES (@MeasurementId, @SerialNumber, @ModelName, @OrganizationId, @SyncOnDemand, @AssetName, @AssetType)"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Sets SyncOnDemand to false for the listed measurements, and only for rows of the given
        /// organization.
        /// </summary>
        public bool UpdateAssetTag(SQLiteCommand cmd, List<string> measurementDetailIds, string orgId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@SyncOnDemand", false));
                query1.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
                
                StringBuilder idsBuilder = new StringBuilder();

                // Both conditions must hold: a measurement id from the list whose row belongs to
                // another organization is left unchanged.
                idsBuilder.Append(@"UPDATE AssetTag SET SyncOnDemand=@SyncOnDemand WHERE OrganizationId =@OrganizationId And MeasurementId IN (");
                int index = 0;
                foreach (string measurementId in measurementDetailIds)
                {
                    string parameterName = "@MeasurementId" + index++;
                    query1.Parameters.Add(new SQLiteParameter(parameterName, measurementId));
                    idsBuilder.Append(parameterName);
                    idsBuilder.Append(",");
                }

                if (measurementDetailIds.Count > 0)
                {
                    idsBuilder.Remove(idsBuilder.Length - 1, 1);
                }

                idsBuilder.Append(")");
                query1.CommandText = idsBuilder.ToString(); return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }

        /// <summary>
        /// Sets NewAssetAvailability to 0 for one container, reversing the 1 written by
        /// CreateAssetContainer and UpdateAssetContainer.
        /// </summary>
        public bool UpdateContainerNewAssetAvailablityStatus(SQLiteCommand cmd, string containerId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@NewAssetAvailability", 0));
                query1.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query1.CommandText = @"UPDATE AssetContainers SET NewAssetAvailability=@NewAssetAvailability WHERE ContainerId = @ContainerId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }


        /// <summary>
        /// Updates an asset's name and type without touching its serial number, stamping the
        /// current UTC time and marking the asset as edited through the keep-2-else-1 status rule.
        /// </summary>
        public bool UpdateAssetNameAndType(SQLiteCommand cmd, string name, string assetTypeId, string assetId)
        {
            Func<DbCommand, bool> query = (query1) =>
            {
                query1.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query1.Parameters.Add(new SQLiteParameter("@AdminDesc", name));
                query1.Parameters.Add(new SQLiteParameter("@AssetTypeId", assetTypeId));
                query1.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                query1.CommandText = @"UPDATE Assets SET ModifiedDate=@ModifiedDate,AssetTypeId=@AssetTypeId,AdminDesc=@AdminDesc,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE AssetId = @AssetId"; return query1.ExecuteNonQuery() > 0;
            };

            return QueryDatabase(cmd, query);
        }
    }
}
