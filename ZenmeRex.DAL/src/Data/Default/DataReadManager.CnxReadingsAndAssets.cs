/*
 * Reads measurement, template, asset, container and language data from the local SQLite database.
 * Each public method passes a lambda to QueryDatabaseWithNewConnection, which supplies the command
 * object; the lambda binds named SQLiteParameters, sets CommandText and runs ExecuteScalar or
 * ExecuteReader. Most methods store the outcome in a local captured by the lambda and return that
 * local after the call, while the two template checks and IsGivenCnxSeriesReadingAvailable return
 * the lambda's boolean directly. Rows become objects through ReadSeriesReadings,
 * ReadcnxInfoMeasurementData, GetEeveeTestResultsTableData and PopulateResistanceModelData. Lists
 * of ids are bound as one numbered parameter per item, and container and asset ancestors are found
 * with recursive common table expressions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;

using ZenmeRex.Utils;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;

using ZenmeRex.Language;
using ZenmeRex.CommonServices.EnumMapping;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        #region Public Methods
        /// <summary>
        /// Checks whether there are Acosuitc/Ultrasound/IrIS measurements available to upload
        /// </summary>
        /// <param name="userAccountId">user account for which we need to check, for Desktop app this is IAP user ID</param>
        /// <returns></returns>
        public bool IsModifiedAcousticMeasurementsAvailableToUpload(string userAccountId, SyncStatusInfoDataType syncStatusInfoDataType)
        {
            // the local data status is check because measurements downloaded from Hydra would have
            // this same state; this should be useful if download from Hydra to Desktop is added as
            // a feature in a future release
            // however, in case of deleted items; data status would be dirty but the item count
            // would be zero
            // this is important for getting Status on Cloud CONNECT UI (& Desktop app) to sync
            // locally (Deleted in Cloud CONNECT) and remotely (Deleted in app)

            // the number to be returned
            int measurementCount = 0;

            // The lambda works on the command handed in by QueryDatabaseWithNewConnection and
            // stores its answer in measurementCount, which the enclosing method reads once the
            // call returns; the value returned by QueryDatabaseWithNewConnection itself is ignored
            // here.
            QueryDatabaseWithNewConnection(query =>
            {
                // this is a [short-livedresource]; define it close to being used
                if (query.Parameters != null)
                {
                    // The three filters tie the group row to this user, to the Modified local data
                    // status and to the Pending object status; Pending is turned into its stored
                    // id through _enumMappingService instead of being bound as the enum value.
                    query.Parameters.Add(new SQLiteParameter("@DataStatusId", LocalDataStatus.Modified));
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    query.Parameters.Add(new SQLiteParameter("@ObjectStatusId",
                        _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Pending)));
                }

                StringBuilder selectQueryStr = new StringBuilder();
                // Each AcousticMeasurementDetail row is counted once for its group, so a group
                // that meets all filters and has three details adds three, and such a group with
                // no details adds nothing.
                selectQueryStr.Append("SELECT count(*) FROM AcousticMeasurementDetail MD JOIN AcousticMeasurementGroup MG ON MG.AcousticMeasurementGroupId = MD.AcousticMeasurementGroupId WHERE MG.UserAccountId=@userId and MG.DataStatusId=@DataStatusId");
                selectQueryStr.Append(" AND MG.ObjectStatusId=@ObjectStatusId");
                // SQLite hands count(*) back as a boxed Int64, which is why the scalar below is
                // unboxed to long before it is narrowed to int; a direct cast to int would throw
                // InvalidCastException.
                query.CommandText = selectQueryStr.ToString();

                // measurement count
                measurementCount = (int)(long)ExecuteScalar(query);

                return true;
            });

            // Only a count above zero reports that something is waiting to upload.
            return measurementCount > 0;
        }

        /// <summary>
        /// Builds one report row per matching insulation detail, taking voltage from the secondary
        /// table, current from the tertiary table, resistance from the primary table and
        /// capacitance from the capacitance table, each as display value, unit and magnitude.
        /// </summary>
        public IList<IEeveeTestResultsTableReportData> GetTestResultsReportDataForEeeve(List<String> detailIds)
        {
            IList<IEeveeTestResultsTableReportData> measurementDetail = new List<IEeveeTestResultsTableReportData>();

            QueryDatabaseWithNewConnection(query =>
            {
                StringBuilder selectQueryStr = new StringBuilder();
                // The LEFT JOINs keep a detail even when a measurement table has no row for it,
                // leaving those columns null; if one table holds several rows for a detail, that
                // detail comes back once per combination. Every row gets the constant 'Cnx' as
                // Type.
                selectQueryStr.Append(@"select IMD.Id as MeasurementDetailID,
                                        IMD.ReadingTag  as OriginalName,
                                        IMD.CaptureDate as CapturedDate,
                                        IMD.TestDuration as TestDuration,
                                        CSR.DisplayValue  as MeasuredVoltage,
                                        CSR.Unit as VoltageUnit,
                                        CSR.Magnitude as VoltageMagnitude,
                                        CTR.DisplayValue  as MeasuredCurrent,
                                        CTR.Unit as CurrentUnit,
                                        CTR.Magnitude as CurrentMagnitude,
                                        CPR.DisplayValue  as MeasuredResistance,
                                        CPR.Unit as ResistanceUnit,
                                        CPR.Magnitude as ResistanceMagnitude,
                                        CCM.DisplayValue as MeasuredCapacitance,
                                        CCM.Unit as MeasuredCapacitanceUnit,
                                        CCM.Magnitude as MeasuredCapacitanceMagnitude,  
                                        IMD.MeasuredPI as MeasuredPI,
                                        IMD.MeasuredDAR as MeasuredDAR,
                                        IMD.TestVoltage as Voltage,
                                        IMD.RampOn as Ramp,
                                        IMD.TimeLimit as TimeLimit,
                                        IMD.ReasonForTestEnd as TestEnded,
                                        'Cnx' as Type
                                        FROM InsulationMeasurementDetail IMD 
                                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID
                                        LEFT JOIN CnxSecondaryMeasurement CSR ON CSR.CnxMeasurementDetailId = IMD.ID
                                        LEFT JOIN CnxTertiaryMeasurement CTR ON CTR.CnxMeasurementDetailId = IMD.ID
                                        LEFT JOIN CnxCapacitanceMeasurement CCM ON CCM.CnxMeasurementDetailId = IMD.ID
                                        where IMD.Id in (");
                // Each id gets its own numbered parameter, so values are bound and not spliced
                // into the SQL; for ids ["a","b"] the clause becomes "in (@detailId0,@detailId1)
                // ". A null list throws at the foreach.
                int index = 0;
                foreach (string id in detailIds)
                {
                    string parameterName = "@detailId" + index++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, id));
                    selectQueryStr.Append(parameterName);
                    selectQueryStr.Append(",");
                }
                // Removes the comma left after the last parameter name; with an empty list nothing
                // was appended, so the clause becomes "in () ", which SQLite accepts and which
                // matches no rows.
                if (detailIds.Count > 0)
                    selectQueryStr.Remove(selectQueryStr.Length - 1, 1);
                selectQueryStr.Append(") ");
                query.CommandText = selectQueryStr.ToString();
                // Rows are mapped one at a time by GetEeveeTestResultsTableData; the query has no
                // ORDER BY, so the list follows whatever order SQLite returns.
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // model data
                    measurementDetail.Add(GetEeveeTestResultsTableData(reader));
                }
                return true;
            });
            return measurementDetail;
        }

        /// <summary>
        /// Returns the primary measurement's magnitude and raw value together with the detail's
        /// ModifiedDate for each requested id, binding the ids with the same numbered-parameter IN
        /// list as GetTestResultsReportDataForEeeve.
        /// </summary>
        public List<IResistanceGraphModel> GetResistanceGraphModel(List<String> detailIds)
        {

            List<IResistanceGraphModel> modelList = new List<IResistanceGraphModel>();

            QueryDatabaseWithNewConnection(query =>
            {
                StringBuilder selectQueryStr = new StringBuilder();
                // The LEFT JOIN keeps details that have no primary measurement; their Magnitude
                // and Value reach PopulateResistanceModelData as nulls.
                selectQueryStr.Append(@"select CPR.Magnitude,CPR.Value,IMD.ModifiedDate
                                        FROM InsulationMeasurementDetail IMD 
                                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID
                                        where IMD.Id in (");
                int index = 0;
                foreach (string id in detailIds)
                {
                    string parameterName = "@detailId" + index++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, id));
                    selectQueryStr.Append(parameterName);
                    selectQueryStr.Append(",");
                }
                if (detailIds.Count > 0)
                    selectQueryStr.Remove(selectQueryStr.Length - 1, 1);
                selectQueryStr.Append(") ");
                query.CommandText = selectQueryStr.ToString();
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    modelList.Add(PopulateResistanceModelData(reader));
                }
                return true;
            });
            return modelList;
        }

        /// <summary>
        /// True when at least one template of type BASIC_INSULATION exists; the enum is bound as
        /// its int value.
        /// </summary>
        public bool CheckIfDefualtInsulaltionPresent()
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Type", (int)TemplateType.BASIC_INSULATION));
                query.CommandText = "SELECT count(1) FROM Templates WHERE Type=@Type";
                object result = ExecuteScalar(query);
                // count(1) always yields one row, which SQLite returns as a boxed long, so the
                // cast must be to long; zero templates gives false.
                return result != null && ((long)result) != 0;
            });
        }

        /// <summary>
        /// Same check as CheckIfDefualtInsulaltionPresent, for the BASIC_ACOUSTIC template type.
        /// </summary>
        public bool CheckIfDefualtAcousticTemplatePresent()
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Type", (int)TemplateType.BASIC_ACOUSTIC));
                query.CommandText = "SELECT count(1) FROM Templates WHERE Type=@Type";
                object result = ExecuteScalar(query);
                return result != null && ((long)result) != 0;
            });
        }

        /// <summary>
        /// Reports whether any live-data rows point at the given id through the MeasurementDetailId
        /// column; the lambda's boolean becomes the method's result.
        /// </summary>
        public bool IsGivenCnxSeriesReadingAvailable(string measurementDetailId)
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));

                query.CommandText = "select count(1) from CnxLiveDataMeasurementDetail CLD where CLD.MeasurementDetailId = @measurementDetailId ";
                object result = ExecuteScalar(query);
                return result == null || ((long)result) != 0;
            });
        }

        /// <summary>
        /// Counts the live-data readings already stored for all insulation details under one
        /// measurement header; the inner join drops live rows whose detail row is missing.
        /// </summary>
        public int GetCnxReadingDownloadedCount(string measurementHeaderId)
        {
            int seriesReadingCount = 0;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementHeaderId", measurementHeaderId));
                query.CommandText = @"SELECT Count(*) from CnxLiveDataMeasurementDetail CLD
                    INNER JOIN InsulationMeasurementDetail IMD  ON IMD.Id = CLD.CnxMeasurementDetailId where IMD.MeasurementHeaderId = @measurementHeaderId";
                // Convert.ToInt32 narrows the boxed long from Count(*); a header with no stored
                // readings gives 0.
                seriesReadingCount = Convert.ToInt32(ExecuteScalar(query));
                return true;
            });

            return seriesReadingCount;
        }

        /// <summary>
        /// Reads the MeasurementDetailCount recorded on the header; the result stays 0 when no
        /// header has that id.
        /// </summary>
        public int GetTotalCnxSeriesReadingCount(string measurementHeaderId)
        {
            int totalSeriesReadingCount = 0;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementHeaderId", measurementHeaderId));
                query.CommandText = "select MeasurementDetailCount from MeasurementHeaders where MeasurementHeaderId = @measurementHeaderId";
                DbDataReader reader = ExecuteReader(query);
                // If more than one row matches, the last one read overwrites the earlier values.
                while (reader.Read())
                {
                    totalSeriesReadingCount = SafelyGetInt(reader, "MeasurementDetailCount");
                }
                return true;
            });
            return totalSeriesReadingCount;
        }

        /// <summary>
        /// Returns the Id of the insulation detail under the given header, or an empty string when
        /// there is none; with several details, the last row read wins.
        /// </summary>
        public string GetCnxMeasurementDetailId(String measurementHeaderId)
        {
            string cnxMeasurementDetailId = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementHeaderId", measurementHeaderId));
                query.CommandText = "Select Id from InsulationMeasurementDetail where MeasurementHeaderId = @measurementHeaderId";
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    cnxMeasurementDetailId = SafelyGetString(reader, "Id");
                }
                return true;
            });
            return cnxMeasurementDetailId;
        }

        /// <summary>
        /// Builds one ICnxInfoMeasurementData for a detail id, or returns null when no row matches.
        /// </summary>
        public ICnxInfoMeasurementData GetCnxInfoMeasurementData(string cnxMeasurementDetailId)
        {
            ICnxInfoMeasurementData cnxInfoMeasurementData = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@id", cnxMeasurementDetailId));
                // The inner join to MeasurementHeaders means a detail whose header row is missing
                // yields no row and so a null result, while the two LEFT JOINs allow resistance
                // and capacitance to be absent. The CCR_ and CPR_ aliases let
                // ReadcnxInfoMeasurementData tell the two tables' Value, Magnitude and Unit apart.
                query.CommandText = @"SELECT IMD.Id,IMD.TestVoltage,IMD.TimeLimit,IMD.ReasonForTestEnd,IMD.MeasuredPI,IMD.MeasuredDar,
                                        IMD.RampOn,CCR.DisplayValue as CCR_Value,CCR.Magnitude as CCR_Magnitude,CCR.Unit as CCR_Unit,
                                        CPR.Value as CPR_Value, CPR.Magnitude as CPR_Magnitude, CPR.Unit as CPR_Unit, CPR.State as CPR_State,
                                        IMD.Comments,MeasurementHeaders.MeasurementDetailCount,IMD.MeasurementHeaderId, IMD.TemperatureCompensation, IMD.Humidity 
                                        FROM InsulationMeasurementDetail IMD 
                                        LEFT JOIN CnxPrimaryMeasurement CPR ON IMD.Id = CPR.CnxMeasurementDetailId 
                                        LEFT JOIN CnxCapacitanceMeasurement CCR ON IMD.Id = CCR.CnxMeasurementDetailId 
                                        INNER JOIN MeasurementHeaders on MeasurementHeaders.MeasurementHeaderId = IMD.MeasurementHeaderId 
                                        WHERE Id = @id";
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    cnxInfoMeasurementData = ReadcnxInfoMeasurementData(reader);
                }
                return true;
            });
            return cnxInfoMeasurementData;
        }

        /// <summary>
        /// Collects the ids of this user's headers that record more than zero details; each id is
        /// read with an empty-string fallback, not skipped.
        /// </summary>
        public List<string> GetHeaderIdListFromUserId(string userId)
        {
            List<string> headerIds = new List<string>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userAccountId", userId));
                query.CommandText = "Select MeasurementHeaderId from MeasurementHeaders where UserAccountId = @userAccountId   and MeasurementDetailCount > 0";
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    string id = SafelyGetString(reader, "MeasurementHeaderId", string.Empty);
                    headerIds.Add(id);
                }
                return true;
            });
            return headerIds;
        }

        /// <summary>
        /// Loads all live-data readings of one insulation detail in CaptureDate order and maps each
        /// row through ReadSeriesReadings.
        /// </summary>
        public IEnumerable<ISeriesReadingComplexData> GetSeriesReadingFromCnxMeasurementDetailId(String cnxMeasurementDetailId)
        {
            List<ISeriesReadingComplexData> seriesReading = new List<ISeriesReadingComplexData>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@cnxMeasurementDetailId", cnxMeasurementDetailId));
                // The select * works because ReadSeriesReadings picks State, Magnitude, Unit,
                // Value and CaptureDate by name; the ORDER BY keeps readings in capture order.
                query.CommandText = @"select * from CnxLiveDataMeasurementDetail  where CnxMeasurementDetailId = @cnxMeasurementDetailId  order by CaptureDate";
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    ISeriesReadingComplexData seriesReadingData = ReadSeriesReadings(reader);
                    seriesReading.Add(seriesReadingData);
                }
                return true;
            });
            return seriesReading.AsEnumerable();
        }

        /// <summary>
        /// Maps one live-data row using the fallbacks given: state 0, empty magnitude and unit,
        /// value 0 and DateTime.MinValue. The state integer is cast straight to EeVeeStateCode, so
        /// a number with no named member becomes an unnamed enum value and does not throw.
        /// </summary>
        private ISeriesReadingComplexData ReadSeriesReadings(DbDataReader reader)
        {
            EeVeeStateCode state = (EeVeeStateCode)DataManagerUtils.SafelyGetInt(reader, "State", 0);
            string magnitude = DataManagerUtils.SafelyGetString(reader, "Magnitude", "");
            string unit = DataManagerUtils.SafelyGetString(reader, "Unit", "");
            double value = DataManagerUtils.SafelyGetDouble(reader, "Value", 0);
            DateTime captureDate = DataManagerUtils.SafelyGetDateTime(reader, "CaptureDate", DateTime.MinValue);
            return new SeriesReadingComplexData(state, magnitude, unit, value, captureDate);
        }

        /// <summary>
        /// Copies one row of the joined query into a new CnxInfoMeasurementData, reading each
        /// column by the alias that GetCnxInfoMeasurementData gives it.
        /// </summary>
        private ICnxInfoMeasurementData ReadcnxInfoMeasurementData(DbDataReader reader)
        {
            ICnxInfoMeasurementData cnxInfoMeasurementData = new CnxInfoMeasurementData();
            cnxInfoMeasurementData.Id = this.SafelyGetString(reader, "Id", string.Empty);
            cnxInfoMeasurementData.TestVoltage = this.SafelyGetInt(reader, "TestVoltage", 0);
            cnxInfoMeasurementData.TimeLimit = this.SafelyGetString(reader, "TimeLimit", string.Empty);
            cnxInfoMeasurementData.ReasonForTestEnd = this.SafelyGetString(reader, "ReasonForTestEnd", string.Empty);
            // Capacitance is one string made from value, magnitude and unit, so "4.7", "n" and "F"
            // give "4.7nF"; with the fallbacks given, a missing value starts the text with the
            // localized NOT_AVAILABLE string.
            cnxInfoMeasurementData.MeasuredCapacitance = DataManagerUtils.SafelyGetString(reader, "CCR_Value", LanguageLookup.GetString("NOT_AVAILABLE")) +
                DataManagerUtils.SafelyGetString(reader, "CCR_Magnitude", "") + DataManagerUtils.SafelyGetString(reader, "CCR_Unit", "");
            cnxInfoMeasurementData.Comment = this.SafelyGetString(reader, "Comments", string.Empty);
            cnxInfoMeasurementData.MeasurementDetailCount = DataManagerUtils.SafelyGetDouble(reader, "MeasurementDetailCount", 0);
            cnxInfoMeasurementData.MeasurementHeaderId = DataManagerUtils.SafelyGetString(reader, "MeasurementHeaderId", string.Empty);
            cnxInfoMeasurementData.Pi = this.SafelyGetString(reader, "MeasuredPI", string.Empty);
            cnxInfoMeasurementData.Dar = this.SafelyGetString(reader, "MeasuredDar", string.Empty);
            // Convert.ToBoolean maps a stored 0 to false and any other number to true.
            cnxInfoMeasurementData.RampOn = Convert.ToBoolean(reader["RampOn"]);
            // Resistance takes the raw numeric CPR_Value, falling back to 0, and not a display
            // string as capacitance does.
            cnxInfoMeasurementData.MeasuredResistance = this.SafelyGetDouble(reader, "CPR_Value", 0);
            cnxInfoMeasurementData.TemperatureCompensation = this.SafelyGetDouble(reader, "TemperatureCompensation", 0);
            cnxInfoMeasurementData.Humidity = this.SafelyGetDouble(reader, "Humidity", 0);
            return cnxInfoMeasurementData;
        }

        /// <summary>
        /// Counts the live-data readings stored for a single insulation detail, where
        /// GetCnxReadingDownloadedCount counts across all details of a header.
        /// </summary>
        public int GetDownloadedSeriesReadingCount(string cnxMeasurementDetailId)
        {
            int downloadedSeriesReadingCount = 0;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@cnxMeasurementDetailId", cnxMeasurementDetailId));
                query.CommandText = "select Count(*) from CnxLiveDataMeasurementDetail where CnxMeasurementDetailId = @cnxMeasurementDetailId";
                downloadedSeriesReadingCount = Convert.ToInt32(ExecuteScalar(query));
                return false;
            });
            return downloadedSeriesReadingCount;
        }

        /// <summary>
        /// Returns the asset's ContainerId as text; when the scalar is null, as with no matching
        /// asset, the empty default stays.
        /// </summary>
        public string GetContainerIdForAsset(string assetId)
        {
            string parentId = string.Empty;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query.CommandText = @" SELECT ContainerId
                        FROM Assets  
                        WHERE AssetId=@AssetId";
                var resultObj = ExecuteScalar(query);
                if (resultObj != null)
                    parentId = resultObj.ToString();

                return true;
            });
            return parentId;
        }

        /// <summary>
        /// Same single-value lookup against MeasurementDetails, returning the DeviceType of one
        /// detail or an empty string.
        /// </summary>
        public string GetDeviceTypeByMeasurementDetailId(string measurementDetailId)
        {
            string deviceType = string.Empty;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
                query.CommandText = @" SELECT DeviceType
                        FROM MeasurementDetails  
                        WHERE MeasurementDetailId=@measurementDetailId";
                var resultObj = ExecuteScalar(query);
                if (resultObj != null)
                    deviceType = resultObj.ToString();

                return true;
            });
            return deviceType;
        }

        /// <summary>
        /// Returns the asset's AdminDesc, keeping the empty default when the scalar is null.
        /// </summary>
        public string GetAssetDescriptionByAssetId(string assetId)
        {
            string assetDesc = string.Empty;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                query.CommandText = @" SELECT AdminDesc
                        FROM Assets  
                        WHERE AssetId=@AssetId";
                var resultObj = ExecuteScalar(query);
                if (resultObj != null)
                    assetDesc = resultObj.ToString();

                return true;
            });
            return assetDesc;
        }

        /// <summary>
        /// Returns the container's AdminDesc or an empty string.
        /// </summary>
        public string GetContainerNameBasedOnId(string containerId)
        {
            string adminDesc = string.Empty;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                // In SQLite "is" compares like "=" but also treats two NULLs as equal, so a null
                // containerId matches a container row whose ContainerId is NULL instead of
                // matching nothing.
                query.CommandText = @" SELECT AdminDesc
                        FROM AssetContainers  
                        WHERE ContainerId is @ContainerId";
                var containerAdminDesc = ExecuteScalar(query);
                if (containerAdminDesc != null)
                    adminDesc = containerAdminDesc.ToString();

                return true;
            });
            return adminDesc;
        }

        /// <summary>
        /// Get a list of parent containerIds given a containerId using CTE query in sqlite
        /// </summary>
        /// <param name="containerId">container Id</param>
        /// <returns>Returns a Dictionary of ContainerId, AdminDesc</returns>
        public Dictionary<string, string> GetParentContainerIdsWithAdminDesc(string containerId)
        {
            // Keys are container ids and values their AdminDesc; the starting container itself is
            // not included, only its ancestors.
            Dictionary<string, string> parentContainerIds = new Dictionary<string, string>();

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ContainerId", containerId));
                // Trace for C with parent B, B with parent A and A with a NULL parent: the seed
                // yields B, recursion yields A and then NULL, and the NULL row joins to nothing,
                // which ends the recursion. The final join keeps B and A, since NULL never equals
                // a ContainerId.
                query.CommandText = @"WITH RECURSIVE
  parent_of(name, parent) AS
    (SELECT ContainerId, ParentContainerId FROM AssetContainers),
  ancestor_of_container(name) AS
    (SELECT parent FROM parent_of WHERE name =@ContainerId
     UNION ALL
     SELECT parent FROM parent_of JOIN ancestor_of_container USING(name))
SELECT AssetContainers.ContainerId,AssetContainers.AdminDesc FROM ancestor_of_container, AssetContainers
 WHERE ancestor_of_container.name = AssetContainers.ContainerId";
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // Dictionary.Add throws ArgumentException if the same container id is returned
                    // twice.
                    parentContainerIds.Add(SafelyGetString(reader, "ContainerId", ""), SafelyGetString(reader, "AdminDesc", ""));
                }
                return true;
            });

            return parentContainerIds;
        }

        /// <summary>
        /// Get a list of parent AssetIds given a AssetId using CTE query in sqlite
        /// </summary>
        /// <param name="assetId">Asset Id</param>
        /// <returns>Returns a Dictionary of AssetId, AdminDesc</returns>
        public Dictionary<string, string> GetParentAssetIdsWithAdminDesc(string assetId)
        {
            Dictionary<string, string> parentContainerIds = new Dictionary<string, string>();

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                // Same recursion as GetParentContainerIdsWithAdminDesc, following ParentAssetId on
                // Assets; the starting asset is excluded, and the final join drops the root's NULL
                // parent.
                query.CommandText = @"WITH RECURSIVE
  parent_of(name, parent) AS
    (SELECT AssetId, ParentAssetId FROM Assets),
  ancestor_of_container(name) AS
    (SELECT parent FROM parent_of WHERE name =@AssetId
     UNION ALL
     SELECT parent FROM parent_of JOIN ancestor_of_container USING(name))
SELECT Assets.AssetId,Assets.AdminDesc FROM ancestor_of_container, Assets
 WHERE ancestor_of_container.name = Assets.AssetId";

                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // Keys are asset ids; a repeated id would make Dictionary.Add throw
                    // ArgumentException.
                    parentContainerIds.Add(SafelyGetString(reader, "AssetId", ""), SafelyGetString(reader, "AdminDesc", ""));
                }
                return true;
            });

            return parentContainerIds;
        }

        /// <summary>
        /// Returns every row of Languages as a Language built from LanguageId and Description; an
        /// empty table gives an empty list.
        /// </summary>
        public IList<ILanguage> GetLanguages()
        {
            IList<ILanguage> languages = new List<ILanguage>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.CommandText = "SELECT * FROM Languages ";
                DbDataReader reader = ExecuteReader(query);
                // HasRows only decides the lambda's return value, true when any language row
                // exists; the list is returned either way.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ILanguage language = new ZenmeRex.ModelEntities.Membership.Default.Language(SafelyGetString(reader, "LanguageId"), SafelyGetString(reader, "Description"));
                        languages.Add(language);
                    }
                    return true;
                }
                return false;
            });
            return languages;
        }

        /// <summary>
        /// Before querying to retrieve the number of measurement in result set , new connection will be used so that it will get the most updated data
        /// </summary>
        /// <param name="searchText"></param>
        /// <param name="userAccountId"></param>
        /// <param name="measurementTypes"></param>
        /// <returns></returns>
        public int RetrieveAvailableMeasurementCount(string searchText, string userAccountId, List<string> measurementTypes)
        {
            // The result is the sum of two counts: matching rows in MeasurementDetails, then
            // matching rows in InsulationMeasurementDetail, each filtered through its header and
            // group.
            int count = 0;

            QueryDatabaseWithNewConnection(query =>
            {

                // this is a [short-livedresource]; define it close to being used
                if (query.Parameters != null)
                {
                    query.Parameters.Add(new SQLiteParameter("@ObjectStatusId",
                        _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Pending)));
                    // The search text is wrapped in % for a contains match, so "pump" becomes
                    // "%pump%"; the parameter is bound even when searchText is empty, and then no
                    // clause uses it.
                    query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                }

                StringBuilder selectQueryStr = new StringBuilder();
                selectQueryStr.Append(@"SELECT count(*)
                        FROM MeasurementDetails MD JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId WHERE ");

                // Each optional filter appends its own trailing AND, so the status conditions
                // appended afterwards always complete the WHERE clause; with no user id the clause
                // starts directly with the search or status test.
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    selectQueryStr.Append(" MH.UserAccountId = @userId AND ");
                }

                if (!string.IsNullOrEmpty(searchText))
                {
                    // A lone underscore is a LIKE wildcard for any single character, so it is
                    // escaped with '/' to match a literal '_'; on this branch the spliced text can
                    // only be "_".
                    if (searchText == "_")
                    {
                        selectQueryStr.AppendFormat(" (MD.OriginalName like '%/" + searchText + "%' ESCAPE '/' or MD.Severity like '%/" + searchText + "%' ESCAPE '/')");

                    }
                    else if (NOSEVERITY.Contains(searchText.ToUpperInvariant()))
                    {
                        // When the upper-cased search text is found in NOSEVERITY, rows whose
                        // Severity is NULL also count as matches.
                        selectQueryStr.Append(" (MD.OriginalName like @searchText or MD.Severity like @searchText or MD.Severity  ISNULL)");
                    }
                    else
                    {
                        selectQueryStr.Append(" (MD.OriginalName like @searchText or MD.Severity like @searchText)");
                    }
                    // The three ObjectStatusId tests share one Pending parameter, so header,
                    // detail and group must all be pending.
                    selectQueryStr.Append(" AND MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                    
                }
                else
                {
                    selectQueryStr.Append(" MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }

                // this is a [short-livedresource]; define it close to being used
                string formattedValues = string.Empty;

                // measurement types
                if (measurementTypes != null && measurementTypes.Count > 0)
                {
                    // Each type gets its own parameter, so types ["X","Y"] append " AND
                    // MH.MeasurementTypeId IN (@measurementType0,@measurementType1) ".
                    List<string> typeParameterNames = new List<string>();
                    for (int i = 0; i < measurementTypes.Count; i++)
                    {
                        string parameterName = "@measurementType" + i;
                        typeParameterNames.Add(parameterName);
                        query.Parameters.Add(new SQLiteParameter(parameterName, measurementTypes[i]));
                    }
                    formattedValues = string.Join(",", typeParameterNames);
                    selectQueryStr.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", formattedValues);
                }
                query.CommandText = selectQueryStr.ToString();
                // The first count is taken here; the same command is then reused, so the
                // parameters already bound, including @userId and the type parameters, also serve
                // the second query.
                count = Convert.ToInt32(ExecuteScalar(query));

                // prepre next command
                selectQueryStr.Clear();
                // The second query counts insulation details and matches the search text only
                // against ReadingTag; the Severity and NOSEVERITY rules do not apply to it.
                selectQueryStr.Append(@" SELECT count(*)
                        FROM InsulationMeasurementDetail IMD 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID
                        LEFT JOIN CnxSecondaryMeasurement CSR ON CSR.CnxMeasurementDetailId = IMD.ID
                        LEFT JOIN CnxTertiaryMeasurement CTR ON CTR.CnxMeasurementDetailId = IMD.ID WHERE ");

                if (!string.IsNullOrEmpty(userAccountId))
                {
                    selectQueryStr.Append(" MH.UserAccountId = @userId AND ");
                }

                selectQueryStr.Append(" MH.ObjectStatusId=@ObjectStatusId AND IMD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");

                if (!string.IsNullOrEmpty(searchText))
                {
                    // The underscore case uses the same '/' escape as the first query, written as
                    // a fixed pattern.
                    selectQueryStr.Append(searchText == "_" ? " AND (IMD.ReadingTag like '%/_%' ESCAPE '/')" : " AND (IMD.ReadingTag like @searchText)");
                }

                // measurement types
                if (measurementTypes != null && measurementTypes.Count > 0)
                {
                    // formattedValues still holds the parameter names built for the first query,
                    // so no new parameters are needed.
                    selectQueryStr.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", formattedValues);
                }
                query.CommandText = selectQueryStr.ToString();
                // The insulation count is added to the first one, so the returned total covers
                // both detail tables.
                count += Convert.ToInt32(ExecuteScalar(query));
                return true;
            });
            return count;
        }

        #endregion
    }
}
