/*
 * Builds and runs paged SQLite queries that list measurements, merging thermal image, insulation
 * (Cnx) and acoustic measurement tables into one UNION result that can be limited to the logged-in
 * user. GetTableData serves the measurement list. It adds search, date-range and asset or
 * container sorting, then maps each row through ReadMeasurementData. For template models it hands
 * off to MeasurementListTemplateSpecificationService instead. GetReportTableData builds a leaner
 * union for report selection, tags each row with its source Type and maps rows through
 * ReadMeasurementDataForReport. Both take the login account from UserManagementService and the
 * default object-status id from _enumMappingService, and fill a list captured from the enclosing
 * method inside the SQLiteSession command callback.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using Catel;
using ZenmeRex.DevExpressTemplates;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Data.Default
{

    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        #region Methods
        /// <summary>
        /// Returns one page of measurements for the list view, mapped to T. How the page is
        /// produced depends on whether the model is a plain virtualization model or a template
        /// model; any other model yields an empty list.
        /// </summary>
        public IList<T> GetTableData<T>(IBaseVirtualizationFrameworkModelEntity model, string startDate, string endDate, TemparatureUnit temparatureUnit) where T : class
        {
            // Filled inside the command callback through the closure, so the callback's own return
            // value does not carry the rows.
            IList<T> result = new List<T>();
            var measTypes = new List<string>();
            // The account is read once and shared by all three SELECT parts, so every part applies
            // the same user restriction.
            UserAccount userAccount = this.UserManagementService.GetLoginAccountInformation();
            string userAccountId = null;
            // userAccountId stays null unless an account exists with a positive id. When it is
            // null no user clause is appended to any part, and rows of every account are listed.
            if (userAccount != null && userAccount.UserAccountId > 0)
            {
                userAccountId = userAccount.UserAccountId.ToString();
            }
            // The model's values are copied into locals before the callback runs; the lambda reads
            // these copies when building the SQL.
            var searchText = model.SearchText;
            var startElement = model.StartElement;
            var pageSize = model.PageSize;
            var sortOrder = model.SortOrder;

            if (model is IVirtualizationFrameworkModelEntity)
            {
                // All parameters and SQL text are built on the single command the session
                // supplies. A parameter declared once here can therefore be referenced by every
                // SELECT in the union.
                SQLiteSession.Instance.DbCommandExtension(query =>
                {
                    // Each table's ObjectStatusId is compared with the id mapped from
                    // ObjectStatus.Default, so only rows in that status are listed.
                    query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", this._enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Default)));
                    // The search text is wrapped for a contains match, so "pump" binds as
                    // "%pump%". The parameter is only referenced in the SQL when the search text
                    // is non-empty.
                    query.Parameters.Add(new SQLiteParameter("@searchText", "%" + searchText + "%"));
                    // SQLite reads LIMIT a,b as offset a and row count b, so @fromRecord is the
                    // number of rows skipped and @toRecord the page size, both typed Int16.
                    query.Parameters.Add(new SQLiteParameter("@fromRecord") { DbType = DbType.Int16, Value = startElement });
                    query.Parameters.Add(new SQLiteParameter("@toRecord") { DbType = DbType.Int16, Value = pageSize });

                    StringBuilder strBuilder = new StringBuilder();

                    // The column shape of the first SELECT follows the sort order. The asset sort
                    // adds AssetAdminDesc through an inner join to Assets and keeps only rows with
                    // FcCloudMeasurement = '1'. Each part of a UNION must return the same number
                    // of columns, so the later parts pick the same shape from the same sortOrder
                    // and use '' placeholders for columns their tables lack.
                    if(sortOrder == SortType.ByAssetNameAscending)
                    {
                        strBuilder.Append(@"SELECT MG.MeasurementGroupId as MeasurementGroupId, MD.CaptureDate as CaptureDate, MH.MeasurementTypeId, MD.Preview, MD.MeasurementDetailId, MD.OriginalName as OriginalName, MD.AssetDescription, MD.AssetContainerDescription,MD.AssetId, 
                        '' as Id, '' as TestDuration, '' as CPR_DisplayValue, '' as CPR_Magnitude, '' as CPR_Unit, MD.ModelName as ModelName,
                        '' as CSR_DisplayValue, '' as CSR_Magnitude, '' as CSR_Unit, '' as CTR_DisplayValue, '' as CTR_Magnitude, '' as CTR_Unit, MD.FcCloudMeasurement as FcCloudMeasurement,
                        TP.CelsiusPreview as CelsiusPreview,TP.FahrenheitPreview as FahrenheitPreview,TP.KelvinPreview as KelvinPreview,MD.MeasurementFilePath
                        , A.AdminDesc as AssetAdminDesc
                        FROM MeasurementDetails MD LEFT JOIN  ThermalImagePreviewDetails TP ON TP.MeasurementDetailId = MD.MeasurementDetailId 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                        JOIN Assets A ON A.AssetId = MD.AssetId WHERE FcCloudMeasurement ='1' AND "                                                                                              
                            );
                    }
                    else if(sortOrder == SortType.ByContainerNameAscending)
                    {
                        // The container shape adds AssetAdminDesc, ContainerDesc and ContainerId.
                        // Because Assets and AssetContainers are inner joins, measurements with no
                        // matching asset or container are left out of this view.
                        strBuilder.Append(@"SELECT MG.MeasurementGroupId as MeasurementGroupId, MD.CaptureDate as CaptureDate, MH.MeasurementTypeId, MD.Preview, MD.MeasurementDetailId, MD.OriginalName as OriginalName, MD.AssetDescription, MD.AssetContainerDescription,MD.AssetId, 
                        '' as Id, '' as TestDuration, '' as CPR_DisplayValue, '' as CPR_Magnitude, '' as CPR_Unit, MD.ModelName as ModelName,
                        '' as CSR_DisplayValue, '' as CSR_Magnitude, '' as CSR_Unit, '' as CTR_DisplayValue, '' as CTR_Magnitude, '' as CTR_Unit, MD.FcCloudMeasurement as FcCloudMeasurement,
                        TP.CelsiusPreview as CelsiusPreview,TP.FahrenheitPreview as FahrenheitPreview,TP.KelvinPreview as KelvinPreview,MD.MeasurementFilePath
                        , A.AdminDesc as AssetAdminDesc
                        , AC.AdminDesc as ContainerDesc, AC.ContainerId as ContainerId
                        FROM MeasurementDetails MD LEFT JOIN  ThermalImagePreviewDetails TP ON TP.MeasurementDetailId = MD.MeasurementDetailId
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                        JOIN Assets A ON A.AssetId = MD.AssetId
                        JOIN AssetContainers AC ON AC.ContainerId = A.ContainerId WHERE FcCloudMeasurement ='1' AND "
                            );
                    }
                    else
                    {
                        // In the default shape there is no asset join and no FcCloudMeasurement
                        // filter. The text ends in WHERE, so the clauses that follow must form a
                        // complete predicate.
                        strBuilder.Append(@"SELECT MG.MeasurementGroupId as MeasurementGroupId, MD.CaptureDate as CaptureDate, MH.MeasurementTypeId, MD.Preview, MD.MeasurementDetailId, MD.OriginalName as OriginalName, MD.AssetDescription, MD.AssetContainerDescription,MD.AssetId, 
                        '' as Id, '' as TestDuration, '' as CPR_DisplayValue, '' as CPR_Magnitude, '' as CPR_Unit, MD.ModelName as ModelName,
                        '' as CSR_DisplayValue, '' as CSR_Magnitude, '' as CSR_Unit, '' as CTR_DisplayValue, '' as CTR_Magnitude, '' as CTR_Unit, MD.FcCloudMeasurement as FcCloudMeasurement,
                        TP.CelsiusPreview as CelsiusPreview,TP.FahrenheitPreview as FahrenheitPreview,TP.KelvinPreview as KelvinPreview,MD.MeasurementFilePath
                        FROM MeasurementDetails MD LEFT JOIN  ThermalImagePreviewDetails TP ON TP.MeasurementDetailId = MD.MeasurementDetailId 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId WHERE "
                            );
                    }
                    // Every optional clause that comes before the status filter ends in AND, so
                    // whatever comes next still completes a valid predicate.
                    if (!string.IsNullOrEmpty(userAccountId))
                    {
                        // @userId is added to the command only here. The insulation and acoustic
                        // parts reuse it by name.
                        query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                        strBuilder.Append(" MH.UserAccountId = @userId AND ");
                    }


                    // A non-empty search has three forms. A lone "_" is matched literally. Text
                    // found in NOSEVERITY, compared in upper case, also admits rows whose Severity
                    // is null. Any other text is a contains match on OriginalName or Severity.
                    if (!string.IsNullOrEmpty(searchText))
                    {
                        //22155  - Severity search within measurement list screen gives wrong data
                        if (searchText == "_")
                        {
                            // "_" is LIKE's single-character wildcard. Escaping it with '/' turns
                            // the pattern into '%/_%', which matches only names or severities that
                            // contain a real underscore. Since searchText is exactly "_" here, the
                            // formatted text is fixed.
                            strBuilder.AppendFormat(@" (MD.OriginalName like '%/{0}%' ESCAPE '/' or MD.Severity like '%/{0}%' ESCAPE '/')", searchText);
                        }
                        else if (NOSEVERITY.Contains(searchText.ToUpperInvariant()))
                        {
                            // 24923 AMR ARS When search param was NONE then the data is not shown 
                            strBuilder.Append(@" (MD.OriginalName like @searchText or MD.Severity like @searchText or MD.Severity  ISNULL)");
                        }
                        else
                        {
                            // A plain search matches either the name or the severity, so a
                            // severity word finds measurements whose names do not contain it.
                            strBuilder.Append(@" (MD.OriginalName like @searchText or MD.Severity like @searchText)");
                        }
                        // With a search, the status filters follow the search predicate and are
                        // joined to it by AND. Without one they follow the WHERE or user clause
                        // directly.
                        strBuilder.Append(" AND MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                    }
                    else
                    {
                        strBuilder.Append(" MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");
                    }

                    string measTypesList = string.Empty;
                    if (measTypes != null && measTypes.Count > 0)
                    {
                        measTypesList = CommonUtils.FormatValues(measTypes);
                        strBuilder.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypesList);
                    }

                    // The date filter is switched on by the model's StartDate and EndDate both
                    // being non-empty, but it binds the method's startDate and endDate arguments,
                    // with null bound as an empty string. Both ends of the range are inclusive.
                    if (!string.IsNullOrEmpty(model.StartDate) && !string.IsNullOrEmpty(model.EndDate))
                    {
                        query.Parameters.Add(new SQLiteParameter("@startDate", startDate ?? string.Empty));
                        query.Parameters.Add(new SQLiteParameter("@endDate", endDate ?? string.Empty));
                        strBuilder.Append(" AND MD.CaptureDate >= @startDate AND MD.CaptureDate <= @endDate ");
                    }

                    // UNION, not UNION ALL, also drops rows that are identical in every column
                    // across the combined parts.
                    strBuilder.Append(" UNION ");

                    if (sortOrder == SortType.ByAssetNameAscending)
                    {
                        // The insulation part leaves the preview, file path and measurement type
                        // columns blank, uses ReadingTag as OriginalName, and fills the CPR_, CSR_
                        // and CTR_ columns from the three Cnx tables. Because those are LEFT
                        // JOINs, a reading that lacks a level still appears, with NULLs in that
                        // level's columns.
                        strBuilder.Append(@" SELECT MG.MeasurementGroupId as MeasurementGroupId, IMD.CaptureDate as CaptureDate, '' as MeasurementTypeId, '' as Preview, '' as MeasurementDetailId, IMD.ReadingTag as OriginalName, IMD.AssetDescription, IMD.AssetContainerDescription,IMD.AssetId, 
                        IMD.Id, IMD.TestDuration, CPR.DisplayValue as CPR_DisplayValue, CPR.Magnitude as CPR_Magnitude, CPR.Unit as CPR_Unit, IMD.ModelName as ModelName,
                        CSR.DisplayValue as CSR_DisplayValue, CSR.Magnitude as CSR_Magnitude, CSR.Unit as CSR_Unit, CTR.DisplayValue as CTR_DisplayValue, CTR.Magnitude as CTR_Magnitude, CTR.Unit as CTR_Unit, '' as FcCloudMeasurement,
                        '' as CelsiusPreview,'' as FahrenheitPreview,'' as KelvinPreview,'' as MeasurementFilePath
                        , A.AdminDesc as AssetAdminDesc 
                        FROM InsulationMeasurementDetail IMD 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID
                        LEFT JOIN CnxSecondaryMeasurement CSR ON CSR.CnxMeasurementDetailId = IMD.ID
                        LEFT JOIN CnxTertiaryMeasurement CTR ON CTR.CnxMeasurementDetailId = IMD.ID 
                        JOIN Assets A On A.AssetId = IMD.AssetId  WHERE FcCloudMeasurement ='1' AND "
                            );
                    }
                    else if (sortOrder == SortType.ByContainerNameAscending)
                    {
                        // This is the insulation counterpart of the container shape. It keeps
                        // AssetAdminDesc, ContainerDesc and ContainerId in the same positions as
                        // the first SELECT so that the union lines up.
                        strBuilder.Append(@"SELECT MG.MeasurementGroupId as MeasurementGroupId, IMD.CaptureDate as CaptureDate, '' as MeasurementTypeId, '' as Preview, '' as MeasurementDetailId, IMD.ReadingTag as OriginalName, IMD.AssetDescription, IMD.AssetContainerDescription,IMD.AssetId, 
                        IMD.Id, IMD.TestDuration, CPR.DisplayValue as CPR_DisplayValue, CPR.Magnitude as CPR_Magnitude, CPR.Unit as CPR_Unit, IMD.ModelName as ModelName,
                        CSR.DisplayValue as CSR_DisplayValue, CSR.Magnitude as CSR_Magnitude, CSR.Unit as CSR_Unit, CTR.DisplayValue as CTR_DisplayValue, CTR.Magnitude as CTR_Magnitude, CTR.Unit as CTR_Unit, '' as FcCloudMeasurement,
                        '' as CelsiusPreview,'' as FahrenheitPreview,'' as KelvinPreview,'' as MeasurementFilePath
                        , A.AdminDesc as AssetAdminDesc
                        , AC.AdminDesc as ContainerDesc, AC.ContainerId as ContainerId 
                        FROM InsulationMeasurementDetail IMD 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID
                        LEFT JOIN CnxSecondaryMeasurement CSR ON CSR.CnxMeasurementDetailId = IMD.ID
                        LEFT JOIN CnxTertiaryMeasurement CTR ON CTR.CnxMeasurementDetailId = IMD.ID 
                        JOIN Assets A On A.AssetId = IMD.AssetId
                        JOIN AssetContainers AC ON AC.ContainerId = A.ContainerId WHERE  FcCloudMeasurement ='1' AND "
                            );
                    }
                    else
                    {
                        // The default insulation shape has no asset join and no FcCloudMeasurement
                        // condition, matching the default thermal shape column for column.
                        strBuilder.Append(@" SELECT MG.MeasurementGroupId as MeasurementGroupId, IMD.CaptureDate as CaptureDate, '' as MeasurementTypeId, '' as Preview, '' as MeasurementDetailId, IMD.ReadingTag as OriginalName, IMD.AssetDescription, IMD.AssetContainerDescription,IMD.AssetId, 
                        IMD.Id, IMD.TestDuration, CPR.DisplayValue as CPR_DisplayValue, CPR.Magnitude as CPR_Magnitude, CPR.Unit as CPR_Unit, IMD.ModelName as ModelName,
                        CSR.DisplayValue as CSR_DisplayValue, CSR.Magnitude as CSR_Magnitude, CSR.Unit as CSR_Unit, CTR.DisplayValue as CTR_DisplayValue, CTR.Magnitude as CTR_Magnitude, CTR.Unit as CTR_Unit, '' as FcCloudMeasurement,
                        '' as CelsiusPreview,'' as FahrenheitPreview,'' as KelvinPreview,'' as MeasurementFilePath 
                        FROM InsulationMeasurementDetail IMD 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID
                        LEFT JOIN CnxSecondaryMeasurement CSR ON CSR.CnxMeasurementDetailId = IMD.ID
                        LEFT JOIN CnxTertiaryMeasurement CTR ON CTR.CnxMeasurementDetailId = IMD.ID WHERE "
                            );
                    }

                    // This reuses the @userId parameter declared for the first part.
                    if (!string.IsNullOrEmpty(userAccountId))
                    {
                        strBuilder.Append(" MH.UserAccountId = @userId AND ");
                    }

                    // Here the status filter comes before the search, so the search clauses below
                    // start with AND, unlike the thermal part where the search comes first.
                    strBuilder.Append(" MH.ObjectStatusId=@ObjectStatusId AND IMD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId");

                    if (!string.IsNullOrEmpty(searchText))
                    {
                        // Only ReadingTag is searched in insulation rows. There is no severity
                        // column, so the NOSEVERITY case has no equivalent here.
                        if (searchText == "_")
                        {
                            strBuilder.AppendFormat(@" AND (IMD.ReadingTag like '%/{0}%' ESCAPE '/')", searchText);
                        }
                        else
                        {
                            strBuilder.Append(" AND (IMD.ReadingTag like @searchText)");
                        }
                    }

                    if (measTypes != null && measTypes.Count > 0)
                    {
                        strBuilder.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypesList);
                    }

                    // The same @startDate and @endDate values are applied to the insulation
                    // capture date.
                    if (!string.IsNullOrEmpty(model.StartDate) && !string.IsNullOrEmpty(model.EndDate))
                    {
                        strBuilder.Append(" AND IMD.CaptureDate >= @startDate AND IMD.CaptureDate <= @endDate ");
                    }

                    strBuilder.Append(" UNION ");

                    // The acoustic part has no measurement group, so that column is blank.
                    // SurveyDate stands in as CaptureDate and MeasurementName as OriginalName, so
                    // the date and name sorts order acoustic rows by survey date and measurement
                    // name.
                    if (sortOrder == SortType.ByAssetNameAscending)
                    {
                        strBuilder.Append(@" SELECT '' as MeasurementGroupId, AMS.SurveyDate as CaptureDate, '' as MeasurementTypeId, 
                        AMD.Preview as Preview, AMD.AcousticMeasurementDetailId as MeasurementDetailId, AMS.MeasurementName as OriginalName, 
						AMG.AssetDescription, '' as AssetContainerDescription, AMG.AssetId, 
						'' as Id, '' as TestDuration, '' as CPR_DisplayValue, '' as CPR_Magnitude, '' as CPR_Unit,
						AMD.ModelName as ModelName,
						'' as CSR_DisplayValue, '' as CSR_Magnitude, '' as CSR_Unit, '' as CTR_DisplayValue, '' as CTR_Magnitude, '' as CTR_Unit, AMD.FcCloudMeasurement as FcCloudMeasurement,
                        '' as CelsiusPreview,'' as FahrenheitPreview,'' as KelvinPreview,'' as MeasurementFilePath
                        , A.AdminDesc as AssetAdminDesc 
                        FROM AcousticMeasurementDetail AMD 
                        JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId
                        JOIN AcousticMeasurementSurvey AMS ON AMD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId 
                        JOIN Assets A ON A.AssetId = AMG.AssetId WHERE FcCloudMeasurement ='1' AND "
                            );
                    }
                    else if (sortOrder == SortType.ByContainerNameAscending)
                    {
                        // This is the acoustic container shape. AssetContainerDescription stays
                        // blank even though the container is joined, while ContainerDesc carries
                        // the container text used for sorting.
                        strBuilder.Append(@"SELECT '' as MeasurementGroupId, AMS.SurveyDate as CaptureDate, '' as MeasurementTypeId, 
                        AMD.Preview as Preview, AMD.AcousticMeasurementDetailId as MeasurementDetailId, AMS.MeasurementName as OriginalName, 
						AMG.AssetDescription, '' as AssetContainerDescription, AMG.AssetId, 
						'' as Id, '' as TestDuration, '' as CPR_DisplayValue, '' as CPR_Magnitude, '' as CPR_Unit,
						AMD.ModelName as ModelName,
						'' as CSR_DisplayValue, '' as CSR_Magnitude, '' as CSR_Unit, '' as CTR_DisplayValue, '' as CTR_Magnitude, '' as CTR_Unit, AMD.FcCloudMeasurement as FcCloudMeasurement,
                        '' as CelsiusPreview,'' as FahrenheitPreview,'' as KelvinPreview,'' as MeasurementFilePath
                        , A.AdminDesc as AssetAdminDesc
                        , AC.AdminDesc as ContainerDesc, AC.ContainerId as ContainerId
                        FROM AcousticMeasurementDetail AMD 
                        JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId
                        JOIN AcousticMeasurementSurvey AMS ON AMD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId 
                        JOIN Assets A ON A.AssetId = AMG.AssetId
                        JOIN AssetContainers AC ON AC.ContainerId = A.ContainerId WHERE FcCloudMeasurement ='1' AND"
                            );
                    }
                    else
                    {
                        // The default acoustic shape joins only the group and survey tables, so no
                        // asset row is needed for an acoustic measurement to appear.
                        strBuilder.Append(@" SELECT '' as MeasurementGroupId, AMS.SurveyDate as CaptureDate, '' as MeasurementTypeId, 
                        AMD.Preview as Preview, AMD.AcousticMeasurementDetailId as MeasurementDetailId, AMS.MeasurementName as OriginalName, 
						AMG.AssetDescription, '' as AssetContainerDescription, AMG.AssetId, 
						'' as Id, '' as TestDuration, '' as CPR_DisplayValue, '' as CPR_Magnitude, '' as CPR_Unit,
						AMD.ModelName as ModelName,
						'' as CSR_DisplayValue, '' as CSR_Magnitude, '' as CSR_Unit, '' as CTR_DisplayValue, '' as CTR_Magnitude, '' as CTR_Unit, AMD.FcCloudMeasurement as FcCloudMeasurement,
                        '' as CelsiusPreview,'' as FahrenheitPreview,'' as KelvinPreview,'' as MeasurementFilePath 
                        FROM AcousticMeasurementDetail AMD 
                        JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId
                        JOIN AcousticMeasurementSurvey AMS ON AMD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId WHERE "
                            );
                    }
                    // User ownership for acoustic rows is taken from the acoustic group, not from
                    // a measurement header.
                    if (!string.IsNullOrEmpty(userAccountId))
                    {
                        strBuilder.Append(" AMG.UserAccountId = @userId AND ");
                    }

                    // Only the acoustic group's status is checked. The detail and survey rows are
                    // not filtered by ObjectStatusId.
                    strBuilder.Append(" AMG.ObjectStatusId=@ObjectStatusId ");

                    // The search on acoustic rows looks only at MeasurementName, using the same
                    // literal-underscore handling as the other parts.
                    if (!string.IsNullOrEmpty(searchText))
                    {
                        if (searchText == "_")
                        {
                            strBuilder.AppendFormat(@"AND (AMS.MeasurementName like '%/{0}%' ESCAPE '/' )", searchText);
                        }
                        else
                        {
                            strBuilder.Append(" AND (AMS.MeasurementName like @searchText)");
                        }
                    }

                    if (measTypes != null && measTypes.Count > 0)
                    {
                        strBuilder.AppendFormat(" AND AMG.MeasurementTypeId IN ({0}) ", measTypesList);
                    }

                    if (!string.IsNullOrEmpty(model.StartDate) && !string.IsNullOrEmpty(model.EndDate))
                    {
                        // Acoustic rows are bounded by survey date against the same inclusive
                        // range.
                        strBuilder.Append(" AND AMS.SurveyDate >= @startDate AND AMS.SurveyDate <= @endDate ");
                    }

                    // ORDER BY after the last SELECT sorts the whole union, and its names resolve
                    // to the column aliases of the first SELECT. That is why every part keeps the
                    // same aliases in the same positions.
                    switch (sortOrder)
                    {
                        case SortType.ByDateDescending:
                            {
                                strBuilder.Append(" ORDER BY CaptureDate desc");
                                break;
                            }
                        case SortType.ByDate:
                            {
                                strBuilder.Append(" ORDER BY CaptureDate");
                                break;
                            }
                        case SortType.ByNameDescending:
                            {
                                strBuilder.Append(" ORDER BY OriginalName COLLATE NOCASE desc");
                                break;
                            }
                        case SortType.ByName:
                            {
                                strBuilder.Append(" ORDER BY OriginalName COLLATE NOCASE");
                                break;
                            }
                        // AssetAdminDesc exists only in the asset shape, which was chosen from
                        // this same sortOrder, so the sort column is always present.
                        case SortType.ByAssetNameAscending: 
                            {
                                strBuilder.Append(" ORDER BY AssetAdminDesc COLLATE NOCASE");
                                break;
                            }
                        // ContainerDesc exists only in the container shape. COLLATE NOCASE makes
                        // the ordering ignore ASCII case, so "pump" and "Pump" sort together.
                        case SortType.ByContainerNameAscending:
                            {
                                strBuilder.Append(" ORDER BY ContainerDesc COLLATE NOCASE");
                                break;
                            }
                        // Any other sort value gets the newest capture date first, the same order
                        // as ByDateDescending.
                        default:
                            {
                                strBuilder.Append(" ORDER BY CaptureDate desc");
                                break;
                            }
                    }
                    // The limit applies after sorting, so it pages the combined list. For example,
                    // a StartElement of 40 and a PageSize of 20 return rows 41 to 60 of the
                    // merged, ordered result.
                    strBuilder.Append(" LIMIT @fromRecord,@toRecord");
                    query.CommandText = strBuilder.ToString();


                    // The reader is disposed when the block ends. A null reader or an empty result
                    // leaves the list empty.
                    using (DbDataReader reader = this.ExecuteReader(query))
                    {
                        if (reader != null && reader.HasRows)
                        {

                            while (reader.Read())
                            {
                                // Each row is mapped by ReadMeasurementData, which receives the
                                // requested temperature unit. Rows it maps to null are skipped.
                                var data = this.ReadMeasurementData(reader, temparatureUnit);
                                if (data != null)
                                {
                                    result.Add(data as T);
                                }
                            }
                        }
                    }

                    // The callback reports success to the session. The rows themselves reach the
                    // caller through the captured result list.
                    return true;
                });
            }
            else if (model is IVirtualizationFrameworkTemplateModelEntity)
            {
                // Template models are not read from SQL here. They are produced by the template
                // specification service.
                var authInfo = VirtualizationFrameworkUtils.LocalAuthInfo.Instance;
                var isNonLocal = false;
                if (!authInfo.HasAuthInfo)
                {
                    // isNonLocal is true whenever the local auth info holds no credentials, and is
                    // passed through to the service unchanged.
                    isNonLocal = true;
                }

                // When Add reports success, the service's List.Items is returned, cast to
                // IList<T>. Otherwise control falls through and the empty result is returned.
                if (this.MeasurementListTemplateSpecificationService.Add<T>(model as VirtualizationFrameworkTemplateModelEntity, isNonLocal))
                {
                    return this.MeasurementListTemplateSpecificationService.List.Items as IList<T>;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns one page of measurements for report selection. It uses the same three sources as
        /// GetTableData but has no search or date filter, sorts by ModifiedDate and adds a Type
        /// column naming each row's source.
        /// </summary>
        public IList<T> GetReportTableData<T>(IBaseVirtualizationFrameworkModelEntity model, string startDate, string endDate, TemparatureUnit temparatureUnit) where T:class
        {  
                IList<T> result = new List<T>();
                var measTypes = new List<string>();
                UserAccount userAccount = this.UserManagementService.GetLoginAccountInformation();
                string userAccountId = null;
                if (userAccount != null && userAccount.UserAccountId > 0)
                {
                    userAccountId = userAccount.UserAccountId.ToString();
                }
                var searchText = model.SearchText;
                var startElement = model.StartElement;
                var pageSize = model.PageSize;
                var sortOrder = model.SortOrder;

                if (model is IVirtualizationFrameworkModelEntity)
                {
                    SQLiteSession.Instance.DbCommandExtension(query =>
                    {
                        // No @searchText parameter is declared, because the report query has no
                        // text search.
                        query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", this._enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Default)));
                        query.Parameters.Add(new SQLiteParameter("@fromRecord") { DbType = DbType.Int16, Value = startElement });
                        query.Parameters.Add(new SQLiteParameter("@toRecord") { DbType = DbType.Int16, Value = pageSize });

                        StringBuilder strBuilder = new StringBuilder();
                        // The thermal part is tagged 'ThermalImage'. Header and group status are
                        // checked in the JOIN conditions, and the user filter goes through a join
                        // to Users on the header's account.
                        strBuilder.Append(@" SELECT  MD.MeasurementDetailID, MD.ModifiedDate as ModifiedDate,'' as CaptureDate, MD.Preview, MD.OriginalName,'' as Id,'' as TestDuration,'' as CPR_DisplayValue,'' as CPR_Magnitude, '' as CPR_Unit, '' as ModelName,
                        '' as CSR_DisplayValue, '' as CSR_Magnitude, '' as CSR_Unit, '' as CTR_DisplayValue, '' as CTR_Magnitude, '' as CTR_Unit, 'ThermalImage' as Type,                       
                        TP.CelsiusPreview as CelsiusPreview,TP.FahrenheitPreview as FahrenheitPreview,TP.KelvinPreview as KelvinPreview, MD.AssetDescription, MD.AssetContainerDescription,MD.AssetId 
                        FROM MeasurementDetails MD LEFT JOIN ThermalImagePreviewDetails TP ON TP.MeasurementDetailId = MD.MeasurementDetailId
                      JOIN MeasurementHeaders MH ON (MH.MeasurementHeaderId = MD.MeasurementHeaderId) and(MH.ObjectStatusId = @ObjectStatusId)
                      JOIN Users user ON(user.UserAccountId = MH.UserAccountId)
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId and(MG.ObjectStatusId = @ObjectStatusId)
                      WHERE ((MD.ObjectStatusId = @ObjectStatusId OR MD.FcCloudMeasurement=0))");          // OR MD.FcCloudMeasurement=0 Added to get measurements created through AMR without syncing.

                        // With no valid account id, none of the three parts is filtered by user.
                        if (!string.IsNullOrEmpty(userAccountId))
                        {
                            query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));

                            // AMR - Device access - IMR/PFT Report files were not retrieved on device access.
                            strBuilder.Append("AND user.UserAccountId = @userId ");

                        }

                        if (measTypes != null && measTypes.Count > 0)
                        {
                            strBuilder.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", CommonUtils.FormatValues(measTypes));
                        }

                        // UNION also removes rows that are identical in every column, including
                        // Type, across the three parts.
                        strBuilder.Append(" UNION ");

                        // The insulation part is tagged 'Cnx'. It is the only part that fills
                        // CaptureDate alongside ModifiedDate, and its CPR_, CSR_ and CTR_ columns
                        // come from LEFT JOINs, so missing levels show as NULL.
                        strBuilder.Append(@" SELECT '' as MeasurementDetailID,IMD.ModifiedDate as ModifiedDate, IMD.CaptureDate as CaptureDate,'' as Preview,IMD.ReadingTag as OriginalName,
		IMD.Id, IMD.TestDuration, CPR.DisplayValue as CPR_DisplayValue, CPR.Magnitude as CPR_Magnitude, CPR.Unit as CPR_Unit, IMD.ModelName as ModelName,
                        CSR.DisplayValue as CSR_DisplayValue, CSR.Magnitude as CSR_Magnitude, CSR.Unit as CSR_Unit, CTR.DisplayValue as CTR_DisplayValue, CTR.Magnitude as CTR_Magnitude, CTR.Unit as CTR_Unit, 'Cnx' as Type,
                        '' as CelsiusPreview,'' as FahrenheitPreview,'' as KelvinPreview, IMD.AssetDescription, IMD.AssetContainerDescription,IMD.AssetId
                        FROM InsulationMeasurementDetail IMD 
                        JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = IMD.MeasurementHeaderId
                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId 
                        LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID
                        LEFT JOIN CnxSecondaryMeasurement CSR ON CSR.CnxMeasurementDetailId = IMD.ID
                        LEFT JOIN CnxTertiaryMeasurement CTR ON CTR.CnxMeasurementDetailId = IMD.ID WHERE  MH.ObjectStatusId=@ObjectStatusId AND IMD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId ");

                        // This applies the account filter to the insulation rows through their
                        // measurement header.
                        if (!string.IsNullOrEmpty(userAccountId))
                        {
                            query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                            strBuilder.Append(" AND MH.UserAccountId = @userId ");                           
                        }

                        if (measTypes != null && measTypes.Count > 0)
                        {
                            strBuilder.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", CommonUtils.FormatValues(measTypes));
                        }

                        strBuilder.Append(" UNION ");

                        // The acoustic part is tagged 'AcousticImage' and reports SurveyDate as
                        // ModifiedDate, so date sorting places acoustic rows by survey date. WHERE
                        // 1=1 lets each optional filter that follows begin with AND, and no status
                        // filter is applied to acoustic rows.
                        strBuilder.Append(@" SELECT AMD.AcousticMeasurementDetailId as MeasurementDetailId, AMS.SurveyDate as ModifiedDate,'' as CaptureDate, AMD.Preview as Preview, 
                        AMS.MeasurementName as OriginalName,'' as Id,'' as TestDuration,'' as CPR_DisplayValue,'' as CPR_Magnitude, '' as CPR_Unit, '' as ModelName,
                        '' as CSR_DisplayValue, '' as CSR_Magnitude, '' as CSR_Unit, '' as CTR_DisplayValue, '' as CTR_Magnitude, '' as CTR_Unit, 'AcousticImage' as Type,
                        '' as CelsiusPreview,'' as FahrenheitPreview,'' as KelvinPreview, AMG.AssetDescription, '' as AssetContainerDescription, AMG.AssetId
                        FROM AcousticMeasurementDetail AMD 
                        JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId
                        JOIN AcousticMeasurementSurvey AMS ON AMD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId 
                        WHERE 1=1 ");

                        // Acoustic ownership is checked on the acoustic group's UserAccountId.
                        if (!string.IsNullOrEmpty(userAccountId))
                        {
                            strBuilder.Append(" AND AMG.UserAccountId = @userId ");                           
                        }

                        if (measTypes != null && measTypes.Count > 0)
                        {
                            strBuilder.AppendFormat(" AND AMG.MeasurementTypeId IN ({0}) ", CommonUtils.FormatValues(measTypes));
                        }

                        // Only the four date and name sorts are handled. Asset and container sorts
                        // fall to the default, newest ModifiedDate first.
                        switch (sortOrder)
                        {
                            case SortType.ByDateDescending:
                                {
                                    strBuilder.Append(" ORDER BY ModifiedDate desc");
                                    break;
                                }
                            case SortType.ByDate:
                                {
                                    strBuilder.Append(" ORDER BY ModifiedDate");
                                    break;
                                }
                            case SortType.ByNameDescending:
                                {
                                    strBuilder.Append(" ORDER BY OriginalName COLLATE NOCASE desc");
                                    break;
                                }
                            case SortType.ByName:
                                {
                                    strBuilder.Append(" ORDER BY OriginalName COLLATE NOCASE");
                                    break;
                                }                            
                            default:
                                {
                                    strBuilder.Append(" ORDER BY ModifiedDate desc");
                                    break;
                                }
                        }
                        // Paging works as in GetTableData: @fromRecord rows are skipped and at
                        // most @toRecord rows are returned from the sorted union.
                        strBuilder.Append(" LIMIT @fromRecord,@toRecord");
                        query.CommandText = strBuilder.ToString();


                        using (DbDataReader reader = this.ExecuteReader(query))
                        {
                            if (reader != null && reader.HasRows)
                            {

                                while (reader.Read())
                                {
                                    // Report rows go through ReadMeasurementDataForReport, which
                                    // receives the temperature unit. Null results are dropped.
                                    var data = this.ReadMeasurementDataForReport(reader, temparatureUnit);
                                    if (data != null)
                                    {
                                        result.Add(data as T);
                                    }
                                }
                            }
                        }
                        return true;
                    });
                }
            

            // Template models are not handled here, so for any model that is not an
            // IVirtualizationFrameworkModelEntity this returns an empty list.
            return result;
        }
        #endregion
    }
}
