/*
 * Reads assets, asset containers, composite views, severities, feed entries, measurements and sync
 * records from a local SQLite database, and maps each row into a model object. Each public method
 * builds a parameterized command inside a delegate that it passes to
 * QueryDatabaseWithNewConnection. The delegate runs the command with ExecuteReader or
 * ExecuteScalar and stores results in locals it captures from the enclosing method. Private Read
 * and Prepare helpers turn one reader row into a model. Some list methods then add to each row
 * with more queries, each on a new connection, for the last modifier, the author's name, feed
 * changes, severity and composite views. The filtered list, count and id queries share one set of
 * join and filter rules so their totals agree, and recursive CTEs walk the container and asset
 * hierarchies.
 */
using ZenmeRex.Logger;

namespace ZenmeRex.DAL.Data.Default
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Linq;
    using System.Text;
    using CommonServices.EnumMapping;
    using ModelEntities;
    using ModelEntities.Assets;
    using ModelEntities.Assets.Defualt;
    using ModelEntities.CloudSyncronization;
    using ModelEntities.CloudSyncronization.Default;
    using ModelEntities.VirtualizationFramework;
    using ModelEntities.VirtualizationFramework.Default;
    using Utils;

    /// <summary>
    /// The connection, execution and SafelyGet helpers come from DataReadManager, and
    /// _enumMappingService is inherited from it as well. The only state declared here is the cached
    /// active status id. Every other result lives in locals captured by each call's delegate, so
    /// separate calls share nothing but that id.
    /// </summary>
    public class AssetDataReadManager : DataReadManager, IAssetDataReadManager
    {
        private readonly string _objectStatusActive;
        /// <summary>
        /// The asset type id of the Other category. In filters it also stands for assets with no
        /// type.
        /// </summary>
        private const string OtherAssetTypeId = "27A8E0E3-9AAF-4425-8E7F-E9DC8FB0AB75";

        #region ReadDataModel
        /// <summary>
        /// Maps the five columns selected by RetriveSelectedAssetData into an inspection-round
        /// model. AssetId becomes SelectedItemId and AdminDesc becomes SelectedItemName. Every read
        /// passes an empty string as its default.
        /// </summary>
        private ISelectedDataFrameworkBaseModel ReadAssetDataForInspection(DbDataReader reader)
        {
            InspectionRoundSelectedAssetModel assetData = new InspectionRoundSelectedAssetModel();
            assetData.SelectedItemId = SafelyGetString(reader, "AssetId", "");
            assetData.SelectedItemName = SafelyGetString(reader, "AdminDesc", "");
            assetData.DefaultCompositeViewId = SafelyGetString(reader, "DefaultCompositeViewId", "");
            assetData.AssetTypeId = SafelyGetString(reader, "AssetTypeId", "");
            assetData.SerialNumber = SafelyGetString(reader, "SerialNumber", string.Empty);
            return assetData;
        }

        /// <summary>
        /// Maps one row of RetrieveAssetAnalysisGraphData. That query gives the primary-reading
        /// columns a CPR_ prefix, so the column names used here must match those aliases exactly.
        /// If an alias there is renamed, the same name must change here or the reads stop finding
        /// the column.
        /// </summary>
        private IAssetAnalysisCnxMeasurementGraphData PrepareAssetAnalysisCnxMeasurementGraphData(DbDataReader reader)
        {
            IAssetAnalysisCnxMeasurementGraphData assetAnalysisCnxMeasurementGraphData = new AssetAnalysisCnxMeasurementGraphData();
            // CaptureDate goes through the local-time helper. The sync readers use
            // SafelyGetDateTime instead. DateTime.MinValue is passed as the default.
            assetAnalysisCnxMeasurementGraphData.CapturedDate = SafelyGetLocalDateTime(reader, "CaptureDate", DateTime.MinValue);
            assetAnalysisCnxMeasurementGraphData.MeasuredResistanceValue = SafelyGetDouble(reader, "CPR_Value", 0);
            assetAnalysisCnxMeasurementGraphData.MeasuredResistanceMagnitude = SafelyGetString(reader, "CPR_Magnitude", "");
            assetAnalysisCnxMeasurementGraphData.MeasuredResistanceUnit = SafelyGetString(reader, "CPR_Unit", "");
            // A missing state defaults to 1 here. The saved-measurement reader uses 0 instead.
            assetAnalysisCnxMeasurementGraphData.StateCode = SafelyGetInt(reader, "CPR_State", 1);
            // TemperatureCompensation and Id come from the IMD detail row, not the joined reading.
            // They are filled even when the LEFT JOIN found no primary reading for the
            // measurement.
            assetAnalysisCnxMeasurementGraphData.TemperatureCompensation = SafelyGetDouble(reader, "TemperatureCompensation", 0);
            assetAnalysisCnxMeasurementGraphData.Id = SafelyGetString(reader, "Id", "");
            return assetAnalysisCnxMeasurementGraphData;
        }

        /// <summary>
        /// This maps one joined row to a saved measurement. On any read error it logs and returns
        /// null instead of throwing.
        /// </summary>
        private IAssetAnalysisSavedCnxMeasurementData PrepareCnxSavedMeasurementData(DbDataReader reader)
        {
            try
            {
                // The column names below are the aliases chosen in
                // RetrieveSavedCnxMeasurementsByAssetId. The CPR_, CSR_ and CTR_ prefixes belong
                // to the primary, secondary and tertiary readings, so a renamed alias there needs
                // the same change here.
                IAssetAnalysisSavedCnxMeasurementData assetAnalysisSavedCnxMeasurementData = new AssetAnalysisSavedCnxMeasurementData();
                assetAnalysisSavedCnxMeasurementData.CapturedDate = SafelyGetLocalDateTime(reader, "CaptureDate", DateTime.MinValue);
                assetAnalysisSavedCnxMeasurementData.MeasuredResistanceValue = SafelyGetDouble(reader, "CPR_Value", 0);
                // A missing state defaults to 0 here. The graph reader uses 1 instead.
                assetAnalysisSavedCnxMeasurementData.StateCode = SafelyGetInt(reader, "CPR_State", 0);
                assetAnalysisSavedCnxMeasurementData.MeasuredResistanceMagnitude = SafelyGetString(reader, "CPR_Magnitude", "");
                assetAnalysisSavedCnxMeasurementData.MeasuredResistanceUnit = SafelyGetString(reader, "CPR_Unit", "");
                // Voltage comes from the secondary reading and current from the tertiary one. Both
                // are kept as display strings, while the resistance value above is read as a
                // double.
                assetAnalysisSavedCnxMeasurementData.MeasuredVoltageValue = SafelyGetString(reader, "CSR_DisplayValue", "");
                // The unit string is the magnitude prefix joined to the base unit. For example,
                // "k" and "V" give "kV", and a missing magnitude gives just "V".
                assetAnalysisSavedCnxMeasurementData.MeasuredVoltageUnit = SafelyGetString(reader, "CSR_Magnitude", "") + SafelyGetString(reader, "CSR_Unit", "");
                assetAnalysisSavedCnxMeasurementData.MeasuredCurrentValue = SafelyGetString(reader, "CTR_DisplayValue", "");
                assetAnalysisSavedCnxMeasurementData.MeasuredCurrentUnit = SafelyGetString(reader, "CTR_Magnitude", "") + SafelyGetString(reader, "CTR_Unit", "");
                // ReadingTag is filled from OriginalName, the alias of IMD.ReadingTag, and is read
                // with SafelyGetFileName rather than SafelyGetString.
                assetAnalysisSavedCnxMeasurementData.ReadingTag = SafelyGetFileName(reader, "OriginalName", "");
                assetAnalysisSavedCnxMeasurementData.TestDuration = SafelyGetString(reader, "TestDuration", "");
                assetAnalysisSavedCnxMeasurementData.TemperatureCompensation = SafelyGetDouble(reader, "TemperatureCompensation", 0);
                assetAnalysisSavedCnxMeasurementData.Id = SafelyGetString(reader, "Id", "");
                return assetAnalysisSavedCnxMeasurementData;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. The loop in
                // RetrieveSavedCnxMeasurementsByAssetId therefore goes on reading the rows that
                // follow, and the failed row becomes a null entry.
                ZenmeRexLogger.Logger.LogException("In PrepareCnxSavedMeasurementData : ", ex);
            }
            return null;
        }

        /// <summary>
        /// Maps one AssetTag row for GetAssetTagDetails. Each of the five text columns is read with
        /// string.Empty as its default, and no column is converted.
        /// </summary>
        private IAssetTagDetail ReadAssetTagInformation(DbDataReader reader)
        {
            IAssetTagDetail assetTagInformation = new AssetTagDetail();
            assetTagInformation.MeasurementId = SafelyGetString(reader, "MeasurementId", string.Empty);
            assetTagInformation.ModelName = SafelyGetString(reader, "ModelName", string.Empty);
            assetTagInformation.SerialNumber = SafelyGetString(reader, "SerialNumber", string.Empty);
            assetTagInformation.AssetName = SafelyGetString(reader, "AssetName", string.Empty);
            assetTagInformation.AssetType = SafelyGetString(reader, "AssetType", string.Empty);
            return assetTagInformation;
        }
        #endregion

        /// <summary>
        /// The enumMapService given here goes to the base constructor. The queries below reach the
        /// same service as the inherited _enumMappingService.
        /// </summary>
        public AssetDataReadManager(IEnumMappingService enumMapService) : base(enumMapService)
        {
            // The active status id is resolved once here. Several methods still look it up again
            // on each call.
            _objectStatusActive = enumMapService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
        }

        #region SyncInformation
        /// <summary>
        /// Looks up the sync record for one organization and one data type and maps it with
        /// ReadAssetSyncStatusInformation. The result is null when no row matches.
        /// </summary>
        public IAssetSyncInformation GetAssetSyncStatusInformation(string orgID, SyncStatusInfoDataType dataType)
        {

            IAssetSyncInformation assetSyncInformation = null;
            // The anonymous delegate writes into the captured local assetSyncInformation, so the
            // value can be read only after QueryDatabaseWithNewConnection returns. The true it
            // returns is not used by this method.
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));
                // The enum is bound as its integer value. This matches how DataType is read back
                // as an int in ReadAssetSyncStatusInformation and then cast to the enum.
                query.Parameters.Add(new SQLiteParameter("@DataType", (int)dataType));

                query.CommandText = "SELECT * FROM AssetContainerSyncInformation " +
                                    "WHERE  OrganizationID=@OrganizationID and DataType=@DataType";
                var reader = ExecuteReader(query);

                // If more than one row matches, the last row read wins. The result is null when no
                // row matches.
                while (reader.Read())
                {
                    assetSyncInformation = ReadAssetSyncStatusInformation(reader);
                }

                return true;
            });

            return assetSyncInformation;
        }

        /// <summary>
        /// Returns the ID column of the organization's sync row for the given data type. The result
        /// is 0 when no such row exists.
        /// </summary>
        public int GetAssetSyncStatusInformationId(string orgID, SyncStatusInfoDataType dataType)
        {
            var id = 0;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));
                query.Parameters.Add(new SQLiteParameter("@DataType", (int)dataType));

                query.CommandText = "SELECT ID FROM AssetContainerSyncInformation " +
                                    " WHERE OrganizationID=@OrganizationID AND DataType=@DataType";

                var value = ExecuteScalar(query);
                // ExecuteScalar gives null when no row matches, and the method then returns 0.
                if (value == null)
                    return false;

                // Convert.ToInt32 accepts the boxed 64-bit integer that SQLite returns for an
                // INTEGER column. A value outside the int range throws an OverflowException.
                id = Convert.ToInt32(value);

                return true;

            });

            return id;
        }

        /// <summary>
        /// Returns the root-container record for an organization. The result is null when no row
        /// exists, and the last row read when several exist.
        /// </summary>
        public IAssetRootContainerOrganizationInformation GetAssetRootContainerOrganizationInformation(string orgID)
        {
            IAssetRootContainerOrganizationInformation assetRootConatinerOrgInformation = null;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ordID", orgID));
                query.CommandText = "SELECT * FROM AssetRootContainerOrganizationInformation " +
                                    "WHERE  OrganizationId=@ordID";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    assetRootConatinerOrgInformation = ReadAssetRootContainerOrganizationInformation(reader);
                }

                return true;
            });

            return assetRootConatinerOrgInformation;
        }


        /// <summary>
        /// The filter is on OrganizationID only, whatever the DataType. If the organization has
        /// rows for several data types, the IfModifiedSince of the last row read is returned. The
        /// result is DateTime.MinValue when no row matches.
        /// </summary>
        public DateTime GetIfModifiedSinceFromAssetSyncInformation(string orgID)
        {
            var ifModifiedSince = DateTime.MinValue;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));

                query.CommandText = "SELECT IfModifiedSince FROM AssetContainerSyncInformation " +
                                    "WHERE  OrganizationID=@OrganizationID";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    ifModifiedSince = SafelyGetDateTime(reader, "IfModifiedSince", DateTime.MinValue);
                }

                return true;
            });

            return ifModifiedSince;
        }


        /// <summary>
        /// Builds the sync record from a SELECT * row of AssetContainerSyncInformation. ID and
        /// DataType go to the constructor, and the timestamps, counters and offsets are set
        /// afterwards.
        /// </summary>
        private IAssetSyncInformation ReadAssetSyncStatusInformation(DbDataReader reader)
        {
            // ID is read with no default. DataType falls back to 0 before the cast to
            // SyncStatusInfoDataType.
            IAssetSyncInformation assetSyncInformation = new AssetSyncInformation(SafelyGetInt(reader, "ID"),(SyncStatusInfoDataType) SafelyGetInt(reader,"DataType",0));
            assetSyncInformation.CreatedTime = SafelyGetDateTime(reader, "CreatedTime", DateTime.MinValue);
            assetSyncInformation.IfModifiedSince = SafelyGetDateTime(reader, "IfModifiedSince", DateTime.MinValue);
            // These column names must be written exactly as the table names them, including the
            // Conatiner and Modifed spellings. Otherwise the reads look up columns that do not
            // exist.
            assetSyncInformation.TotalAssetConatinerCount = SafelyGetInt(reader, "TotalAssetConatinerCount", 0);
            assetSyncInformation.DownloadedAssetConatinerCount = SafelyGetInt(reader, "DownloadedAssetConatinerCount", 0);


            // AssetListIfModifedSince and the AssetList count and offset track the asset-list
            // download. The container fields above track the container download, and the two
            // progress separately.
            assetSyncInformation.AssetListIfModifedSince =
                SafelyGetDateTime(reader, "AssetListIfModifedSince", DateTime.MinValue);
            assetSyncInformation.DownloadedAssetListCount = SafelyGetInt(reader, "DownloadedAssetListCount", 0);
            assetSyncInformation.OrganizationId = SafelyGetString(reader, "OrganizationID", string.Empty);
            assetSyncInformation.TotalAssetListCount = SafelyGetInt(reader, "TotalAssetListCount", 0);
            assetSyncInformation.UpdatedAssetConatinerOffset = SafelyGetInt(reader, "UpdatedAssetConatinerOffset", 0);
            assetSyncInformation.UpdatedAssetListOffset = SafelyGetInt(reader, "UpdatedAssetListOffset", 0);
            return assetSyncInformation;
        }
        /// <summary>
        /// Maps one AssetCompositeView row. GetCompositeObject, FetchAssetCompositeOnDataStatus and
        /// FetchFromCompositeViewTable all use it. DataStatusId is cast to LocalDataStatus, with 0
        /// as the default.
        /// </summary>
        private ICompositeView ReadCompositeViewInformation(DbDataReader reader)
        {
            ICompositeView compositeView = new CompositeView();
            compositeView.CompositeViewId = SafelyGetString(reader, "CompositeViewId");
            compositeView.CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue);
            compositeView.ImageDesc = SafelyGetString(reader, "ImageDesc");
            compositeView.ImageFile = SafelyGetString(reader, "ImageFile");
            compositeView.ImageHeight = SafelyGetDouble(reader, "ImageHeight");
            compositeView.ImageWidth = SafelyGetDouble(reader, "ImageWidth");
            compositeView.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
            compositeView.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
            compositeView.OrganizationId = SafelyGetString(reader, "OrganizationId");
            compositeView.LocalImagePath = SafelyGetString(reader, "LocalImagePath");
            compositeView.LocalDataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0);
            return compositeView;
        }
        /// <summary>
        /// Maps one AssetRootContainerOrganizationInformation row with an object initializer. The
        /// two timestamps use DateTime.MinValue as their default.
        /// </summary>
        private IAssetRootContainerOrganizationInformation ReadAssetRootContainerOrganizationInformation(DbDataReader reader)
        {
            IAssetRootContainerOrganizationInformation rootContainerOrganizationInformation = new AssetRootContainerOrganizationInformation
            {
                OrganizationId = SafelyGetString(reader, "OrganizationId"),
                RootContainerId = SafelyGetString(reader, "RootContainerID"),
                LastModified = SafelyGetDateTime(reader, "LastModified", DateTime.MinValue),
                LastLocallyModified = SafelyGetDateTime(reader, "LastLocallyModified", DateTime.MinValue)
            };
            return rootContainerOrganizationInformation;
        }
        /// <summary>
        /// Maps one AssetContainers row. The method always returns a new object, so the null checks
        /// after it in the list methods never skip a row.
        /// </summary>
        private IAssetContainer ReadAssetContainerInformation(DbDataReader reader)
        {
            IAssetContainer rootContainer = new AssetContainer
            {
                ContainerId = SafelyGetString(reader, "ContainerId"),
                ParentContainerId = SafelyGetString(reader, "ParentContainerId"),
                OrganizationId = SafelyGetString(reader, "OrganizationId"),
                AdminDesc = SafelyGetString(reader, "AdminDesc"),
                CompositeViewId = SafelyGetString(reader, "CompositeViewId"),
                ObjectStatusId = SafelyGetString(reader, "ObjectStatusId"),
                CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue),
                ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue),
                LastModified = SafelyGetDateTime(reader, "LastModified", DateTime.MinValue),
                LastLocallyModified = SafelyGetDateTime(reader, "LastLocallyModified", DateTime.MinValue),
                DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0)
            };
            return rootContainer;
        }

        /// <summary>
        /// Reports, through _offset, how far the updated-container download has got for the
        /// organization. The method returns the value QueryDatabaseWithNewConnection gives back for
        /// the delegate's true or false.
        /// </summary>
        public bool GetUpdatedAssetConatinerOffset(string orgID, out int _offset)
        {
            int offset = 0;
            bool result = QueryDatabaseWithNewConnection(delegate (DbCommand query)
           {
               query.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));
               query.CommandText = "SELECT UpdatedAssetConatinerOffset FROM AssetContainerSyncInformation WHERE OrganizationID=@OrganizationID";
               var reader = ExecuteReader(query);

               // Only the first row is used. The method returns false, with an offset of 0, when
               // the organization has no sync row.
               if (reader.HasRows)
               {
                   reader.Read();
                   // A NULL offset column leaves offset at 0, but the method still returns true.
                   // Callers therefore cannot tell a stored NULL from a stored 0.
                   if (!Convert.IsDBNull(reader["UpdatedAssetConatinerOffset"]))
                   {
                       offset = Convert.ToInt32(reader["UpdatedAssetConatinerOffset"]);
                   }
                   return true;
               }
               else
               {
                   return false;
               }


           });
            // The out parameter is set after the query in every case, so it is 0 when no row was
            // read.
            _offset = offset;
            return result;

        }


        #endregion

        /// <summary>
        /// Returns one page of the organization's active containers, sorted by name. For example,
        /// fromIndex 20 and rowsTobeFetched 10 return the 21st to 30th containers in that order.
        /// </summary>
        public IList<IAssetContainer> GetAssetContainerOnOrgIdBasedOnObjectStatusId(string orgID, int fromIndex, int rowsTobeFetched)
        {
            IList<IAssetContainer> assetContainerlist = new List<IAssetContainer>();

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                var objectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
                query.Parameters.Add(new SQLiteParameter("@ordID", orgID));
                query.Parameters.Add(new SQLiteParameter("@fromIndex", fromIndex));
                query.Parameters.Add(new SQLiteParameter("@rowsTobeFetched", rowsTobeFetched));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));

                // NOCASE collation sorts "alpha" before "Beta". A plain binary sort would put
                // every upper-case name first.
                query.CommandText = "SELECT * FROM AssetContainers " +
                                    "WHERE  OrganizationId=@ordID and ObjectStatusId=@ObjectStatusId " +
                                    "ORDER BY AdminDesc COLLATE NOCASE " +
                                    "LIMIT @rowsTobeFetched offset @fromIndex";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var container = ReadAssetContainerInformation(reader);
                    if (container != null)
                    {
                        assetContainerlist.Add(container);
                    }

                }

                return true;
            });

            return assetContainerlist;
        }

        /// <summary>
        /// This returns one page of active top-level assets in the container model.Id, with the
        /// model's filters and sort applied. Items that are not a T are dropped.
        /// </summary>
        public IList<T> GetAssetList<T>(IBaseVirtualizationFrameworkModelEntity model, int offset, int limit) where T : class
        {
            var dbFetchResult = new List<T>();

            // The cast requires the model to be an AssetVirtualizationFrameworkModelEntity. Any
            // other implementation throws InvalidCastException before any query runs.
            var selectedFilters = ((AssetVirtualizationFrameworkModelEntity)model).Filter;

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {

                var builder = new StringBuilder();
                var objectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
                // Here model.Id is used as a container id. GetAssetFeedDetails uses the same
                // property as an asset id.
                query.Parameters.Add(new SQLiteParameter("@ContainerId", model.Id));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));
                query.Parameters.Add(new SQLiteParameter("@limit", limit));
                query.Parameters.Add(new SQLiteParameter("@offset", offset));
                query.Parameters.Add(new SQLiteParameter("@ParentAssetId", null));

                // The inner join with AssetSeverity means that assets without a severity row never
                // appear in the list.
                builder.Append("SELECT a.*,b.SeverityId FROM Assets a, AssetSeverity b " +
                               "WHERE  a.ContainerId=@ContainerId and " +
                               "a.ParentAssetId is null and " +
                               "a.ObjectStatusId=@ObjectStatusId " +
                               "and a.assetId = b.assetId");


                // Each filter adds its own AND clause, so filters of different kinds narrow the
                // result together. The ids inside one filter are alternatives, joined by IN. For
                // example, a type filter {X} and a severity filter {S} keep only assets of type X
                // with severity S.
                foreach (var filter in selectedFilters)
                {
                    // An empty id list means no restriction from this filter. Skipping it avoids
                    // generating "IN ()".
                    if (filter.FilterIds.Count == 0)
                    {
                        continue;
                    }

                    if (filter.FilterType == AssetFilterTypes.AssetType)
                    {
                        // The "(" opened here is closed by either branch below. Both branches must
                        // keep closing it.
                        builder.AppendFormat(" AND (a.AssetTypeId IN ({0}) ", CommonUtils.FormatValues(filter.FilterIds));
                        // Selecting the Other type also matches assets whose AssetTypeId is NULL.
                        // For example, ids {X, Other} produce "AND (a.AssetTypeId IN (...) OR
                        // a.AssetTypeId IS NULL)".
                        if (filter.FilterIds.Any(x => x == OtherAssetTypeId))
                        {
                            builder.Append(" OR a.AssetTypeId IS NULL) ");
                        }
                        else
                        {
                            builder.Append(") ");
                        }
                    }
                    else if (filter.FilterType == AssetFilterTypes.AssetSeverityStatus)
                    {
                        // CommonUtils.FormatValues produces the text that goes inside IN (...).
                        // Its output is placed directly in the SQL text; it is not bound as a
                        // parameter.
                        builder.AppendFormat(" AND b.SeverityId IN ({0}) ", CommonUtils.FormatValues(filter.FilterIds));
                    }
                }

                // Any other SortType adds no ORDER BY. In that case LIMIT and OFFSET page over
                // SQLite's unspecified row order.
                if (model.SortType == SortType.NewestToOldest)
                {
                    // ModifiedDate is the asset's own modified date, not the severity row's.
                    builder.Append(" ORDER BY a.ModifiedDate desc");
                }
                else if (model.SortType == SortType.OldestToNewest)
                {
                    builder.Append(" ORDER BY a.ModifiedDate asc");
                }
                else if (model.SortType == SortType.NameZtoA)
                {
                    builder.Append(" ORDER BY a.AdminDesc COLLATE NOCASE desc");
                }
                else if (model.SortType == SortType.NameAtoZ)
                {
                    builder.Append(" ORDER BY a.AdminDesc COLLATE NOCASE asc");
                }

                // LIMIT and OFFSET come last, so they apply after filtering and sorting. For
                // example, offset 40 with limit 20 returns rows 41 to 60 of the filtered, sorted
                // set.
                builder.Append(" LIMIT @limit OFFSET @offset");
                query.CommandText = builder.ToString();
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var asset = ReadAssetInformation(reader) as T;
                    if (asset != null)
                    {
                        dbFetchResult.Add(asset);
                    }
                }

                return true;
            });

            return dbFetchResult;
        }

        /// <summary>
        /// Returns true when at least one AssetContainers row has this ContainerId, whatever its
        /// status or organization.
        /// </summary>
        public bool IsAssetContainerAvailable(string containerID)
        {
            return QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerID));
                query.CommandText = "select count(1) from AssetContainers AC where AC.ContainerId = @ContainerId ";
                var result = ExecuteScalar(query);
                // SQLite returns count(1) as a 64-bit integer, so the unboxing cast must be to
                // long.
                return (result != null) && (((long)result) != 0);
            });
        }

        /// <summary>
        /// Returns true when at least one Assets row has this AssetId, whatever its status. Test
        /// points count as well as top-level assets.
        /// </summary>
        public bool IsGivenAssetAvailable(string assetID)
        {
            return QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@assetID", assetID));
                query.CommandText = "select count(1) from Assets AC where AC.AssetId = @assetID ";
                var result = ExecuteScalar(query);
                // SQLite returns count(1) as a 64-bit integer, so the unboxing cast must be to
                // long.
                return (result != null) && (((long)result) != 0);
            });
        }

        /// <summary>
        /// Returns the composite view with this id, or null when there is none. Its ObjectStatusId
        /// is not checked, so inactive views are returned as well.
        /// </summary>
        public ICompositeView GetCompositeObject(string compositeViewID)
        {
            ICompositeView compositeView = null;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@compositeViewID", compositeViewID));

                query.CommandText = "SELECT * FROM AssetCompositeView " +
                                    "WHERE  CompositeViewId=@compositeViewID";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    compositeView = ReadCompositeViewInformation(reader);
                }

                return true;
            });

            return compositeView;
        }


        /// <summary>
        /// Reads the container's AssetIfModifiedSince. The result is DateTime.MinValue when the
        /// container is not found.
        /// </summary>
        public DateTime GetAssetIfModifiedSince(string containerID)
        {
            var assetIfModifiedSince = DateTime.MinValue;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@containerID", containerID));

                query.CommandText = "SELECT AssetIfModifiedSince FROM AssetContainers WHERE ContainerId=@containerID";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    assetIfModifiedSince = SafelyGetDateTime(reader, "AssetIfModifiedSince", DateTime.MinValue);
                }

                return true;
            });
            return assetIfModifiedSince;
        }


        /// <summary>
        /// Reads the container's DownloadedAssetCount. SafelyGetInt is called without a default
        /// here, and the local stays 0 when no row matches.
        /// </summary>
        public int GetAssetDownloadedCount(string containerID)
        {
            var assetDownloadedCount = 0;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@containerID", containerID));

                query.CommandText = "SELECT DownloadedAssetCount FROM AssetContainers WHERE ContainerId=@containerID";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    assetDownloadedCount = SafelyGetInt(reader, "DownloadedAssetCount");
                }

                return true;
            });
            return assetDownloadedCount;
        }


        /// <summary>
        /// Reads the container's TotalAssetCount. The local stays 0 when the container is not
        /// found.
        /// </summary>
        public int GetTotalaAssetCount(string containerID)
        {
            var totalAssetCount = 0;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@containerID", containerID));

                query.CommandText = "SELECT TotalAssetCount FROM AssetContainers WHERE ContainerId=@containerID";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    totalAssetCount = SafelyGetInt(reader, "TotalAssetCount");
                }

                return true;
            });
            return totalAssetCount;
        }

        /// <summary>
        /// Returns every top-level asset of the container, whatever its ObjectStatusId. There is no
        /// join with AssetSeverity, so unlike GetAssetList this includes assets that have no
        /// severity row.
        /// </summary>
        public IList<IAsset> GetAssetsByContainerId(string containerId)
        {
            IList<IAsset> assetList = new List<IAsset>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@containerId", containerId));

                query.CommandText = "SELECT * FROM Assets\r\n                                WHERE ContainerId=@containerId and ParentAssetId is null";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var asset = ReadAssetInformation(reader);
                    if (asset != null)
                    {
                        assetList.Add(asset);
                    }
                }

                return true;
            });
            return assetList;
        }


        /// <summary>
        /// This maps an Assets row joined with AssetSeverity.SeverityId, which the query must
        /// select, and fills in LastModifiedBy.
        /// </summary>
        private IAsset ReadAssetInformation(DbDataReader reader)
        {
            IAsset asset = new Asset();
            // Columns are looked up by name. The same reader therefore works on SELECT * rows and
            // on joins that add b.SeverityId.
            asset.AssetId = SafelyGetString(reader, "AssetId");
            asset.Cmms_assetId = SafelyGetString(reader, "Cmms_AssetId");
            asset.RootAssetId = SafelyGetString(reader, "RootAssetId");
            asset.ParentAssetId = SafelyGetString(reader, "ParentAssetId");
            asset.OrganizationId = SafelyGetString(reader, "OrganizationId");
            asset.ContainerId = SafelyGetString(reader, "ContainerId");
            asset.AssetTypeId = SafelyGetString(reader, "AssetTypeId");
            asset.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
            asset.AdminDesc = SafelyGetString(reader, "AdminDesc");
            // AssetNum is read as a double and truncated to long. A non-numeric or NULL value
            // throws here.
            asset.AssetNum = (long)reader.GetDouble(reader.GetOrdinal("AssetNum"));
            // A NULL PhaseNum stays null. Any other value is truncated from double to int.
            asset.PhaseNum = reader.IsDBNull(reader.GetOrdinal("PhaseNum")) ? null : new int?((int)reader.GetDouble(reader.GetOrdinal("PhaseNum")));
            asset.CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue);
            asset.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
            // AssetSeverityId is the asset's own column. AssetSeverityColorId, a few lines below,
            // takes the SeverityId selected from the AssetSeverity join.
            asset.AssetSeverityId = SafelyGetString(reader, "AssetSeverityId");
            asset.DefaultCompositeViewId = SafelyGetString(reader, "DefaultCompositeViewId");
            // Preview is read as a byte array through DataManagerUtils, not through the inherited
            // SafelyGet helpers.
            asset.Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
            asset.AssetSeverityColorId = SafelyGetString(reader, "SeverityId");
            asset.SerialNumber = SafelyGetString(reader, "SerialNumber");

            // Each asset read runs two more queries on separate connections: the newest feed
            // author, then that user's full name. This cost is paid per row of every list built
            // with this reader.
            var modifiedBy = GetLastModifiedByUserId(asset.AssetId);
            // When the asset has no feed entry, no name lookup runs and LastModifiedBy keeps
            // whatever value a new Asset gives it.
            if (!string.IsNullOrEmpty(modifiedBy))
                asset.LastModifiedBy = GetUserFullNameByUserId(modifiedBy);
            return asset;
        }

        /// <summary>
        /// Returns (AssetId, AdminDesc) for GetAssetDetailsBasedOnSerialNumber. The SeverityId
        /// column that query selects is not read.
        /// </summary>
        private Tuple<string, string> ReadSerialNumberBasedAssetInformation(DbDataReader reader)
        {
            var assetId = SafelyGetString(reader, "AssetId");
            var adminDesc = SafelyGetString(reader, "AdminDesc");
            return new Tuple<string, string>(assetId, adminDesc);
        }

        /// <summary>
        /// This reader maps the same columns as ReadAssetInformation plus DataStatus. It skips the
        /// per-row LastModifiedBy lookups.
        /// </summary>
        private IAsset UpdateAssetModel(DbDataReader reader)
        {
            IAsset asset = new Asset
            {
                AssetId = SafelyGetString(reader, "AssetId"),
                Cmms_assetId = SafelyGetString(reader, "Cmms_AssetId"),
                RootAssetId = SafelyGetString(reader, "RootAssetId"),
                ParentAssetId = SafelyGetString(reader, "ParentAssetId"),
                OrganizationId = SafelyGetString(reader, "OrganizationId"),
                ContainerId = SafelyGetString(reader, "ContainerId"),
                AssetTypeId = SafelyGetString(reader, "AssetTypeId"),
                ObjectStatusId = SafelyGetString(reader, "ObjectStatusId"),
                AdminDesc = SafelyGetString(reader, "AdminDesc"),
                AssetNum = (long)reader.GetDouble(reader.GetOrdinal("AssetNum")),
                PhaseNum = reader.IsDBNull(reader.GetOrdinal("PhaseNum")) ? null : new int?((int)reader.GetDouble(reader.GetOrdinal("PhaseNum"))),
                CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue),
                ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue),
                AssetSeverityId = SafelyGetString(reader, "AssetSeverityId"),
                DefaultCompositeViewId = SafelyGetString(reader, "DefaultCompositeViewId"),
                Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview"),
                AssetSeverityColorId = SafelyGetString(reader, "SeverityId"),
                DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0),
                SerialNumber = SafelyGetString(reader, "SerialNumber")
            };
            return asset;
        }

        /// <summary>
        /// Maps the smaller display model for GetAssetByMeasurementDetailId. AssetNum is read with
        /// GetDouble and truncated to long.
        /// </summary>
        private IAssetDisplayModel ReadAssetDisplayInformation(DbDataReader reader)
        {
            IAssetDisplayModel assetDisplayModel = new AssetDisplayModel();
            assetDisplayModel.AssetId = SafelyGetString(reader, "AssetId");
            assetDisplayModel.AssetDescription = SafelyGetString(reader, "AdminDesc");
            assetDisplayModel.AssetNumber = (long)reader.GetDouble(reader.GetOrdinal("AssetNum"));
            assetDisplayModel.AssetTypeId = SafelyGetString(reader, "AssetTypeId");
            assetDisplayModel.AssetSeverityColorId = SafelyGetString(reader, "SeverityId");
            assetDisplayModel.DefaultCompositeViewId = SafelyGetString(reader, "DefaultCompositeViewId");
            return assetDisplayModel;
        }


        /// <summary>
        /// Maps one ClientServiceChanel row. The notification flag stays an int, with 0 as its
        /// default, and is not turned into a bool.
        /// </summary>
        private IClientServiceChanel ReadClientServiceChanel(DbDataReader reader)
        {
            IClientServiceChanel clientServiceChanel = new ClientServiceChanel();
            clientServiceChanel.OrganizationId = SafelyGetString(reader, "OrganizationID", string.Empty);
            clientServiceChanel.OperationId = SafelyGetString(reader, "OperationID", string.Empty);
            clientServiceChanel.OperationType = SafelyGetString(reader, "OperationType", string.Empty);
            clientServiceChanel.IsResponseToBeNotifiedFromService = SafelyGetInt(reader, "IsResponseToBeNotifiedFromService", 0);
            return clientServiceChanel;
        }


        /// <summary>
        /// This returns assets with the given local data status in the organization, each with its
        /// severity and composite views attached.
        /// </summary>
        public IList<IAsset> FetchAssetsOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            var assetList = new List<IAsset>();
            // The list is filled in place. The two loops below then change those same asset
            // objects instead of building new ones.
            FetchFromAssetsTableOnDataStatus(dataStatus, orgId, assetList);
            // Severity is loaded before composite views. Each step opens its own connection per
            // asset.
            foreach (var assetModel in assetList)
            {
                FetchFromAssetSeverityTable(assetModel);
            }

            foreach (var assetModel in assetList)
            {
                // The composite-view lookup filters only by AssetId, so every view of the asset is
                // attached whatever its data status or organization.
                FetchFromCompositeViewTable(dataStatus, orgId, assetModel);
            }
            return assetList;
        }

        /// <summary>
        /// Returns the organization's severity rows that have the given data status, one model per
        /// row. Rows are not grouped by asset.
        /// </summary>
        public IList<IAssetSeverity> FetchAssetSeverityOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            IList<IAssetSeverity> assetSeverityList = new List<IAssetSeverity>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
                query.CommandText = "SELECT * FROM AssetSeverity\r\n                                    WHERE DataStatusId=@DataStatusId and OrganizationId=@OrganizationId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var assetSeverity = ReadAssetSeverityInformation(reader);
                    assetSeverityList.Add(assetSeverity);
                }

                return true;
            });

            return assetSeverityList;
        }

        /// <summary>
        /// Returns the organization's composite views that have the given data status, one model
        /// per row, whatever asset they belong to.
        /// </summary>
        public IList<ICompositeView> FetchAssetCompositeOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            IList<ICompositeView> assetCompositeList = new List<ICompositeView>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
                query.CommandText = "SELECT * FROM AssetCompositeView\r\n                                    WHERE DataStatusId=@DataStatusId and OrganizationId=@OrganizationId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var cv = ReadCompositeViewInformation(reader);
                    assetCompositeList.Add(cv);
                }

                return true;
            });

            return assetCompositeList;
        }

        /// <summary>
        /// Adds the asset's composite views to asset.CompositeViews on top of whatever the
        /// collection already holds, so calling it twice for one asset adds each view twice.
        /// </summary>
        private void FetchFromCompositeViewTable(LocalDataStatus dataStatus, string orgId, IAsset asset)
        {
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
                query.Parameters.Add(new SQLiteParameter("@AssetId", asset.AssetId));

                query.CommandText = "SELECT * FROM AssetCompositeView\r\n                                    WHERE AssetId=@AssetId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var cv = ReadCompositeViewInformation(reader);
                    asset.CompositeViews.Add(cv);
                }

                return true;
            });
        }

        /// <summary>
        /// Sets asset.AssetSeverity from the AssetSeverity table. When the asset has no severity
        /// row, the property keeps its earlier value.
        /// </summary>
        private void FetchFromAssetSeverityTable(IAsset asset)
        {
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", asset.AssetId));

                query.CommandText = "SELECT * FROM AssetSeverity\r\n                                    WHERE AssetId=@AssetId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var assetSeverity = ReadAssetSeverityInformation(reader);
                    // When several severity rows exist for the asset, the last one read wins.
                    asset.AssetSeverity = assetSeverity;
                }

                return true;
            });
        }

        /// <summary>
        /// Reads matching Assets rows with UpdateAssetModel and adds them to the caller's list. No
        /// per-row feed or user lookups run, unlike with ReadAssetInformation.
        /// </summary>
        private void FetchFromAssetsTableOnDataStatus(LocalDataStatus dataStatus, string orgId, IList<IAsset> assetList)
        {
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
                query.CommandText = "SELECT * FROM Assets\r\n                                    WHERE DataStatusId=@DataStatusId and OrganizationId=@OrganizationId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var assetModel = UpdateAssetModel(reader);
                    assetList.Add(assetModel);
                }

                return true;
            });
        }

        /// <summary>
        /// Returns the ImageFile column of the composite view, not LocalImagePath. The result is an
        /// empty string when the view does not exist.
        /// </summary>
        public string GetAssetImagePath(string defaultCompositeID)
        {
            var localPath = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@CompositeViewId", defaultCompositeID));

                query.CommandText = "SELECT ImageFile FROM AssetCompositeView WHERE CompositeViewId=@CompositeViewId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    localPath = SafelyGetString(reader, "ImageFile", string.Empty);
                }

                return true;
            });
            return localPath;
        }


        /// <summary>
        /// Works like GetUpdatedAssetConatinerOffset but reads UpdatedAssetListOffset, the offset
        /// for the asset-list download.
        /// </summary>
        public bool GetUpdatedAssetListOffset(string orgID, out int _offset)
        {
            int offset = 0;
            bool result = QueryDatabaseWithNewConnection(delegate (DbCommand query)
           {
               query.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));
               query.CommandText = "SELECT UpdatedAssetListOffset FROM AssetContainerSyncInformation WHERE OrganizationID=@OrganizationID";
               var reader = ExecuteReader(query);

               // Only the first row is used. The method returns false, with an offset of 0, when
               // no sync row exists.
               if (reader.HasRows)
               {
                   reader.Read();
                   // A NULL offset leaves 0 in place and still returns true, the same as in the
                   // container version.
                   if (!Convert.IsDBNull(reader["UpdatedAssetListOffset"]))
                   {
                       offset = Convert.ToInt32(reader["UpdatedAssetListOffset"]);
                   }
                   return true;
               }
               else
               {
                   return false;
               }
           });
            _offset = offset;
            return result;
        }


        /// <summary>
        /// Reads TotalAssetListCount from the organization's sync row. The result is 0 when no row
        /// exists, and the last row read when several DataType rows exist.
        /// </summary>
        public int GetToalAssetListCount(string orgID)
        {
            var totalAssetListCount = 0;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));

                query.CommandText = "SELECT TotalAssetListCount FROM AssetContainerSyncInformation WHERE OrganizationID=@OrganizationID";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    totalAssetListCount = SafelyGetInt(reader, "TotalAssetListCount");
                }

                return true;
            });
            return totalAssetListCount;
        }


        /// <summary>
        /// Reads DownloadedAssetListCount the same way. The same last-row-wins rule applies when
        /// the organization has rows for several data types.
        /// </summary>
        public int GetDownloadedAssetListCount(string orgID)
        {
            var downloadedAssetCount = 0;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));

                query.CommandText = "SELECT DownloadedAssetListCount FROM AssetContainerSyncInformation WHERE OrganizationID=@OrganizationID";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    downloadedAssetCount = SafelyGetInt(reader, "DownloadedAssetListCount");
                }

                return true;
            });
            return downloadedAssetCount;
        }

        /// <summary>
        /// Finds the asset that a measurement detail belongs to and maps it to a display model. The
        /// result is null when the detail or its asset does not exist.
        /// </summary>
        public IAssetDisplayModel GetAssetByMeasurementDetailId(string measurementDetailId, MeasurementTypeVariants measurementTypeVariants)
        {
            IAssetDisplayModel assetDisplayData = null;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
                // Acoustic details reach the asset through their measurement group. The other
                // types store AssetId on the detail row itself.
                if (measurementTypeVariants == MeasurementTypeVariants.Acoustic)
                {
                    query.CommandText = "Select * from Assets where AssetId in ( select AssetId from AcousticMeasurementGroup where AcousticMeasurementGroupId in (select AcousticMeasurementGroupId from AcousticMeasurementDetail where AcousticMeasurementDetailId=@measurementDetailId))";
                }
                else
                {
                    string tableName;
                    string idColumn;
                    // Cnx details are stored in InsulationMeasurementDetail and keyed by Id. Every
                    // other non-acoustic variant uses MeasurementDetails, keyed by
                    // MeasurementDetailId.
                    if (measurementTypeVariants == MeasurementTypeVariants.Cnx)
                    {
                        tableName = "InsulationMeasurementDetail";
                        idColumn = "Id";
                    }
                    else
                    {
                        tableName = "MeasurementDetails";
                        idColumn = "MeasurementDetailId";
                    }
                    // The table and column names come only from the fixed choices above, never
                    // from input.
                    query.CommandText = "Select * from Assets where AssetId in ( select AssetId from " + tableName + " WHERE " + idColumn + "= @measurementDetailId)";
                }

                var reader = ExecuteReader(query);

                // When several rows match, the last one read is returned.
                while (reader.Read())
                {
                    assetDisplayData = ReadAssetDisplayInformation(reader);
                }

                return true;
            });

            return assetDisplayData;
        }

        /// <summary>
        /// Returns the organization's service-channel row, or null. When several rows exist, the
        /// last one read is returned.
        /// </summary>
        public IClientServiceChanel ReadServiceClientChanel(string orgID)
        {
            IClientServiceChanel clientServiceChanel = null;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@OrganizationID", orgID));

                query.CommandText = "SELECT * FROM ClientServiceChanel " +
                                    " WHERE OrganizationID=@OrganizationID";

                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    clientServiceChanel = ReadClientServiceChanel(reader);
                }

                return true;
            });

            return clientServiceChanel;
        }


        /// <summary>
        /// Get Asset sverity for for given asset id
        /// </summary>
        /// <param name="assetID"></param>
        /// <returns></returns>
        public IAssetSeverity GetAssetSeverityByAssetId(string assetID)
        {
            IAssetSeverity assetSeverity = null;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetID));

                query.CommandText = "SELECT * FROM AssetSeverity " +
                                    "WHERE AssetId=@AssetId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    // When the asset has several severity rows, the last one read is returned.
                    assetSeverity = ReadAssetSeverityInformation(reader);
                }

                return true;
            });

            return assetSeverity;
        }

        /// <summary>
        /// Maps every AssetSeverity column and is used by both the per-asset and the per-status
        /// severity queries. DataStatusId defaults to 0 before the cast.
        /// </summary>
        private IAssetSeverity ReadAssetSeverityInformation(DbDataReader reader)
        {
            IAssetSeverity assetSeverity = new AssetSeverity();
            assetSeverity.AssetId = SafelyGetString(reader, "AssetId", string.Empty);
            assetSeverity.AssetSeverityId = SafelyGetString(reader, "AssetSeverityId", string.Empty);
            assetSeverity.CreatedBy = SafelyGetString(reader, "CreatedBy", string.Empty);
            assetSeverity.CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue);
            assetSeverity.EntryDate = SafelyGetDateTime(reader, "EntryDate", DateTime.MinValue);
            assetSeverity.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
            assetSeverity.ModifiedBy = SafelyGetString(reader, "ModifiedBy", string.Empty);
            assetSeverity.Note = SafelyGetString(reader, "Note", string.Empty);
            assetSeverity.SeverityId = SafelyGetString(reader, "SeverityId", string.Empty);
            assetSeverity.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId", string.Empty);
            assetSeverity.LocalDataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0);

            return assetSeverity;
        }

        /// <summary>
        /// Returns all feed rows for the asset in SQLite's row order. Change details and user names
        /// are not attached; GetAssetFeedDetails adds those.
        /// </summary>
        public IList<IAssetFeed> ReadAssetFeed(string assetId)
        {
            IList<IAssetFeed> assetFeed = new List<IAssetFeed>();

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query.CommandText = "SELECT * FROM AssetFeed WHERE AssetId=@AssetId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var feed = ReadAssetFeedInformation(reader);
                    assetFeed.Add(feed);
                }

                return true;
            });

            return assetFeed;
        }

        /// <summary>
        /// The change record is found by both AssetId and AssetActivityLogId. The result is null
        /// when the event has no change row, and the last row read when several match.
        /// </summary>
        public IAssetFeedChange ReadAssetFeedChange(string assetId, string assetLogId)
        {
            IAssetFeedChange assetFeedChange = null;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query.Parameters.Add(new SQLiteParameter("@AssetActivityLogId", assetLogId));

                query.CommandText = "SELECT * FROM AssetFeedChange WHERE AssetId=@AssetId and AssetActivityLogId=@AssetActivityLogId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    assetFeedChange = ReadAssetFeedChangeInformation(reader);
                }

                return true;
            });

            return assetFeedChange;
        }

        /// <summary>
        /// Maps one AssetFeed row. Its AssetId and AssetActivityLogId are the two keys that
        /// GetAssetFeedDetails passes to ReadAssetFeedChange.
        /// </summary>
        private IAssetFeed ReadAssetFeedInformation(DbDataReader reader)
        {
            IAssetFeed assetFeed = new AssetFeed();
            assetFeed.AssetActivityLogId = SafelyGetString(reader, "AssetActivityLogId", string.Empty);
            assetFeed.AssetId = SafelyGetString(reader, "AssetId", string.Empty);
            assetFeed.EventCreatedBy = SafelyGetString(reader, "EventCreatedBy", string.Empty);
            assetFeed.EventCreatedDate = SafelyGetDateTime(reader, "EventCreatedDate", DateTime.MinValue);
            assetFeed.EventType = SafelyGetString(reader, "EventType", string.Empty);
            assetFeed.OperationType = SafelyGetString(reader, "OperationType", string.Empty);
            assetFeed.OrganizationId = SafelyGetString(reader, "OrganizationId", string.Empty);

            return assetFeed;
        }

        /// <summary>
        /// Maps one AssetFeedChange row. AlarmType, High and Low are read as ints with 0 as the
        /// default, and the old and new values stay strings.
        /// </summary>
        private IAssetFeedChange ReadAssetFeedChangeInformation(DbDataReader reader)
        {
            IAssetFeedChange assetFeedChange = new AssetFeedChange();
            assetFeedChange.AlarmDesc = SafelyGetString(reader, "AlarmDesc", string.Empty);
            assetFeedChange.AlarmType = SafelyGetInt(reader, "AlarmType", 0);
            assetFeedChange.AssetId = SafelyGetString(reader, "AssetActivityLogId", string.Empty);
            assetFeedChange.Attribute = SafelyGetString(reader, "Attribute", string.Empty);
            assetFeedChange.High = SafelyGetInt(reader, "High", 0);
            assetFeedChange.Low = SafelyGetInt(reader, "Low", 0);
            assetFeedChange.MeasUnitId = SafelyGetString(reader, "MeasUnitId", string.Empty);
            assetFeedChange.NewValue = SafelyGetString(reader, "NewValue", string.Empty);
            assetFeedChange.OldValue = SafelyGetString(reader, "OldValue", string.Empty);

            return assetFeedChange;
        }



        /// <summary>
        /// This returns one page of active assets whose RootAssetId is the given asset.
        /// </summary>
        public IList<IAsset> GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(string assetId, int fromIndex, int rowsTobeFetched)
        {
            IList<IAsset> assetTestPointlist = new List<IAsset>();

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                var objectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
                query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
                // fromIndex is the number of rows skipped and rowsTobeFetched is the page size.
                // For example, 0 and 25 return the first 25 test points.
                query.Parameters.Add(new SQLiteParameter("@fromIndex", fromIndex));
                query.Parameters.Add(new SQLiteParameter("@rowsTobeFetched", rowsTobeFetched));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));

                // There is no ORDER BY here, so page boundaries follow SQLite's row order.
                query.CommandText = "SELECT * FROM Assets " +
                                    "WHERE RootAssetId=@assetId and ObjectStatusId=@ObjectStatusId " +
                                    "LIMIT @rowsTobeFetched offset @fromIndex";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    // Each row goes through ReadAssetInformation, which also sets LastModifiedBy.
                    // The unpaged overload near the end of the class maps rows the same way.
                    var testPoints = ReadAssetInformation(reader);
                    if (testPoints != null)
                    {
                        assetTestPointlist.Add(testPoints);
                    }

                }

                return true;
            });

            return assetTestPointlist;
        }

        /// <summary>
        /// This pages the same set as GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId but
        /// returns ids only. Empty or null ids are skipped.
        /// </summary>
        public IList<string> GetAssetTestPointIds(string assetId, int fromIndex, int rowsTobeFetched)
        {
            IList<string> assetTestPointIdlist = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                var objectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
                query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
                query.Parameters.Add(new SQLiteParameter("@fromIndex", fromIndex));
                query.Parameters.Add(new SQLiteParameter("@rowsTobeFetched", rowsTobeFetched));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));

                query.CommandText = "SELECT AssetId FROM Assets " +
                                    "WHERE RootAssetId=@assetId and ObjectStatusId=@ObjectStatusId " +
                                    "LIMIT @rowsTobeFetched offset @fromIndex";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    // Rows with a null or empty id are skipped, so a page can hold fewer than
                    // rowsTobeFetched ids even when more rows follow.
                    var testPointId = SafelyGetString(reader, "AssetId");
                    if (!string.IsNullOrEmpty(testPointId))
                    {
                        assetTestPointIdlist.Add(testPointId);
                    }

                }

                return true;
            });

            return assetTestPointIdlist;
        }

        /// <summary>
        /// Returns one page of name and image entries for the test points under a root asset, with
        /// one entry for each active composite view.
        /// </summary>
        public IList<T> GetAssetTestPointPreviewsOnAssetIdOrgIdBasedOnObjectStatusId<T>(string assetId, int fromIndex, int rowsTobeFetched) where T : class
        {
            IList<T> assetTestPointPreviewlist = new List<T>();

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                var objectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
                query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
                query.Parameters.Add(new SQLiteParameter("@fromIndex", fromIndex));
                query.Parameters.Add(new SQLiteParameter("@rowsTobeFetched", rowsTobeFetched));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));

                // The condition on b.ObjectStatusId sits in WHERE, so assets without an active
                // composite view are not returned even though the join is a LEFT JOIN. An asset
                // with several active views appears once per view.
                query.CommandText = "SELECT a.AdminDesc, b.ImageFile,b.CompositeViewId,b.AssetId FROM Assets a " +
                                        "LEFT JOIN AssetCompositeView b " +
                                        "ON a.AssetId = b.AssetId " +
                                    "WHERE a.RootAssetId=@assetId and" +
                                        " a.ObjectStatusId = @ObjectStatusId and" +
                                        " b.ObjectStatusId = @ObjectStatusId " +
                                    "LIMIT @rowsTobeFetched offset @fromIndex";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    // Each field passes string.Empty as its default. AssetId comes from b.AssetId,
                    // the composite view's column, because that is the AssetId the query selects.
                    var assetNamePathModel = new AssetNamePathModel
                    {
                        AssetName = SafelyGetString(reader, "AdminDesc", string.Empty),
                        AssetImagePath = SafelyGetString(reader, "ImageFile", string.Empty),
                        CompositeViewId = SafelyGetString(reader, "CompositeViewId", string.Empty),
                        AssetId = SafelyGetString(reader, "AssetId", string.Empty)
                    };
                    // "as T" yields null when T is not compatible with AssetNamePathModel, and
                    // that null is still added.
                    assetTestPointPreviewlist.Add(assetNamePathModel as T);
                }

                return true;
            });
            return assetTestPointPreviewlist;

        }

        /// <summary>
        /// Returns one page of the asset's audit trail. Each feed row is combined with its change
        /// record and author name by ConstructAuditTrailModel.
        /// </summary>
        public IList<T> GetAssetFeedDetails<T>(IBaseVirtualizationFrameworkModelEntity model, int offset, int limit) where T : class
        {
            var dbFetchResult = new List<T>();

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                var builder = new StringBuilder();

                // model.Id is an asset id here, while GetAssetList uses the same property as a
                // container id.
                query.Parameters.Add(new SQLiteParameter("@AssetId", model.Id));
                query.Parameters.Add(new SQLiteParameter("@limit", limit));
                query.Parameters.Add(new SQLiteParameter("@offset", offset));

                builder.Append("SELECT * FROM AssetFeed WHERE AssetId=@AssetId");

                // SortTypes other than DESC and ASC add no ORDER BY.
                if (model.SortType == SortType.NewestToOldest)
                {
                    builder.Append(" ORDER BY EventCreatedDate desc");
                }
                else if (model.SortType == SortType.OldestToNewest)
                {
                    builder.Append(" ORDER BY EventCreatedDate asc");
                }

                builder.Append(" LIMIT @limit OFFSET @offset");
                query.CommandText = builder.ToString();

                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var newModel = ReadAssetFeedInformation(reader);
                    // ReadAssetFeedInformation always returns an object, so this check never skips
                    // a row.
                    if (newModel != null)
                    {
                        // This opens a separate connection for each feed row while the outer
                        // reader is still open.
                        var assetFeedChange = ReadAssetFeedChange(newModel.AssetId, newModel.AssetActivityLogId);

                        // A feed entry without a change row still produces a model, with only the
                        // event fields set.
                        T feed = ConstructAuditTrailModel(assetFeedChange, newModel) as T;
                        // The as-cast gives null when T cannot hold an AssetFeedModel, and that
                        // null is still added to the list.
                        dbFetchResult.Add(feed);
                    }
                }

                return true;
            });

            return dbFetchResult;
        }

        /// <summary>
        /// This merges a feed event with its optional change record into one audit-trail entry and
        /// resolves the author's full name.
        /// </summary>
        private IAssetFeedModel ConstructAuditTrailModel(IAssetFeedChange assetFeedChange, IAssetFeed asset)
        {
            var auditTrailModel = new AssetFeedModel();

            // When there is no change record, the alarm, attribute, limit and value fields keep
            // the defaults of a new AssetFeedModel.
            if (assetFeedChange != null)
            {

                auditTrailModel.AlarmDesc = assetFeedChange.AlarmDesc;
                auditTrailModel.AlarmType = assetFeedChange.AlarmType;
                auditTrailModel.Attribute = assetFeedChange.Attribute;
                auditTrailModel.High = assetFeedChange.High;
                auditTrailModel.Low = assetFeedChange.Low;
                auditTrailModel.NewValue = assetFeedChange.NewValue;
                auditTrailModel.OldValue = assetFeedChange.OldValue;
                auditTrailModel.MeasUnitId = assetFeedChange.MeasUnitId;

            }

            // The event fields come from the feed row and are set in every case, with or without a
            // change record.
            auditTrailModel.EventCreatedBy = asset.EventCreatedBy;
            auditTrailModel.EventCreatedDate = asset.EventCreatedDate;
            auditTrailModel.EventType = asset.EventType;
            auditTrailModel.OperationType = asset.OperationType;
            // The full name is looked up for every entry, so a page of n entries costs n extra
            // lookups.
            auditTrailModel.FullName = GetUserFullNameByUserId(asset.EventCreatedBy);

            return auditTrailModel;
        }


        /// <summary>
        /// Returns the asset's active thermal measurements that have a preview row. Each one
        /// carries the preview image for the requested temperature unit.
        /// </summary>
        public IList<ISelectedMeasurement> GetSelectedMeasurementsForAsset(string assetId, TemparatureUnit temparatureUnit)
        {
            IList<ISelectedMeasurement> selectedMeasurements = new List<ISelectedMeasurement>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                // Only MeasurementDetails is filtered by status. The preview table has no status
                // condition.
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                // Only measurements that have a preview row are returned, because of the inner
                // join.
                query.CommandText = "SELECT TP.CelsiusPreview,TP.FahrenheitPreview,TP.KelvinPreview,MD.CaptureDate,MD.Preview,MD.MeasurementValue,MD.MaxMeasValue,MD.MinMeasValue,MD.MeasurementDetailId \r\n                                     FROM ThermalImagePreviewDetails TP JOIN MeasurementDetails MD ON TP.MeasurementDetailId=MD.MeasurementDetailId " +
                                    " WHERE MD.AssetId=@AssetId and MD.ObjectStatusId=@ObjectStatusId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    // ReadSelectcedMeasurement always returns an object, so every joined row
                    // becomes one list entry.
                    var measurement = ReadSelectcedMeasurement(reader, temparatureUnit);
                    selectedMeasurements.Add(measurement);
                }

                return true;
            });

            return selectedMeasurements;
        }

        /// <summary>
        /// This picks the preview image for the requested unit. Any unit other than C or F falls
        /// back to the Kelvin preview.
        /// </summary>
        public ISelectedMeasurement ReadSelectcedMeasurement(DbDataReader reader, TemparatureUnit temparatureUnit)
        {
            // CenterPointTemperature comes from MeasurementValue, HotPointTemperature from
            // MaxMeasValue and ColdPointTemperature from MinMeasValue, all from the detail row.
            ISelectedMeasurement measurements = new SelectedMeasurement();
            measurements.ModifiedDateTime = SafelyGetDateTime(reader, "CaptureDate", DateTime.MinValue);
            measurements.CenterPointTemperature = SafelyGetDouble(reader, "MeasurementValue");

            if (temparatureUnit == TemparatureUnit.CELSIUS)
            {
                measurements.Preview = DataManagerUtils.SafelyGetByteArray(reader, "CelsiusPreview");
            }
            else if (temparatureUnit == TemparatureUnit.FAHRENHEIT)
            {
                measurements.Preview = DataManagerUtils.SafelyGetByteArray(reader, "FahrenheitPreview");

            }
            else
            {
                measurements.Preview = DataManagerUtils.SafelyGetByteArray(reader, "KelvinPreview");
            }
            measurements.HotPointTemperature = SafelyGetDouble(reader, "MaxMeasValue");
            measurements.ColdPointTemperature = SafelyGetDouble(reader, "MinMeasValue");
            measurements.MeasurementId = SafelyGetString(reader, "MeasurementDetailId");

            return measurements;
        }

        /// <summary>
        /// This returns active insulation measurements for an asset, with any primary, secondary
        /// and tertiary readings joined in. They are ordered oldest first.
        /// </summary>
        public IList<T> RetrieveSavedCnxMeasurementsByAssetId<T>(string assetId, int startElement, int pageSize, SortType sortOrder) where T : class
        {
            var savedMeasurements = new List<T>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                // The sortOrder argument is not bound or appended here; the ORDER BY below is
                // fixed.
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                // SQLite's "LIMIT a,b" form means offset a and count b. So @fromRecord is the
                // number of rows to skip and @toRecord is the page size. For example, startElement
                // 20 with pageSize 10 returns rows 21 to 30 in CaptureDate order.
                query.Parameters.Add(new SQLiteParameter("@fromRecord") { DbType = DbType.Int16, Value = startElement });
                // Both values are typed as Int16, so they are expected to stay within its range.
                query.Parameters.Add(new SQLiteParameter("@toRecord") { DbType = DbType.Int16, Value = pageSize });
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                var builder = new StringBuilder();
                // Each LEFT JOIN keeps the measurement when a reading table has no row for it; the
                // aliased reading columns are then NULL. If a reading table has two rows for one
                // measurement, that measurement appears twice.
                builder.Append(" SELECT IMD.Id as Id, IMD.CaptureDate as CaptureDate, IMD.ReadingTag as OriginalName, IMD.TemperatureCompensation,\r\n                        IMD.TestDuration, CPR.Value as CPR_Value, CPR.State as CPR_State, CPR.Magnitude as CPR_Magnitude, CPR.Unit as CPR_Unit,\r\n                        CSR.DisplayValue as CSR_DisplayValue, CSR.Magnitude as CSR_Magnitude, CSR.Unit as CSR_Unit, \r\n                        CTR.DisplayValue as CTR_DisplayValue, CTR.Magnitude as CTR_Magnitude, CTR.Unit as CTR_Unit\r\n                        FROM InsulationMeasurementDetail IMD \r\n                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID\r\n                        LEFT JOIN CnxSecondaryMeasurement CSR ON CSR.CnxMeasurementDetailId = IMD.ID\r\n                        LEFT JOIN CnxTertiaryMeasurement CTR ON CTR.CnxMeasurementDetailId = IMD.ID\r\n                        WHERE IMD.AssetId=@AssetId and ObjectStatusId=@ObjectStatusId ORDER BY IMD.CaptureDate ");

                builder.Append(" LIMIT @fromRecord,@toRecord");
                query.CommandText = builder.ToString();
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var measurementData = PrepareCnxSavedMeasurementData(reader);
                    // When PrepareCnxSavedMeasurementData fails it returns null, and that null is
                    // still added to the list.
                    savedMeasurements.Add(measurementData as T);
                }

                return true;

            });
            return savedMeasurements;
        }

        /// <summary>
        /// Returns true when any MeasurementDetails row points at the asset, whatever that row's
        /// status.
        /// </summary>
        public bool IsAssetAssignedToThermalMeasurements(string assetId)
        {
            return QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query.CommandText = "SELECT count(*) FROM MeasurementDetails MD " +
                                    " WHERE AssetId=@AssetId";
                // count(*) always yields exactly one row, so the scalar holds a number whenever
                // the query runs.
                var result = ExecuteScalar(query);
                var count = 0;
                try
                {
                    // A value that cannot be converted is logged and treated as no measurements.
                    count = Convert.ToInt32(result);
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("IsAssetAssignedToThermalMeasurements", e);

                    count = 0;
                }
                if (count > 0)
                {
                    return true;
                }

                return false;

            });
        }

        /// <summary>
        /// The same check as IsAssetAssignedToThermalMeasurements, run against
        /// InsulationMeasurementDetail and likewise ignoring status.
        /// </summary>
        public bool IsAssetAssignedToEeVeeMeasurements(string assetId)
        {
            return QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query.CommandText = "SELECT count(*) FROM InsulationMeasurementDetail MD " +
                                    " WHERE AssetId=@AssetId";
                var result = ExecuteScalar(query);
                var count = 0;
                try
                {
                    // A value that cannot be converted is logged and treated as no measurements.
                    count = Convert.ToInt32(result);
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("IsAssetAssignedToEeVeeMeasurements", e);

                    count = 0;
                }
                if (count > 0)
                {
                    return true;
                }

                return false;

            });
        }

        /// <summary>
        /// This returns every active insulation measurement of the asset with its primary reading.
        /// No order is imposed, so callers must sort by CapturedDate themselves if needed.
        /// </summary>
        public IList<IAssetAnalysisCnxMeasurementGraphData> RetrieveAssetAnalysisGraphData(string assetId)
        {
            IList<IAssetAnalysisCnxMeasurementGraphData> assetAnalysisCnxMeasurementGraphData = new List<IAssetAnalysisCnxMeasurementGraphData>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                query.CommandText = " SELECT IMD.Id as Id, IMD.CaptureDate as CaptureDate, IMD.TemperatureCompensation, \r\n                        CPR.Value as CPR_Value, CPR.Magnitude as CPR_Magnitude, CPR.Unit as CPR_Unit , CPR.State as CPR_State \r\n                        FROM InsulationMeasurementDetail IMD \r\n                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID\r\n                        WHERE IMD.AssetId=@AssetId and ObjectStatusId=@ObjectStatusId ";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    // Every row is added, including measurements whose LEFT JOIN found no primary
                    // reading. Those entries keep the mapper's defaults for the CPR_ fields.
                    assetAnalysisCnxMeasurementGraphData.Add(PrepareAssetAnalysisCnxMeasurementGraphData(reader));
                }

                return true;

            });

            return assetAnalysisCnxMeasurementGraphData;
        }

        /// <summary>
        /// Counts the asset's active insulation measurements using the same WHERE as the
        /// saved-measurement and graph queries, before any paging.
        /// </summary>
        public int RetrieveMeasurementCount(string assetId)
        {
            var measurementsCount = 0;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                query.CommandText = " SELECT Count(*) " +
                                    "FROM InsulationMeasurementDetail IMD " +
                                    "WHERE IMD.AssetId=@AssetId and ObjectStatusId=@ObjectStatusId ";
                var value = ExecuteScalar(query);
                if (value == null)
                {
                    return false;
                }

                // Convert.ToInt32 unboxes the 64-bit count. For example, a stored count of 12
                // gives 12.
                measurementsCount = Convert.ToInt32(value);

                return true;
            });
            return measurementsCount;
        }

        /// <summary>
        /// Returns the organization's container that has no parent. The result is an empty string
        /// when there is none.
        /// </summary>
        public string GetUngroupedContainerId(string orgId)
        {
            var _assetid = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {

                query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));

                // The container with no parent in the organization is taken. If several exist,
                // ExecuteScalar returns the first row's value.
                query.CommandText = " SELECT ContainerId " +
                                    "FROM AssetContainers " +
                                    "WHERE ParentContainerId is NULL and OrganizationId=@OrganizationId ";


                var value = ExecuteScalar(query);
                if (value == null)
                {
                    return false;
                }

                // Convert.ToString turns the scalar into text. A DBNull value becomes an empty
                // string.
                _assetid = Convert.ToString(value);

                return true;
            });
            return _assetid;
        }

        /// <summary>
        /// Returns the ids of active assets in the container at every level. ParentAssetId is not
        /// filtered, so test points are included.
        /// </summary>
        public List<string> GetAssetIdListForContainer(string containerId)
        {
            var childrenIds = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                // IS compares like =, but also matches when both sides are NULL.
                query.CommandText = " SELECT AssetId " +
                                    "FROM Assets " +
                                    "WHERE ContainerId is @ContainerId and ObjectStatusId=@ObjectStatusId ";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    childrenIds.Add(SafelyGetString(reader, "AssetId", ""));
                }

                return true;
            });
            return childrenIds;
        }

        /// <summary>
        /// Returns the container's AdminDesc, or an empty string when the container does not exist.
        /// A NULL AdminDesc comes back as DBNull, whose ToString is empty.
        /// </summary>
        public string GetContainerNameBasedOnId(string containerId)
        {
            var adminDesc = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));

                query.CommandText = " SELECT AdminDesc " +
                                    "FROM AssetContainers " +
                                    "WHERE ContainerId is @ContainerId";


                var value = ExecuteScalar(query);
                if (value != null)
                {
                    adminDesc = value.ToString();
                }
                return true;
            });
            return adminDesc;
        }

        /// <summary>
        /// Returns only the direct active children of the container. Deeper levels need further
        /// calls with each child id.
        /// </summary>
        public List<string> GetChildrenContainerIds(string parentContainerId)
        {
            var childrenIds = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ParentContainerId", parentContainerId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                query.CommandText = " SELECT ContainerId " +
                                    "FROM AssetContainers " +
                                    "WHERE ParentContainerId=@ParentContainerId and ObjectStatusId=@ObjectStatusId ";

                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    childrenIds.Add(SafelyGetString(reader, "ContainerId", ""));
                }

                return true;
            });
            return childrenIds;
        }

        /// <summary>
        /// Returns the organization's containers that have the given data status, whatever their
        /// ObjectStatusId.
        /// </summary>
        public IList<IAssetContainer> FetchAssetContainersOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            IList<IAssetContainer> assetContainerList = new List<IAssetContainer>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
                query.CommandText = "SELECT * FROM AssetContainers" +
                                     " WHERE DataStatusId=@DataStatusId and OrganizationId=@OrganizationId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var container = this.ReadAssetContainerInformation(reader);
                    assetContainerList.Add(container);
                }

                return true;
            });

            return assetContainerList;
        }

        /// <summary>
        /// Returns the ids of the container's ancestors. The final SELECT has no ORDER BY, so the
        /// SQL does not fix their order.
        /// </summary>
        public List<string> GetParentContainerIds(string containerId)
        {
            var parentContainerIds = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));

                // The recursion starts from the parent of the given container and walks upward.
                // The container itself is therefore not in the result. The top ancestor's NULL
                // parent joins no row and ends the walk.
                query.CommandText = "WITH RECURSIVE\r\n  parent_of(name, parent) AS\r\n    (SELECT ContainerId, ParentContainerId FROM AssetContainers),\r\n  ancestor_of_container(name) AS\r\n    (SELECT parent FROM parent_of WHERE name =@ContainerId\r\n     UNION ALL\r\n     SELECT parent FROM parent_of JOIN ancestor_of_container USING(name))\r\nSELECT AssetContainers.ContainerId,AssetContainers.AdminDesc FROM ancestor_of_container, AssetContainers\r\n WHERE ancestor_of_container.name = AssetContainers.ContainerId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    parentContainerIds.Add(SafelyGetString(reader, "ContainerId", ""));
                }

                return true;
            });
            return parentContainerIds;
        }

        /// <summary>
        /// This returns true when the destination is the source asset or any asset below it through
        /// ParentAssetId.
        /// </summary>
        public bool IsTestPointAncestorMovingtoDescended(string sourceTestPointId, string destinationAssetTestpointId)
        {
            var parentContainerIds = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", sourceTestPointId));

                // The seed row VALUES(@AssetId) puts the source itself in the set, and UNION
                // removes repeats. As a result, a destination equal to the source also returns
                // true.
                query.CommandText = "WITH RECURSIVE\r\n  child_assets(n) AS (\r\n    VALUES(@AssetId)\r\n    UNION\r\n    SELECT AssetId FROM Assets, child_assets\r\n     WHERE Assets.ParentAssetId=child_assets.n\r\n  )\r\nSELECT Assets.AssetId,Assets.AdminDesc FROM Assets\r\n WHERE Assets.AssetId IN child_assets;";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    parentContainerIds.Add(SafelyGetString(reader, "AssetId", ""));
                }

                return true;
            });
            // The check runs in memory on the ids collected, so the whole subtree is loaded even
            // when the destination is found early.
            if (parentContainerIds.Contains(destinationAssetTestpointId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the container's DataStatusId and parses its text into LocalDataStatus.
        /// Enum.TryParse also accepts numeric text, so a stored 2 becomes (LocalDataStatus)2.
        /// </summary>
        public LocalDataStatus GetDataStatusForContainer(string containerId)
        {
            LocalDataStatus dataStatus = LocalDataStatus.New;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));

                query.CommandText = "SELECT DataStatusId FROM AssetContainers WHERE ContainerId=@ContainerId";
                var value = ExecuteScalar(query);
                // If no row matches, the result stays NEW. If the stored text fails to parse,
                // TryParse sets the enum's zero value instead.
                if (value != null)
                    Enum.TryParse(value.ToString(), out dataStatus);

                return true;
            });
            return dataStatus;
        }

        /// <summary>
        /// Works like GetDataStatusForContainer but reads the Assets table. A stored value such as
        /// 1 is parsed from its text "1".
        /// </summary>
        public LocalDataStatus GetDataStatusForAssets(string assetId)
        {
            LocalDataStatus dataStatus = LocalDataStatus.New;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query.CommandText = "SELECT DataStatusId FROM Assets WHERE AssetId=@AssetId";
                var value = ExecuteScalar(query);
                // If no row matches, the result stays NEW. If the stored text fails to parse,
                // TryParse sets the enum's zero value instead.
                if (value != null)
                    Enum.TryParse(value.ToString(), out dataStatus);

                return true;
            });
            return dataStatus;
        }

        /// <summary>
        /// This returns true when destinationId is the source container or any container beneath
        /// it.
        /// </summary>
        public bool IsAncestorMovingtoDescended(string sourceId, string destinationId)
        {
            var childContainerIds = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", sourceId));

                // The source container is part of the set through the seed row, so moving a
                // container into itself also returns true.
                query.CommandText = "WITH RECURSIVE\r\n  child_containers(n) AS (\r\n    VALUES(@ContainerId)\r\n    UNION\r\n    SELECT ContainerId FROM AssetContainers, child_containers\r\n     WHERE AssetContainers.ParentContainerId=child_containers.n\r\n  )\r\nSELECT AssetContainers.ContainerId,AssetContainers.AdminDesc FROM AssetContainers\r\n WHERE AssetContainers.ContainerId IN child_containers;";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    childContainerIds.Add(SafelyGetString(reader, "ContainerId", ""));
                }

                return true;
            });
            // This is the same in-memory check as the test-point version. The whole container
            // subtree is gathered before the comparison.
            if (childContainerIds.Contains(destinationId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the asset's ContainerId. The result is empty when the asset does not exist or
        /// the column is NULL, since DBNull's ToString is empty.
        /// </summary>
        public string GetContainerIdForAsset(string assetId)
        {
            var parentId = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query.CommandText = " SELECT ContainerId " +
                                    "FROM Assets " +
                                    "WHERE AssetId=@AssetId";
                var value = ExecuteScalar(query);
                if (value != null)
                {
                    parentId = value.ToString();
                }
                return true;
            });
            return parentId;
        }

        /// <summary>
        /// Returns the asset's AdminDesc. The result is empty when the asset is missing or the
        /// column is NULL.
        /// </summary>
        public string GetAssetDescriptionByAssetId(string assetId)
        {
            var assetDesc = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query.CommandText = " SELECT AdminDesc " +
                                    "FROM Assets " +
                                    "WHERE AssetId=@AssetId";
                var value = ExecuteScalar(query);
                if (value != null)
                {
                    assetDesc = value.ToString();
                }
                return true;
            });
            return assetDesc;
        }

        /// <summary>
        /// Resolves the asset's AssetTypeId through the enum mapping service. When the asset is
        /// missing or the column is NULL, GetAssetTypeFromId receives an empty string.
        /// </summary>
        public AssetType GetAssetTypeByAssetId(string assetId)
        {
            var assetType = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query.CommandText = " SELECT AssetTypeId " +
                                    "FROM Assets " +
                                    "WHERE AssetId=@AssetId";
                var value = ExecuteScalar(query);
                if (value != null)
                {
                    assetType = value.ToString();
                }
                return true;
            });
            return _enumMappingService.GetAssetTypeFromId(assetType);
        }

        /// <summary>
        /// Only the first joined row is used. An asset with no severity row gives null even though
        /// it exists in Assets.
        /// </summary>
        public IAsset GetSelectedAssetDetails(string assetId)
        {
            IAsset assetData = null;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query.CommandText = "SELECT a.*,b.SeverityId FROM Assets a, AssetSeverity b\r\n                                 WHERE a.AssetId=@AssetId and a.AssetId = b.AssetId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    assetData = ReadAssetInformation(reader);
                    break;
                }
                return true;
            });

            return assetData;
        }

        public IAssetMixPanelData GetAssetMixPanelData(string assetId)
        {
            IAssetMixPanelData assetData = new AssetMixPanelData();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query.CommandText = "SELECT AssetId,AssetTypeId,AdminDesc,SerialNumber FROM Assets\r\n                                 WHERE AssetId=@AssetId";
                var reader = ExecuteReader(query);

                // When there are no rows the method returns false, and the caller still receives
                // an empty AssetMixPanelData, never null.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // "as string" turns a NULL column into null instead of throwing.
                        assetData.AssetId = reader["AssetId"] as string;
                        var assetType = reader["AssetTypeId"] as string;
                        // The type text goes through the enum mapping service. A NULL AssetTypeId
                        // reaches GetAssetTypeFromId as null.
                        assetData.AssetType = _enumMappingService.GetAssetTypeFromId(assetType);
                        assetData.AdminDesc = reader["AdminDesc"] as string;
                        assetData.SerialNumber = reader["SerialNumber"] as string;
                        break;
                    }

                    return true;
                }
                return false;
            });

            return assetData;
        }

        /// <summary>
        /// get updated assetContainer  in the organization having new updates
        /// </summary>
        /// <param name="currentUserOrganizationId"></param>
        /// <returns></returns>
        public IList<IAssetContainer> GetAssetContainerOnOrgIdBasedNewAssetAvailabilityStatus(string currentUserOrganizationId)
        {
            // Returns at most five active containers of the organization whose
            // NewAssetAvailability is 1, sorted by name without regard to case.
            IList<IAssetContainer> assetContainerlist = new List<IAssetContainer>();

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                var objectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
                query.Parameters.Add(new SQLiteParameter("@ordID", currentUserOrganizationId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));
                query.Parameters.Add(new SQLiteParameter("@NewAssetAvailability", 1));


                query.CommandText = "SELECT * FROM AssetContainers " +
                                    "WHERE  OrganizationId=@ordID and ObjectStatusId=@ObjectStatusId and NewAssetAvailability=@NewAssetAvailability " +
                                    "ORDER BY AdminDesc COLLATE NOCASE LIMIT 5";

                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var container = ReadAssetContainerInformation(reader);
                    if (container != null)
                    {
                        assetContainerlist.Add(container);
                    }

                }

                return true;
            });

            return assetContainerlist;
        }

        /// <summary>
        /// Counts the container's active top-level assets. It does not join AssetSeverity, so
        /// unlike GetTotalAssetsCount it also counts assets that have no severity row.
        /// </summary>
        public int GetTotalAssetCountOfGivenContainer(string containerId)
        {
            var count = 0;

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));

                // Only active top-level assets are counted. Test points under a parent asset are
                // excluded.
                query.CommandText = "SELECT count(*) FROM Assets WHERE ContainerId=@ContainerId and ObjectStatusId=@ObjectStatusId  and ParentAssetId is null";
                var result = ExecuteScalar(query);
                // Convert.ToInt32(null) returns 0, so a missing scalar would become 0 without a
                // separate branch.
                count = Convert.ToInt32(result);

                return true;
            });
            return count;
        }

        /// <summary>
        /// Returns an empty list when the asset id is not in Assets. The seed value is kept only if
        /// the final SELECT finds it in the table.
        /// </summary>
        public List<string> GetChildAssetIds(string assetId)
        {
            var parentContainerIds = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                // The result includes assetId itself together with all its descendants at every
                // depth, whatever their status.
                query.CommandText = "WITH RECURSIVE\r\n  child_assets(n) AS (\r\n    VALUES(@AssetId)\r\n    UNION\r\n    SELECT AssetId FROM Assets, child_assets\r\n     WHERE Assets.ParentAssetId=child_assets.n\r\n  )\r\nSELECT Assets.AssetId,Assets.AdminDesc FROM Assets\r\n WHERE Assets.AssetId IN child_assets;";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    parentContainerIds.Add(SafelyGetString(reader, "AssetId", ""));
                }

                return true;
            });
            return parentContainerIds;
        }

        public List<string> GetActiveChildAssetIds(string assetId)
        {
            var parentContainerIds = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                // The active-status condition applies only to descendants. The starting asset is
                // returned if it exists, whatever its status, and an inactive asset also hides
                // everything below it.
                query.CommandText = "WITH RECURSIVE\r\n  child_assets(n) AS (\r\n    VALUES(@AssetId)\r\n    UNION\r\n    SELECT AssetId FROM Assets, child_assets\r\n     WHERE Assets.ParentAssetId=child_assets.n and Assets.ObjectStatusId=@ObjectStatusId\r\n  )\r\nSELECT Assets.AssetId,Assets.AdminDesc FROM Assets\r\n WHERE Assets.AssetId IN child_assets;";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    parentContainerIds.Add(SafelyGetString(reader, "AssetId", ""));
                }

                return true;
            });
            return parentContainerIds;
        }

        /// <summary>
        /// Counts every MeasurementDetails row for the asset, whatever its status. This is the same
        /// table IsAssetAssignedToThermalMeasurements checks.
        /// </summary>
        public int AssignedMeasurementsCountforGivenAssetId(string assetId)
        {
            var count = 0;

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query.CommandText = "SELECT count(*) FROM MeasurementDetails WHERE AssetId=@AssetId";
                var result = ExecuteScalar(query);
                // count(*) always returns one row, and Convert.ToInt32 unboxes its 64-bit value.
                count = Convert.ToInt32(result);

                return true;
            });
            return count;
        }

        /// <summary>
        /// This counts active top-level assets in a container after filters, using the same join
        /// and filter rules as GetAssetList.
        /// </summary>
        public int GetTotalAssetsCount(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties)
        {
            var result = 0;
            // The builder is created outside the delegate and filled inside it, and it holds one
            // query per call.
            var sb = new StringBuilder();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                // These conditions mirror GetAssetList. The count and the paged list must stay in
                // step so that page totals agree.
                sb.Append(" SELECT Count(*)\r\n                        FROM Assets a,AssetSeverity b \r\n                        WHERE a.ContainerId = @ContainerId and a.ObjectStatusId=@ObjectStatusId \r\n                        and a.ParentAssetId is null and a.assetId = b.assetId");
                foreach (var filter in filterProperties)
                {
                    if (filter.FilterIds.Count == 0)
                    {
                        continue;
                    }

                    // The Other-type branch adds the same "OR a.AssetTypeId IS NULL" as
                    // GetAssetList. Assets with no type are therefore counted whenever Other is
                    // selected.
                    if (filter.FilterType == AssetFilterTypes.AssetType)
                    {

                        sb.AppendFormat(" AND (a.AssetTypeId IN ({0}) ", CommonUtils.FormatValues(filter.FilterIds));
                        if (filter.FilterIds.Any(x => x == OtherAssetTypeId))
                        {
                            sb.Append(" OR a.AssetTypeId IS NULL) ");
                        }
                        else
                        {
                            sb.Append(") ");
                        }
                    }
                    else if (filter.FilterType == AssetFilterTypes.AssetSeverityStatus)
                    {
                        sb.AppendFormat(" AND b.SeverityId IN ({0}) ", CommonUtils.FormatValues(filter.FilterIds));
                    }
                }

                query.CommandText = sb.ToString();
                var value = ExecuteScalar(query);

                if (value == null)
                    return false;

                result = Convert.ToInt32(value);

                return true;
            });
            return result;
        }

        /// <summary>
        /// This returns the ids of the same filtered set that GetTotalAssetsCount counts, without
        /// paging or ordering.
        /// </summary>
        public List<string> GetAssetIdListWithoutTestPointsForContainer(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties)
        {
            var childrenIds = new List<string>();
            var sb = new StringBuilder();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                // This SELECT differs from GetTotalAssetsCount only in its column list. The filter
                // loop below repeats the same rules.
                sb.Append(" SELECT a.AssetId\r\n                        FROM Assets a,AssetSeverity b \r\n                        WHERE a.ContainerId = @ContainerId and a.ObjectStatusId=@ObjectStatusId \r\n                        and a.ParentAssetId is null and a.assetId = b.assetId");

                foreach (var filter in filterProperties)
                {
                    if (filter.FilterIds.Count == 0)
                    {
                        continue;
                    }

                    if (filter.FilterType == AssetFilterTypes.AssetType)
                    {
                        sb.AppendFormat(" AND (a.AssetTypeId IN ({0}) ", CommonUtils.FormatValues(filter.FilterIds));
                        if (filter.FilterIds.Any(x => x == OtherAssetTypeId))
                        {
                            sb.Append(" OR a.AssetTypeId IS NULL) ");
                        }
                        else
                        {
                            sb.Append(") ");
                        }
                    }
                    else if (filter.FilterType == AssetFilterTypes.AssetSeverityStatus)
                    {
                        sb.AppendFormat(" AND b.SeverityId IN ({0}) ", CommonUtils.FormatValues(filter.FilterIds));
                    }
                }

                query.CommandText = sb.ToString();

                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    childrenIds.Add(SafelyGetString(reader, "AssetId", ""));
                }

                return true;
            });
            return childrenIds;
        }

        /// <summary>
        /// Returns the container's parent id. The top container gives an empty string because its
        /// NULL parent comes back as DBNull, and a missing container gives an empty string too.
        /// </summary>
        public string GetParentContainerIdForGivenContainer(string containerId)
        {
            var parentContainerId = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));

                query.CommandText = " SELECT ParentContainerId " +
                                    "FROM AssetContainers " +
                                    "WHERE ContainerId=@ContainerId";
                var value = ExecuteScalar(query);
                if (value != null)
                {
                    parentContainerId = value.ToString();
                }
                return true;
            });
            return parentContainerId;
        }

        /// <summary>
        /// Returns the asset's ParentAssetId. Top-level assets and missing assets both give an
        /// empty string.
        /// </summary>
        public string GetParentAssetIdForGivenAsset(string assetId)
        {
            var parentAssetId = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                query.CommandText = " SELECT ParentAssetId " +
                                    "FROM Assets " +
                                    "WHERE AssetId=@AssetId";
                var value = ExecuteScalar(query);
                if (value != null)
                {
                    parentAssetId = value.ToString();
                }
                return true;
            });
            return parentAssetId;
        }

        public Dictionary<string, string> GetParentContainerIdsWithAdminDesc(string containerId)
        {
            var parentContainerIds = new Dictionary<string, string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));

                // This is the same ancestor walk as GetParentContainerIds. Dictionary.Add throws
                // if a ContainerId comes back twice.
                query.CommandText = "WITH RECURSIVE\r\n  parent_of(name, parent) AS\r\n    (SELECT ContainerId, ParentContainerId FROM AssetContainers),\r\n  ancestor_of_container(name) AS\r\n    (SELECT parent FROM parent_of WHERE name =@ContainerId\r\n     UNION ALL\r\n     SELECT parent FROM parent_of JOIN ancestor_of_container USING(name))\r\nSELECT AssetContainers.ContainerId,AssetContainers.AdminDesc FROM ancestor_of_container, AssetContainers\r\n WHERE ancestor_of_container.name = AssetContainers.ContainerId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    parentContainerIds.Add(SafelyGetString(reader, "ContainerId", ""), SafelyGetString(reader, "AdminDesc", ""));
                }

                return true;
            });
            return parentContainerIds;
        }

        public Dictionary<string, string> GetParentAssetIdsWithAdminDesc(string assetId)
        {
            var parentContainerIds = new Dictionary<string, string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));

                // This walks up ParentAssetId, starting at the asset's parent, so the asset itself
                // is excluded. Dictionary.Add throws on a repeated AssetId.
                query.CommandText = "WITH RECURSIVE\r\n  parent_of(name, parent) AS\r\n    (SELECT AssetId, ParentAssetId FROM Assets),\r\n  ancestor_of_container(name) AS\r\n    (SELECT parent FROM parent_of WHERE name =@AssetId\r\n     UNION ALL\r\n     SELECT parent FROM parent_of JOIN ancestor_of_container USING(name))\r\nSELECT Assets.AssetId,Assets.AdminDesc FROM ancestor_of_container, Assets\r\n WHERE ancestor_of_container.name = Assets.AssetId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    parentContainerIds.Add(SafelyGetString(reader, "AssetId", ""), SafelyGetString(reader, "AdminDesc", ""));
                }

                return true;
            });
            return parentContainerIds;
        }

        /// <summary>
        /// Reads the asset ids in AssetsRelatedToMeasurements for one measurement type, bound as
        /// its integer value, and one organization.
        /// </summary>
        public List<string> GetAllAssetIdsFromMeasurementRelatedToAssetsTable(MeasurementTypeVariants measurementTypeVariant, string organizationId)
        {
            var assetIdList = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementType", (int)measurementTypeVariant));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", organizationId));
                // Rows without an AssetId are excluded, so the list never contains empty ids from
                // NULL.
                query.CommandText = "SELECT AssetId FROM AssetsRelatedToMeasurements\r\n                                    WHERE MeasurementType=@MeasurementType and OrganizationId=@OrganizationId AND AssetId NOT NULL";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    assetIdList.Add(SafelyGetString(reader, "AssetId", ""));
                }

                return true;
            });

            return assetIdList;
        }

        public Tuple<string, string> GetAssetDetailsBasedOnSerialNumber(string orgId, string serialNumber)
        {
            Tuple<string, string> assetData = null;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@SerialNumber", serialNumber));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));

                // The join requires a severity row. Only the first match is returned, as (AssetId,
                // AdminDesc).
                query.CommandText = "SELECT a.AssetId,a.AdminDesc,b.SeverityId FROM Assets a, AssetSeverity b\r\n                                 WHERE a.SerialNumber=@SerialNumber and a.ObjectStatusId=@ObjectStatusId and a.OrganizationId=@OrganizationId and a.AssetId = b.AssetId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    assetData = ReadSerialNumberBasedAssetInformation(reader);
                    break;
                }
                return true;
            });

            return assetData;
        }

        /// <summary>
        /// This returns the tag rows of the organization whose SyncOnDemand column equals the given
        /// value.
        /// </summary>
        public List<IAssetTagDetail> GetAssetTagDetails(string orgId, int syncOnDemand)
        {
            var assetTagDetails = new List<IAssetTagDetail>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
                query.Parameters.Add(new SQLiteParameter("@SyncOnDemand", syncOnDemand));

                query.CommandText = "SELECT * FROM AssetTag WHERE OrganizationId=@OrganizationId AND SyncOnDemand = @SyncOnDemand";

                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    assetTagDetails.Add(this.ReadAssetTagInformation(reader));
                }

                return true;
            });

            return assetTagDetails;
        }

        /// <summary>
        /// This loads summary data for the given asset ids in the caller's order. Ids that are not
        /// found are simply absent from the result.
        /// </summary>
        public IList<ISelectedDataFrameworkBaseModel> RetriveSelectedAssetData(IList<string> assetIds)
        {
            var selectedAssets = new List<ISelectedDataFrameworkBaseModel>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                var builder = new StringBuilder();
                builder.Append("SELECT AssetId, AdminDesc, DefaultCompositeViewId,AssetTypeId,SerialNumber FROM Assets where AssetId IN (");
                var index = 0;
                foreach (var assetId in assetIds)
                {
                    // Each id gets its own numbered parameter, @assetId0, @assetId1, and so on,
                    // which keeps the values out of the SQL text.
                    var parameterName = "@assetId" + index++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, assetId));
                    builder.Append(parameterName);
                    builder.Append(",");
                }
                // With an empty id list the SQL becomes "IN () " with no ORDER BY. SQLite accepts
                // an empty IN list, which matches no rows, so the method returns an empty list.
                if (assetIds.Count > 0)
                {
                    // This removes the trailing comma left after the last parameter name.
                    builder.Remove(builder.Length - 1, 1);
                }
                builder.Append(") ");
                if (assetIds.Count > 0)
                {
                    // The CASE expression returns rows in the order the ids were given. For
                    // example, ids [x, y, z] map to 0, 1 and 2, so the rows come back as x, y, z.
                    builder.Append("ORDER BY CASE ");
                    var counter = 0;
                    foreach (var assetId in assetIds)
                    {
                        // These indexes must match the parameter names created in the first loop,
                        // so both loops have to walk assetIds in the same order.
                        builder.AppendFormat(" WHEN AssetId =@assetId{0} THEN {0}", counter++);
                    }

                    builder.Append(" END");
                }

                query.CommandText = builder.ToString();
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    selectedAssets.Add(this.ReadAssetDataForInspection(reader));
                }

                return true;
            });

            return selectedAssets;
        }

        internal bool HasChildren(string assetID)
        {
            return QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@assetID", assetID));
                query.CommandText = "select count(1) from Assets where ParentAssetId = @assetID ";
                var result = ExecuteScalar(query);
                // Only direct children count here. Deeper descendants are not checked.
                return (result != null) && (((long)result) != 0);
            });
        }

        /// <summary>
        /// This is the unpaged form of the test-point query and returns every active asset under
        /// the given root.
        /// </summary>
        public IList<IAsset> GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(string assetId)
        {
            IList<IAsset> assetTestPointlist = new List<IAsset>();

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                var objectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
                query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));

                query.CommandText = "SELECT * FROM Assets " +
                                    "WHERE RootAssetId=@assetId and ObjectStatusId=@ObjectStatusId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var testPoints = ReadAssetInformation(reader);
                    if (testPoints != null)
                    {
                        assetTestPointlist.Add(testPoints);
                    }

                }

                return true;
            });

            return assetTestPointlist;
        }

        /// <summary>
        /// Returns the container's active top-level assets, with no severity join and no paging.
        /// </summary>
        public IList<IAsset> GetActiveAssetsByContainerId(string containerId)
        {
            IList<IAsset> assetList = new List<IAsset>();

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                var objectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
                query.Parameters.Add(new SQLiteParameter("@containerId", containerId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));

                query.CommandText = "SELECT * FROM Assets\r\n                                WHERE ContainerId=@containerId and ParentAssetId is null and ObjectStatusId=@ObjectStatusId";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var asset = ReadAssetInformation(reader);
                    if (asset != null)
                    {
                        assetList.Add(asset);
                    }
                }

                return true;
            });

            return assetList;
        }

        /// <summary>
        /// This counts the asset's active composite views. It returns 0 when the query yields no
        /// value.
        /// </summary>
        public int GetAssetImagesCount(string assetId)
        {
            var result = 0;

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                query.CommandText = " SELECT Count(*) FROM AssetCompositeView ACV \r\n                                       WHERE ACV.AssetId=@AssetId and ObjectStatusId=@ObjectStatusId ";
                var value = ExecuteScalar(query);
                if (value == null)
                {
                    return false;
                }

                result = Convert.ToInt32(value);

                return true;
            });
            return result;
        }

        /// <summary>
        /// Maps each active asset id in the container to its RootAssetId. Dictionary.Add throws if
        /// an AssetId comes back twice.
        /// </summary>
        public Dictionary<string, string> RetrieveAssetIdAndRootIdListForContainer(string containerId)
        {
            var childrenIds = new Dictionary<string, string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _objectStatusActive));

                query.CommandText = " SELECT AssetId, RootAssetId " +
                                    "FROM Assets " +
                                    "WHERE ContainerId is @ContainerId and ObjectStatusId=@ObjectStatusId ";
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    childrenIds.Add(SafelyGetString(reader, "AssetId", ""), SafelyGetString(reader, "RootAssetId", ""));
                }

                return true;
            });
            return childrenIds;
        }

        /// <summary>
        /// This returns the AdminDesc names on the path from the top container down to the given
        /// one. It is empty when the id is not found.
        /// </summary>
        public List<string> GetContainerPath(string containerId)
        {
            var containerHierarchyPath = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@containerId", containerId));
                var builder = new StringBuilder();
                // Level 1 is the given container, and each parent adds 1. Ordering by level DESC
                // puts the root first. For example, Root > Plant > Line called with Line returns
                // [Root, Plant, Line].
                builder.Append(
                    "WITH RECURSIVE parents(ContainerId, AdminDesc, ParentContainerId, level) AS (\r\n                SELECT ContainerId, AdminDesc, ParentContainerId, 1\r\n                FROM AssetContainers\r\n                WHERE ContainerId = @containerId\r\n                UNION ALL\r\n                SELECT AssetContainers.ContainerId, AssetContainers.AdminDesc, AssetContainers.ParentContainerId, level + 1\r\n                FROM AssetContainers\r\n                JOIN parents ON AssetContainers.ContainerId = parents.ParentContainerId\r\n                )SELECT AdminDesc FROM parents ORDER BY level DESC");


                query.CommandText = builder.ToString();
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    var adminDesc = SafelyGetString(reader, "AdminDesc");
                    // Rows whose AdminDesc reads as null are skipped, so the path can hold fewer
                    // names than there are levels.
                    if (adminDesc != null)
                    {
                        containerHierarchyPath.Add(adminDesc);
                    }
                }

                return true;
            });
            return containerHierarchyPath;
        }

        public IList<T> GetSearchResultAssetList<T>(AssetVirtualizationFrameworkModelEntity model, int offset, int limit) where T : class
        {
            var dbFetchResult = new List<T>();

            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                var selectQuery = new StringBuilder();
                // SearchByType picks the table. Assets joins AssetSeverity as b, while Groups
                // reads AssetContainers on its own.
                var searchByType = model.SearchByType;


                if (!string.IsNullOrEmpty(model.SerachText))
                {
                    query.Parameters.Add(new SQLiteParameter("@limit", limit));
                    query.Parameters.Add(new SQLiteParameter("@offset", offset));

                    if (searchByType == SearchByType.Assets)
                    {
                        // The count subquery opened here is closed by the " ) c " appended after
                        // the first set of conditions.
                        selectQuery.Append(" SELECT a.*,b.SeverityId as AssetSeverityColorId ,c.TotalRows FROM Assets a, AssetSeverity b , (\r\n                                        SELECT count(*) TotalRows FROM Assets a, AssetSeverity b ");
                    }
                    else if (searchByType == SearchByType.Groups)
                    {
                        selectQuery.Append(" SELECT a.* ,c.TotalRows FROM AssetContainers a , (\r\n                                    SELECT count(*) TotalRows FROM AssetContainers a ");
                    }

                    // The same WHERE clause is appended twice: first inside the count subquery
                    // "c", then to the outer query. Because of this, every returned row carries
                    // TotalRows, the count of all matches before LIMIT and OFFSET are applied. For
                    // example, 57 matches with limit 20 and offset 40 return 17 rows, and each row
                    // has TotalRows = 57.
                    QueryConditionsForAssetTabSearch(query, selectQuery, model);
                    selectQuery.Append(" ) c ");
                    // The WHERE text here must stay identical to the one inside the subquery.
                    // Otherwise TotalRows would count a different set of rows than the ones being
                    // paged.
                    QueryConditionsForAssetTabSearch(query, selectQuery, model);

                    // A stable name order keeps OFFSET paging consistent from one call to the
                    // next.
                    selectQuery.Append(" ORDER BY a.AdminDesc COLLATE NOCASE asc");
                    selectQuery.Append(" LIMIT @limit OFFSET @offset");
                }

                query.CommandText = selectQuery.ToString();
                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    // ReadSearchResultAssetInformation maps both asset and group rows into an
                    // Asset, reading only the columns it names.
                    var asset = ReadSearchResultAssetInformation(reader, searchByType) as T;
                    if (asset != null)
                    {
                        dbFetchResult.Add(asset);
                    }
                }

                return true;
            });

            return dbFetchResult;
        }

        /// <summary>
        /// This appends the WHERE clause for a search and adds its parameters to the command. It is
        /// called once for the count subquery and once for the outer query.
        /// </summary>
        private void QueryConditionsForAssetTabSearch(DbCommand query, StringBuilder sb, AssetVirtualizationFrameworkModelEntity model)
        {
            // The method is called twice per search, so each parameter name is added twice to the
            // same command with the same value.
            var searchByType = model.SearchByType;
            var selectedFilter = model.Filter;
            var objectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);

            query.Parameters.Add(new SQLiteParameter("@OrganizationId", model.OrganizationId));
            // Wrapping the text in % on both sides turns the search into a "contains" match. For
            // example, "pump" matches "Main pump 2".
            query.Parameters.Add(new SQLiteParameter("@AdminDesc", "%" + model.SerachText + "%"));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));
            // Only asset searches join AssetSeverity "b", so the type and severity filters can be
            // added only in this branch.
            if (searchByType == SearchByType.Assets)
            {
                sb.Append(" WHERE a.OrganizationId=@OrganizationId AND\r\n                                    a.ObjectStatusId=@ObjectStatusId AND\r\n                                    a.assetId = b.assetId");
                QueryForSelectedFilters(sb, selectedFilter);
            }
            else if (searchByType == SearchByType.Groups)
            {
                sb.Append(" WHERE a.OrganizationId=@OrganizationId AND\r\n                                    a.ObjectStatusId=@ObjectStatusId");
            }

            // When the text is exactly "_", the pattern written into the SQL is '%/_%'. Every
            // other text is matched through the bound @AdminDesc pattern.
            if (!string.IsNullOrEmpty(model.SerachText))
            {
                // On its own, "_" is the LIKE wildcard for any single character. Escaping it with
                // '/' makes the search match names that contain a literal underscore.
                if (model.SerachText == "_")
                {
                    sb.AppendFormat(" AND (a.AdminDesc like '%/" + model.SerachText + "%' ESCAPE '/' )");
                }
                else
                {
                    sb.Append(" AND (a.AdminDesc like @AdminDesc)");
                }
            }

        }

        /// <summary>
        /// Each filter adds an AND condition. A filter with no ids is skipped so that an empty "IN
        /// ()" is never produced.
        /// </summary>
        private void QueryForSelectedFilters(StringBuilder sb, List<FrameworkVmAssetFilterProperties> selectedFilters)
        {
            foreach (var filter in selectedFilters)
            {
                if (filter.FilterIds.Count == 0)
                {
                    continue;
                }

                if (filter.FilterType == AssetFilterTypes.AssetType)
                {
                    // The type filter adds the same "IN ... OR a.AssetTypeId IS NULL" rule used by
                    // GetAssetList and the count methods.
                    sb.AppendFormat(" AND (a.AssetTypeId IN ({0}) ", CommonUtils.FormatValues(filter.FilterIds));
                    if (filter.FilterIds.Any(x => x == OtherAssetTypeId))
                    {
                        sb.Append(" OR a.AssetTypeId IS NULL) ");
                    }
                    else
                    {
                        sb.Append(") ");
                    }
                }
                else if (filter.FilterType == AssetFilterTypes.AssetSeverityStatus)
                {
                    sb.AppendFormat(" AND b.SeverityId IN ({0}) ", CommonUtils.FormatValues(filter.FilterIds));
                }
            }

        }

        /// <summary>
        /// TotalRows is read with GetDouble and truncated to long. Every item on a page carries the
        /// same SearchResultCount, the total from the count subquery.
        /// </summary>
        private IAsset ReadSearchResultAssetInformation(DbDataReader reader, SearchByType searchByType)
        {
            IAsset model = new Asset
            {
                AssetId = SafelyGetString(reader, "AssetId"),
                AdminDesc = SafelyGetString(reader, "AdminDesc"),
                AssetTypeId = SafelyGetString(reader, "AssetTypeId"),
                DefaultCompositeViewId = SafelyGetString(reader, "DefaultCompositeViewId"),
                AssetSeverityColorId = SafelyGetString(reader, "AssetSeverityColorId"),
                ContainerId = SafelyGetString(reader, "ContainerId"),
                SearchResultCount = (long)reader.GetDouble(reader.GetOrdinal("TotalRows"))
            };
            return model;
        }
        /// <summary>
        /// This returns the EventCreatedBy of the newest AssetFeed entry for the asset, or an empty
        /// string when the asset has none.
        /// </summary>
        private string GetLastModifiedByUserId(string assetId)
        {
            var userId = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@assetId", assetId));

                // ORDER BY EventCreatedDate DESC with LIMIT 1 picks the newest entry. If two
                // entries share that date, SQLite's row order decides which one is returned.
                query.CommandText = "SELECT EventCreatedBy FROM AssetFeed WHERE AssetId = @assetId ORDER BY EventCreatedDate DESC limit 1";
                var value = ExecuteScalar(query);
                if (value != null)
                {
                    userId = value.ToString();
                }
                // The value is passed back through userId. The delegate's return value is not used
                // by this method.
                return false;
            });
            return userId;
        }

    }
}
