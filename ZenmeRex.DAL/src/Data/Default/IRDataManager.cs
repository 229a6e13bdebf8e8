/*
 * Writes inspection rounds and their asset mappings to SQLite: creating a round, editing its
 * status or client details, changing its ObjectStatusId, and replacing its asset mapping rows.
 * Each public method takes a caller-supplied SQLiteCommand and passes a lambda to QueryDatabase
 * from the DataManager base class. The lambda binds named parameters, sets the SQL text and
 * returns the ExecuteNonQuery outcome as a bool. Create and edit write the InspectionDetails
 * header row first and then one InspectionAssetMapper row per supplied model, reusing the same
 * command object for every statement.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.Services.Utils;
using ZenmeRex.ModelEntities.InspectionRounds.Default;

namespace ZenmeRex.DAL.Data.Default
{
    public class IRDataManager : DataManager, IIRDataManager
    {
        #region [--Private Methods--]
        /// <summary>
        /// Removes every InspectionAssetMapper row for the given inspection, so EditInspection can
        /// write the mapping again from scratch; it runs through the same cmd the caller handed to
        /// EditInspection.
        /// </summary>
        private bool DeleteInspectionAssetMapperDetails(SQLiteCommand cmd, string inspectionId)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", inspectionId));
                query.CommandText = " Delete from InspectionAssetMapper WHERE InspectionId=@Id";

                return ExecuteNonQuery(query);
            });
        }
        #endregion

        public IRDataManager(ZenmeRex.CommonServices.EnumMapping.IEnumMappingService enumMappingService) : base(enumMappingService)
        {
        }

        /// <summary>
        /// Changes the InspectionDetails row in place instead of removing it: it stamps
        /// ModifiedDate with the current UTC time, sets ModifiedBy and ObjectStatusId, and
        /// recomputes DataStatusId from the row's current value.
        /// </summary>
        public bool DeleteInspectionRound(SQLiteCommand cmd, string inspectionId, string modifiedBy)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", inspectionId));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", vm));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", 1));//Modified DataStatus to '1'
                query.Parameters.Add(new SQLiteParameter("@ModifiedBy", modifiedBy));

                // The CASE reads the stored DataStatusId, not a parameter: a row holding 2 becomes
                // 0, and a row holding 0, 1 or anything else becomes 1.
                query.CommandText = " UPDATE InspectionDetails SET ModifiedDate=@ModifiedDate, ModifiedBy=@ModifiedBy, ObjectStatusId=@ObjectStatusId, \n" +
                                    "                                    DataStatusId = CASE WHEN DataStatusId = 2 THEN (0) ELSE 1 END WHERE Id=@Id";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Writes the header row and then each asset mapping row. It returns false as soon as one
        /// statement reports failure, otherwise the result of the last statement run.
        /// </summary>
        public bool CreateInspection(SQLiteCommand cmd, IIRDetails irDetails, IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", irDetails.Id));
                query.Parameters.Add(new SQLiteParameter("@Name", irDetails.Name));
                query.Parameters.Add(new SQLiteParameter("@ClientName", irDetails.ClientName));
                query.Parameters.Add(new SQLiteParameter("@SiteName", irDetails.SiteName));
                query.Parameters.Add(new SQLiteParameter("@Status", irDetails.Status));
                query.Parameters.Add(new SQLiteParameter("@ModifiedBy", irDetails.ModifiedBy));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", irDetails.ModifiedOn));
                // The creator columns take the same user and timestamp as the modifier columns, so
                // a new round starts with identical created and modified stamps.
                query.Parameters.Add(new SQLiteParameter("@CreatedBy", irDetails.ModifiedBy));
                query.Parameters.Add(new SQLiteParameter("@CreatedDate", irDetails.ModifiedOn));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", irDetails.ObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)irDetails.DataStatus));
                query.Parameters.Add(new SQLiteParameter("@NumberOfAssetsOrTestPoints", irDetails.TotalNumberOfAssetsOrTestPoints));


                // INSERT OR REPLACE overwrites an existing InspectionDetails row with the same key
                // instead of failing, so calling this again for an existing Id rewrites that row.
                query.CommandText = "INSERT OR REPLACE INTO InspectionDetails \n" +
                                    "                        (Id ,Name ,ClientName ,SiteName ,Status ,ModifiedBy ,ModifiedDate, CreatedBy, CreatedDate, ObjectStatusId, DataStatusId, NumberOfAssetsOrTestPoints)\n" +
                                    "                      VALUES (@Id ,@Name ,@ClientName ,@SiteName ,@Status ,@ModifiedBy ,@ModifiedDate, @CreatedBy, @CreatedDate, @ObjectStatusId, @DataStatusId, @NumberOfAssetsOrTestPoints)";

                var executed = ExecuteNonQuery(query);
                foreach (var inspectionRoundAssetMapModel in inspectionRoundAssetMapModels)
                {
                    // The command object is reused for every mapper insert, so the previous
                    // statement's parameters are cleared before the new ones are bound.
                    query.Parameters.Clear();
                    query.Parameters.Add(new SQLiteParameter("@Id", irDetails.Id));
                    // Stops at the first failed statement. For example, with three models where
                    // the second insert fails, the third iteration breaks and the method returns
                    // false.
                    if (!executed)
                        break;
                    query.Parameters.Add(new SQLiteParameter("@AssetId", inspectionRoundAssetMapModel.AssetId));
                    query.Parameters.Add(new SQLiteParameter("@ParentId", inspectionRoundAssetMapModel.ParentId));
                    query.Parameters.Add(new SQLiteParameter("@IsExpandable", inspectionRoundAssetMapModel.IsExpandable));
                    query.Parameters.Add(new SQLiteParameter("@IsSelected", inspectionRoundAssetMapModel.IsSelected));
                    query.Parameters.Add(new SQLiteParameter("@AssetContainerId", inspectionRoundAssetMapModel.AssetContainerId));

                    query.CommandText = "INSERT OR REPLACE INTO InspectionAssetMapper (InspectionId ,AssetId ,ParentId ,IsExpandable ,IsSelected, AssetContainerId)\n" +
                                        "                            VALUES (@Id ,@AssetId ,@ParentId ,@IsExpandable ,@IsSelected, @AssetContainerId)";

                    executed = ExecuteNonQuery(query);

                }

                // With an empty model list no mapper rows are written, and the result is that of
                // the header insert alone.
                return executed;
            });
        }

        /// <summary>
        /// Updates the round's status fields and then rebuilds its asset mapping: it deletes all
        /// existing mapper rows for the Id, then inserts the supplied models, stopping at the first
        /// failed insert.
        /// </summary>
        public bool EditInspection(SQLiteCommand cmd, IIRDetails irDetails, IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", irDetails.Id));
                query.Parameters.Add(new SQLiteParameter("@Status", irDetails.Status));
                query.Parameters.Add(new SQLiteParameter("@ModifiedBy", irDetails.ModifiedBy));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", irDetails.ModifiedOn));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", irDetails.ObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)irDetails.DataStatus));
                query.Parameters.Add(new SQLiteParameter("@NumberOfAssetsOrTestPoints", irDetails.TotalNumberOfAssetsOrTestPoints));

                // Name, ClientName and SiteName are left unchanged here;
                // EditClientDetailsForInspection is the method that writes them.
                query.CommandText = "UPDATE InspectionDetails SET Status=@Status, ModifiedDate=@ModifiedDate, ModifiedBy=@ModifiedBy, ObjectStatusId=@ObjectStatusId, \n" +
                                    "                        DataStatusId=@DataStatusId, NumberOfAssetsOrTestPoints=@NumberOfAssetsOrTestPoints WHERE Id=@Id";

                var executed = ExecuteNonQuery(query);

                // The delete must run before the inserts, so the stored mapping ends up matching
                // the supplied list. With an empty list, the round is left with no mapper rows.
                DeleteInspectionAssetMapperDetails(cmd, irDetails.Id);

                foreach (var inspectionRoundAssetMapModel in inspectionRoundAssetMapModels)
                {
                    query.Parameters.Clear();
                    query.Parameters.Add(new SQLiteParameter("@Id", irDetails.Id));
                    if (!executed)
                        break;
                    query.Parameters.Add(new SQLiteParameter("@AssetId", inspectionRoundAssetMapModel.AssetId));
                    query.Parameters.Add(new SQLiteParameter("@ParentId", inspectionRoundAssetMapModel.ParentId));
                    query.Parameters.Add(new SQLiteParameter("@IsExpandable", inspectionRoundAssetMapModel.IsExpandable));
                    query.Parameters.Add(new SQLiteParameter("@IsSelected", inspectionRoundAssetMapModel.IsSelected));
                    query.Parameters.Add(new SQLiteParameter("@AssetContainerId", inspectionRoundAssetMapModel.AssetContainerId));

                    query.CommandText = "INSERT OR REPLACE INTO InspectionAssetMapper (InspectionId ,AssetId ,ParentId ,IsExpandable ,IsSelected, AssetContainerId)\n" +
                                        "                            VALUES (@Id ,@AssetId ,@ParentId ,@IsExpandable ,@IsSelected, @AssetContainerId)";

                    executed = ExecuteNonQuery(query);
                }

                return executed;
            });
        }

        /// <summary>
        /// Updates only the descriptive fields, the modification stamp and DataStatusId. Status,
        /// ObjectStatusId and the asset count keep their stored values.
        /// </summary>
        public bool EditClientDetailsForInspection(SQLiteCommand cmd, IIRDetails irDetails)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", irDetails.Id));
                query.Parameters.Add(new SQLiteParameter("@Name", irDetails.Name));
                query.Parameters.Add(new SQLiteParameter("@ClientName", irDetails.ClientName));
                query.Parameters.Add(new SQLiteParameter("@SiteName", irDetails.SiteName));
                query.Parameters.Add(new SQLiteParameter("@ModifiedBy", irDetails.ModifiedBy));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", irDetails.ModifiedOn));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)irDetails.DataStatus));
                query.CommandText = "UPDATE InspectionDetails SET Name=@Name, ClientName=@ClientName, SiteName=@SiteName, ModifiedDate=@ModifiedDate, \n" +
                                    "                                ModifiedBy=@ModifiedBy, DataStatusId=@DataStatusId WHERE Id=@Id";

                return ExecuteNonQuery(query);
            });
        }
    }
}
