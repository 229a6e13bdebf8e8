/*
 * Maps the current row of an open DbDataReader into the model objects used for data sync, report
 * measurement selection and measurement tiles. Each method reads only the row the caller has
 * already moved to with Read(), and never advances the reader. Every column it names must be in
 * the query's result, because GetOrdinal throws for an unknown column name. Most methods first
 * pick a model from the row's "Type" column, or from whether an id column is empty. When an asset
 * id is present, they resolve its display path through the asset and container lookups this class
 * inherits.
 */
using System;
using System.Data.Common;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Utils;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.AcousticMeasurements.Default;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        #region Fields

        private const string NOSEVERITY = "NONE";
        /// <summary>
        /// Turns the *_ObjectStatusId string columns into ObjectStatus values for the sync readers.
        /// It is readonly, so only a constructor can set it.
        /// </summary>
        protected readonly IEnumMappingService _enumMappingService;

        #endregion

        #region Read Data for Sync Methods

        /// <summary>
        /// Builds a sync Measurement from a measurement-group row. Only MeasurementGroupId is read
        /// directly with GetString, so that column must hold a value. The other columns go through
        /// the SafelyGet helpers with the defaults given here.
        /// </summary>
        private IMeasurement ReadMeasurementForSync(DbDataReader reader)
        {
            // MG_ObjectStatusId is read twice: once as the raw id and once for the mapping service
            // to turn into an ObjectStatus. The data status int is cast to LocalDataStatus, with 0
            // passed as the default.
            IMeasurement measurement = new Measurement()
            {
                MeasGroupId = reader.GetString(reader.GetOrdinal("MeasurementGroupId")),

                DateCreated = SafelyGetDateTime(reader, "MG_CreatedDate", DateTime.MinValue),
                DateModified = SafelyGetDateTime(reader, "MG_ModifiedDate", DateTime.MinValue),
                EquipmentId = SafelyGetString(reader, "EquipmentId"),
                OrganizationId = SafelyGetString(reader, "OrganizationId"),
                ObjectStatusId = SafelyGetString(reader, "MG_ObjectStatusId"),
                ObjectStatus = _enumMappingService.GuessObjectStatusFromId(SafelyGetString(reader, "MG_ObjectStatusId")),
                DataStatus = (LocalDataStatus)SafelyGetInt(reader, "MG_DataStatusId", 0)
            };

            return measurement;
        }

        /// <summary>
        /// Builds a sync MeasurementHeader from a header row. MeasurementHeaderId,
        /// MeasurementTypeId and UserAccountId are read directly, so a row needs all three filled.
        /// Every other field goes through a SafelyGet helper.
        /// </summary>
        private IMeasurementHeader ReadMeasurementHeaderForSync(DbDataReader reader)
        {
            // PhaseNum comes back as an int and is narrowed to short by the cast. The MH_ prefixes
            // keep these date and status columns apart from same-named columns of other tables in
            // the joined query.
            IMeasurementHeader measurement = new MeasurementHeader()
            {
                MeasHeaderId = reader.GetString(reader.GetOrdinal("MeasurementHeaderId")),
                MeasTypeId = reader.GetString(reader.GetOrdinal("MeasurementTypeId")),
                UserAccountId = reader.GetString(reader.GetOrdinal("UserAccountId")),

                CaptureDate = SafelyGetDateTime(reader, "MH_CaptureDate", DateTime.MinValue),
                CreatedDate = SafelyGetDateTime(reader, "MH_CreatedDate", DateTime.MinValue),
                ModifiedDate = SafelyGetDateTime(reader, "MH_ModifiedDate", DateTime.MinValue),
                CaptureModeId = SafelyGetString(reader, "CaptureModeId"),
                MeasTestId = SafelyGetString(reader, "MeasurementTestId"),
                WorkOrderId = SafelyGetString(reader, "WorkOrderId"),
                TestPointId = SafelyGetString(reader, "TestPointId"),
                DeviceId = SafelyGetString(reader, "DeviceId"),
                MeasGroupId = SafelyGetString(reader, "MeasurementGroupId"),
                ObjectStatusId = SafelyGetString(reader, "MH_ObjectStatusId"),
                ObjectStatus = _enumMappingService.GuessObjectStatusFromId(SafelyGetString(reader, "MH_ObjectStatusId")),
                PhaseNum = (short)SafelyGetInt(reader, "PhaseNum"),
                DataStatus = (LocalDataStatus)SafelyGetInt(reader, "MH_DataStatusId", 0)
            };

            return measurement;
        }

        /// <summary>
        /// Builds a sync MeasurementDetail from a detail row. It also fills the asset and container
        /// display paths, min/max values, device info, retry count and cloud flag. Only
        /// MeasurementDetailId and IsS3UploadRequired are read without a helper, so both must be
        /// non-null.
        /// </summary>
        private IMeasurementDetail ReadMeasurementDetailForSync(DbDataReader reader)
        {
            // The nullable doubles use an IsDBNull test, so a NULL column becomes null instead of
            // 0. DataStatus defaults to LocalDataStatus.New here, where the group and header
            // readers default to 0.
            IMeasurementDetail measurement = new MeasurementDetail
            {
                MeasDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId")),
                MeasHeaderId = SafelyGetString(reader, "MeasurementHeaderId"),
                MeasFilePath = SafelyGetString(reader, "MeasurementFilePath"),
                MeasurementMagnitudeId = SafelyGetString(reader, "MeasurementMagnitudeId"),
                CaptureDate = SafelyGetDateTime(reader, "MD_CaptureDate", DateTime.MinValue),
                AggregationTypeId = SafelyGetString(reader, "AggregationTypeId"),
                MeasValue = reader.IsDBNull(reader.GetOrdinal("MeasurementValue")) ? null : reader.GetDouble(reader.GetOrdinal("MeasurementValue")),
                MeasDisplayValue = reader.IsDBNull(reader.GetOrdinal("MeasurementDisplayValue")) ? null : reader.GetDouble(reader.GetOrdinal("MeasurementDisplayValue")),
                MetaData = SafelyGetString(reader, "MetaData"),
                MeasFile = SafelyGetString(reader, "MeasurementFile"),
                MeasFileHash = SafelyGetString(reader, "MeasFileHash"),
                OriginalFileHash = SafelyGetString(reader, "OriginalFileHash"),
                AnnotMeasFile = SafelyGetString(reader, "AnnotationMeasurementFile"),
                CreatedDate = SafelyGetDateTime(reader, "MD_CreatedDate", DateTime.MinValue),
                ModifiedDate = SafelyGetDateTime(reader, "MD_ModifiedDate", DateTime.MinValue),
                ObjectStatusId = SafelyGetString(reader, "MD_ObjectStatusId"),
                ObjectStatus = _enumMappingService.GuessObjectStatusFromId(SafelyGetString(reader, "MD_ObjectStatusId")),
                DataStatus = (LocalDataStatus)SafelyGetInt(reader, "MD_DataStatusId", (int)LocalDataStatus.New),
                OriginalFileName = SafelyGetString(reader, "OriginalName"),
                Comments = SafelyGetString(reader, "Comments"),
                AssetId = SafelyGetString(reader, "AssetId"),
                IsS3UploadRequired = reader.GetBoolean(reader.GetOrdinal("IsS3UploadRequired"))
            };

            // AssetId is read again with an explicit "" default so the emptiness test has a
            // definite string to check. When it is empty, AssetDescription and
            // AssetContainerDescription are left unset.
            var assetId = SafelyGetString(reader, "AssetId", "");
            if (!string.IsNullOrEmpty(assetId))
            {
                // The container id comes from the asset's stored relation, not from a column of
                // this row. It feeds both the container name lookup and the path builder.
                var containerid = GetContainerIdForAsset(assetId);
                measurement.AssetDescription = PrepareParentAssetPath(assetId, GetAssetDescriptionByAssetId(assetId));
                measurement.AssetContainerDescription = PrepareContainerPath(containerid, GetContainerNameBasedOnId(containerid));
            }

            measurement.MaxMeasValue = reader.IsDBNull(reader.GetOrdinal("MaxMeasValue")) ? null : reader.GetDouble(reader.GetOrdinal("MaxMeasValue"));
            measurement.MinMeasValue = reader.IsDBNull(reader.GetOrdinal("MinMeasValue")) ? null : reader.GetDouble(reader.GetOrdinal("MinMeasValue"));
            measurement.ModelName = SafelyGetString(reader, "ModelName");
            measurement.DeviceType = SafelyGetString(reader, "DeviceType");
            measurement.UploadRetryCount = SafelyGetInt(reader, "UploadRetryCount");
            // FcCloudMeasurement defaults to Yes in the sync reader, while ReadMeasurementData
            // uses 0.
            measurement.FcCloudMeasurement = (FcCloudMeasurement)SafelyGetInt(reader, "FcCloudMeasurement", (int)FcCloudMeasurement.Yes);
            return measurement;
        }

        #endregion

        #region Read Data for BaseMeasurementData

        /// <summary>
        /// Maps a row for the report measurement selection page. A "Cnx" row is handed to
        /// PrepareCnxReportMeasurement. Every other row becomes a ThermalReportMeasurementData,
        /// acoustic rows included, and gets its asset name filled afterwards.
        /// </summary>
        private IReportMeasurementsBaseData ReadMeasurementDataForReport(DbDataReader reader, TemparatureUnit temparatureUnit)
        {
            string type = DataManagerUtils.SafelyGetString(reader, "Type", "");

            // string.Equals is an ordinal, case-sensitive compare, so only the exact spelling
            // "Cnx" takes this branch.
            if (type.Equals("Cnx"))
                return PrepareCnxReportMeasurement(reader);
            IThermalReportMeasurementData measurementData = new ThermalReportMeasurementData();
            measurementData.DateModified = SafelyGetLocalDateTime(reader, "ModifiedDate", DateTime.MinValue);
            measurementData.MeasurementDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId"));
            measurementData.OriginalName = SafelyGetFileName(reader, "OriginalName", "");

            if (type.Equals("AcousticImage"))
            {
                // The ".as2" extension is appended to the name as read, so an OriginalName of
                // "Survey01" becomes "Survey01.as2".
                measurementData.OriginalName = measurementData.OriginalName + ".as2";
                measurementData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
            }
            else if (measurementData.OriginalName.EndsWith(".is2", StringComparison.InvariantCultureIgnoreCase))
            {
                // .is2 rows store one preview per temperature unit. Celsius and Fahrenheit pick
                // their own column, and any other unit value falls through to the Kelvin column.
                if (temparatureUnit == TemparatureUnit.Celsius)
                    measurementData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "CelsiusPreview");
                else if (temparatureUnit == TemparatureUnit.Fahrenheit)
                    measurementData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "FahrenheitPreview");
                else
                    measurementData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "KelvinPreview");

                // An .is2 row whose chosen preview is null or zero-length yields null, so the
                // caller gets no entry for it. Previews for other file types are kept even when
                // empty.
                if (measurementData.Preview == null || measurementData.Preview.Length < 1)
                    return null;
            }
            else
            {
                measurementData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
            }

            // The type is set to Thermal for every row that reaches here, including the
            // AcousticImage branch.
            measurementData.MeasurementType = MeasurementTypeVariants.Thermal;
            FillAssetInfoForReportMeasurementSelectionPage(measurementData, reader);
            return measurementData;
        }

        /// <summary>
        /// Writes the asset path into AssetName only when the row carries a non-empty AssetId;
        /// otherwise AssetName is left as the object had it. Both the thermal report path and the
        /// Cnx report path call this.
        /// </summary>
        private void FillAssetInfoForReportMeasurementSelectionPage(IReportMeasurementsBaseData result, DbDataReader reader)
        {
            var assetId = SafelyGetString(reader, "AssetId", "");
            if (!string.IsNullOrEmpty(assetId))
            {
                var containerId = GetContainerIdForAsset(assetId);
                // PrepareParentAssetPath combines the asset id with its looked-up description to
                // produce the name shown on the selection page.
                result.AssetName = PrepareParentAssetPath(assetId, GetAssetDescriptionByAssetId(assetId));
            }
        }
        #region Read Data for SelectedMeasurements

        /// <summary>
        /// Maps a row for measurements already selected for a report. The branches mirror
        /// ReadMeasurementDataForReport, with two differences: an acoustic row also gets its
        /// LocalFilePath, and no asset name is filled. For an .is2 row the chosen preview is kept
        /// even when it is null or empty.
        /// </summary>
        private IReportMeasurementsBaseData ReadSelectedMeasurementDataForReport(DbDataReader reader, TemparatureUnit temparatureUnit)
        {
            string type = DataManagerUtils.SafelyGetString(reader, "Type", "");

            if (type.Equals("Cnx"))
                return PrepareCnxReportMeasurement(reader);
            IThermalReportMeasurementData measurementData = new ThermalReportMeasurementData();
            measurementData.DateModified = SafelyGetLocalDateTime(reader, "ModifiedDate", DateTime.MinValue);
            measurementData.MeasurementDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId"));
            measurementData.OriginalName = SafelyGetFileName(reader, "OriginalName", "");

            if (type.Equals("AcousticImage"))
            {
                measurementData.OriginalName = measurementData.OriginalName + ".as2";
                // FilePath defaults to "" so LocalFilePath is never left null by a missing value.
                measurementData.LocalFilePath = SafelyGetString(reader, "FilePath", "");
                measurementData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
            }
            else if (measurementData.OriginalName.EndsWith(".is2", StringComparison.InvariantCultureIgnoreCase))
            {
                if (temparatureUnit == TemparatureUnit.Celsius)
                    measurementData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "CelsiusPreview");
                else if (temparatureUnit == TemparatureUnit.Fahrenheit)
                    measurementData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "FahrenheitPreview");
                else
                    measurementData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "KelvinPreview");
            }
            else
            {
                measurementData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
            }

            measurementData.MeasurementType = MeasurementTypeVariants.Thermal;
            return measurementData;
        }

        /// <summary>
        /// Builds a Cnx report entry from columns with CPR_, CSR_ and CTR_ prefixes. Here the
        /// detail id comes from the "Id" column, not "MeasurementDetailId". Any exception while
        /// reading is logged and turned into a null return, so callers must accept null.
        /// </summary>
        private IEeveeReportMeasurementData PrepareCnxReportMeasurement(DbDataReader reader)
        {
            try
            {
                IEeveeReportMeasurementData result = new EeveeReportMeasurementData();
                result.MeasurementDetailId = reader.GetString(reader.GetOrdinal("Id"));
                result.CaptureDate = SafelyGetLocalDateTime(reader, "CaptureDate", DateTime.MinValue);
                result.DateModified = SafelyGetLocalDateTime(reader, "ModifiedDate", DateTime.MinValue);
                // A missing display value falls back to the localized NOT_AVAILABLE text, so the
                // report shows a readable placeholder and not an empty cell.
                result.MeasuredResistanceValue = SafelyGetString(reader, "CPR_DisplayValue", LanguageLookup.GetString("NOT_AVAILABLE"));
                // The unit label is magnitude followed by unit: a magnitude "k" and unit "Ω" give
                // "kΩ". If both are missing, the label is "".
                result.MeasuredResistanceUnit = SafelyGetString(reader, "CPR_Magnitude", "") + SafelyGetString(reader, "CPR_Unit", "");
                result.MeasuredVoltageValue = SafelyGetString(reader, "CSR_DisplayValue", LanguageLookup.GetString("NOT_AVAILABLE"));
                result.MeasuredVoltageUnit = SafelyGetString(reader, "CSR_Magnitude", "") + SafelyGetString(reader, "CSR_Unit", "");
                result.MeasuredCurrentValue = SafelyGetString(reader, "CTR_DisplayValue", LanguageLookup.GetString("NOT_AVAILABLE"));
                result.MeasuredCurrentUnit = SafelyGetString(reader, "CTR_Magnitude", "") + SafelyGetString(reader, "CTR_Unit", "");
                result.ReadingTag = SafelyGetFileName(reader, "OriginalName", "");
                result.TestDuration = SafelyGetString(reader, "TestDuration", "");
                result.MeasurementType = MeasurementTypeVariants.Cnx;
                result.ModelName = SafelyGetString(reader, "ModelName", "");
                // The asset name is filled inside the try, so a failed asset lookup also ends in
                // the logged null return.
                FillAssetInfoForReportMeasurementSelectionPage(result, reader);
                return result;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("In PrepareCnxMeasurementDataForMeasurementTab : ", e);
            }

            return null;
        }

        /// <summary>
        /// Returns a selected-measurement object of one of three kinds, chosen by the exact "Type"
        /// value. An empty type, or any value other than "Cnx", "ThermalImage" or "AcousticImage",
        /// returns null.
        /// </summary>
        private ISelectedMeasurements ReadThermalMeasurementData(DbDataReader reader, TemparatureUnit temparatureUnit)
        {
            ISelectedMeasurements result = null;
            string type = DataManagerUtils.SafelyGetString(reader, "Type", "");

            if (!string.IsNullOrEmpty(type))
            {
                if (type.Equals("Cnx"))
                {
                    // The Cnx variant reads plain MeasuredVoltage, MeasuredCurrent and
                    // MeasuredResistance columns and the matching Magnitude and Unit columns. Each
                    // value defaults to the localized NOT_AVAILABLE text, and each unit label is
                    // magnitude plus unit.
                    var cnxMeasurement = new CnxSelectedMeasurements()
                    {
                        DateCaptured = SafelyGetLocalDateTime(reader, "CapturedDate", DateTime.MinValue),
                        Type = DataManagerUtils.SafelyGetString(reader, "Type", ""),
                        MeasurementDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId")),
                        OriginalName = SafelyGetFileName(reader, "OriginalName", ""),
                        TestDuration = DataManagerUtils.SafelyGetString(reader, "TestDuration", ""),
                        MeasuredVoltage = DataManagerUtils.SafelyGetString(reader, "MeasuredVoltage", LanguageLookup.GetString("NOT_AVAILABLE")),
                        MeasuredVoltageUnit = DataManagerUtils.SafelyGetString(reader, "VoltageMagnitude", "") + DataManagerUtils.SafelyGetString(reader, "VoltageUnit", ""),
                        MeasuredCurrent = DataManagerUtils.SafelyGetString(reader, "MeasuredCurrent", LanguageLookup.GetString("NOT_AVAILABLE")),
                        MeasuredCurrentUnit = DataManagerUtils.SafelyGetString(reader, "CurrentMagnitude", "") + DataManagerUtils.SafelyGetString(reader, "CurrentUnit", ""),
                        MeasuredResistance = DataManagerUtils.SafelyGetString(reader, "MeasuredResistance", LanguageLookup.GetString("NOT_AVAILABLE")),
                        MeasuredResistanceUnit = DataManagerUtils.SafelyGetString(reader, "ResistanceMagnitude", "") + DataManagerUtils.SafelyGetString(reader, "ResistanceUnit", "")
                    };

                    result = cnxMeasurement;
                }
                else if (type.Equals("ThermalImage"))
                {
                    var thermalMeasurement = new ThermalSelectedMeasurements()
                    {
                        Type = DataManagerUtils.SafelyGetString(reader, "Type", ""),
                        MeasurementDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId")),
                    };

                    // The file name is read again only to test for the .is2 extension.
                    // ThermalSelectedMeasurements has no name field to store it in.
                    if (SafelyGetFileName(reader, "OriginalName", "").EndsWith(".is2", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The unit choice matches the other readers: Celsius and Fahrenheit pick
                        // their own previews, and anything else reads KelvinPreview. An empty
                        // preview is kept here.
                        if (temparatureUnit == TemparatureUnit.Celsius)
                            thermalMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "CelsiusPreview");
                        else if (temparatureUnit == TemparatureUnit.Fahrenheit)
                            thermalMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "FahrenheitPreview");
                        else
                            thermalMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "KelvinPreview");
                    }
                    else
                    {
                        thermalMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
                    }

                    result = thermalMeasurement;
                }
                else if (type.Equals("AcousticImage"))
                {
                    var acousticMeasurement = new AcousticSelectedMeasurement()
                    {
                        Type = DataManagerUtils.SafelyGetString(reader, "Type", ""),
                        MeasurementDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId")),
                        Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview")
                    };

                    result = acousticMeasurement;
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Maps a row for the measurement tab and splits it three ways. An empty
        /// MeasurementDetailId goes to the Cnx reader. An empty MeasurementGroupId marks an
        /// acoustic tile. Anything else is a thermal MeasurementRequiredOnly.
        /// </summary>
        private IMeasurementBaseData ReadMeasurementData(DbDataReader reader, TemparatureUnit temparatureUnit)
        {
            // GetString is used without an IsDBNull check, so this column must be non-null even
            // for Cnx rows. An empty string, not NULL, is what sends a row to the Cnx branch.
            var measurementDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId"));

            if (string.IsNullOrEmpty(measurementDetailId))
            {
                return PrepareCnxMeasurementDataForMeasurementTab(reader);
            }
            var measurementGroupId = reader.GetString(reader.GetOrdinal("MeasurementGroupId"));
            if (string.IsNullOrEmpty(measurementGroupId))//ACOUSTIC MEASUREMENT
            {
                var measurement = new AcousticMeasurementTileData()
                {
                    DateCaptured = SafelyGetLocalDateTime(reader, "CaptureDate", DateTime.MinValue),
                    MeasurementTypeId = reader.GetString(reader.GetOrdinal("MeasurementTypeId")),
                    MeasurementDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId")),
                    Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview"),
                    MeasurementFileName = SafelyGetFileName(reader, "OriginalName", ""),
                    ModelName = SafelyGetString(reader, "ModelName"),
                    MeasurementType = MeasurementTypeVariants.Acoustic,
                    FcCloudMeasurement = (FcCloudMeasurement)SafelyGetInt(reader, "FcCloudMeasurement", 0)
                };
                // Acoustic tiles keep both the raw AssetAdminDesc and ContainerDesc columns from
                // the row and the paths built from lookups. Both are skipped when the row has no
                // asset.
                var assetId = SafelyGetString(reader, "AssetId", "");
                if (!string.IsNullOrEmpty(assetId))
                {
                    measurement.MeasurementAssetId = assetId;
                    measurement.MeasurementAssetDescription = SafelyGetString(reader, "AssetAdminDesc");
                    measurement.MeasAssetContainerId = SafelyGetString(reader, "ContainerId");
                    measurement.MeasAssetContainerDescription = SafelyGetString(reader, "ContainerDesc");
                    // The container id for the path comes from GetContainerIdForAsset, not from
                    // the ContainerId column read just above.
                    var containerId = GetContainerIdForAsset(assetId);
                    measurement.MeasurementAssetName = PrepareParentAssetPath(assetId, GetAssetDescriptionByAssetId(assetId));
                    measurement.MeasurementContainerPath = PrepareContainerPath(containerId, GetContainerNameBasedOnId(containerId));
                }
                return measurement;
            }
            else//THERMAL MEAUREMENT
            {
                // Thermal tiles need MeasurementGroupId, MeasurementTypeId and MeasurementDetailId
                // present, since each is read directly with GetString.
                var thermalMeasurement = new MeasurementRequiredOnly()
                {
                    MeasurementGroupId = reader.GetString(reader.GetOrdinal("MeasurementGroupId")),
                    DateCaptured = SafelyGetLocalDateTime(reader, "CaptureDate", DateTime.MinValue),
                    MeasurementTypeId = reader.GetString(reader.GetOrdinal("MeasurementTypeId")),
                    MeasurementDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId")),
                    MeasurementFileName = SafelyGetFileName(reader, "OriginalName", "")
                };

                if (thermalMeasurement.MeasurementFileName.EndsWith(".is2", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (temparatureUnit == TemparatureUnit.Celsius)
                        thermalMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "CelsiusPreview");
                    else if (temparatureUnit == TemparatureUnit.Fahrenheit)
                        thermalMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "FahrenheitPreview");
                    else
                        thermalMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "KelvinPreview");

                    // As in the report reader, an .is2 row with no preview for the chosen unit
                    // returns null, and the row is dropped before any asset lookup runs.
                    if (thermalMeasurement.Preview == null || thermalMeasurement.Preview.Length < 1)
                        return null;
                }
                else
                {
                    thermalMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
                }

                // The asset block matches the acoustic branch. ModelName, FcCloudMeasurement
                // (default 0) and MeasFilePath are set whether or not an asset is present.
                var assetId = SafelyGetString(reader, "AssetId", "");

                if (!string.IsNullOrEmpty(assetId))
                {
                    thermalMeasurement.MeasurementAssetId = assetId;
                    thermalMeasurement.MeasurementAssetDescription = SafelyGetString(reader, "AssetAdminDesc");
                    thermalMeasurement.MeasAssetContainerId = SafelyGetString(reader, "ContainerId");
                    thermalMeasurement.MeasAssetContainerDescription = SafelyGetString(reader, "ContainerDesc");
                    var containerId = GetContainerIdForAsset(assetId);
                    thermalMeasurement.MeasurementAssetName = PrepareParentAssetPath(assetId, GetAssetDescriptionByAssetId(assetId));
                    thermalMeasurement.MeasurementContainerPath = PrepareContainerPath(containerId, GetContainerNameBasedOnId(containerId));
                }
                thermalMeasurement.ModelName = SafelyGetString(reader, "ModelName");
                thermalMeasurement.FcCloudMeasurement = (FcCloudMeasurement)SafelyGetInt(reader, "FcCloudMeasurement", 0);
                thermalMeasurement.MeasFilePath = SafelyGetString(reader, "MeasurementFilePath");

                return thermalMeasurement;
            }
        }

        /// <summary>
        /// Maps a row from the acoustic tables into a tile. Its column names differ from the shared
        /// query, for example AcousticMeasurementGroupId, SurveyDate, MeasurementName and
        /// AcousticMeasurementDetailId. The four id and name columns are read directly, so each
        /// must be non-null. No asset information is filled here.
        /// </summary>
        private IAcousticMeasurementTileData PrepareAcousticMeasurementData(DbDataReader reader)
        {
            var measurement = new AcousticMeasurementTileData()
            {
                MeasurementGroupId = reader.GetString(reader.GetOrdinal("AcousticMeasurementGroupId")),
                DateCaptured = SafelyGetLocalDateTime(reader, "SurveyDate", DateTime.MinValue),
                MeasurementFileName = reader.GetString(reader.GetOrdinal("MeasurementName")),
                MeasurementTypeId = reader.GetString(reader.GetOrdinal("MeasurementTypeId")),
                MeasurementType = MeasurementTypeVariants.Acoustic,
                MeasurementDetailId = reader.GetString(reader.GetOrdinal("AcousticMeasurementDetailId")),
                Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview"),
                ModelName = SafelyGetString(reader, "ModelName")
            };
            return measurement;
        }

        #endregion
    }
}
