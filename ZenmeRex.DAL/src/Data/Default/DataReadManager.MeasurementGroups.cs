/*
 * Runs the read-side SQLite queries for users, a key/value cache, preview images, and measurement
 * groups, headers and details. Every method sends its SQL through QueryDatabaseWithNewConnection.
 * The callback adds parameters, sets the command text, reads the rows and writes results into
 * variables captured from the enclosing method; the callback itself only returns a bool. Several
 * queries join three sources with UNION: regular measurement details, insulation measurement
 * details and acoustic measurement details. Shared readers such as ReadMeasurement,
 * ReadMeasurementHeader and ReadReportMeasurementBaseData turn each row into an entity.
 * RetrieveData picks its query from the element type the caller asks for.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.ModelEntities.Measurements.Default;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;
using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {


        /// <summary>
        /// Loads one user row by account id and returns null when no row matches. Any database or
        /// mapping failure is logged under this method's name and rethrown.
        /// </summary>
        public IUser GetUserDetailsById(string userAccountId)
        {
            try
            {
                User user = null;
                QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@userAccountId", userAccountId));
                    query.CommandText = "SELECT * FROM Users WHERE UserAccountId=@userAccountId";
                    var reader = ExecuteReader(query);
                    while (reader.Read())
                    {
                        // Only the first matching row is mapped, because returning true inside the
                        // loop ends the callback after one read.
                        user = new User();
                        user.UserId = reader.GetString(reader.GetOrdinal("UserAccountId"));
                        // RoleId, JobRoleId, LanguageId and the coach mark counts go through the
                        // Safely helpers, while UserAccountId and Username are read directly with
                        // GetString.
                        user.Email = SecurityUtils.Instance.Unprotect(reader.GetString(reader.GetOrdinal("Username")), "", false);
                        // The Safely helpers are given only the reader and the column name here,
                        // so whatever default they apply for a missing value is the one stored on
                        // the user.
                        user.RoleId = SafelyGetString(reader, "RoleId");
                        user.JobRoleId = SafelyGetString(reader, "JobRoleId");
                        user.LanguageId = SafelyGetString(reader, "LanguageId");
                        user.CoachMarkCount = SafelyGetInt(reader, "CoachMarkCount");
                        user.AssetCoachMarkCount = SafelyGetInt(reader, "AssetCoachMarkCount");
                        return true;
                    }
                    return false;
                });
                return user;
            }
            catch (Exception exception)
            {
                // The bare throw rethrows the same exception with its original stack, so callers
                // still see the failure after it is logged.
                ZenmeRexLogger.Logger.LogException("GetUserDetailsById", exception);
                throw;
            }
        }

        /// <summary>
        /// Looks up the cached string for a key. The bool comes from
        /// QueryDatabaseWithNewConnection, and the callback returns true only when at least one row
        /// matched. With no match, value is string.Empty. With several matches, the loop keeps the
        /// last row read.
        /// </summary>
        public bool CacheGet(string key, out string value)
        {
            var tempValue = string.Empty;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@key", key));
                query.CommandText = @"SELECT Value FROM Cache WHERE Key = @key";

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The as cast yields null instead of throwing when the column does not
                        // hold a string.
                        tempValue = reader["Value"] as string;
                    }
                    return true;
                }
                return false;
            });
            value = tempValue;
            return result;
        }
        
        /// <summary>
        /// Like the two-argument overload, but it also returns the row's LastUpdate. When no row
        /// matches, lastUpdate stays DateTime.MinValue and value stays string.Empty.
        /// </summary>
        public bool CacheGet(string key, out string value, out DateTime lastUpdate)
        {
            var tempValue = string.Empty;
            var tempDate = DateTime.MinValue;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@key", key));
                query.CommandText = @"SELECT * FROM Cache WHERE Key = @key";

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        tempValue = reader["Value"] as string;
                        tempDate = (DateTime)reader["LastUpdate"];
                    }
                    return true;
                }
                return false;
            });
            value = tempValue;
            lastUpdate = tempDate;
            return result;
        }

        /// <summary>
        /// Returns each requested cache key that exists, paired with its LastUpdate. A null or
        /// empty key array returns null, not an empty list. Keys with no Cache row are simply
        /// absent from the result, and the order follows the reader, not the input array.
        /// </summary>
        public IList<KeyValuePair<string, DateTime>> GetCacheUpdatedDate(string[] keys)
        {
            if (keys == null || keys.Length == 0)
            {
                return null;
            }

            IList<KeyValuePair<string, DateTime>> result = new List<KeyValuePair<string, DateTime>>();
            QueryDatabaseWithNewConnection(query =>
            {
                var keyParameters = new List<string>();
                // One named parameter is made per key, so the key values never enter the SQL text.
                // For three keys, the loop adds @key0, @key1 and @key2, and the IN list becomes
                // (@key0,@key1,@key2).
                for (var i = 0; i < keys.Length; i++)
                {
                    var parameterName = "@key" + i;
                    query.Parameters.Add(new SQLiteParameter(parameterName, keys[i]));
                    keyParameters.Add(parameterName);
                }
                var keysString = string.Join(",", keyParameters);

                query.CommandText = $@"SELECT Cache.Key, Cache.LastUpdate FROM Cache WHERE Key in ({keysString})";
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        var key = reader["Key"] as string;
                        var updatedData = (DateTime)reader["LastUpdate"];
                        result.Add(new KeyValuePair<string, DateTime>(key, updatedData));
                    }
                    return true;
                }
                return false;
            });
            return result;
        }

        /// <summary>
        /// Returns a detail's preview image bytes for the requested temperature unit. Thermal files
        /// ending in .is2 use the per-unit column from ThermalImagePreviewDetails. All other files
        /// use MeasurementDetails.Preview. previewBytes stays null when no detail row matches.
        /// </summary>
        public bool GetMeasurementDetailPreviewById(string detailId, out byte[] previewBytes,TemparatureUnit temparatureUnit)
        {
            byte[] bytes = null;
            bool result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                // The LEFT JOIN keeps details that have no ThermalImagePreviewDetails row. For
                // those rows the three per-unit preview columns come back empty.
                query.CommandText = @"SELECT MD.Preview,MD.OriginalName,TP.CelsiusPreview,TP.FahrenheitPreview,TP.KelvinPreview FROM 
                                    MeasurementDetails MD LEFT JOIN ThermalImagePreviewDetails TP ON MD.MeasurementDetailId=TP.MeasurementDetailId WHERE MD.MeasurementDetailId=@detailId";

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // SafelyGetFileName is given an empty default, so a missing OriginalName
                        // fails the .is2 test and falls through to the generic Preview column. The
                        // extension check ignores case, so ".IS2" also matches.
                        if (SafelyGetFileName(reader, "OriginalName", "").EndsWith(".is2",
                                StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (temparatureUnit == TemparatureUnit.Celsius)
                            {
                                bytes = DataManagerUtils.SafelyGetByteArray(reader, "CelsiusPreview");
                            }
                            else if (temparatureUnit == TemparatureUnit.Fahrenheit)
                            {
                                bytes = DataManagerUtils.SafelyGetByteArray(reader, "FahrenheitPreview");
                            }
                            else
                            {
                                // This branch covers every unit other than Celsius and Fahrenheit,
                                // not only Kelvin.
                                bytes = DataManagerUtils.SafelyGetByteArray(reader, "KelvinPreview");
                            }
                        }
                        else
                        {
                            bytes = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
                        }
                    }
                    return true;
                }
                return false;
            });

            previewBytes = bytes;
            return result;
        }

        /// <summary>
        /// Counts active measurement details whose header and group are also active. The inner join
        /// to Users also drops headers whose account has no Users row. An empty or null account id
        /// counts across all users. The result is 0 when the scalar comes back null.
        /// </summary>
        public int GetNumberOfMeasurementDetailsByUserId(string userAccountId)
        {
            int countDetails = 0;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                var sb = new StringBuilder();

                sb.Append(@"SELECT Distinct Count(*) 
                      FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON (MH.MeasurementHeaderId = MD.MeasurementHeaderId) and(MH.ObjectStatusId = @ObjectStatusId)
                      JOIN Users user ON(user.UserAccountId = MH.UserAccountId)
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId and(MG.ObjectStatusId = @ObjectStatusId)
                      WHERE (MD.ObjectStatusId = @ObjectStatusId) ");
                // The user filter is appended after the WHERE clause, so with no account id the
                // query counts every user's active details.
                if (!String.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    sb.Append("AND user.UserAccountId = @userId ");
                }

                query.CommandText = sb.ToString();
                var retCount = ExecuteScalar(query);
                if (retCount == null) return false;
                countDetails = Convert.ToInt32(retCount);
                return true;
            });
            return countDetails;
        }

        /// <summary>
        /// Loads one page of rows for the virtualized report views, choosing the query from T.
        /// IMeasurementBaseData gets one row per measurement detail across the regular, insulation
        /// and acoustic tables. IReportMeasurementsBaseData gets one row per measurement group. Any
        /// other T returns an empty list. The model is read as a
        /// MeasurementReportVirtualizationFrameworkModelEntity for its measurement types and
        /// temperature unit.
        /// </summary>
        public IList<T> RetrieveData<T>(IBaseVirtualizationFrameworkModelEntity model, int startElement, int pageSize) where T : class
        {
            var result = new List<T>();
            var searchText = model.SerachText;
            var userAccountId = model.Id;
            var measTypes =
                (model as MeasurementReportVirtualizationFrameworkModelEntity)
                .MeasurementTypes;
            var temparatureUnit =
                (model as MeasurementReportVirtualizationFrameworkModelEntity).SpecifiedTemparatureUnit;
            var sortOrder = model.SortType;
            // Dates are parsed with the current culture. An empty string becomes
            // DateTime.MinValue, which the group query treats as no bound.
            var startDate = string.IsNullOrEmpty(model.StartDate) ? DateTime.MinValue : DateTime.Parse(model.StartDate);
            var endDate = string.IsNullOrEmpty(model.EndDate) ? DateTime.MinValue : DateTime.Parse(model.EndDate);           
            if (typeof(T) == typeof(IMeasurementBaseData))
            {
                QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                    var sb = new StringBuilder();

                    // The first UNION arm covers regular details. For vibration, bearing and
                    // motor-current types, DisplayName comes from the matching Name column. Other
                    // types look for a FileNameSuffixMapping entry for the same device type whose
                    // suffix appears in OriginalName. In LIKE, '_' matches any one character, so
                    // the pattern needs at least one character on each side of the suffix. Thermal
                    // rows take the severity text as Name; all others take the severity name. The
                    // column aliased Email holds the owner's first and last name joined by a
                    // space.
                    sb.Append(@"SELECT MH.MeasurementHeaderId,MH.UserAccountId,R.RoleId,MD.MeasurementDetailId,MH.CreatedDate,MH.ModifiedDate,MH.ModifiedBy,MH.CreatedBy,MH.ImpulseCount,
                                        U.Email as Email, MH.MeasurementTypeId,
                                        Case when MH.MeasurementTypeId = 'MeasurementVibration' Then MD.NameForVibration 
                                            else case when MH.MeasurementTypeId = 'MeasurementBearingCondition' Then MD.NameForBearing 
                                                else case when MH.MeasurementTypeId = 'MeasurementMotorCurrentSignature' Then MD.NameForMotor
                                                    else CASE WHEN EXISTS(
						                                                    SELECT FN.DisplayName FROM FileNameSuffixMapping FN WHERE FN.DeviceType=MD.DeviceType
						                                                    AND MD.OriginalName like '%_' ||FN.FilenameSuffix  || '_%' ESCAPE '/'
						                                                ) THEN (
					                                                    SELECT FN.DisplayName FROM FileNameSuffixMapping FN WHERE FN.DeviceType=MD.DeviceType
						                                                AND MD.OriginalName like '%_' ||FN.FilenameSuffix || '_%' ESCAPE '/'
						                                        ) ELSE ''END
						                                            END
					                                        END
                                        END AS DisplayName, DT.DeviceType, 
                                                        Case when MH.MeasurementTypeId = 'MeasurementThermal' Then Ms.SeverityText 
                                                            ELSE Ms.Name END AS Name, 
                                                            MD.Location, MD.FileHash,MD.DiskPath,MH.SystemCreationDate,
                                                            MD.OriginalName,MD.Comment,MD.ProcessingStatusId,
                                        MS.Style as MeasurementStyle 
                                    FROM MeasurementDetails MD
                                    JOIN MeasurementHeaders MH 
                                        ON MH.MeasurementHeaderId = MD.MeasurementHeaderId and MH.ObjectStatusId = @ObjectStatusId and MD.ObjectStatusId = @ObjectStatusId
                                    LEFT JOIN MeasurementSeverity MS 
                                        ON MD.Severity = MS.SeverityId and MS.ObjectStatusId = @ObjectStatusId
                                    LEFT JOIN (SELECT UserAccountId, FirstName || ' ' || LastName as UserName FROM Users) U1 
                                        ON MH.CreatedBy = U1.UserAccountId
                                    LEFT JOIN (SELECT UserAccountId, FirstName || ' ' || LastName as Email FROM Users) U
                                        ON MH.UserAccountId = U.UserAccountId
                                    LEFT JOIN(SELECT UserAccountId, RoleId FROM Users) R
                                        ON MH.UserAccountId = R.UserAccountId    
                                    LEFT JOIN DeviceTypes DT 
                                        ON MD.DeviceType = DT.DisplayDeviceType and DT.ObjectStatusId = @ObjectStatusId
                                    WHERE (MD.DetailType IN ('MeasurementDetailOverall', 'InsulationDetailResistance', 'AcousticCapture') or MD.DetailType is NULL) ");
                    // @userId is added only once. The insulation and acoustic arms reuse it by
                    // name, because all three arms run as a single command.
                    if (!String.IsNullOrEmpty(userAccountId))
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                        sb.Append(" AND MH.UserAccountId = @userId ");
                    }
                    if (!String.IsNullOrEmpty(searchText))
                    {
                        // Wrapping the text in % turns each LIKE into a substring match.
                        query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                        // The localized unit text is written straight into the SQL. It lets a
                        // search such as "20-35" followed by the unit match the rendered
                        // temperature range of a detail.
                        var unitText = temparatureUnit.GetValueLocalized();
                        sb.AppendFormat($" AND (MD.OriginalName LIKE @searchText OR CONCAT(MH.MeasurementTypeId,MD.DeviceType) LIKE @searchText OR U1.UserName LIKE @searchText OR U.Email LIKE @searchText OR DT.DisplayDeviceType LIKE @searchText OR MH.MeasurementTypeId = @searchText OR MH.CreatedDate LIKE @searchText OR CASE WHEN MH.MeasurementTypeId='MeasurementThermal' THEN MD.MinTemp||'-'||MD.MaxTemp||'{unitText}' ELSE CAST(MD.MinTemp as TEXT) || '-' || CAST(MD.MaxTemp as TEXT) || '{unitText}' END LIKE @searchText OR MH.ModifiedDate LIKE @searchText OR Ms.Name LIKE @searchText OR MD.Location LIKE @searchText OR MD.Comment LIKE (@searchText)) ", (int)TemparatureUnit.Celsius, (int)TemparatureUnit.Fahrenheit, (int)TemparatureUnit.Kelvin);
                    }
                    // Builds an OR list over the requested types. For types A and B, the text
                    // becomes "AND (MH.MeasurementTypeId = 'A'  or MH.MeasurementTypeId = 'B' ".
                    // The closing parenthesis is added on the next statement.
                    if (measTypes != null)
                    {
                        sb.Append("AND (");
                        var index = 0;
                        foreach (var measType in measTypes)
                        {
                            ++index;
                            sb.AppendFormat(measType.Equals(MeasurementCategory.Unknown) ? "MH.MeasurementTypeId <> '{0}' and " :
                            "MH.MeasurementTypeId = '{0}' {1}", measType, index == measTypes.Count ? "" : " or ");
                        }
                        // Stethoscope headers are excluded whenever a temperature unit other than
                        // N_A is set or Vibration is among the requested types. Otherwise the list
                        // is only closed.
                        sb.Append((temparatureUnit != TemparatureUnit.N_A || measTypes.Contains(MeasurementCategory.Vibration.ToString())) ? ")AND MH.MeasurementTypeId <> 'MeasurementStethoscope'" : ")");
                    }

                    // The insulation arm must return the same number of columns, in the same
                    // order, as the first arm, because UNION takes its column names from the first
                    // SELECT. Constants fill the slots insulation rows lack, such as ImpulseCount,
                    // Location, FileHash and DiskPath. UNION also drops rows that are identical
                    // across arms.
                    sb.Append(@" UNION SELECT IMH.MeasurementHeaderId,IMH.UserAccountId,R.RoleId,IMD.Id,IMH.CreatedDate,IMH.ModifiedDate,IMH.ModifiedBy,IMH.CreatedBy,'0' as ImpulseCount,
                                            U.Email as Email, IMH.MeasurementTypeId, IMD.DeviceType as DisplayName, IMD.DeviceType, Ms.SeverityText AS Name,
                                            '' AS Location, NULL AS FileHash,NULL AS DiskPath,IMH.SystemCreationDate,IMD.OriginalName,'' AS Comment,'' AS ProcessingStatusId,
                                            MS.Style as MeasurementStyle 
                                         FROM InsulationMeasurementDetail IMD
                                         LEFT JOIN (SELECT UserAccountId, FirstName || ' ' || LastName as UserName FROM Users) U1 
                                            ON IMD.CreatedBy = U1.UserAccountId
                                         LEFT JOIN (SELECT UserAccountId, FirstName || ' ' || LastName as Email FROM Users) U
                                            ON IMD.UserAccountId = U.UserAccountId
                                         LEFT JOIN MeasurementHeaders IMH
                                            ON IMH.MeasurementHeaderId = IMD.MeasurementHeaderId 
                                        LEFT JOIN(SELECT UserAccountId, RoleId FROM Users) R
                                            ON IMH.UserAccountId = R.UserAccountId
                                         LEFT JOIN MeasurementSeverity MS 
                                         ON IMD.Severity = MS.SeverityId and MS.ObjectStatusId = @ObjectStatusId WHERE 1 = 1 ");
                    if (!String.IsNullOrEmpty(userAccountId))
                    {
                        sb.Append(" AND IMH.UserAccountId = @userId ");
                    }
                    if (!String.IsNullOrEmpty(searchText))
                    {
                        query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                        sb.AppendFormat(" AND (IMD.OriginalName LIKE @searchText OR U1.UserName LIKE @searchText OR U.Email LIKE @searchText OR IMH.MeasurementTypeId = @searchText OR IMH.CreatedDate LIKE @searchText OR IMH.ModifiedDate LIKE @searchText OR Ms.Name Like @searchText OR IMD.DeviceType LIKE @searchText) ");
                    }
                    if(measTypes!=null)
                    {
                        sb.Append("AND (");

                        var index = 0;
                        foreach (var measType in measTypes)
                        {
                            ++index;
                            sb.AppendFormat(measType.Equals(MeasurementCategory.Unknown) ? "IMH.MeasurementTypeId <> '{0}' and " :
                            "IMH.MeasurementTypeId = '{0}' {1}", measType, index == measTypes.Count ? "" : " or ");
                        }
                        sb.Append((temparatureUnit != TemparatureUnit.N_A ||
                                   measTypes.Contains(MeasurementCategory.Vibration.ToString()))
                            ? ")AND IMH.MeasurementTypeId <> 'MeasurementStethoscope'"
                            : ")");
                    }
                    // The acoustic arm puts the acoustic group id in the MeasurementHeaderId slot
                    // and uses ModelName for both DisplayName and DeviceType. SystemCreationDate,
                    // Name and MeasurementStyle are left empty. Unlike the other two arms, its
                    // type filter has no stethoscope exclusion.
                    sb.Append(@" UNION SELECT AMD.AcousticMeasurementGroupId AS MeasurementHeaderId,AMG.UserAccountId,R.RoleId,AMD.AcousticMeasurementDetailId,AMG.CreatedDate,AMG.ModifiedDate,AMG.ModifiedBy,AMG.CreatedBy,'0' AS ImpulseCount,
                                                        U.Email as Email,AMG.MeasurementTypeId, AMD.ModelName AS DisplayName, AMD.ModelName AS DeviceType, '' AS Name,
                                                        AMD.Location AS Location,NULL AS FileHash,NULL AS DiskPath, '' AS SystemCreationDate,AMD.Filename AS OriginalName,'' AS Comment,'' AS ProcessingStatusId,
                                                        '' as MeasurementStyle 
                                                                FROM AcousticMeasurementDetail AMD
                                                                LEFT JOIN (SELECT UserAccountId, FirstName || ' ' || LastName as UserName FROM Users) U1 
                                                                    ON AMD.CreatedBy = U1.UserAccountId
                                                                LEFT JOIN (SELECT AcousticMeasurementGroupId,UserAccountId, FirstName || ' ' || LastName as Email FROM Users) U
                                                                    ON AMD.AcousticMeasurementGroupId = U.AcousticMeasurementGroupId
                                                                LEFT JOIN AcousticMeasurementGroup AMG
                                                                    ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId
                                                                LEFT JOIN(SELECT UserAccountId, RoleId FROM Users) R
                                                                    ON AMG.UserAccountId = R.UserAccountId WHERE 1 = 1 ");

                    if (!String.IsNullOrEmpty(userAccountId))
                    {
                        sb.Append(" AND AMG.UserAccountId = @userId ");
                    }

                    if (!String.IsNullOrEmpty(searchText))
                    {
                        query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                        sb.AppendFormat(" AND (AMD.ModelName LIKE @searchText OR U1.UserName LIKE @searchText OR U.Email LIKE @searchText OR AMG.MeasurementTypeId = @searchText OR AMG.CreatedDate LIKE @searchText OR AMG.ModifiedDate LIKE @searchText) ");
                    }

                    if (measTypes != null)
                    {
                        sb.Append("AND (");

                        var index = 0;
                        foreach (var measType in measTypes)
                        {
                            ++index;
                            sb.AppendFormat(measType.Equals(MeasurementCategory.Unknown) ? "AMG.MeasurementTypeId <> '{0}' and " :
                            "AMG.MeasurementTypeId = '{0}' {1}", measType, index == measTypes.Count ? "" : " or ");
                        }
                        sb.Append(")");
                    }
                    query.CommandText = sb.ToString();
                    var reader = ExecuteReader(query);
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                           // Each row is mapped with the requested temperature unit and cast to T.
                           // This branch runs only when T is IMeasurementBaseData.
                           result.Add(ReadReportMeasurementBaseData(reader, temparatureUnit) as T);
                        }
                    }
                    // Returns true even when no rows matched, so an empty page is not reported as
                    // a failure.
                    return true;
                });
            }
            else if (typeof(T) == typeof(IReportMeasurementsBaseData))
            {
                QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));

                    var sb = new StringBuilder();
                    // DISTINCT is needed because joining MeasurementHeaders yields one row per
                    // header of a group. The WHERE clause keeps groups that have a
                    // non-bearing-condition header, or an insulation or acoustic detail whose type
                    // is not bearing condition.
                    sb.Append(@"SELECT Distinct ifnull(rh.ReportId,0) as RGReportId, MG.MeasurementGroupId,mg.name as GroupName, 
                                IFNULL(dt.DisplayDeviceType, '') as DeviceType,mg.processingstatusid,mg.measurementtypeid,mg.objectstatusid from MeasurementGroups MG 
                                Join measurementHeaders MH on MH.MeasurementGroupId=MG.MeasurementGroupId 
                                left join DeviceTypes DT on MG.DeviceType = DT.DisplayDeviceType and DT.ObjectStatusId = @ObjectStatusId 
                                LEFT JOIN 
                                (    
                                SELECT DTR.ReportId,DTR.MeasurementGroupId FROM DataTransferReport DTR
                                        LEFT JOIN
                                        (SELECT SR.ReportId, STG.MeasurementGroupId FROM SavedReports SR
                                        INNER JOIN SelectedTargetGroupsForSavedReport STG ON SR.ReportId = STG.ReportId
                                        LEFT JOIN ReportTypes RT ON SR.ReportTypeId = RT.ReportTypeId
                                         WHERE SR.ReportStatusId <> 'StatusDeleted' AND (SR.GenerateType IS NULL OR SR.GenerateType <> 'ReportPreview')) srm
                                         ON DTR.MeasurementGroupId = srm.MeasurementGroupId) rh on rh.MeasurementGroupId = MG.MeasurementGroupId 
                                WHERE (MH.MeasurementHeaderId IN (SELECT MeasurementHeaderId FROM MeasurementHeaders WHERE MeasurementTypeId <> 'MeasurementBearingCondition') 
                                or MG.MeasurementGroupId IN (SELECT IMH.MeasurementGroupId FROM InsulationMeasurementDetail IMD JOIN MeasurementHeaders IMH ON IMH.MeasurementHeaderId = IMD.MeasurementHeaderId WHERE IMH.MeasurementTypeId <> 'MeasurementBearingCondition') or MG.MeasurementGroupId in (SELECT AMD.AcousticMeasurementGroupId FROM AcousticMeasurementDetail AMD JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId WHERE AMG.MeasurementTypeId <> 'MeasurementBearingCondition')) ");
                    if (!String.IsNullOrEmpty(userAccountId))
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                        sb.Append(" AND MH.UserAccountId = @userId ");
                    }

                    if (!String.IsNullOrEmpty(searchText))
                    {
                        query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                        sb.AppendFormat(" AND (MG.Name LIKE @searchText or IfNULL(dt.DisplayDeviceType, '') LIKE @searchText) ");
                    }
                    // A bound is applied only when the date is not MinValue, not MaxValue and not
                    // the fixed sentinel compared here. The start bound is inclusive.
                    if (startDate != DateTime.MinValue && startDate != DateTime.MaxValue && startDate != new DateTime(1990, 01, 01, 0, 0, 0))
                    {
                        query.Parameters.Add(new SQLiteParameter("@startDate",startDate));
                        sb.AppendFormat(" AND MH.CreatedDate >= @startDate");

                    }
                    if (endDate != DateTime.MinValue && endDate != DateTime.MaxValue && endDate != new DateTime(1990, 01, 01, 0, 0, 0))
                    {
                        // Moving the end bound forward one day makes the end date inclusive. A
                        // midnight end date becomes midnight of the next day, so headers created
                        // at any time on the end day still pass the <= test.
                        endDate = endDate.AddDays(1);
                        query.Parameters.Add(new SQLiteParameter("@endDate",endDate));
                        sb.AppendFormat(" AND MH.CreatedDate <= @endDate");

                    }

                    // Unlike the detail query, the closing parenthesis is written together with
                    // the last type. For types A and B, the text becomes "And
                    // (MH.MeasurementTypeId = 'A'  or MH.MeasurementTypeId = 'B' )".
                    if (measTypes != null)
                    {
                        sb.Append("And  (");

                        var index = 0;
                        foreach (var measType in measTypes)
                        {
                            ++index;
                            if (measType.Equals(MeasurementCategory.Unknown))
                            {
                                break;
                            }
                            sb.AppendFormat("MH.MeasurementTypeId = '{0}' {1}", measType, index == measTypes.Count ? ")" : " or ");
                        }
                    }

                    // Acoustic groups come from their own table and report an empty DeviceType.
                    // They are matched to DataTransferReport through AcousticMeasurementGroupId,
                    // and bearing-condition groups are excluded here as well.
                    sb.Append(@" UNION SELECT Distinct ifnull(rh.ReportId,0) as RGReportId, MG.MeasurementGroupId, mg.name as GroupName, '' AS DeviceType,mg.processingstatusid,mg.measurementtypeid,mg.objectstatusid 
                                from AcousticMeasurementGroup MG 
                                LEFT JOIN 
                                (    
                                SELECT DTR.ReportId,DTR.MeasurementGroupId FROM DataTransferReport DTR
                                        LEFT JOIN
                                        (SELECT SR.ReportId, STG.MeasurementGroupId FROM SavedReports SR
                                        INNER JOIN SelectedTargetGroupsForSavedReport STG ON SR.ReportId = STG.ReportId
                                        LEFT JOIN ReportTypes RT ON SR.ReportTypeId = RT.ReportTypeId
                                         WHERE SR.ReportStatusId <> 'StatusDeleted' AND (SR.GenerateType IS NULL OR SR.GenerateType <> 'ReportPreview')) srm
                                         ON DTR.MeasurementGroupId = srm.MeasurementGroupId) rh on rh.MeasurementGroupId = MG.AcousticMeasurementGroupId 
                                 where MG.MeasurementTypeId <> 'MeasurementBearingCondition'");
                    if (!String.IsNullOrEmpty(userAccountId))
                    {
                        sb.Append(" AND MG.UserAccountId = @userId ");
                    }

                    if (!String.IsNullOrEmpty(searchText))
                    {
                        // @searchText was added in the first arm when the search text is
                        // non-empty, so this arm reuses it by name.
                        sb.AppendFormat(" AND (MG.Name LIKE @searchText) ");
                    }
                    // The acoustic groups take the same date bounds as the first arm, when it set them.
                    if (query.Parameters.Contains("@startDate"))
                    {
                        sb.AppendFormat(" AND MG.CreatedDate >= @startDate");

                    }
                    if (query.Parameters.Contains("@endDate"))
                    {
                        sb.AppendFormat(" AND MG.CreatedDate <= @endDate");
                    }

                    query.CommandText = sb.ToString();
                    var reader = ExecuteReader(query);
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Rows are mapped by ReadMeasurementsBaseData and cast to T, which in
                            // this branch is IReportMeasurementsBaseData.
                            result.Add(ReadMeasurementsBaseData(reader) as T);
                        }
                    }
                    return true;
                });
            }
            
            // startElement and pageSize do not reach either query, so the list holds every row
            // that matched.
            return result;
        }

        /// <summary>
        /// Returns the header with this id, mapped from the first matching row, or null when none
        /// exists.
        /// </summary>
        public IMeasurementHeader GetMeasurementHeaderById(string headerId)
        {
            IMeasurementHeader mH = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@headerId", headerId));
                query.CommandText = "SELECT * FROM MeasurementHeaders WHERE MeasurementHeaderId=@headerId";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    mH = ReadMeasurementHeader(reader);
                    return true;
                }
                return false;
            });
            return mH;
        }

        
        /// <summary>
        /// Collects the ids of regular, insulation and acoustic details whose modification time, in
        /// local time, starts with modifiedDate. Regular and insulation rows must be active at
        /// detail, header and group level. The optional user and type filters apply to all three
        /// arms. The search text filters only the acoustic arm.
        /// </summary>
        public IList<string> GetMeasurementDetailIdsByModifiedDate(string userAccountId,string modifiedDate,string searchText, List<string> _measurementTypeIds, MeasurementCategory category)
        {
            IList<string> measurementDetailIds = new List<string>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                // SQLite's datetime() renders values as "YYYY-MM-DD HH:MM:SS". A date-only prefix
                // followed by % therefore matches every modification on that local day.
                query.Parameters.Add(new SQLiteParameter("@modifiedDate", modifiedDate + "%"));
                var sb = new StringBuilder();

                sb.Append(@"SELECT MD.MeasurementDetailId as MeasurementDetailId FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                      where datetime(MD.ModifiedDate,'localtime') like (@modifiedDate");
                // Each optional condition ends with AND, so the active-status clause that follows
                // always closes the chain correctly, whether or not a user id was given.
                sb.Append(@") AND ");
                if (!String.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    sb.Append(@"  MH.UserAccountId = @userId AND ");
                }

                sb.Append(@" MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                // The formatted type list is reused in all three arms. It is inserted only when at
                // least one type id was given.
                var measTypesForQuery = CommonUtils.FormatValues(_measurementTypeIds);
                if (_measurementTypeIds != null && _measurementTypeIds.Count > 0)
                {
                    sb.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypesForQuery);
                }
                sb.Append(@" UNION ");
                sb.Append(@"SELECT IMD.Id as MeasurementDetailId  
                        FROM InsulationMeasurementDetail IMD 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                        where datetime(IMD.ModifiedDate,'localtime') like (@modifiedDate");
                sb.Append(@") AND ");
                if (!String.IsNullOrEmpty(userAccountId))
                {
                    sb.Append(@" MH.UserAccountId = @userId AND ");
                }
                sb.Append(@" MH.ObjectStatusId=@ObjectStatusId AND IMD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                if (_measurementTypeIds != null && _measurementTypeIds.Count > 0)
                {
                    sb.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypesForQuery);
                }

                sb.Append(@" UNION ");
                // Acoustic details are dated by their group's ModifiedDate, not by their own row.
                // Surveys are LEFT JOINed only so that the search text can match a survey's
                // MeasurementName.
                sb.Append(@"SELECT AMD.AcousticMeasurementDetailId as MeasurementDetailId 
                        FROM AcousticMeasurementDetail AMD 
                        JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId
                        LEFT JOIN AcousticMeasurementSurvey AMS ON AMS.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId
                        where datetime(AMG.ModifiedDate,'localtime') like (@modifiedDate");
                // Unlike the first two arms, this arm closes without a trailing AND, so each
                // following condition starts with AND instead.
                sb.Append(@") ");
                if (!String.IsNullOrEmpty(userAccountId))
                {
                    sb.Append(@" AND AMG.UserAccountId = @userId ");
                }
                if (!String.IsNullOrEmpty(searchText))
                {
                    sb.AppendFormat(" AND (AMS.MeasurementName like @searchText)");
                }
                if (_measurementTypeIds != null && _measurementTypeIds.Count > 0)
                {
                    sb.AppendFormat(" AND AMG.MeasurementTypeId IN ({0}) ", measTypesForQuery);
                }

                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // UNION removes duplicate ids, including duplicates from a detail that has
                    // several surveys.
                    measurementDetailIds.Add(reader.GetString(reader.GetOrdinal("MeasurementDetailId")));
                }
                return true;
            });
            return measurementDetailIds;
        }

        /// <summary>
        /// Returns the measurement group with this id, mapped from the first row by
        /// ReadMeasurement, or null when none exists.
        /// </summary>
        public IMeasurement GetMeasurementGroupByGroupId(string measurementGroupId)
        {
            IMeasurement mG = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@groupId", measurementGroupId));
                query.CommandText = "SELECT * FROM MeasurementGroups WHERE MeasurementGroupId=@groupId";
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        mG = ReadMeasurement(reader);
                        return true;
                    }
                }

                return false;

            });
            return mG;
        }

       

        /// <summary>
        /// Walks from a regular detail to its header and then to its group, and returns that group,
        /// or null when any link in the chain is missing.
        /// </summary>
        public IMeasurement GetMeasurementGroupByDetailId(string detailId)
        {
            IMeasurement mG = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                query.CommandText = @"SELECT MG.* FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId
                      where MD.MeasurementDetailId = @detailId";
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        mG = ReadMeasurement(reader);
                        return true;
                    }
                }

                return false;

            });
            return mG;
        }

        /// <summary>
        /// Returns only the group id for a regular detail. The result is null when no row matches,
        /// and String.Empty when a row exists but the id column is empty. If several rows match,
        /// the last one read wins.
        /// </summary>
        public string GetMeasurementGroupIdByDetailId(string detailId)
        {
            string groupId = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                query.CommandText = @"SELECT MG.MeasurementGroupId FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId
                      where MD.MeasurementDetailId = @detailId";
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        groupId = SafelyGetString(reader,"MeasurementGroupId", String.Empty);
                    }
                    return true;
                }

                return false;

            });
            return groupId;
        }

       
        /// <summary>
        /// Same lookup as GetMeasurementGroupIdByDetailId, but it starts from an insulation detail,
        /// whose key column is Id.
        /// </summary>
        private string GetMeasurementGroupIdByInsulationDetailId(string detailid)
        {
            string groupId = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailid));
                query.CommandText = @"SELECT MG.MeasurementGroupId FROM InsulationMeasurementDetail IMD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId
                      where IMD.Id = @detailId";
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        groupId = SafelyGetString(reader, "MeasurementGroupId", String.Empty);
                    }
                    return true;
                }

                return false;

            });
            return groupId;
        }

       
        /// <summary>
        /// Returns one page of measurement groups reached through their details and headers. The
        /// filters are optional: owner, active status at all three levels, a single group id, and a
        /// search over detail file name or severity. GROUP BY reduces the result to one row per
        /// group.
        /// </summary>
        public IList<IMeasurement> GetAllMeasurementGroupsByUserId(string userAccountId, bool showActiveOnly, SortType sortOrder,string searchText, int startElement, int pageSize, string measGroupId = null)
        {
            IList<IMeasurement> mGs = new List<IMeasurement>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                // @measGroupId is always added, even when null. It affects the query only when the
                // group-id clause is appended.
                query.Parameters.Add(new SQLiteParameter("@measGroupId", measGroupId));
                query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                query.Parameters.Add(new SQLiteParameter("@fromRecord")
                {
                    DbType = DbType.Int16,
                    Value = startElement
                });
                query.Parameters.Add(new SQLiteParameter("@toRecord")
                {
                    DbType = DbType.Int16,
                    Value = pageSize
                });

                var sb = new StringBuilder();
                sb.Append(@"SELECT MG.* FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId ");
                if (!String.IsNullOrEmpty(userAccountId))
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                    sb.Append(@" WHERE MH.UserAccountId = @userId");
                }

                if (showActiveOnly)
                {
                    sb.Append(@" AND MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                }
                if (measGroupId != null)
                {
                    sb.Append(@" AND MG.MeasurementGroupId=@measGroupId");
                }
                if (!String.IsNullOrEmpty(searchText))
                {
                    sb.AppendFormat(" AND (MD.OriginalName like @searchText or MD.Severity like @searchText)");
                }
                sb.Append(" GROUP BY MG.MeasurementGroupId");
                // SortType.OldestToNewest and the default both order newest first. Descending orders
                // oldest first.
                switch (sortOrder)
                {
                    case SortType.OldestToNewest:
                        sb.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                    case SortType.NewestToOldest:
                        sb.Append(" ORDER BY MD.CreatedDate");
                        break;
                    default:
                        sb.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                }

                // SQLite reads "LIMIT a,b" as offset a and row count b. A startElement of 20 with
                // a pageSize of 10 returns the 21st through 30th groups in the chosen order.
                sb.Append(@" LIMIT @fromRecord,@toRecord");

                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        mGs.Add(ReadMeasurement(reader));
                    }
                }
                return true;

            });
            return mGs;
        }

        /// <summary>
        /// Like GetAllMeasurementGroupsByUserId, but the owner is always required. A group
        /// qualifies when its header, the group itself or any of its details carries the given data
        /// status. There is no search-text filter.
        /// </summary>
        public IList<IMeasurement> GetAllMeasurementGroupsByUserIdAndStatus(string userAccountId, bool showActiveOnly, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, string measGroupId = null)
        {
            IList<IMeasurement> mGs = new List<IMeasurement>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                query.Parameters.Add(new SQLiteParameter("@measGroupId", measGroupId));
                query.Parameters.Add(new SQLiteParameter("@fromRecord")
                {
                    DbType = DbType.Int16,
                    Value = startElement
                });
                query.Parameters.Add(new SQLiteParameter("@toRecord")
                {
                    DbType = DbType.Int16,
                    Value = pageSize
                });
                var sb = new StringBuilder();
                sb.Append(@"SELECT MG.* FROM MeasurementDetails MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId
                      WHERE 
                        MH.UserAccountId=@userId and (MH.DataStatusId=@DataStatusId or MG.DataStatusId=@DataStatusId or MD.DataStatusId =@DataStatusId)");

                // The active-status test is wrapped in parentheses so it stays a single condition
                // after the status OR test that comes before it.
                if (showActiveOnly)
                {
                    sb.Append(@" AND (MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId)");
                }
                if (measGroupId != null)
                {
                    sb.Append(@" AND MG.MeasurementGroupId=@measGroupId");
                }

                sb.Append(" GROUP BY MG.MeasurementGroupId");
                switch (sortOrder)
                {
                    case SortType.OldestToNewest:
                        sb.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                    case SortType.NewestToOldest:
                        sb.Append(" ORDER BY MD.CreatedDate");
                        break;
                    default:
                        sb.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                }

                // Same paging as the other group listing: @fromRecord is the offset and @toRecord
                // is the page length.
                sb.Append(@" LIMIT @fromRecord,@toRecord");

                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        mGs.Add(ReadMeasurement(reader));
                    }
                }
                return true;

            });
            return mGs;
        }
 
        /// <summary>
        /// Returns every header owned by the user, of any object or data status.
        /// </summary>
        public IEnumerable<IMeasurementHeader> GetAllMeasurementHeadersByUser(string userId)
        {
            List<IMeasurementHeader> headers = new List<IMeasurementHeader>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = "SELECT * FROM MeasurementHeaders WHERE UserAccountId=@userId";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    headers.Add(ReadMeasurementHeader(reader));
                }
                return true;
            });
            return headers;
        }

        /// <summary>
        /// Returns every header in the group, of any object or data status.
        /// </summary>
        public IList<IMeasurementHeader> GetAllMeasurementHeadersByGroupId(string measGroupId)
        {
            var headers = new List<IMeasurementHeader>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measGroupId", measGroupId));
                query.CommandText = "SELECT * FROM MeasurementHeaders WHERE MeasurementGroupId=@measGroupId";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    headers.Add(ReadMeasurementHeader(reader));
                }
                return true;
            });
            return headers;
        }

        /// <summary>
        /// Returns headers in the group where either the header or one of its details has the given
        /// data status.
        /// </summary>
        public IList<IMeasurementHeader> GetAllMeasurementHeadersByGroupIdAndStatus(string measGroupId, LocalDataStatus status)
        {
            var headers = new List<IMeasurementHeader>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measGroupId", measGroupId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                // The inner join drops headers that have no details. DISTINCT keeps one copy of a
                // header when several of its details match.
                query.CommandText = "Select distinct MH.* from MeasurementHeaders MH JOIN MeasurementDetails MD ON MH.MeasurementHeaderId = MD.MeasurementHeaderId WHERE MH.MeasurementGroupId = @measGroupId and (MH.DataStatusId = @DataStatusId or MD.DataStatusId = @DataStatusId)";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    headers.Add(ReadMeasurementHeader(reader));
                }
                return true;
            });
            return headers;
        }

        /// <summary>
        /// Returns every detail under the header, of any status, each mapped by
        /// ReadMeasurementDetail.
        /// </summary>
        public IList<IMeasurementDetail> GetAllMeasurementDetailsByHeader(string headerId)
        {
            IList<IMeasurementDetail> measDetails = new List<IMeasurementDetail>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@headerId", headerId));
                query.CommandText = "SELECT * FROM MeasurementDetails WHERE MeasurementHeaderId=@headerId";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measDetails.Add(ReadMeasurementDetail(reader));
                }
                return true;
            });
            return measDetails;
        }

        /// <summary>
        /// Returns (ModelName, DeviceType) pairs for the given detail ids, looked up in the
        /// regular, insulation and acoustic detail tables. The same ids are tried against all three
        /// tables. UNION drops repeated pairs, so the result can be shorter than the input, and its
        /// order is not tied to the input order.
        /// </summary>
        public IList<Tuple<string,string>> GetMeasurementDetailModelNameDeviceType(IList<string> detailIds)
        {
            IList<Tuple<string, string>> deviceNameTypeTuple = new List<Tuple<string, string>>();
            QueryDatabaseWithNewConnection(query =>
            {
                var parameterNames = new List<string>();
                // One parameter is made per id, @detailId0 to @detailIdN-1, and the same names are
                // reused in all three IN lists.
                for (var i = 0; i < detailIds.Count; i++)
                {
                    var parameterName = "@detailId" + i;
                    query.Parameters.Add(new SQLiteParameter(parameterName, detailIds[i]));
                    parameterNames.Add(parameterName);
                }

                var sb = new StringBuilder();
                sb.Append(@"SELECT ModelName, DeviceType FROM MeasurementDetails where MeasurementDetailId IN (");
                foreach (var id in parameterNames)
                {
                    sb.Append(id);
                    sb.Append(",");
                }

                // The trailing comma is trimmed only when at least one id was written. With no
                // ids, no comma exists and nothing is removed.
                if (detailIds.Count > 0)
                {
                    //Removes extra comma at the end.
                    sb.Remove(sb.Length - 1, 1); 
                }
                sb.Append(@")");

                sb.Append(@" UNION ");
                
                sb.Append(@"SELECT ModelName, DeviceType FROM InsulationMeasurementDetail where Id IN (");
                foreach (var id in parameterNames)
                {
                    sb.Append(id);
                    sb.Append(@",");
                }

                if (detailIds.Count > 0)
                {
                    //Removes extra comma at the end.
                    sb.Remove(sb.Length - 1, 1); 
                }
                sb.Append(@")");

                sb.Append(@" UNION ");
                
                
                // Acoustic details have no separate device type, so ModelName fills both columns
                // of the pair.
                sb.Append(@"SELECT ModelName, ModelName as DeviceType FROM AcousticMeasurementDetail where AcousticMeasurementDetailId IN (");
                foreach (var id in parameterNames)
                {
                    sb.Append(id);
                    sb.Append(@",");
                }

                if (detailIds.Count > 0)
                {
                    //Removes extra comma at the end.
                    sb.Remove(sb.Length - 1, 1); 
                }
                sb.Append(@")");


                query.CommandText = sb.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // Each pair is read through SafelyGetString. The first item is the model name
                    // and the second is the device type.
                    deviceNameTypeTuple.Add(Tuple.Create(SafelyGetString(reader, "ModelName"), SafelyGetString(reader, "DeviceType")));
                }
                return true;
            });
            return deviceNameTypeTuple;
        }
    }
}
