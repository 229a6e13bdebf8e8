/*
 * Reads measurement, report-template, voice-note and sync data for the data read manager from a
 * SQLite store. Each public method passes a lambda to QueryDatabaseWithNewConnection; the lambda
 * binds parameters, sets the SQL, runs ExecuteReader or ExecuteScalar, and copies rows into a
 * local variable that the closure captures. The method returns that variable after the call.
 * Mapping a row to an entity is left to the class's Read* helpers and SafelyGet* accessors. The
 * report-data methods turn caller ids into an IN list of numbered parameters, and several re-sort
 * the rows in memory by capture date. The acoustic method runs one extra query for each item
 * linked to an asset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.ReportGeneration;
using System.Xml.Linq;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        /// <summary>
        /// Returns every detail row of one header that has the given data status. The list is
        /// filled inside the lambda, so it is empty when nothing matches.
        /// </summary>
        public IList<IMeasurementDetail> GetAllMeasurementDetailsByHeaderAndStatus(string headerId, LocalDataStatus status)
        {
            IList<IMeasurementDetail> retMeasurementDetails = new List<IMeasurementDetail>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@headerId", headerId));
                // The enum value is bound as given. It is not translated through
                // _enumMappingService the way ObjectStatus is in GetNewMeasurementsToSyncronize.
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                query.CommandText = "SELECT * FROM MeasurementDetails WHERE MeasurementHeaderId=@headerId and DataStatusId = @DataStatusId";
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    retMeasurementDetails.Add(ReadMeasurementDetail(reader));    
                }

                return true;
            });

            return retMeasurementDetails;
        }

        /// <summary>
        /// Returns the detail rows whose OriginalFileHash is in the given list and whose header
        /// belongs to the user. The join to MeasurementHeaders exists only so the rows can be
        /// filtered by UserAccountId.
        /// </summary>
        public IList<IMeasurementDetail> GetAllMeasurementDetailsByUserAndHashes(string userId, List<string> hashes)
        {
            IList<IMeasurementDetail> measurementDetailsList = new List<IMeasurementDetail>();
            QueryDatabaseWithNewConnection(query =>
            {
                const string COMMA_SEPARATOR = ", ";
                // The counter is captured by the Select lambda below. Each hash gets the next
                // parameter name in the order string.Join enumerates them.
                int hashIndex = 0;
                // Select is lazy, so parameters are added to the query only while string.Join
                // enumerates the names. For hashes ["a","b"] this yields "@hash0, @hash1", bound
                // to "a" and "b".
                string validHashesSplit = string.Join(COMMA_SEPARATOR, hashes.Select(h =>
                {
                    string parameterName = $"@hash{hashIndex++}";
                    query.Parameters.Add(new SQLiteParameter(parameterName, h));
                    return parameterName;
                }));
                // Wraps the names for the IN clause, for example "(@hash0, @hash1)". With no
                // hashes the result is "()"; SQLite accepts an empty IN list, and it matches no
                // row.
                validHashesSplit = $"({validHashesSplit})";
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                // Because of SELECT *, the reader also carries the header's columns.
                // ReadMeasurementDetail reads from this wider row.
                query.CommandText = $"SELECT * FROM MeasurementDetails md INNER JOIN MeasurementHeaders mh ON mh.MeasurementHeaderId = md.MeasurementHeaderId WHERE md.OriginalFileHash IN {validHashesSplit} AND mh.UserAccountId=@userId";
                DbDataReader readers = ExecuteReader(query);
                if (readers.HasRows)
                {
                    while (readers.Read())
                    {
                        measurementDetailsList.Add(ReadMeasurementDetail(readers));
                    }
                }

                return true;
            });

            return measurementDetailsList;
        }

        /// <summary>
        /// Returns one page of measurement groups that still need a cloud sync. A group qualifies
        /// only when it, its header and its detail row are all marked Dirty for the user.
        /// </summary>
        public IList<IMeasurement> GetNewMeasurementsToSyncronize(string userAccountId,SortType sortOrder, int startElement, int pageSize)
        {
            IList<IMeasurement> measurementList = new List<IMeasurement>();

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                // The Dirty status is translated to its stored id through the mapping service, and
                // the same parameter is reused for all three tables.
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Dirty)));
                // startElement becomes the offset of SQLite's "LIMIT offset, count" form, and
                // pageSize becomes the count.
                query.Parameters.Add(new SQLiteParameter("@fromRecord") {DbType = DbType.Int16,Value =startElement});
                query.Parameters.Add(new SQLiteParameter("@toRecord") {DbType = DbType.Int16,Value =pageSize});

                StringBuilder sb = new StringBuilder();
                // Only group columns are selected, but the joins run once per detail row. DISTINCT
                // keeps each group once, so paging counts groups rather than detail rows.
                sb.Append(@"SELECT DISTINCT MG.* FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId
                      WHERE 
                        MH.UserAccountId=@userId ");

                sb.Append(" AND MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                // "IS NOT 1" also keeps groups whose flag is NULL, not only those set to 0.
                // Ordering by group id keeps page boundaries stable between calls.
                sb.Append(" AND MG.ISSyncedWithCloud IS NOT 1 ORDER BY MG.MeasurementGroupId ");
                // Example: startElement 20 and pageSize 10 skip the first 20 distinct groups and
                // return the next 10 at most.
                sb.Append(" LIMIT @fromRecord,@toRecord");
                
                query.CommandText = sb.ToString();
                DbDataReader readers = ExecuteReader(query);
                if (readers.HasRows)
                {
                    while (readers.Read())
                    {
                        // ReadMeasurement maps the MG.* columns of the group row.
                        measurementList.Add(ReadMeasurement(readers));
                    }
                }

                return true;
            });

            return measurementList;
        }

        /// <summary>
        /// Looks up a single detail by its id and returns null when no row matches.
        /// </summary>
        public IMeasurementDetail GetMeasurementDetailById(string detailId)
        {
            IMeasurementDetail measurementDetail = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                query.CommandText = "SELECT * FROM MeasurementDetails WHERE MeasurementDetailId=@detailId";
                DbDataReader reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    // Only the first row is read. Returning from inside the loop ends the lambda
                    // with true.
                    while (reader.Read())
                    {
                        measurementDetail = ReadMeasurementDetail(reader);
                        return true;
                    }    
                }

                return false;
            });

            return measurementDetail;
        }

        /// <summary>
        /// Finds a detail by an exact match on its stored file path and returns null when none
        /// matches. If several rows share the path, only the first one the reader yields is
        /// returned.
        /// </summary>
        public IMeasurementDetail GetMeasurementDetailByFilePath(string filePath)
        {
            IMeasurementDetail measurementDetail = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@filePath", filePath));
                query.CommandText = "SELECT * FROM MeasurementDetails WHERE MeasurementFilePath=@filePath";
                DbDataReader reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        measurementDetail = ReadMeasurementDetail(reader);
                        return true;
                    }
                }

                return false;
            });

            return measurementDetail;
        }

        /// <summary>
        /// Builds thermal report data for the given detail ids. Each detail is joined with its
        /// thermal image row and its preview row, so a detail that lacks either row is not
        /// returned.
        /// </summary>
        public IList<IThermalMeasurementData> GetThermalMeasurementData(IList<string> detailIds, TemparatureUnit temparatureUnit, bool isComparisonReport = false)
        {
            IList<IThermalMeasurementData> thermalMeasurementsData = new List<IThermalMeasurementData>();

            QueryDatabaseWithNewConnection(query =>
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(@"Select MD.MeasurementDetailId as MeasId, 
                                             MD.CreatedDate, 
                                             MD.ModifiedDate,
                                             MD.CaptureDate,
                                             MD.OriginalName,
                                             MD.DeviceType,
                                             TI.*,
                                             TIP.* 
                                             from MeasurementDetails MD 
                                             JOIN ThermalImageDetails TI ON TI.MeasurementDetailId = MD.MeasurementDetailId
                                             JOIN ThermalImagePreviewDetails TIP ON TIP.MeasurementDetailId = MD.MeasurementDetailId where MD.MeasurementDetailId IN(");


                // Binds one numbered parameter for each id and appends a trailing comma after
                // each. For ids [x,y] the text becomes "IN(@detailId0,@detailId1,", and the last
                // comma is then removed.
                int parameterIndex = 0;
                foreach (var detailId in detailIds)
                {
                    string parameterName = "@detailId" + parameterIndex++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, detailId));
                    sb.Append(parameterName);
                    sb.Append(",");
                }
                // The comma is trimmed only when ids were added. Otherwise the last character
                // would be the "(" of "IN(".
                if (detailIds.Count > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(") ");
                // The CASE maps each id to its position in the input, so rows come back in the
                // caller's order. For [x,y]: WHEN ...=@detailId0 THEN 0 WHEN ...=@detailId1 THEN
                // 1. With no ids no ORDER BY is written, and "IN() " selects nothing.
                if (detailIds.Count > 0)
                {
                    sb.Append("ORDER BY CASE ");
                    for (int idOrder = 0; idOrder < parameterIndex; idOrder++)
                    {
                        sb.AppendFormat(" WHEN MD.MeasurementDetailId =@detailId{0} THEN {0}", idOrder);
                    }
                    sb.Append(" END");
                }
                query.CommandText = sb.ToString();
                DbDataReader readers = ExecuteReader(query);
                while (readers.Read())
                {
                    // A row that ReadThermalMeasurement cannot map is logged and skipped, so the
                    // rest of the report data is still returned.
                    try
                    {
                        IThermalMeasurementData thermalMeasurement = ReadThermalMeasurement(readers, temparatureUnit, isComparisonReport); 
                        thermalMeasurementsData.Add(thermalMeasurement);
                    }
                    catch(Exception e)
                    {

                        ZenmeRexLogger.Logger.LogException("Failed to ReadThermalMeasurement Id from DB ", e);
                    }
                }

                return true;
            });

            // The final order is newest capture first. LINQ's OrderByDescending is stable, so rows
            // with equal capture dates keep the input-id order set by the SQL CASE.
            return thermalMeasurementsData.OrderByDescending(x=>x.CaptureDate).ToArray();
        }

        /// <summary>
        /// Builds acoustic report data from the detail table and its optional sub-tables, then
        /// fills in asset fields from the Assets table. Every join is a LEFT JOIN, so a detail with
        /// missing sub-rows is still returned, with NULLs in those columns.
        /// </summary>
        public IList<IAcousticMeasurementData> GetAcousticMeasurementData(IList<string> detailIds, 
                                                        TemparatureUnit temparatureUnit, LengthUnit lengthUnit)
        {
            IList<IAcousticMeasurementData> acousticMeasurementsData = new List<IAcousticMeasurementData>();

            QueryDatabaseWithNewConnection(query =>
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(@"SELECT AMD.captureMode,
                        AML.SoundPressurelevelAtSensor,
                        AML.DistanceToSource,
                        AML.SoundPressurelevelAtSource,
                        AML.SoundPressureLevelUnit,
                        AML.DistanceUnit,
                        AML.LeakQScaleAtSource,
                        AML.LeakRateAtSource,
                        AMS.SurveyName,
                        AMI.serialNumber,
                        AMI.FirmwareVersion,
                        AMI.sensorHeadVersion,
                        AMI.sensorHeadSerialNumber,
                        AMI.InterposerVersion,
                        AMD.ModelName,
                        AMPDS.MinDB,
                        AMPDS.MaxDB, 
                        AMPDS.AutoMaxDB, 
                        AMPDS.AutoMinDB, 
                        AMT.GasType,
                        AMT.LeakType,
                        AMT.Location,
                        AMT.AssetId,
                        AMT.AssetName,
                        AMT.AssetType,
                        AMT.AssetCalibrationStatus,
                        AMT.Pressure,
                        AMT.PressureUnit,
                        AMT.ActionRequired,
                        AMT.ActionPriority,
                        AMT.ActionNotes,
                        AMS.MeasurementName,
                        AMD.ImageOrVideoPath,
                        AMG.CreatedDate,
                        AMG.ModifiedDate,
                        AMS.SurveyDate,
                        AMD.Preview,
                        AMPD.SoundPressurelevelAtSensor as AMPD_SoundPressurelevelAtSensor, 
                        AMPD.DistanceToSource as AMPD_DistanceToSource,
                        AMPD.DistanceUnit as AMPD_DistanceUnit, 
                        AMPD.SoundPressurelevelAtSource as AMPD_SoundPressurelevelAtSource, 
                        AMPD.SoundPressureLevelUnit as AMPD_SoundPressureLevelUnit, 
                        AMPD.DischargePulsesPerMinute as AMPD_DischargePulsesPerMinute,
                        AMET.AmbientTemperature, 
                        AMET.DischargeType, 
                        AMET.RelativeHumidity, 
                        AMET.Voltage, 
                        AMET.WeatherNote, 
                        AMET.TemperatureUnit,
                        AMD.AcousticMeasurementDetailId, A.AssetId as aid, 
                        AMPOCS.CostsOfElectricity,
                        AMPOCS.CostsOfGas,
                        AMPOCS.OperatingHoursPerYear,
                        AMPOCS.RatioOfPowerToFlowRate,
                        AMPOCS.OperatingFrequencyPDQ,
                        AMPOCS.OperatingPressure,
                        AMPOCS.OperatingPressureUnit,
                        AMPDTL.DischargeTypeExternal,
                        AMPDTL.DischargeTypeInternal,
                        AMPDTL.DischargeTypeOther,
                        AMPDTL.DischargeTypeTracking,
                        AMPDTL.DischargeTypeCorona,
                        AMPDTL.DischargeTypeFloating,
                        AMPDTL.DischargeTypeSurface,
                        AMPS.MecQMode,
                        AMMT.BaseRotationalFrequency,
                        AMMT.MechanicalComponent,
                        AMMT.Severity
                        from AcousticMeasurementDetail AMD 
                        LEFT JOIN AcousticMeasurementLeaQ AML ON AML.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId
                        LEFT JOIN AcousticMeasurementSurvey AMS ON AMS.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId
                        LEFT JOIN AcousticMeasurementInstrument AMI ON AMI.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId
                        LEFT JOIN AcousticMeasurementProfile AMP ON AMD.AcousticMeasurementDetailId = AMP.AcousticMeasurementDetailId
                        LEFT JOIN AcousticMeasurementTags AMT ON AMT.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId
                        LEFT JOIN AcousticMeasurementProfileSettings AMPS ON AMPS.ProfileId = AMP.ProfileId
                        LEFT JOIN AcousticMeasurementProfileDbSettings AMPDS ON AMPS.ProfileSettingsId = AMPDS.ProfileSettingsId
                        LEFT JOIN AcousticMeasurementProfileOpConditionSettings AMPOCS ON AMPS.ProfileSettingsId = AMPOCS.ProfileSettingsId
                        LEFT JOIN AcousticMeasurementPdQ AMPD ON AMPD.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId
                        LEFT JOIN AcousticMeasurementElectricalTags AMET ON AMET.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId
                        LEFT JOIN AcousticMeasurementGroup AMG ON AMD.AcousticMeasurementGroupId = AMG.AcousticMeasurementGroupId 
                        LEFT JOIN Assets A ON AMG.AssetId = A.AssetId 
                        LEFT JOIN AcousticMeasurementPlot AMPLOT ON AMPLOT.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId
                        LEFT JOIN AcousticMeasurementPdQDischargeTypeLikelyhood AMPDTL ON AMPDTL.PdQId = AMPD.PdQId
                        LEFT JOIN AcousticMeasurementMechanicalTags AMMT ON AMMT.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId
                        where AMD.AcousticMeasurementDetailId IN(");

                // Uses the same id-list and trailing-comma scheme as GetThermalMeasurementData,
                // this time against AcousticMeasurementDetailId.
                int parameterIndex = 0;
                foreach (var detailId in detailIds)
                {
                    string parameterName = "@detailId" + parameterIndex++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, detailId));
                    sb.Append(parameterName);
                    sb.Append(",");
                }
                if (detailIds.Count > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(") ");
                // The CASE ordering puts rows in input-id order, but the list is re-sorted by
                // capture date after the query.
                if (detailIds.Count > 0)
                {
                    sb.Append("ORDER BY CASE ");
                    for (int idOrder = 0; idOrder < parameterIndex; idOrder++)
                    {
                        sb.AppendFormat(" WHEN AMD.AcousticMeasurementDetailId =@detailId{0} THEN {0}", idOrder);
                    }
                    sb.Append(" END");
                }
                query.CommandText = sb.ToString();
                DbDataReader readers = ExecuteReader(query);
                // One converter of each kind is created per call and shared by every row passed to
                // PrepareAcousticMeasurementReportData.
                ITemperatureConverter temperatureConverter = new TemperatureConverter();
                ILengthConverter lengthConverter = new LengthConverter();
                while (readers.Read())
                {
                    IAcousticMeasurementData acousticMeasurement = PrepareAcousticMeasurementReportData(readers, temparatureUnit, temperatureConverter, lengthUnit, lengthConverter);
                    acousticMeasurementsData.Add(acousticMeasurement);

                    // "aid" is the Assets.AssetId reached through the measurement group. It is
                    // empty when the group has no asset or the join found no row.
                    var assetId = SafelyGetString(readers, "aid", "");
                    if (!string.IsNullOrEmpty(assetId))
                    {
                        // At this point the container holds only the asset id. It is a marker, and
                        // the loop after the query replaces it with a full container.
                        acousticMeasurement.AssetPathContainer = new AssetPathContainer() { AssetId = assetId };
                    }
                }

                return true;
            });

            // Unlike the thermal and insulation methods, acoustic items are returned oldest
            // capture first.
            IAcousticMeasurementData[] orderedAcousticMeasurementsData = acousticMeasurementsData.OrderBy(x => x.CaptureDate).ToArray();

            // The enrichment runs after the first connection's lambda has finished. Each item with
            // an asset opens its own connection, so n linked items cost n extra queries.
            foreach (var item in orderedAcousticMeasurementsData)
            {
                if (item.AssetPathContainer != null)
                {
                    // The query below reads the AssetId of the container returned here, not the
                    // marker's.
                    item.AssetPathContainer = PrepareAssetPathContainer(item.AssetPathContainer.AssetId);
                    QueryDatabaseWithNewConnection(query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@AssetId", item.AssetPathContainer.AssetId));
                        query.CommandText = "SELECT SerialNumber, AssetTypeId, AdminDesc from Assets where AssetId=@AssetId";
                        DbDataReader readers = ExecuteReader(query);
                        // When no Assets row matches, the item keeps whatever asset fields it
                        // already had.
                        if (readers.HasRows && readers.Read())
                        {
                            // The item's AssetId receives the asset's SerialNumber, and AssetName
                            // receives AdminDesc. These overwrite any values set while reading the
                            // row.
                            item.AssetId = SafelyGetString(readers, "SerialNumber", "");
                            item.AssetName = SafelyGetString(readers, "AdminDesc", "");
                            // AssetTypeId is read as a string and mapped through the enum mapping
                            // service. The item stores the enum's name text.
                            item.AssetType =_enumMappingService.GetAssetTypeFromId(SafelyGetString(readers, "AssetTypeId", "")).ToString();
                        }

                        return true;
                    });
                }
            }
            return orderedAcousticMeasurementsData;
        }

        /// <summary>
        /// Builds insulation-test report data for the given ids. Each test row is left-joined with
        /// up to four result rows: primary (resistance), secondary (voltage), tertiary (current)
        /// and capacitance. Their columns are aliased so ReadInsulationMeasurement can read them by
        /// role.
        /// </summary>
        public IList<IInsulationMeasurementData> GetInsulationMeasurementData(IList<string> detailIds)
        {
            IList<IInsulationMeasurementData> measurementDetail = new List<IInsulationMeasurementData>();
            QueryDatabaseWithNewConnection(query =>
            {
                StringBuilder sb = new StringBuilder();
                // Every row carries the constant 'Cnx' in its Type column.
                sb.Append(@"select IMD.Id as MeasurementDetailID,
                                        IMD.ModelName  as ModelName,
                                        IMD.ReadingTag  as OriginalName,
                                        IMD.CaptureDate as CapturedDate,
                                        IMD.ModifiedDate as ModifiedDate,
                                        IMD.TestDuration as TestDuration,
                                        CSR.Value  as VoltageValue,
                                        CSR.DisplayValue  as MeasuredVoltage,
                                        CSR.Unit as VoltageUnit,
                                        CSR.Magnitude as VoltageMagnitude,
                                        CTR.Value  as CurrentValue,
                                        CTR.DisplayValue  as MeasuredCurrent,
                                        CTR.Unit as CurrentUnit,
                                        CTR.Magnitude as CurrentMagnitude,
                                        CPR.Value  as ResistanceValue,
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

                // Uses the same numbered-parameter IN list as the other report queries. No CASE
                // ordering is added, because the result is sorted by capture date afterwards.
                int parameterIndex = 0;
                foreach (var detailId in detailIds)
                {
                    string parameterName = "@detailId" + parameterIndex++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, detailId));
                    sb.Append(parameterName);
                    sb.Append(",");
                }
                if (detailIds.Count > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(") ");
                query.CommandText = sb.ToString();
                DbDataReader readers = ExecuteReader(query);
                while (readers.Read())
                {
                    IInsulationMeasurementData thermalMeasurement = ReadInsulationMeasurement(readers);
                    measurementDetail.Add(thermalMeasurement);
                }

                return true;
            });

            // Newest capture first. Ids with no matching InsulationMeasurementDetail row are
            // simply absent.
            return measurementDetail.OrderByDescending(x => x.CaptureDate).ToArray();
        }

        /// <summary>
        /// Builds basic report data, including the preview, for details that have no thermal image
        /// data. It reads only MeasurementDetails, so every existing id yields one row.
        /// </summary>
        public IList<INonThermalMeasurementData> GetNonThermalMeasurementData(IList<string> detailIds)
        {
            IList<INonThermalMeasurementData> nonThermalMeasurementsData = new List<INonThermalMeasurementData>();

            QueryDatabaseWithNewConnection(query =>
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(@"Select MD.MeasurementDetailId as MeasId, 
                                             MD.CreatedDate, 
                                             MD.ModifiedDate,
                                             MD.CaptureDate,
                                             MD.OriginalName,
                                             MD.Preview
                                             from MeasurementDetails MD where MD.MeasurementDetailId IN(");


                int parameterIndex = 0;
                foreach (var detailId in detailIds)
                {
                    string parameterName = "@detailId" + parameterIndex++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, detailId));
                    sb.Append(parameterName);
                    sb.Append(",");
                }
                if (detailIds.Count > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(") ");
                // This is the only report method that keeps the SQL CASE order as its final order.
                // The returned list follows the caller's id order, with unknown ids left out.
                if (detailIds.Count > 0)
                {
                    sb.Append("ORDER BY CASE ");
                    for (int idOrder = 0; idOrder < parameterIndex; idOrder++)
                    {
                        sb.AppendFormat(" WHEN MD.MeasurementDetailId =@detailId{0} THEN {0}", idOrder);
                    }
                    sb.Append(" END");
                }
                query.CommandText = sb.ToString();
                DbDataReader readers = ExecuteReader(query);
                while (readers.Read())
                {
                    INonThermalMeasurementData nonThermalMeasurement = ReadNonThermalMeasurement(readers);
                    nonThermalMeasurementsData.Add(nonThermalMeasurement);
                }

                return true;
            });

            return nonThermalMeasurementsData;

        }

        /// <summary>
        /// Maps each report type to the version of its system-default DevExpress template.
        /// </summary>
        public IDictionary<ReportType, Version> GetDefaultTemplateVersions()
        {
            IDictionary<ReportType, Version> reportVersions = new Dictionary<ReportType, Version>();

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@IsSystemDefault", true));
                query.CommandText = "SELECT ReportType,Version FROM DevExpressTemplates WHERE IsSystemDefault=@IsSystemDefault";
                DbDataReader readers = ExecuteReader(query);
                if (readers.HasRows)
                {
                    while (readers.Read())
                    {
                        // The stored integer is cast straight to ReportType, so a number that the
                        // enum does not define passes through unchecked.
                        var reportType =(ReportType) SafelyGetInt(readers, "ReportType");
                        var reportVersionStr = SafelyGetString(readers, "Version");
                        reportVersions.Add(reportType,new Version(reportVersionStr));
                    }
                    return true;
                }

                // When there are no default rows the lambda returns false, and the method returns
                // an empty dictionary.
                return false;
            });

            return reportVersions;
        }

        /// <summary>
        /// Counts a user's detail rows whose DataStatusId is any value other than 0, taking headers
        /// from all of the user's measurement headers.
        /// </summary>
        public int GetDirtyMeasurementsCountByUser(string userId)
        {
            int result = 0;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId",userId));
                query.CommandText = @"SELECT count(*) FROM MeasurementDetails
                      WHERE DataStatusId  != 0 
                        AND MeasurementHeaderId IN
                            (SELECT DISTINCT(MeasurementHeaderId) FROM MeasurementHeaders WHERE UserAccountId=@userId)";
                // SQLite returns count(*) as a boxed 64-bit integer. It must be unboxed as long
                // before it is narrowed to int, because unboxing straight to int would throw.
                result = (int)(long)ExecuteScalar(query);

                return true;
            });

            return result;
        }

        /// <summary>
        /// Loads a voice note's serialized payload and its measurement group id. When no row
        /// matches, both out values are empty strings.
        /// </summary>
        public bool GetVoiceNoteById(string voiceNoteId, out string serializedObject, out string measurementGroupId)
        {
            string retrievedObject = string.Empty;
            String retrievedMeasGrpId = string.Empty;

            bool result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@voiceNoteId", voiceNoteId));
                query.CommandText = "SELECT SerializedObject, MeasurementGroupId FROM VoiceNotes WHERE VoiceNoteId=@voiceNoteId";
                DbDataReader readers = ExecuteReader(query);
                if (readers.HasRows)
                {
                    // If several rows share the id, the last row read wins.
                    while (readers.Read())
                    {
                        // The direct string casts need non-null column values; a DBNull in either
                        // column makes the cast throw.
                        retrievedObject = (string)readers["SerializedObject"];
                        retrievedMeasGrpId = (string)readers["MeasurementGroupId"];
                    }
                    return true;
                }

                return false;
            });

            // The out parameters are assigned after the call, because a lambda cannot assign out
            // parameters directly. The values pass through the captured locals.
            serializedObject = retrievedObject;
            measurementGroupId = retrievedMeasGrpId;

            return result;
        }

    }
}
