/*
 * Maps the current row of a DbDataReader into model objects for features, users, patches, report
 * rows, report and template listings, resistance points and acoustic sync records, and builds the
 * text paths and SQL fragments that go with them. The row readers never call Read themselves, so
 * the caller must position the reader first; ReadSetting is the one method here that runs its own
 * query. Protected text columns pass through SecurityUtils.Unprotect before use, while ids, dates
 * and flags are read as stored. The enum mapping service stored by the constructor is shared by
 * the readers that turn object status or report type ids into enum values.
 * ReadAcousticMeasurementGroupForSync builds a whole sync record from one joined row by calling
 * the type and detail readers on that same row and then the asset and container path builders.
 */
using Catel;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Default;
using ZenmeRex.ModelEntities.FeatureToggle;
using ZenmeRex.ModelEntities.FeatureToggle.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Default;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Linq.Expressions;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration;
using System.Text;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.DevExpressReports;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;
using ZenmeRex.ModelEntities.BaseMeasurementData;

namespace ZenmeRex.DAL.Data.Default
{
    #region SelmetraEntitiesDataManager

    /// <summary>
    /// Selmetra entities data manager class.
    /// </summary>
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        #region Private Methods
        /// <summary>
        /// Reads the feature from the reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private IFeature ReadFeature(DbDataReader reader)
        {

            // A Feature is created up front so a null or empty reader yields a blank feature
            // rather than null, unlike ReadUsers.
            Feature feature = new Feature();
            // HasRows only says the result set is non-empty; the values come from whatever row the
            // caller has already moved to with Read.
            if (reader != null && reader.HasRows)
            {
                // Description, version and active flag are stored protected and all three are
                // unprotected with the same entropy argument.
                feature.FeatureDescription = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "FeatureDesc"), "<feature-toggle-entropy>", false);
                feature.FeatureVersion = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "Version"), "<feature-toggle-entropy>", false);
                // Convert.ToBoolean accepts only "True" or "False" in any letter case, returns
                // false for a null string and throws FormatException for anything else, so the
                // unprotected flag text must be one of those.
                feature.IsEnable = Convert.ToBoolean(SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "FeatureActiveFlag"), "<feature-toggle-entropy>", false));
                // The integer key is turned into text, e.g. 7 becomes "7".
                feature.FeatureId = Convert.ToString(SafelyGetInt(reader, "FeatureToggleId"));
            }

            return feature;
        }

        /// <summary>
        /// Reads the users from the reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="fromService">if set to <c>true</c> [from service] [flag to determine if the query is executed from server operation service].</param>
        /// <returns></returns>
        /// @SuppressWarnings("squid:S100", Justification = "The method is used to read users.")
        private Tuple<IUser, string> ReadUsers(DbDataReader reader, bool fromService = false)
        {
            string password = string.Empty;
            // Unlike ReadFeature, an absent or empty reader yields null, so callers must check
            // before using Item1 or Item2.
            if (reader != null && reader.HasRows)
            {
                User user = new User();
                // Service callers get the ServicePassword column and everyone else the Password
                // column; both are unprotected the same way.
                if (fromService)
                {
                    password = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "ServicePassword"), "", false);
                }
                else
                {
                    password = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "Password"), "", false);
                }

                // Contact and name fields are stored protected and are unprotected one by one; the
                // ids, token, dates and flags below are read as stored.
                user.Email = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "Username"), "", false);
                user.CountryId = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "CountryId"), "", false);
                user.FullName = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "FullName"), "", false);
                user.PhoneNumber = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "PhoneNumber"), "", false);

                // Id and UserId both take UserAccountId, so the two always hold the same value for
                // users built here.
                user.Id = SafelyGetString(reader, "UserAccountId");
                user.UserId = SafelyGetString(reader, "UserAccountId");
                user.RoleId = SafelyGetString(reader, "RoleId");
                user.OrganizationId = SafelyGetString(reader, "OrganizationID");
                user.Token = SafelyGetString(reader, "Token");
                user.IsAuthorized = SafelyGetBoolean(reader, "IsAuthorized");
                // Missing expiry and token times are given DateTime.MinValue as the fallback
                // argument, which callers can test for.
                user.AssetFreeTrailExp = SafelyGetDateTime(reader, "AssetFreeTrailExp", DateTime.MinValue);
                user.LanguageId = SafelyGetString(reader, "LanguageId");
                user.TokenTime = SafelyGetDateTime(reader, "TokenTime", DateTime.MinValue);
                // The stored integers are cast straight to enums; C# does not check the range, so
                // an unknown number survives as an undefined enum value rather than failing.
                int deploymentId = SafelyGetInt(reader, "Deployment");
                user.Deployment = (UserDeployment)deploymentId;
                user.JobRoleId = SafelyGetString(reader, "JobRoleId");
                user.AssetLicensed = (AssetLicense)SafelyGetInt(reader, "AssetLicensed");
                user.UserType = (SocialProviderOptions)SafelyGetInt(reader, "UserType");
                user.FirstName = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "FirstName"), "", false);
                user.LastName = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "LastName"), "", false);

                // The password is returned beside the user in Item2 instead of on the IUser
                // object.
                return new Tuple<IUser, string>(user, password);
            }

            return null;
        }

        /// <summary>
        /// Gets the preview of the image.
        /// </summary>
        /// <param name="previewBytes">The preview bytes.</param>
        /// <returns></returns>
        private BitmapSource GetImageFromPreviewBytes(byte[] previewBytes)
        {
            // Null and zero-length input return null without touching the imaging API.
            if (previewBytes == null || previewBytes.Length == 0)
            {
                return null;
            }

            MemoryStream memoryStream;
            try
            {
                memoryStream = new MemoryStream(previewBytes);
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                // OnLoad decodes the whole image during EndInit, so the bitmap no longer needs the
                // stream afterwards.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                // Freezing makes the bitmap immutable so it can be handed to other threads, such
                // as the UI thread.
                bitmapImage.Freeze();
                return bitmapImage;
            }
            catch (Exception ex)
            {
                // Corrupt or unsupported image bytes are logged under this method's name and
                // turned into null, so callers see the same result as for empty input.
                ZenmeRexLogger.Logger.LogException("GetImageFromPreviewBytes", ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the fc desktop patch row.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private IFenlaZaAssetMappingPatchModel ReadFenlaZaPatchRow(DbDataReader reader)
        {
            // As in ReadFeature, an absent or empty reader returns a blank model rather than null.
            IFenlaZaAssetMappingPatchModel fenlaZaAssetMapping = new FenlaZaAssetMappingPatchModel();
            if (reader != null && reader.HasRows)
            {
                fenlaZaAssetMapping.UserId = Convert.ToString(SafelyGetString(reader, "UserId"));
                fenlaZaAssetMapping.OrganizationId = Convert.ToString(SafelyGetString(reader, "OrganizationId"));
                // Content is read as raw bytes through the shared helper; Id stays an int here
                // while the user and organization ids are text.
                fenlaZaAssetMapping.Content = DataManagerUtils.SafelyGetByteArray(reader, "Content");
                fenlaZaAssetMapping.Id = SafelyGetInt(reader, "Id");
            }

            return fenlaZaAssetMapping;
        }

        /// <summary>
        /// Builds one display row of a test results table in which every value becomes a string
        /// ready to print; unlike the readers above it does not check for a null or empty reader,
        /// so the caller must pass one positioned on a row.
        /// </summary>
        private IEeveeTestResultsTableReportData GetEeveeTestResultsTableData(DbDataReader reader)
        {
            IEeveeTestResultsTableReportData row = new EeveeTestResultsTableReportData();
            // TestTag comes from the OriginalName column through SafelyGetFileName with an
            // empty-string fallback.
            row.TestTag = SafelyGetFileName(reader, "OriginalName", "");
            // Measured values are given the localized NOT_AVAILABLE text as their fallback
            // argument, while units, duration, PI, DAR and time fields get empty text.
            row.MeasuredResistance = DataManagerUtils.SafelyGetString(
                                                reader,
                                                "MeasuredResistance",
                                                LanguageLookup.GetString("NOT_AVAILABLE"));
            // Each unit is the magnitude prefix joined to the base unit, e.g. "k" and "V" give
            // "kV", with empty-text fallbacks for both parts.
            row.MeasuredResistanceUnit = DataManagerUtils.SafelyGetString(reader, "ResistanceMagnitude", "")
                                                    + DataManagerUtils.SafelyGetString(reader, "ResistanceUnit", "");
            row.MeasuredVoltage = DataManagerUtils.SafelyGetString(
                                          reader,
                                          "MeasuredVoltage",
                                          LanguageLookup.GetString("NOT_AVAILABLE"));
            row.MeasuredVoltageUnit = DataManagerUtils.SafelyGetString(reader, "VoltageMagnitude", "")
                                                    + DataManagerUtils.SafelyGetString(reader, "VoltageUnit", "");
            row.MeasuredCurrent = DataManagerUtils.SafelyGetString(
                                          reader,
                                          "MeasuredCurrent",
                                          LanguageLookup.GetString("NOT_AVAILABLE"));
            row.MeasuredCurrentUnit = DataManagerUtils.SafelyGetString(reader, "CurrentMagnitude", "")
                                                    + DataManagerUtils.SafelyGetString(reader, "CurrentUnit", "");
            row.TestDuration = DataManagerUtils.SafelyGetString(reader, "TestDuration", "");
            row.MeasuredCapacitance = DataManagerUtils.SafelyGetString(
                                                reader,
                                                "MeasuredCapacitance",
                                                LanguageLookup.GetString("NOT_AVAILABLE"));
            row.MeasuredCapacitanceUnit = DataManagerUtils.SafelyGetString(reader, "MeasuredCapacitanceMagnitude", "")
                                                    + DataManagerUtils.SafelyGetString(reader, "MeasuredCapacitanceUnit", "");
            row.MeasuremedPI = DataManagerUtils.SafelyGetString(reader, "MeasuredPI", "");
            row.MeasuremedDAR = DataManagerUtils.SafelyGetString(reader, "MeasuredDAR", "");
            // The integer voltage is printed as text, e.g. 500 becomes "500", with 0 as its
            // fallback.
            row.Voltage = DataManagerUtils.SafelyGetInt(reader, "Voltage", 0).ToString();
            // The stored flag becomes the localized ON or OFF text, with false, and so OFF, as the
            // fallback.
            row.Ramp = DataManagerUtils.SafelyGetBoolean(reader, "Ramp", false)
                ? LanguageLookup.GetString("ON")
                : LanguageLookup.GetString("OFF");
            row.TimeLimit = DataManagerUtils.SafelyGetString(reader, "TimeLimit", "");
            row.TestEnded = DataManagerUtils.SafelyGetString(reader, "TestEnded", "");
            return row;
        }




        /// <summary>
        /// Reads the resistance model from the reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private IResistanceGraphModel PopulateResistanceModelData(DbDataReader reader)
        {
            // Each call makes one point for a resistance graph: a value, its magnitude prefix and
            // the time it was modified.
            IResistanceGraphModel resistancemodel = new ResistanceGrpahModel();
            // The magnitude fallback is "G" rather than empty text, and the value fallback is 0.
            resistancemodel.Magnitude = DataManagerUtils.SafelyGetString(reader, "Magnitude", "G");
            resistancemodel.MeasValue = DataManagerUtils.SafelyGetDouble(reader, "Value", 0);
            resistancemodel.ModifiedDate = DataManagerUtils.SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
            return resistancemodel;
        }

        /// <summary>
        /// Reads the report data from the reader
        /// </summary>
        private IDevExpressTemplateReportCommonData ReadReportData(DbDataReader reader, string email)
        {
            // Builds a report listing entry; the email is supplied by the caller rather than read
            // from the row and is stored as LastModifiedByEmail next to the row's LastModifiedBy.
            IDevExpressTemplateReportCommonData reportData = new DevExpressTemplateReportCommonData();
            reportData.Id = DataManagerUtils.SafelyGetString(reader, "Id", null);
            reportData.Name = DataManagerUtils.SafelyGetString(reader, "Name", null);
            var reportTypeint = DataManagerUtils.SafelyGetInt(reader, "ReportType", 0);
            // The integer is cast to ReportType without a range check, with 0 as the fallback when
            // the column yields nothing.
            reportData.ReportType = (ReportType)reportTypeint;
            reportData.LastModifiedBy = DataManagerUtils.SafelyGetString(reader, "LastModifiedBy", null);
            reportData.LastModifiedByEmail = email;
            // LastModifiedTime goes through the local-time helper, unlike the plain date reads in
            // the user and acoustic readers.
            reportData.LastModifiedTime = DataManagerUtils.SafelyGetLocalDateTime(reader, "LastModifiedTime", DateTime.MinValue);

            return reportData;
        }

        /// <summary>
        /// Builds a template listing entry from the same Id, Name and ReportType columns as
        /// ReadReportData, but puts the caller's email into LastModifiedBy and leaves
        /// LastModifiedByEmail unset.
        /// </summary>
        private IDevExpressTemplateReportCommonData ReadTemplateData(DbDataReader reader, string userEmail)
        {
            IDevExpressTemplateReportCommonData templateData = new DevExpressTemplateReportCommonData();

            templateData.Id = DataManagerUtils.SafelyGetString(reader, "Id", null);
            templateData.Name = DataManagerUtils.SafelyGetString(reader, "Name", null);
            var reportTypeint = DataManagerUtils.SafelyGetInt(reader, "ReportType", 0);
            templateData.ReportType = (ReportType)reportTypeint;

            // Hide the user email when the template is a system default
            if (Convert.ToBoolean(DataManagerUtils.SafelyGetInt(reader, "IsSystemDefault", 0)))
            {
                // System default templates show a fixed literal in place of any user's email.
                templateData.LastModifiedBy = "ZenmeRex";
            }
            else
            {
                templateData.LastModifiedBy = userEmail;
            }

            templateData.LastModifiedTime = DataManagerUtils.SafelyGetLocalDateTime(reader, "LastModifiedTime", DateTime.MinValue);
            // IsSystemDefault is read a second time, as a boolean with true as its fallback, while
            // the branch above read it as an int with 0 as its fallback.
            templateData.IsSystemDefault = DataManagerUtils.SafelyGetBoolean(reader, "IsSystemDefault", true);
            return templateData;
        }

        /// <summary>
        /// Reads a report row from a differently shaped table, mapping ReportId, AdminDesc,
        /// ModifiedBy and ModifiedDate onto the same common report data shape.
        /// </summary>
        private IDevExpressTemplateReportCommonData ReadNonDevExpressReportData(DbDataReader reader, string email)
        {
            IDevExpressTemplateReportCommonData reportData = new DevExpressTemplateReportCommonData();
            reportData.Id = DataManagerUtils.SafelyGetString(reader, "ReportId", null);
            reportData.Name = DataManagerUtils.SafelyGetString(reader, "AdminDesc", null);
            // Here the report type is stored as an id string and the enum mapping service turns it
            // into ReportType instead of an integer cast.
            reportData.ReportType = _enumMappingService.GetReportTypeFromReportTypeId(DataManagerUtils.SafelyGetString(reader, "ReportTypeId", null));
            reportData.LastModifiedBy = DataManagerUtils.SafelyGetString(reader, "ModifiedBy", null);
            reportData.LastModifiedByEmail = email;
            reportData.LastModifiedTime = DataManagerUtils.SafelyGetLocalDateTime(reader, "ModifiedDate", DateTime.MinValue);
            // This flag is what lets callers tell these entries apart from the ones ReadReportData
            // builds.
            reportData.IsNonDevExpressReport = true;

            return reportData;
        }

        /// <summary>
        /// Appends a measurement type filter on the MH alias to SQL text being built; null or empty
        /// input appends nothing, so the query stays unfiltered by type.
        /// </summary>
        private void FormatMeasurementTypes(IEnumerable<string> supportedMeasurementTypes, StringBuilder sb)
        {
            string measTypeId = string.Empty;
            // Count() runs through the sequence once, and ToList below runs through it again.
            if ((supportedMeasurementTypes != null) && (supportedMeasurementTypes.Count() > 0))
            {
                // CommonUtils.FormatValues turns the ids into the text of the IN list, and that
                // text is inserted as is into the SQL.
                measTypeId = CommonUtils.FormatValues(supportedMeasurementTypes.ToList());
                sb.AppendFormat(" AND MH.MeasurementTypeId IN ({0}) ", measTypeId);
            }
        }
        /// <summary>
        /// Builds a '&gt;'-separated container path ending in currentNodeName, using the parent
        /// containers returned for containerId.
        /// </summary>
        public string PrepareContainerPath(string containerId, string currentNodeName)
        {
            string path = string.Empty;
            Dictionary<string, string> dictionary = GetParentContainerIdsWithAdminDesc(containerId);
            foreach (var item in dictionary)
            {
                // The "All Equipment" entry is skipped and every other name is put in front of
                // what is already there, so enumeration order sets the order: entries A then B
                // give "B>A>".
                if (item.Value != "All Equipment")
                {
                    path = item.Value + ">" + path;
                }
            }
            // A lone "All Equipment" entry means the node sits directly under the root, so the
            // path is just the node name, e.g. "Pump 1".
            if ((dictionary.Count == 1) && dictionary.ContainsValue("All Equipment"))
            {
                path = currentNodeName;
            }
            else if (string.IsNullOrEmpty(path))
            {
                // An empty dictionary, or one whose entries all hold "All Equipment" when there is
                // more than one, leaves path empty and gives the fixed "Ungrouped Assets" label
                // without the node name.
                path = "Ungrouped Assets";
            }
            else
            {
                // Otherwise the node name closes the path, e.g. a single "Plant" entry and "Pump
                // 1" give "Plant>Pump 1".
                path += currentNodeName;
            }
            return path;
        }
        /// <summary>
        /// Builds a '&gt;'-separated asset path from the parent assets returned for assetId; with
        /// no parents the result is just currentNodeName.
        /// </summary>
        public string PrepareParentAssetPath(string assetId, string currentNodeName)
        {
            string path = string.Empty;
            Dictionary<string, string> dictionary = GetParentAssetIdsWithAdminDesc(assetId);
            foreach (var item in dictionary)
            {
                // Each name is put in front, so entries A then B give "B>A>" and then "B>A>" plus
                // currentNodeName; no root entry is filtered out here.
                path = item.Value + ">" + path;
            }
            path += currentNodeName;
            return path;
        }

        /// -------------------------------------------------------------------------------------------------
        /// <summary>   Reads the acousticSyncStatusInformation from reader. </summary>
        ///
        /// <remarks>   @SuppressWarnings("squid:S100", Justification = "The method is used to Read
        /// acousticSyncStatusInformation.").</remarks>
        ///
        /// <param name="reader">   The reader. </param>
        ///
        /// <returns>   A ISyncStatusInformation. </returns>
        /// -------------------------------------------------------------------------------------------------

        private ISyncStatusInformation ReadAcousticSyncStatusInformation(DbDataReader reader)
        {
            // ID, user, data type, task type and data status go to the constructor; the data type
            // falls back to Acoustic, and the integer columns are cast to their enums without
            // range checks.
            ISyncStatusInformation acousticSyncStatusInformation = new SyncStatusInformation(
                                    SafelyGetInt(reader, "ID"),
                                    SafelyGetString(reader, "UserID"),
                                    (SyncStatusInfoDataType)SafelyGetInt(reader, "DataType", (int)SyncStatusInfoDataType.Acoustic),
                                    (TaskType)SafelyGetInt(reader, "TaskType"),
                                    (DataStatusType)SafelyGetInt(reader, "DataStatusType"));
            // Times and the total and downloaded counts are set after construction, with MinValue
            // and 0 as fallbacks.
            acousticSyncStatusInformation.CreatedTime = SafelyGetDateTime(reader, "CreatedTime", DateTime.MinValue);
            acousticSyncStatusInformation.ModifiedTime = SafelyGetDateTime(reader, "ModifiedTime", DateTime.MinValue);
            acousticSyncStatusInformation.TotalDataCount = SafelyGetInt(reader, "TotalDataCount", 0);
            acousticSyncStatusInformation.DownloadedDataCount = SafelyGetInt(reader, "DownloadedDataCount", 0);
            return acousticSyncStatusInformation;

        }

        /// -------------------------------------------------------------------------------------------------
        /// <summary>   Reads the acoustic measurement detail for synchronize. </summary>
        ///
        /// <param name="reader">   The reader. </param>
        ///
        /// <returns>   A IAcousticMeasurementDetail. </returns>
        /// -------------------------------------------------------------------------------------------------

        private IAcousticMeasurementDetail ReadAcousticMeasurementDetailForSync(DbDataReader reader)
        {
            // Reads the detail part of a joined acoustic sync row;
            // ReadAcousticMeasurementGroupForSync calls this on the same row, which is why status
            // and dates come from the MG_ columns.
            IAcousticMeasurementDetail acousticMeasurementDetail = new AcousticMeasurementDetail();
            acousticMeasurementDetail.MeasurementDetailId = SafelyGetString(reader, "AcousticMeasurementDetailId");
            // The cloud flag falls back to FcCloudMeasurement.No when the column yields nothing.
            acousticMeasurementDetail.FcCloudMeasurement = (FcCloudMeasurement)SafelyGetInt(reader, "FcCloudMeasurement", (int)FcCloudMeasurement.No);
            acousticMeasurementDetail.ModelName = SafelyGetString(reader, "ModelName");
            acousticMeasurementDetail.LocalFilePath = SafelyGetString(reader, "LocalFilePath");
            acousticMeasurementDetail.Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
            acousticMeasurementDetail.ServerFilePath = SafelyGetString(reader, "ServerFilePath");
            acousticMeasurementDetail.FileHash = SafelyGetString(reader, "FileHash");
            acousticMeasurementDetail.CaptureMode = SafelyGetString(reader, "captureMode");
            acousticMeasurementDetail.ImageOrVideoPath = SafelyGetString(reader, "ImageOrVideoPath");
            acousticMeasurementDetail.Version = SafelyGetString(reader, "version");
            string orgId = SafelyGetString(reader, "OrgId");
            // A fresh upload key is made on every call from the organization id, a new GUID and
            // the local file name, so reading the same row twice gives two different keys.
            acousticMeasurementDetail.MeasFile = Path.Combine(orgId, Guid.NewGuid().ToString(), Path.GetFileName(acousticMeasurementDetail.LocalFilePath));
            const string fwdSlash = "\\";
            // Path.Combine joins with backslashes on Windows, and this turns each one into a
            // forward slash, e.g. "org1\g\a.wav" becomes "org1/g/a.wav".
            acousticMeasurementDetail.MeasFile = acousticMeasurementDetail.MeasFile.Replace(@fwdSlash, "/");
            acousticMeasurementDetail.UploadRetryCount = SafelyGetInt(reader, "UploadRetryCount");
            // Read directly with GetBoolean rather than a helper, so a missing column or a DBNull
            // value throws instead of falling back.
            acousticMeasurementDetail.IsS3UploadRequired = reader.GetBoolean(reader.GetOrdinal("IsS3UploadRequired"));

            acousticMeasurementDetail.CreatedDate = SafelyGetDateTime(reader, "MG_CreatedDate", DateTime.MinValue);
            acousticMeasurementDetail.ModifiedDate = SafelyGetDateTime(reader, "MG_ModifiedDate", DateTime.MinValue);
            acousticMeasurementDetail.ObjectStatusId = SafelyGetString(reader, "MG_ObjectStatusId");
            // ObjectStatus is derived from the id just read, so the id must be set first.
            acousticMeasurementDetail.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(acousticMeasurementDetail.ObjectStatusId);
            // The local data status falls back to Clean.
            acousticMeasurementDetail.DataStatus = (LocalDataStatus)SafelyGetInt(reader, "MG_DataStatusId",
                                                                                     (int)LocalDataStatus.Clean);
            acousticMeasurementDetail.CaptureDate = SafelyGetDateTime(reader, "CaptureDate", DateTime.MinValue);

            return acousticMeasurementDetail;
        }

        /// -------------------------------------------------------------------------------------------------
        /// <summary>   Reads the acoustic measurement type. </summary>
        ///
        /// <param name="reader">   The reader. </param>
        ///
        /// <returns>   A IMeasurementType. </returns>
        /// -------------------------------------------------------------------------------------------------

        private IMeasurementType ReadAcousticMeasurementType(DbDataReader reader)
        {
            // Only the id comes from the row; the other four constructor values are empty, and the
            // category is fixed to acoustic whatever the id.
            IMeasurementType measurementType = new MeasurementType(SafelyGetString(reader, "MeasurementTypeId"), string.Empty, string.Empty, string.Empty, string.Empty);
            measurementType.MeasurementCategory = MeasurementCategory.AcousticMeasurement;
            return measurementType;
        }
        /// -------------------------------------------------------------------------------------------------
        /// <summary>   Reads the acousticMeasurementGroupForSync from reader. </summary>
        ///
        /// <remarks>   @SuppressWarnings("squid:S100", Justification = "The method is used to Read
        ///     acousticMeasurementGroupForSync.").</remarks>
        ///
        /// <param name="reader">   The reader. </param>
        ///
        /// <returns>   A IAcousticMeasurementGroup. </returns>
        /// -------------------------------------------------------------------------------------------------

        private IAcousticMeasurementGroup ReadAcousticMeasurementGroupForSync(DbDataReader reader)
        {
            // Builds a full sync record from one joined row: group columns first, then the type
            // and detail read from the same row, then asset paths.
            IAcousticMeasurementGroup acousticMeasGroup = new AcousticMeasurementGroup();
            acousticMeasGroup.MeasurementGroupId = SafelyGetString(reader, "AcousticMeasurementGroupId");
            acousticMeasGroup.UserAccountId = SafelyGetString(reader, "UserAccountId");
            // Read directly with GetString, so a DBNull or missing MeasurementTypeId throws
            // instead of falling back.
            acousticMeasGroup.MeasTypeId = reader.GetString(reader.GetOrdinal("MeasurementTypeId"));
            acousticMeasGroup.DeviceId = SafelyGetString(reader, "DeviceId");
            acousticMeasGroup.MeasurementHeaderId = SafelyGetString(reader, "MeasurementHeaderId");
            // A missing header id is replaced with a new GUID, so every group leaves here with a
            // header id, though a different one on each read of the same row.
            if (string.IsNullOrEmpty(acousticMeasGroup.MeasurementHeaderId))
            {
                acousticMeasGroup.MeasurementHeaderId = Guid.NewGuid().ToString();
            }
            // Both nested readers use the current row, so the reader must not be advanced between
            // these calls.
            acousticMeasGroup.MeasurementType = ReadAcousticMeasurementType(reader);
            acousticMeasGroup.AcousticMeasurementDetail = ReadAcousticMeasurementDetailForSync(reader);

            acousticMeasGroup.CreatedDate = SafelyGetDateTime(reader, "MG_CreatedDate", DateTime.MinValue);
            acousticMeasGroup.ModifiedDate = SafelyGetDateTime(reader, "MG_ModifiedDate", DateTime.MinValue);
            acousticMeasGroup.ObjectStatusId = SafelyGetString(reader, "MG_ObjectStatusId");
            // Same status derivation as in the detail reader, from the same MG_ columns.
            acousticMeasGroup.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(acousticMeasGroup.ObjectStatusId);
            acousticMeasGroup.DataStatus = (LocalDataStatus)SafelyGetInt(reader, "MG_DataStatusId",
                                                                                (int)LocalDataStatus.Clean);
            // Asset fields are filled only when the row names an asset; otherwise AssetId,
            // AssetDescription and AssetContainerDescription stay as the new group left them.
            string assetId = SafelyGetString(reader, "AssetId", "");
            if (!string.IsNullOrEmpty(assetId))
            {
                acousticMeasGroup.AssetId = assetId;
                // The container id is looked up from the asset first, because both the container
                // path and its name depend on it.
                string containerId = GetContainerIdForAsset(assetId);
                // The asset path ends in the asset's own description, e.g. parent "Motor" and
                // asset "Bearing" give "Motor>Bearing".
                acousticMeasGroup.AssetDescription = PrepareParentAssetPath(assetId, GetAssetDescriptionByAssetId(assetId));
                acousticMeasGroup.AssetContainerDescription = PrepareContainerPath(containerId, GetContainerNameBasedOnId(containerId));
            }
            return acousticMeasGroup;
        }


        /// -------------------------------------------------------------------------------------------------
        /// <summary>   Read measurement text note. </summary>
        ///
        /// <param name="reader">   The reader. </param>
        ///
        /// <returns>   An ITextNote. </returns>
        /// -------------------------------------------------------------------------------------------------
        private ITextNote ReadAcousticTextNote(DbDataReader reader)
        {
            // Same pattern as the photo note reader: plain columns first, then ObjectStatus
            // derived from ObjectStatusId.
            ITextNote acousticTextNote = new TextNote();
            acousticTextNote.TextNoteId = SafelyGetString(reader, "TextNoteId");
            acousticTextNote.MeasurementDetailId = SafelyGetString(reader, "AcousticMeasurementDetailId");
            acousticTextNote.Note = SafelyGetString(reader, "TextNote");
            acousticTextNote.CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue);
            acousticTextNote.CreatedBy = SafelyGetString(reader, "CreatedBy");
            acousticTextNote.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
            acousticTextNote.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
            acousticTextNote.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(acousticTextNote.ObjectStatusId);
            // Unlike the group and detail readers, no Clean fallback is given for DataStatusId
            // here.
            acousticTextNote.DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId");
            return acousticTextNote;
        }
        /// -------------------------------------------------------------------------------------------------
        /// <summary>   Appends a like for acoustic. </summary>
        ///
        /// <param name="ids">          The ids. </param>
        /// <param name="idsBuilder">   [out] The ids builder. </param>
        /// -------------------------------------------------------------------------------------------------
        private void AppendLikeForAcoustic(IList<string> ids, StringBuilder idsBuilder)
        {
            // Builds one prefix match per id, joined with OR, e.g. ["C:\a", "D:\b"] gives
            // (LocalFilePath like "C:\a%") OR(LocalFilePath like "D:\b%"); an empty list appends
            // nothing.
            for (int i = 0; i <= ids.Count - 1; i++)
            {
                idsBuilder.Append("(");
                idsBuilder.Append("LocalFilePath like ");
                idsBuilder.Append("\"");
                // Embedded double quotes are doubled so they stay inside the quoted literal; a
                // null entry appends nothing and leaves the bare "%" pattern.
                idsBuilder.Append(ids[i]?.Replace("\"", "\"\""));
                idsBuilder.Append("%\"");
                idsBuilder.Append(")");
                // " OR" goes after every clause but the last; no space follows it, which still
                // parses because the next clause opens with "(".
                if (i != ids.Count - 1)
                {
                    idsBuilder.Append(" OR");
                }
            }
        }

        /// -------------------------------------------------------------------------------------------------
        /// <summary>   Read measurement photo note. </summary>
        ///
        /// <param name="reader">   The reader. </param>
        ///
        /// <returns>   An IPhotoNote. </returns>
        /// -------------------------------------------------------------------------------------------------
        private IPhotoNote ReadAcousticPhotoNote(DbDataReader reader)
        {
            // Mirrors ReadAcousticTextNote, with the photo name and path in place of the note
            // text; DataStatusId likewise has no fallback.
            IPhotoNote acousticPhotoNote = new PhotoNote();
            acousticPhotoNote.PhotoNoteId = SafelyGetString(reader, "PhotoNoteId");
            acousticPhotoNote.MeasurementDetailId = SafelyGetString(reader, "AcousticMeasurementDetailId");
            acousticPhotoNote.PhotoNoteName = SafelyGetString(reader, "PhotoNoteName");
            acousticPhotoNote.PhotoNotePath = SafelyGetString(reader, "PhotoNotePath");
            acousticPhotoNote.CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue);
            acousticPhotoNote.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
            acousticPhotoNote.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
            acousticPhotoNote.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(acousticPhotoNote.ObjectStatusId);
            acousticPhotoNote.DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId");
            return acousticPhotoNote;
        }
        #endregion // Private Methods


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataReadManager"/> class.
        /// </summary>
        /// <param name="enumMappingService">The enum mapping service.</param>
        public DataReadManager(IEnumMappingService enumMappingService)
            : base(enumMappingService)
        {
            // The base constructor has already received the service by this point; Catel's
            // Argument.IsNotNull throws ArgumentNullException for null, so no instance is left
            // without a mapping service.
            Argument.IsNotNull(() => enumMappingService);
            // This field serves the readers that map object status ids and report type ids to
            // enums.
            _enumMappingService = enumMappingService;
        }


        #endregion // Constructors

        /// <summary>
        /// Reads the setting with the provded <paramref name="key"/>.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool ReadSetting(string key, out string value)
        {
            // Starts empty so that value is empty text when no row matches.
            string settingsValue = string.Empty;
            bool dataRead = QueryDatabaseWithNewConnection(query =>
            {
                // The key is passed as a parameter instead of being placed in the SQL text.
                query.Parameters.Add(new SQLiteParameter("@key", key));
                query.CommandText = "SELECT * FROM Settings WHERE Key = @key";
                DbDataReader reader = ExecuteReader(query);

                // No matching row makes the query callback report false.
                if (!reader.HasRows)
                {
                    return false;
                }

                // If several rows share the key, the last one read wins.
                while (reader.Read())
                {
                    // The as cast gives null for a DBNull or non-string value, so value can be
                    // null even when a row was found.
                    settingsValue = reader["Value"] as string;
                }
                return true;
            });
            // The out value is assigned after the query callback has finished, and whatever
            // QueryDatabaseWithNewConnection returns becomes the method's result.
            value = settingsValue;
            return dataRead;
        }
      
        /// <summary>
        /// Reads the DbVersion setting as an integer, with 0 standing for missing or unreadable.
        /// </summary>
        public int GetDbVersion()
        {
            string dbVersion;
            // The found flag is ignored; a missing row leaves empty text, and a DBNull value
            // leaves null.
            ReadSetting("DbVersion", out dbVersion);
            int version;
            // TryParse sets version to 0 and returns false for null, empty or non-numeric text, so
            // "12" gives 12 and "" gives 0; its result is ignored too.
            int.TryParse(dbVersion, out version);
            return version;
        }

        
    }


    #endregion // SelmetraEntitiesDataManager
}
