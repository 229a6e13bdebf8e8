/*
 * Reads measurement records from the SQLite database, looked up by group id, by a single detail id
 * or by a list of detail ids. Each public method builds one command inside a
 * QueryDatabaseWithNewConnection callback, binds its values as SQLite parameters, runs
 * ExecuteReader and copies the rows into a list, dictionary or single object declared outside the
 * callback, which the method then returns. Lists of ids become IN clauses through AddIdParameters.
 * That helper binds each id once under an index-based name, so UNION queries can repeat the same
 * list across several tables. Where tables are merged with UNION, a literal Type column marks
 * which table a row came from, and the blank '' columns keep every SELECT the same width.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        /// <summary>
        /// Gets the required measurement details for a given groupId
        /// </summary>
        /// <param name="groupId">Measurement group Id</param>
        /// <returns></returns>
        public IMeasurementDetail RetrieveMeasurementDetailsByGroupId(string groupId)
        {
            // Stays null when the group has no detail row with the matching DataStatusId, so
            // callers of this method must handle a null result.
            IMeasurementDetail measurementData = null;
            QueryDatabaseWithNewConnection(query =>
            {
                //object status should be "active" only
                int activeObjectStatus = 0;
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                query.Parameters.Add(new SQLiteParameter("@dataStatusID", activeObjectStatus));
                // The query walks from detail to header to group so the filter can be on the group
                // id. Only these three detail columns reach ReadMeasurementDetail from this query.
                query.CommandText = @"SELECT MD.MeasurementDetailId,MD.MeasurementHeaderId,MD.MeasurementFilePath FROM MeasurementDetails MD 
                                      INNER JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId= MD.MeasurementHeaderId
                                      INNER JOIN MeasurementGroups MG ON MH.MeasurementGroupId=MG.MeasurementGroupId WHERE MG.MeasurementGroupId =@groupId AND MD.DataStatusId=@dataStatusID";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measurementData = ReadMeasurementDetail(reader);
                    // Returning inside the loop keeps only the first row. When a group has several
                    // matching details, the query has no ORDER BY, so which detail comes back is
                    // not fixed.
                    return true;
                }
                // Reached only when the reader yields no row, which leaves measurementData null.
                return false;
            });
            return measurementData;
        }

        /// <summary>
        /// Gets the measurement header IList by a collection of MeasurementdetailIds
        /// </summary>
        /// <param name="detailIds">MeasurementDetail Ids</param>
        /// <returns>IList of MeasurementHeaders</returns>
        public IList<IMeasurementHeader> RetrieveMeasurementHeadersByDetailIds(IList<string> detailIds)
        {
            // The list is created before the query, so a caller gets an empty list rather than
            // null when no id matches.
            IList<IMeasurementHeader> measurementHeaders = new List<IMeasurementHeader>();

            QueryDatabaseWithNewConnection(query =>
            {
                var sb = new StringBuilder();
                // There is no DISTINCT, so MH.* is returned once per matching detail. Two detail
                // ids under the same header therefore add two equal header objects to the list.
                sb.Append(@"SELECT MH.* FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      where MD.MeasurementDetailId IN (");
                // For ids ["a","b"] this binds @detailId0 and @detailId1 and inserts
                // "@detailId0,@detailId1" between the parentheses.
                sb.Append(AddIdParameters(query, detailIds));
                sb.Append(")");
                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measurementHeaders.Add(ReadMeasurementHeader(reader));
                }
                return true;
            });

            return measurementHeaders;
        }

        /// <summary>
        /// Gets the measurement details collection from the measurement detailids
        /// </summary>
        /// <param name="detailIds">MeasurementDetail Ids</param>
        /// <returns>Measurement Detail colleciton</returns>
        public IList<IMeasurementDetail> RetrieveMeasurementDetailsByDetailIds(IList<string> detailIds)
        {
            IList<IMeasurementDetail> measurementDetail = new List<IMeasurementDetail>();
            QueryDatabaseWithNewConnection(query =>
            {
                var sb = new StringBuilder();
                sb.Append(@"SELECT * FROM MeasurementDetails where MeasurementDetailId IN (");
                sb.Append(AddIdParameters(query, detailIds));
                sb.Append(")");
                // The closing parenthesis already ends the IN list, so no space is needed before
                // ORDER BY. Rows come back ascending by CaptureDate, which fixes the order of the
                // returned list.
                sb.Append("ORDER BY CaptureDate ");
                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measurementDetail.Add(ReadMeasurementDetail(reader));
                }
                return true;
            });
            return measurementDetail;
        }

        /// <summary>
        /// Retrieves the limited measurement details by measurement detail ids.
        /// </summary>
        /// <param name="detailIds">The detail ids.</param>
        /// <returns>measurement details</returns>
        public IList<IThermalReportMeasurementData> RetrieveLimitedMeasurementDetailsByDetailIds(List<string>detailIds, TemparatureUnit temparatureUnit)
        {
            IList<IThermalReportMeasurementData> measurementDetail = new List<IThermalReportMeasurementData>();
            QueryDatabaseWithNewConnection(query =>
            {
                var sb = new StringBuilder();
                // Thermal half of the query. Every row is tagged 'ThermalImage' and gets a blank
                // FilePath. The LEFT JOIN keeps details that have no preview row; their Celsius,
                // Fahrenheit and Kelvin previews then come back NULL.
                sb.Append(@"SELECT MD.MeasurementDetailID, MD.OriginalName, MD.Preview, MD.ModifiedDate, 'ThermalImage' as Type ,'' as FilePath,
                TP.CelsiusPreview,TP.FahrenheitPreview,TP.KelvinPreview
                FROM MeasurementDetails MD LEFT JOIN ThermalImagePreviewDetails TP ON MD.MeasurementDetailId=TP.MeasurementDetailId");
                // The caller's ids are bound here once. The second AddIdParameters call below
                // finds the same names already on the command and only returns their text.
                sb.AppendFormat(" where MD.MeasurementDetailId IN ({0}) ", AddIdParameters(query, detailIds));
                // UNION matches columns by position and takes column names from the first SELECT,
                // so the acoustic half must also produce nine columns in this order. UNION also
                // drops rows that are identical in every column.
                sb.Append(" UNION ");
                // Acoustic half. The inner joins drop any acoustic detail that lacks a group or a
                // survey row and repeat a detail once per survey row. Its preview columns are ''
                // rather than NULL.
                sb.Append(@" SELECT AMD.AcousticMeasurementDetailId as MeasurementDetailId, AMS.MeasurementName as OriginalName,
                        AMD.Preview as Preview, AMS.SurveyDate as ModifiedDate, 'AcousticImage' as Type,AMD.ImageOrVideoPath as FilePath,
                        '' as CelsiusPreview,'' as FahrenheitPreview,'' as KelvinPreview
                        FROM AcousticMeasurementDetail AMD 
                        JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId
                        JOIN AcousticMeasurementSurvey AMS ON AMD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId ");
                sb.AppendFormat(" where AMD.AcousticMeasurementDetailId IN ({0}) ", AddIdParameters(query, detailIds));
                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // Rows from both halves go through the same reader helper with the caller's
                    // temperature unit. The result is then cast to ThermalReportMeasurementData
                    // before it is added.
                    measurementDetail.Add(ReadSelectedMeasurementDataForReport(reader,temparatureUnit) as ThermalReportMeasurementData);
                }
                return true;
            });
            return measurementDetail;
        }

        /// <summary>
        /// Retrieves the limited thermo cnx measurement  by measurement detail ids.
        /// </summary>
        /// <param name="detailIds">The detail ids.</param>
        /// <returns>measurement details</returns>
        public IList<ISelectedMeasurements> RetrieveLimitedThermoCnxMeasurementByDetailIds(List<string> detailIds, TemparatureUnit temparatureUnit)
        {
            IList<ISelectedMeasurements> measurementDetail = new List<ISelectedMeasurements>();
            QueryDatabaseWithNewConnection(query =>
            {
                //sb for thermo
                var sb = new StringBuilder();
                // Thermal part of a three-way UNION. It fills 18 columns, and every
                // insulation-specific column is a blank placeholder so the parts line up by
                // position.
                sb.Append(@"SELECT MD.MeasurementDetailID, 
                                        MD.OriginalName as OriginalName, 
                                            MD.Preview, 
                                        '' as CapturedDate,
                                        '' as TestDuration, 
                                        '' as MeasuredVoltage, 
                                        '' as VoltageUnit,
                                        '' as VoltageMagnitude,
                                        '' as MeasuredCurrent,
                                        '' as CurrentUnit,
                                        '' as CurrentMagnitude,
                                        '' as MeasuredResistance,
                                        '' as ResistanceUnit,
                                        '' as ResistanceMagnitude,
                                        'ThermalImage' as Type,
                                         TP.CelsiusPreview,
                                         TP.FahrenheitPreview,
                                         TP.KelvinPreview
                                         FROM MeasurementDetails MD LEFT JOIN ThermalImagePreviewDetails TP ON MD.MeasurementDetailId=TP.MeasurementDetailId
                                         where MD.MeasurementDetailId IN (");
                sb.Append(AddIdParameters(query, detailIds));
                // The closing parenthesis and "union" are appended together. The next part must
                // keep the same 18 columns in the same order.
                sb.Append(") union ");

                //sb for cnx
                sb.Append(@"select IMD.Id as MeasurementDetailID,
                                        IMD.ReadingTag  as OriginalName,
                                        '' as Preview,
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
                                        'Cnx' as Type,
                                        '' as CelsiusPreview,
                                        '' as FahrenheitPreview,
                                        '' as KelvinPreview
                                        FROM InsulationMeasurementDetail IMD 
                                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID
                                        LEFT JOIN CnxSecondaryMeasurement CSR ON CSR.CnxMeasurementDetailId = IMD.ID
                                        LEFT JOIN CnxTertiaryMeasurement CTR ON CTR.CnxMeasurementDetailId = IMD.ID
                                        where IMD.Id in (");
                // These are the same parameter names as in the thermal part; no new parameters are
                // added.
                sb.Append(AddIdParameters(query, detailIds));
                sb.Append(") union ");

                //sb for acoustic
                sb.Append(@"SELECT AcousticMeasurementDetailId as MeasurementDetailID, 
                                        '' as OriginalName, 
                                            Preview, 
                                        '' as CapturedDate,
                                        '' as TestDuration, 
                                        '' as MeasuredVoltage, 
                                        '' as VoltageUnit,
                                        '' as VoltageMagnitude,
                                        '' as MeasuredCurrent,
                                        '' as CurrentUnit,
                                        '' as CurrentMagnitude,
                                        '' as MeasuredResistance,
                                        '' as ResistanceUnit,
                                        '' as ResistanceMagnitude,
                                        'AcousticImage' as Type,
                                        '' as CelsiusPreview,
                                        '' as FahrenheitPreview,
                                        '' as KelvinPreview
                                         FROM AcousticMeasurementDetail
                                         where AcousticMeasurementDetailId IN (");
                sb.Append(AddIdParameters(query, detailIds));
                // All three IN lists reference the same @detailIdN parameters, so an id matches in
                // whichever table holds it.
                sb.Append(") ");

                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // ReadThermalMeasurementData is called for every row, whatever its Type, with
                    // the caller's temperature unit.
                    measurementDetail.Add(ReadThermalMeasurementData(reader, temparatureUnit));
                }
                return true;
            });
            return measurementDetail;
        }

        /// <summary>
        /// read cnx measurement with required data only
        /// </summary>
        /// <param name="detailId"></param>
        public IEeVeeMeasurementRequiredOnly RetrieveCnxMeasurementByDetailIds(string detailId)
        {
            // Starts as an empty EeVeeMeasurementRequiredOnly, so an unknown id returns this
            // object rather than null, unlike RetrieveMeasurementDetailById.
            IEeVeeMeasurementRequiredOnly eeveeMeasuremntsRequiredOnly = new EeVeeMeasurementRequiredOnly();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DetailId", detailId));
                var sb = new StringBuilder();
                // The measurement joins use the same column mapping as
                // RetrieveLimitedThermoCnxMeasurementByDetailIds: secondary to voltage, tertiary
                // to current, primary to resistance. The header and group are LEFT JOINed, so
                // MeasurementGroupId is NULL when the insulation row has no header or group.
                sb.Append(@"select IMD.Id,
                                        IMD.ReadingTag,
                                        IMD.CaptureDate,
                                        IMD.TestDuration,
                                        IMD.ModelName,
                                        MG.MeasurementGroupId,
                                        CSR.DisplayValue  as MeasuredVoltage,
                                        CSR.Unit as VoltageUnit,
                                        CSR.Magnitude as VoltageMagnitude,
                                        CTR.DisplayValue  as MeasuredCurrent,
                                        CTR.Unit as CurrentUnit,
                                        CTR.Magnitude as CurrentMagnitude,
                                        CPR.DisplayValue  as MeasuredResistance,
                                        CPR.Unit as ResistanceUnit,
                                        CPR.Magnitude as ResistanceMagnitude
                                        FROM InsulationMeasurementDetail IMD 
                                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID
                                        LEFT JOIN CnxSecondaryMeasurement CSR ON CSR.CnxMeasurementDetailId = IMD.ID
                                        LEFT JOIN CnxTertiaryMeasurement CTR ON CTR.CnxMeasurementDetailId = IMD.ID
                                        LEFT JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                                        LEFT JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId
                                        where IMD.Id = @DetailId");
                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // Each row overwrites the previous result. If a joined table holds several
                    // rows for this detail, the last row read wins.
                    eeveeMeasuremntsRequiredOnly = ReadCnxMeasurementData(reader);
                }
                return true;
            });
            return eeveeMeasuremntsRequiredOnly;
        }

        /// <summary>
        /// Retrieves the measurement details by measurement detail id.
        /// </summary>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <returns>measurement details</returns>
        public IMeasurementRequiredOnly RetrieveMeasurementDetailById(string measurementDetailId)
        {
            // Stays null when no row is found, for example when the detail has no header or the
            // header has no group, because both joins are inner joins.
            IMeasurementRequiredOnly measurementDetail = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
                var sb = new StringBuilder();
                sb.Append(@"SELECT MG.MeasurementGroupId, MH.MeasurementTypeId, MH.MeasurementHeaderId, MD.AssetId, MD.AssetDescription, MD.AssetContainerDescription, MD.Preview, MD.CaptureDate, MD.MeasurementDetailId, MD.OriginalName FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                      WHERE MD.MeasurementDetailId = @measurementDetailId");
                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measurementDetail = new MeasurementRequiredOnly();
                    // The group, type and detail ids are read with GetString directly, so these
                    // columns are expected to be non-NULL. The date, preview and name go through
                    // the Safely helpers instead.
                    measurementDetail.MeasurementGroupId = reader.GetString(reader.GetOrdinal("MeasurementGroupId"));
                    // DateTime.MinValue is passed as the fallback date for this helper.
                    measurementDetail.DateCaptured = SafelyGetLocalDateTime(reader, "CaptureDate", DateTime.MinValue);
                    measurementDetail.MeasurementTypeId = reader.GetString(reader.GetOrdinal("MeasurementTypeId"));
                    measurementDetail.MeasurementDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId"));
                    measurementDetail.Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
                    measurementDetail.MeasurementFileName = SafelyGetFileName(reader, "OriginalName");
                    // Returning inside the loop keeps only the first row the reader yields.
                    return true;
                }
                return false;
            });
            return measurementDetail;
        }

        /// <summary>
        /// Gets the thermal measurement details collection from the measurement detaild ids.
        /// </summary>
        /// <param name="detailIds">MeasurementDetail Ids.</param>
        /// <returns>Measurement Detail colleciton.</returns>
        public IList<IMeasurementDetail> RetrieveThermalMeasurementDetailsByDetailIds(IList<string> detailIds, string measurementTypeId)
        {
            IList<IMeasurementDetail> measurementDetail = new List<IMeasurementDetail>();
            QueryDatabaseWithNewConnection(query =>
            {
                // The type id is bound once. Together with the inner join, this keeps only details
                // whose header has exactly this MeasurementTypeId.
                query.Parameters.Add(new SQLiteParameter("@measurementTypeId", measurementTypeId));
                var sb = new StringBuilder();
                // Details without a header are dropped by the join. They appear neither here nor
                // in the non-thermal list.
                sb.Append(@"SELECT MD.* FROM MeasurementDetails MD 
                                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId 
                                        where MH.MeasurementTypeId = @measurementTypeId AND MD.MeasurementDetailId IN (");
                sb.Append(AddIdParameters(query, detailIds));
                sb.Append(")");
                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measurementDetail.Add(ReadMeasurementDetail(reader));
                }
                return true;
            });
            return measurementDetail;
        }

        /// <summary>
        /// Gets the non thermal measurement details collection from the measurement detailids.
        /// </summary>
        /// <param name="detailIds">MeasurementDetail Ids.</param>
        /// <returns>Measurement Detail colleciton.</returns>
        public IList<IMeasurementDetail> RetrieveNonThermalMeasurementDetailsByDetailIds(IList<string> detailIds, string measurementTypeId)
        {
            IList<IMeasurementDetail> measurementDetail = new List<IMeasurementDetail>();
            QueryDatabaseWithNewConnection(query =>
            {
                // This is the counterpart of RetrieveThermalMeasurementDetailsByDetailIds and uses
                // != on the same type id.
                query.Parameters.Add(new SQLiteParameter("@measurementTypeId", measurementTypeId));
                var sb = new StringBuilder();
                // A header whose MeasurementTypeId is NULL fails both = and != under SQL
                // comparison rules, so its details appear in neither list. The two lists together
                // cover only headers with a non-NULL type.
                sb.Append(@"SELECT MD.* FROM MeasurementDetails MD 
                                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId 
                                        where MH.MeasurementTypeId != @measurementTypeId AND MD.MeasurementDetailId IN (");
                sb.Append(AddIdParameters(query, detailIds));
                sb.Append(")");
                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measurementDetail.Add(ReadMeasurementDetail(reader));
                }
                return true;
            });
            return measurementDetail;
        }

        /// <summary>
        /// Gets the thermal measurement detail ids corresponding for a collection of detail ids
        /// </summary>
        /// <param name="detailIds">IList of string</param>
        /// <returns>IList of string</returns>
        public IList<string> ThermalMeasurementDetailIdsFromDetailIds(IList<string> detailIds, string measurementTypeId)
        {
            IList<string> measurementDetailIds = new List<string>();
            QueryDatabaseWithNewConnection(query =>
            {
                // Same filter as RetrieveThermalMeasurementDetailsByDetailIds, but only the ids
                // come back. They come in whatever order the database yields, not in the order of
                // detailIds.
                query.Parameters.Add(new SQLiteParameter("@measurementTypeId", measurementTypeId));
                var sb = new StringBuilder();
                sb.Append(@"SELECT MD.MeasurementDetailId FROM MeasurementDetails MD 
                                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId 
                                        where MH.MeasurementTypeId = @measurementTypeId AND MD.MeasurementDetailId IN (");
                sb.Append(AddIdParameters(query, detailIds));
                sb.Append(")");
                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // Ids that exist in the input but match nothing are simply absent, so the
                    // result can be shorter than detailIds.
                    measurementDetailIds.Add(reader.GetString(reader.GetOrdinal("MeasurementDetailId")));
                }
                return true;
            });
            return measurementDetailIds;
        }

        /// <summary>
        /// Gets the non thermal measurement detail ids corresponding for a collection of detail ids
        /// </summary>
        /// <param name="detailIds">IList of string</param>
        /// <returns>IList of string</returns>
        public IList<string> NonThermalMeasurementDetailIdsFromDetailIds(IList<string> detailIds, string measurementTypeId)
        {
            IList<string> measurementDetailIds = new List<string>();
            QueryDatabaseWithNewConnection(query =>
            {
                // Same != split as RetrieveNonThermalMeasurementDetailsByDetailIds. Together with
                // ThermalMeasurementDetailIdsFromDetailIds, it partitions only the ids whose
                // header has a non-NULL type.
                query.Parameters.Add(new SQLiteParameter("@measurementTypeId", measurementTypeId));
                var sb = new StringBuilder();
                sb.Append(@"SELECT MD.MeasurementDetailId FROM MeasurementDetails MD 
                                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId 
                                        where MH.MeasurementTypeId != @measurementTypeId AND MD.MeasurementDetailId IN (");
                sb.Append(AddIdParameters(query, detailIds));
                sb.Append(")");
                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measurementDetailIds.Add(reader.GetString(reader.GetOrdinal("MeasurementDetailId")));
                }
                return true;
            });
            return measurementDetailIds;
        }

        /// <summary>
        /// Gets the all thermal and non-thermal measurement data corresponding for a collection of detail ids
        /// </summary>
        /// <param name="detailIds">IList of string</param>
        /// <returns>IList of string</returns>
        public IDictionary<string, string> RetrieveMeasurementNamesByMeasdurementDetailIds(IList<string> detailIds)
        {
            // Maps each measurement detail id to the file name that goes with it.
            IDictionary<string, string> measurementData = new Dictionary<string, string>();
            QueryDatabaseWithNewConnection(query =>
            {
                var sb = new StringBuilder();
                // Every matching MeasurementDetails row is tagged 'ThermalImage' as a literal,
                // whatever its header type.
                sb.Append(@"SELECT MeasurementDetailId, OriginalName,'ThermalImage' as Type FROM MeasurementDetails
                                        where MeasurementDetailId IN (");
                sb.Append(AddIdParameters(query, detailIds));
                sb.Append(")");
                sb.Append(" UNION ");
                // Acoustic rows take their name from the survey table, one row per survey. UNION
                // collapses only rows whose id, name and type are all equal.
                sb.Append(@" SELECT AMD.AcousticMeasurementDetailId as MeasurementDetailId, AMS.MeasurementName as OriginalName,'AcousticImage' as Type
                        FROM AcousticMeasurementDetail AMD                         
                        JOIN AcousticMeasurementSurvey AMS ON AMD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId ");
                // The ids bound by the first call are reused here, so both halves filter on the
                // same list.
                sb.AppendFormat(" where AMD.AcousticMeasurementDetailId IN ({0}) ", AddIdParameters(query, detailIds));
                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // The Type literal set in the SQL decides whether the acoustic file extension
                    // is added.
                    if (DataManagerUtils.SafelyGetString(reader, "Type").Equals("AcousticImage"))
                    {
                        // The acoustic file name is whatever SafelyGetFileName returns for
                        // OriginalName, with ".as2" appended.
                        var filename = SafelyGetFileName(reader, "OriginalName") + ".as2";
                        // Dictionary.Add throws ArgumentException for a key that is already
                        // present. That happens if an id exists in both tables, or if an acoustic
                        // detail has two surveys with different names.
                        measurementData.Add(SafelyGetString(reader, "MeasurementDetailId"), filename);
                    }
                    else
                        measurementData.Add(SafelyGetString(reader, "MeasurementDetailId"), SafelyGetFileName(reader, "OriginalName"));
                }
                return true;
            });
            return measurementData;
        }

        /// <summary>
        /// Retrieves Measurement details corresponding to the given user Id and created date
        /// </summary>
        /// <param name="userAccountId">UseraccountId</param>
        /// <param name="createdDate">Created Date</param>
        /// <param name="searchText">Search text</param>
        /// <returns>MeasurementdetailIds IEnumerable</returns>
        public IList<string> RetrieveMeasurementDetailIdsByCreatedDate(string userAccountId, string createdDate, string searchText)
        {
            IList<string> measurementDetailIds = new List<string>();

            QueryDatabaseWithNewConnection(query =>
            {
                // One active-status id from the enum mapping service is bound once and reused for
                // the header, detail and group filters.
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                // Wrapping the text in % gives a substring match, and any % or _ inside searchText
                // also acts as a LIKE wildcard. The parameter is bound even when the search clause
                // is left out.
                query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                // The trailing % makes this a prefix match. A createdDate of "X" matches every
                // CreatedDate whose text starts with "X", and an empty createdDate matches every
                // non-NULL CreatedDate.
                query.Parameters.Add(new SQLiteParameter("@createdDate", createdDate + "%"));
                var sb = new StringBuilder();
                sb.Append(@"SELECT MD.MeasurementDetailId FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                      where MD.CreatedDate like (@createdDate");
                // The SQL now ends with AND. Every branch below appends a complete condition after
                // it, which keeps the statement valid.
                sb.Append(") AND ");
                // The user filter is added only when an account id is given; otherwise details
                // from all users are returned.
                if (!string.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    sb.Append("  MH.UserAccountId = @userId AND ");//Implemention of user profile.
                }
                if (!string.IsNullOrEmpty(searchText))
                {
                    // The parentheses group the two LIKE tests, so the status conditions that
                    // follow apply whichever of OriginalName or Severity matched.
                    sb.AppendFormat(" (MD.OriginalName like @searchText or MD.Severity like @searchText)");
                    sb.Append(" AND MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }
                else
                {
                    // Without search text, only the date, the optional user and the three status
                    // checks filter the rows.
                    sb.Append(" MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }

                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measurementDetailIds.Add(reader.GetString(reader.GetOrdinal("MeasurementDetailId")));
                }
                return true;
            });
            return measurementDetailIds;
        }

        /// <summary>
        /// Adds one parameter per detail id to the command and returns their names, comma separated.
        /// </summary>
        private static string AddIdParameters(DbCommand query, IEnumerable<string> detailIds)
        {
            // Both a null and an empty detailIds yield an empty string. The caller then builds "IN
            // ()", which SQLite accepts as a list that matches no row.
            var parameterNames = new List<string>();
            if (detailIds == null)
            {
                return string.Empty;
            }
            int index = 0;
            foreach (var detailId in detailIds)
            {
                // Numbering restarts at 0 on every call, so calling again with the same list on
                // one command produces the same names. For three ids the text is
                // "@detailId0,@detailId1,@detailId2".
                var parameterName = "@detailId" + index++;
                // The Contains check lets UNION queries call this once per part without binding a
                // name twice. A name that already exists keeps the value bound first, so every
                // call on one command must pass the same list.
                if (!query.Parameters.Contains(parameterName))
                {
                    query.Parameters.Add(new SQLiteParameter(parameterName, detailId));
                }
                // The name is listed even when its parameter already existed, so the returned text
                // always has one entry per id.
                parameterNames.Add(parameterName);
            }
            return string.Join(",", parameterNames);
        }
    }
}
