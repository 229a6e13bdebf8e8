/*
 * Read-only SQLite queries for the partial DataReadManager. They look up measurement detail ids
 * with their measurement type ids, filtered by capture date, asset, asset container or modified
 * date. They also read thermal preview images, template names, ids and contents, sync status
 * records, and detail ids grouped by original file hash. Each public method builds its command
 * inside a callback passed to QueryDatabaseWithNewConnection, binds caller values as
 * SQLiteParameters, runs it with ExecuteReader or ExecuteScalar, and returns a local that the
 * callback fills. The three id-and-type searches share one shape: a UNION of standard, insulation
 * and acoustic selects, whose rows PrepareMeasurementIdAndType turns into pairs.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data.SQLite;


using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using System.Data;
using System.Data.Common;
using ZenmeRex.ModelEntities.CloudSyncronization;
using System.Linq;
using System.Windows;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;
using ZenmeRex.CommonServices.EnumMapping;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        /// <summary>
        /// Returns (detail id, measurement type id) pairs for measurements captured on a date
        /// prefix, taken from three sources joined by UNION: MeasurementDetails,
        /// InsulationMeasurementDetail and AcousticMeasurementDetail. UNION also drops any pair
        /// that appears twice across or within the branches. sortOrder is not read here, so rows
        /// come back in whatever order SQLite returns them.
        /// </summary>
        public IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByCapturedDate(string userAccountId, string capturedDate, string searchText, SortType sortOrder, List<string> measTypes)
        {
            IList<KeyValuePair<string, string>> measurementDetailIds = new List<KeyValuePair<string, string>>();
            this.QueryDatabaseWithNewConnection(query =>
            {
                // The same Active status id is compared against the header, detail and group rows
                // in the first two branches, so a row is kept only when all three are active.
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", this._enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                // Wrapping in % makes the match a substring search. When searchText is null or
                // empty, this parameter is still bound as "%%", but the SQL never references it
                // because every search clause below is guarded.
                query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                // Only a trailing % is added, so capturedDate works as a prefix. SQLite's
                // datetime(...,'localtime') yields text in the form YYYY-MM-DD HH:MM:SS. A prefix
                // of year, month and day therefore matches every capture on that local day, and a
                // shorter prefix such as year and month matches a whole month.
                query.Parameters.Add(new SQLiteParameter("@capturedDate", capturedDate + "%"));
                StringBuilder stb = new StringBuilder();
                stb.Append("SELECT MD.MeasurementDetailId,  MH.MeasurementTypeId FROM MeasurementDetails MD\r\n                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId\r\n                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId \r\n                      where datetime(MD.CaptureDate,'localtime') like (");
                stb.Append("@capturedDate");
                // Every optional clause ends in " AND ", so some further condition must always
                // follow. Here the status clause closes the chain in both branches of the
                // searchText check below.
                stb.Append(") AND ");
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    stb.Append("  MH.UserAccountId = @userId AND ");
                }

                if (!string.IsNullOrEmpty(searchText))
                {
                    // Search applies to the original name or the severity text of a standard
                    // measurement, and both use the same %-wrapped pattern.
                    stb.AppendFormat(" (MD.OriginalName like @searchText or MD.Severity like @searchText)");
                    stb.Append(" AND MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }
                else
                {
                    stb.Append(" MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }

                // measTypesFormatted is set only when measTypes has entries, and the insulation
                // branch reuses it under the same condition. CommonUtils.FormatValues output is
                // inserted into the IN list as SQL text rather than bound as a parameter.
                string measTypesFormatted = string.Empty;
                if (measTypes != null && measTypes.Count > 0)
                {
                    measTypesFormatted = CommonUtils.FormatValues(measTypes);
                    stb.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypesFormatted);
                }
                // Insulation measurements reuse the MeasurementHeaders and MeasurementGroups
                // joins, and their Id column is aliased so all three selects share column names
                // for UNION.
                stb.Append(" UNION ");
                stb.Append(@"SELECT IMD.Id as MeasurementDetailId,  MH.MeasurementTypeId 
                        FROM InsulationMeasurementDetail IMD 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                        where datetime(IMD.CaptureDate,'localtime') like (");
                stb.Append("@capturedDate");
                stb.Append(") AND ");
                // The @userId parameter was added above under the same condition, so this branch
                // only references it.
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    stb.Append(" MH.UserAccountId = @userId AND ");
                }
                // The insulation branch has no searchText clause, so searched insulation
                // measurements are still returned when date, user and status match.
                stb.Append(" MH.ObjectStatusId=@ObjectStatusId AND IMD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");

                if (measTypes != null && measTypes.Count > 0)
                {
                    stb.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypesFormatted);
                }

                // The acoustic branch filters by each survey's SurveyDate, not by a capture date.
                // It has no object status condition, and its search looks only at the survey's
                // MeasurementName.
                stb.Append(" UNION ");
                stb.Append(@"SELECT AMD.AcousticMeasurementDetailId as MeasurementDetailId, AMG.MeasurementTypeId
                        FROM AcousticMeasurementDetail AMD 
                        JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId
                        JOIN AcousticMeasurementSurvey AMS ON AMD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId 
                        where datetime(AMS.SurveyDate,'localtime') like (");
                stb.Append("@capturedDate");
                stb.Append(") ");
                // Unlike the first two branches, the date clause here ends without AND, so each
                // optional clause starts with " AND " instead.
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    stb.Append(" AND AMG.UserAccountId = @userId ");
                }

                if (!string.IsNullOrEmpty(searchText))
                {
                    stb.AppendFormat(" AND (AMS.MeasurementName like @searchText)");
                }

                if (measTypes != null && measTypes.Count > 0)
                {
                    measTypesFormatted = CommonUtils.FormatValues(measTypes);
                    stb.AppendFormat(" AND AMG.MeasurementTypeId IN ({0}) ", measTypesFormatted);
                }

                query.CommandText = stb.ToString();

                // Each row holds two string columns read by name in PrepareMeasurementIdAndType.
                // The output list keeps the row order of the UNION result.
                DbDataReader reader = this.ExecuteReader(query);

                while (reader.Read())
                {
                    measurementDetailIds.Add(PrepareMeasurementIdAndType(reader));
                }

                return true;
            });

            return measurementDetailIds;
        }

        /// <summary>
        /// Same three-branch UNION as the date search, but filtered by asset instead of capture
        /// date. An empty assetId drops the asset condition, which widens the result to every asset
        /// for the user, or to all users when userAccountId is empty too. sortOrder is not read.
        /// </summary>
        public IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetId(string userAccountId, string assetId, string searchText, SortType sortOrder, List<string> measTypes)
        {
            IList<KeyValuePair<string, string>> measurementDetailIds = new List<KeyValuePair<string, string>>();
            this.QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", this._enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                StringBuilder stb = new StringBuilder();
                // The WHERE keyword is written with no condition after it. The conditions that
                // follow always end with the status clause, which fills the gap even when assetId
                // and userAccountId are both empty.
                stb.Append("SELECT MD.MeasurementDetailId,  MH.MeasurementTypeId FROM MeasurementDetails MD\r\n                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId\r\n                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId WHERE ");
                if (!string.IsNullOrEmpty(assetId))
                {
                    query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
                    // Standard measurements are matched on the detail row's AssetId.
                    stb.AppendFormat(" MD.AssetId = @assetId AND ");
                }
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    stb.Append(" MH.UserAccountId = @userId AND ");
                }

                if (!string.IsNullOrEmpty(searchText))
                {
                    stb.AppendFormat(" (MD.OriginalName like @searchText or MD.Severity like @searchText)");
                    stb.Append(" AND MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }
                else
                {
                    stb.Append(" MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }

                string measTypesFormatted = string.Empty;
                if (measTypes != null && measTypes.Count > 0)
                {
                    measTypesFormatted = CommonUtils.FormatValues(measTypes);
                    stb.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypesFormatted);
                }

                stb.Append(" UNION ");
                stb.Append(@"SELECT IMD.Id as MeasurementDetailId,  MH.MeasurementTypeId 
                        FROM InsulationMeasurementDetail IMD 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId WHERE ");

                if (!string.IsNullOrEmpty(assetId))
                {
                    query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
                    // Insulation measurements are matched on the insulation detail's own AssetId
                    // column.
                    stb.AppendFormat(" IMD.AssetId = @assetId AND ");
                }
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    stb.Append(" MH.UserAccountId = @userId AND ");
                }
                stb.Append(" MH.ObjectStatusId=@ObjectStatusId AND IMD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");

                if (measTypes != null && measTypes.Count > 0)
                {
                    stb.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypesFormatted);
                }

                stb.Append(" UNION ");
                stb.Append(@"SELECT AMD.AcousticMeasurementDetailId as MeasurementDetailId, AMG.MeasurementTypeId
                        FROM AcousticMeasurementDetail AMD 
                        JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId 
                        JOIN AcousticMeasurementSurvey AMS ON AMD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId WHERE ");

                // Acoustic measurements carry the asset on the group row (AMG.AssetId), not on the
                // detail.
                if (!string.IsNullOrEmpty(assetId))
                {
                    query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
                    stb.AppendFormat(" AMG.AssetId = @assetId AND ");
                }
                // The acoustic branch has no status clause to close the chain. When no user filter
                // is given, 1=1 closes a trailing " AND " left by the asset condition. For
                // example, with an asset but no user, the text becomes "AMG.AssetId = @assetId AND
                // 1=1". With neither, it becomes "WHERE 1=1".
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    stb.Append(" AMG.UserAccountId = @userId ");
                }
                else
                {
                    stb.Append(" 1=1 ");
                }
                // Search and type filters follow with a leading " AND ", which is valid after
                // either the user condition or 1=1.
                if (!string.IsNullOrEmpty(searchText))
                {
                    stb.AppendFormat(" AND (AMS.MeasurementName like @searchText)");
                }

                if (measTypes != null && measTypes.Count > 0)
                {
                    measTypesFormatted = CommonUtils.FormatValues(measTypes);
                    stb.AppendFormat(" AND AMG.MeasurementTypeId IN ({0}) ", measTypesFormatted);
                }

                query.CommandText = stb.ToString();

                DbDataReader reader = this.ExecuteReader(query);

                while (reader.Read())
                {
                    measurementDetailIds.Add(PrepareMeasurementIdAndType(reader));
                }

                return true;
            });

            return measurementDetailIds;
        }

        /// <summary>
        /// Same three-branch UNION, filtered by asset container. Each branch joins detail rows
        /// through Assets to AssetContainers, so only measurements whose asset is in a container
        /// can appear. sortOrder is not read.
        /// </summary>
        public IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetContainerId(string userAccountId, string containerId, string searchText, SortType sortOrder, List<string> measTypes)
        {
            IList<KeyValuePair<string, string>> measurementDetailIds = new List<KeyValuePair<string, string>>();
            this.QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", this._enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                StringBuilder stb = new StringBuilder();
                // The standard branch also requires FcCloudMeasurement ='1' before any optional
                // clause. That is why this WHERE starts with a condition and a trailing AND.
                stb.Append("SELECT MD.MeasurementDetailId,  MH.MeasurementTypeId FROM MeasurementDetails MD\r\n                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId\r\n                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId \r\n                      JOIN Assets A ON A.AssetId = MD.AssetId\r\n                      JOIN AssetContainers AC ON AC.ContainerId = A.ContainerId WHERE FcCloudMeasurement ='1' AND ");

                if (!string.IsNullOrEmpty(containerId))
                {
                    query.Parameters.Add(new SQLiteParameter("@containerId", containerId));
                    stb.AppendFormat(" AC.ContainerId = @containerId AND ");
                }
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    stb.Append(" MH.UserAccountId = @userId AND ");
                }

                if (!string.IsNullOrEmpty(searchText))
                {
                    stb.AppendFormat(" (MD.OriginalName like @searchText or MD.Severity like @searchText)");
                    stb.Append(" AND MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }
                else
                {
                    stb.Append(" MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }

                string measTypesFormatted = string.Empty;
                if (measTypes != null && measTypes.Count > 0)
                {
                    measTypesFormatted = CommonUtils.FormatValues(measTypes);
                    stb.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypesFormatted);
                }

                stb.Append(" UNION ");
                // The insulation branch has no FcCloudMeasurement condition. Like the asset
                // search, its WHERE is closed by the status clause that is always appended.
                stb.Append(@"SELECT IMD.Id as MeasurementDetailId,  MH.MeasurementTypeId 
                        FROM InsulationMeasurementDetail IMD 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                        JOIN Assets A On A.AssetId = IMD.AssetId
                        JOIN AssetContainers AC ON AC.ContainerId = A.ContainerId WHERE ");

                if (!string.IsNullOrEmpty(containerId))
                {
                    query.Parameters.Add(new SQLiteParameter("@containerId", containerId));
                    stb.AppendFormat(" AC.ContainerId = @containerId AND ");
                }
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    stb.Append(" MH.UserAccountId = @userId AND ");
                }
                stb.Append(" MH.ObjectStatusId=@ObjectStatusId AND IMD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");

                if (measTypes != null && measTypes.Count > 0)
                {
                    stb.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypesFormatted);
                }

                stb.Append(" UNION ");
                // The acoustic branch joins Assets on the group's AssetId and keeps the
                // FcCloudMeasurement ='1' condition. Without a user filter, 1=1 again closes the
                // chain.
                stb.Append(@"SELECT AMD.AcousticMeasurementDetailId as MeasurementDetailId, AMG.MeasurementTypeId
                        FROM AcousticMeasurementDetail AMD 
                        JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId 
                        JOIN AcousticMeasurementSurvey AMS ON AMD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId 
                        JOIN Assets A ON A.AssetId = AMG.AssetId
                        JOIN AssetContainers AC ON AC.ContainerId = A.ContainerId WHERE FcCloudMeasurement ='1' AND ");

                if (!string.IsNullOrEmpty(containerId))
                {
                    query.Parameters.Add(new SQLiteParameter("@containerId", containerId));
                    stb.AppendFormat(" AC.ContainerId = @containerId AND ");
                }
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    stb.Append(" AMG.UserAccountId = @userId ");
                }
                else
                {
                    stb.Append(" 1=1 ");
                }
                if (!string.IsNullOrEmpty(searchText))
                {
                    stb.AppendFormat(" AND (AMS.MeasurementName like @searchText)");
                }

                if (measTypes != null && measTypes.Count > 0)
                {
                    measTypesFormatted = CommonUtils.FormatValues(measTypes);
                    stb.AppendFormat(" AND AMG.MeasurementTypeId IN ({0}) ", measTypesFormatted);
                }

                query.CommandText = stb.ToString();

                DbDataReader reader = this.ExecuteReader(query);

                while (reader.Read())
                {
                    measurementDetailIds.Add(PrepareMeasurementIdAndType(reader));
                }

                return true;
            });

            return measurementDetailIds;
        }

        /// <summary>
        /// Builds one result pair: the key is MeasurementDetailId and the value is
        /// MeasurementTypeId, both read by column name as strings. That works for all three UNION
        /// branches because each aliases its id column to MeasurementDetailId.
        /// </summary>
        private KeyValuePair<string, string> PrepareMeasurementIdAndType(DbDataReader reader)
        {
            string measDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId"));
            return new KeyValuePair<string, string>(measDetailId, reader.GetString(reader.GetOrdinal("MeasurementTypeId")));
        }


        /// <summary>
        /// Returns only detail ids from MeasurementDetails whose ModifiedDate text starts with
        /// modifiedDate. Insulation and acoustic tables are not searched, and the date is compared
        /// as stored, not converted through datetime or localtime.
        /// </summary>
        public IList<string> RetrieveMeasurementDetailIdsByModifiedDate(string userAccountId, string modifiedDate, string searchText)
        {
            IList<string> measurementDetailIds = new List<string>();
            this.QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", this._enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                // A trailing % turns the LIKE into a prefix match on the stored ModifiedDate text.
                query.Parameters.Add(new SQLiteParameter("@modifiedDate", modifiedDate + "%"));
                StringBuilder stb = new StringBuilder();
                stb.Append("SELECT MD.MeasurementDetailId FROM MeasurementDetails MD\r\n                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId\r\n                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId \r\n                      where MD.ModifiedDate like (");
                stb.Append("@modifiedDate");
                stb.Append(") AND ");
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    stb.Append("  MH.UserAccountId = @userId AND ");
                }

                // Both branches end with the three-table Active status clause, which closes the "
                // AND " left by the date and user conditions.
                if (!string.IsNullOrEmpty(searchText))
                {
                    stb.AppendFormat(" (MD.OriginalName like @searchText or MD.Severity like @searchText)");
                    stb.Append(" AND MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }
                else
                {
                    stb.Append(" MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }

                query.CommandText = stb.ToString();

                DbDataReader reader = this.ExecuteReader(query);

                while (reader.Read())
                {
                    measurementDetailIds.Add(reader.GetString(reader.GetOrdinal("MeasurementDetailId")));
                }

                return true;
            });

            return measurementDetailIds;
        }

        /// <summary>
        /// Loads full measurement details with one thermal preview image each, for the given ids.
        /// The inner join to ThermalImagePreviewDetails means ids without a preview row are left
        /// out of the result.
        /// </summary>
        public IList<IMeasurementDetail> GetMeasurementDetailPreviewByIds(IList<string> detailIds, TemparatureUnit temparatureUnit)
        {
            IList<IMeasurementDetail> result = new List<IMeasurementDetail>();
            QueryDatabaseWithNewConnection(query =>
            {
                StringBuilder stb = new StringBuilder();

                stb.Append(@"SELECT MD.*,TP.CelsiusPreview as CelsiusPreview,TP.FahrenheitPreview as FahrenheitPreview,TP.KelvinPreview as KelvinPreview
                    FROM ThermalImagePreviewDetails TP JOIN MeasurementDetails MD ON TP.MeasurementDetailId=MD.MeasurementDetailId WHERE MD.MeasurementDetailId in (");
                // Each id gets its own numbered parameter. For example, ids "a" and "b" produce
                // "in (@detailId0,@detailId1)" with both values bound.
                int index = 0;
                foreach (string id in detailIds)
                {
                    string parameterName = "@detailId" + index++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, id));
                    stb.Append(parameterName);
                    stb.Append(",");
                }
                // Removes only the trailing comma left by the loop. With no ids nothing is
                // removed, and the list stays as "in ()".
                if (detailIds.Count > 0)
                    stb.Remove(stb.Length - 1, 1);
                stb.Append(")");

                query.CommandText = stb.ToString();

                DbDataReader reader = this.ExecuteReader(query);
                while (reader.Read())
                {
                    // ReadMeasurementDetail reads the MD.* columns. The preview is then chosen
                    // from the three unit columns the select added.
                    IMeasurementDetail measurementDetail = ReadMeasurementDetail(reader);
                    // Celsius and Fahrenheit pick their own columns. Any other unit value falls
                    // through to the Kelvin preview.
                    if (temparatureUnit == TemparatureUnit.CELSIUS)
                    {
                        // SafelyGetByteArray reads the preview column by name, and
                        // GetImageFromPreviewBytes converts those bytes to the preview image.
                        measurementDetail.Preview = GetImageFromPreviewBytes(DataManagerUtils.SafelyGetByteArray(reader, "CelsiusPreview"));

                    }
                    else if (temparatureUnit == TemparatureUnit.FAHRENHEIT)
                    {
                        measurementDetail.Preview = GetImageFromPreviewBytes(DataManagerUtils.SafelyGetByteArray(reader, "FahrenheitPreview"));

                    }
                    else
                    {
                        measurementDetail.Preview = GetImageFromPreviewBytes(DataManagerUtils.SafelyGetByteArray(reader, "KelvinPreview"));
                    }
                    result.Add(measurementDetail);
                }

                return true;
            });

            return result;
        }

        /// <summary>
        /// Returns every Title in Templates, with no filter, in the order SQLite returns the rows.
        /// </summary>
        public IList<string> RetrieveTemplateNames()
        {
            IList<string> TemplateTitles = new List<string>();
            this.QueryDatabaseWithNewConnection(query =>
            {

                string selectCommand = @"SELECT Title FROM Templates";

                query.CommandText = selectCommand;

                DbDataReader reader = this.ExecuteReader(query);

                while (reader.Read())
                {
                    TemplateTitles.Add(reader.GetString(reader.GetOrdinal("Title")));
                }

                return true;
            });

            return TemplateTitles;
        }

        /// <summary>
        /// Finds the sync status record for one user and data type. The enum is bound as its
        /// integer value. If several rows match, the loop keeps the last one read, and with no
        /// match the result stays null.
        /// </summary>
        public ISyncStatusInformation GetSyncStatusInformation(string userID, SyncStatusInfoDataType dataType)
        {
            ISyncStatusInformation syncStatusInfo = null;
            this.QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UserID", userID));
                query.Parameters.Add(new SQLiteParameter("@DataType", (int)dataType));
                query.CommandText = "SELECT * FROM SyncStatusInformation WHERE  UserID=@UserID and DataType=@DataType";
                DbDataReader reader = this.ExecuteReader(query);
                while (reader.Read())
                {
                    syncStatusInfo = this.ReadSyncStatusInformation(reader);
                }
                return true;
            });

            return syncStatusInfo;
        }

        /// <summary>
        /// Same read keyed by the ID column. It returns null when no row has that ID.
        /// </summary>
        public ISyncStatusInformation GetSyncStatusInformation(int ID)
        {
            ISyncStatusInformation syncStatusInfo = null;
            this.QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ID", ID));
                query.CommandText = "SELECT * FROM SyncStatusInformation WHERE ID=@ID";
                DbDataReader reader = this.ExecuteReader(query);
                while (reader.Read())
                {
                    syncStatusInfo = this.ReadSyncStatusInformation(reader);
                }
                return true;
            });

            return syncStatusInfo;
        }

        /// <summary>
        /// Returns the ID of the sync status row for a user and data type, or 0 when the query
        /// yields no value. The early return leaves result untouched in that case.
        /// </summary>
        public int GetSyncStatusInformationId(string userID, SyncStatusInfoDataType dataType)
        {
            int result = 0;

            this.QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UserID", userID));
                query.Parameters.Add(new SQLiteParameter("@DataType", (int)dataType));
                query.CommandText = "SELECT ID FROM SyncStatusInformation  WHERE UserID=@UserID AND DataType=@DataType";
                // ExecuteScalar returns the first column of the first row, so only one ID comes
                // back even if several rows match.
                object id = this.ExecuteScalar(query);
                if (id == null)
                {
                    return false;
                }

                // Convert.ToInt32 accepts the integer type SQLite returns for the ID column.
                result = Convert.ToInt32(id);
                return true;
            });

            return result;
        }

        /// <summary>
        /// Looks up the FileContent blob of the template whose Id column equals the given value. It
        /// returns null when no row is found or the value is not a byte array.
        /// </summary>
        public byte[] RetrieveTemplateContent(string templateTitle)
        {
            byte[] data = null;
            this.QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@templateTitle", templateTitle));
                string selectCommand = @"SELECT FileContent FROM Templates where Id = @templateTitle";

                query.CommandText = selectCommand;

                object reader = this.ExecuteScalar(query);

                if (reader != null)
                {
                    // The as cast yields null instead of throwing when the scalar is not a byte[].
                    data = reader as byte[];
                }

                return true;
            });

            return data;
        }

        /// <summary>
        /// Returns the Id of the default template (IsDefaultTemplate = 1) with the given title.
        /// With no matching row, the result stays an empty string.
        /// </summary>
        public string GetDefaultReportTemplateIdByName(string templateTitle)
        {
            string templateId = string.Empty;
            this.QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@templateTitle", templateTitle));
                string selectCommand = @"SELECT Id FROM Templates where Title = @templateTitle and IsDefaultTemplate = 1";

                query.CommandText = selectCommand;

                object reader = this.ExecuteScalar(query);

                if (reader != null)
                {
                    // When the scalar is not a string, such as a database null, the as cast sets
                    // templateId to null rather than leaving it empty.
                    templateId = reader as string;
                }

                return true;
            });

            return templateId;
        }

        /// <summary>
        /// Groups this user's MeasurementDetails rows by OriginalFileHash, for the given hashes.
        /// Rows of every object status are included, with the status decoded per row. For example,
        /// two details sharing hash h give one key h holding a list of two entries.
        /// </summary>
        public IDictionary<string, List<IMeasurementDetailHashData>> GetAllMeasurementDetailHashDataByUserAndHashes(string userId, List<string> hashes)
        {

            IDictionary<string, List<IMeasurementDetailHashData>> hashMeasurementDataDictionary = new Dictionary<string, List<IMeasurementDetailHashData>>();
            this.QueryDatabaseWithNewConnection(query =>
            {
                string by = ", ";
                // Each hash is bound as @hash0, @hash1 and so on. ToList runs the Select once, so
                // every parameter is added exactly once before the names are joined into the IN
                // list.
                IEnumerable<string> hashParameterNames = hashes.Select((h, i) =>
                {
                    string parameterName = "@hash" + i;
                    query.Parameters.Add(new SQLiteParameter(parameterName, h));
                    return parameterName;
                }).ToList();

                string hashesDelmited = string.Join(by, hashParameterNames);

                // The joined names are wrapped in parentheses for the IN clause, for example
                // "(@hash0, @hash1)".
                hashesDelmited = string.Format("({0})", hashesDelmited);

                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = ($@"SELECT md.OriginalFileHash, md.MeasurementDetailId, md.ObjectStatusId FROM MeasurementDetails md INNER 
                    JOIN MeasurementHeaders mh ON mh.MeasurementHeaderId = md.MeasurementHeaderId WHERE md.OriginalFileHash IN {hashesDelmited} AND mh.UserAccountId=@userId");
                DbDataReader reader = this.ExecuteReader(query);
                // With no rows, the dictionary is returned empty.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        var meas = new MeasurementDetailHashData
                        {
                            MeasDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId")),
                            OriginalFileHash = this.SafelyGetString(reader, "OriginalFileHash"),
                            ObjectStatus = this._enumMappingService.GuessObjectStatusFromId(this.SafelyGetString(reader, "ObjectStatusId")),
                        };

                        // The first row for a hash creates that hash's list, and later rows with
                        // the same hash are appended to it.
                        if (!hashMeasurementDataDictionary.ContainsKey(meas.OriginalFileHash))
                        {
                            hashMeasurementDataDictionary.Add(meas.OriginalFileHash, new List<IMeasurementDetailHashData>() { meas });
                        }
                        else
                        {
                            hashMeasurementDataDictionary[meas.OriginalFileHash].Add(meas);
                        }
                    }
                }

                return true;
            });

            return hashMeasurementDataDictionary;
        }

        /// <summary>
        /// Returns the measurement type id of each matching standard measurement detail, one entry
        /// per row. Duplicates are kept, and no order is imposed.
        /// </summary>
        public IList<string> RetrieveMeasurementTypesByDetailIds(IList<string> detailIds)
        {
            IList<string> measurementTypes = new List<string>();
            this.QueryDatabaseWithNewConnection(query =>
            {
                StringBuilder stb = new StringBuilder();

                stb.Append(@"SELECT MH.MeasurementTypeId FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      where MD.MeasurementDetailId IN (");
                // The same numbered @detailIdN parameter scheme as the preview query, with the
                // trailing comma removed only when there is at least one id.
                int index = 0;
                foreach (string id in detailIds)
                {
                    string parameterName = "@detailId" + index++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, id));
                    stb.Append(parameterName);
                    stb.Append(",");
                }
                if (detailIds.Count > 0)
                    stb.Remove(stb.Length - 1, 1);
                stb.Append(")");

                query.CommandText = stb.ToString();

                DbDataReader reader = this.ExecuteReader(query);
                while (reader.Read())
                {
                    measurementTypes.Add(reader.GetString(reader.GetOrdinal("MeasurementTypeId")));
                }

                return true;
            });

            return measurementTypes;
        }
    }
}
