/*
 * Maps the current row of an open DbDataReader onto acoustic, CNX, cloud-sync and measurement
 * model objects, one method per row shape, as part of the partial DataReadManager. Every method
 * reads only the row the caller has already advanced to and never moves the reader itself. The
 * acoustic readers branch on the capture-mode string to pick which sound-pressure columns apply:
 * the AMPD_-prefixed set for PDQ, the unprefixed set for LeaQ/LeakQ. The report variant also
 * converts temperature and distance into caller-chosen units and pulls notes, photos and the PRPD
 * plot through further lookups keyed by the measurement id. The CNX readers log any failure and
 * return null, while the measurement and cloud-sync readers let exceptions reach the caller.
 */
using System;
using System.Data.Common;
using System.Globalization;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Default;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CloudSyncronization.Default;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Data.Default;

public partial class DataReadManager : BaseDataReadManager, IDataReadManager
{
    #region ReadAcoustic

    /// <summary>
    /// Builds the lighter acoustic info object. Text columns are read with "" as the fallback, and
    /// the tag groups are built from the same row. This mapper does no unit conversion. Compare
    /// PrepareAcousticMeasurementReportData, which converts temperature and distance.
    /// </summary>
    private IAcousticImageInfo PrepareAcousticMeasurementInfoData(DbDataReader reader)
    {
        IAcousticImageInfo acousticImageInfo = new AcousticImageInfo();

        acousticImageInfo.CaptureMode = SafelyGetString(reader, "captureMode", "");
        acousticImageInfo.FirmwareVersion = SafelyGetString(reader, "FirmwareVersion", "");
        acousticImageInfo.GasType = SafelyGetString(reader, "GasType", "");
        acousticImageInfo.LeakType = SafelyGetString(reader, "LeakType", "");
        acousticImageInfo.Location = SafelyGetString(reader, "Location", "");
        acousticImageInfo.MaxDB = SafelyGetDouble(reader, "MaxDB");
        acousticImageInfo.MinDB = SafelyGetDouble(reader, "MinDB");
        acousticImageInfo.AutoMinDB = SafelyGetBoolean(reader, "AutoMinDB");
        acousticImageInfo.AutoMaxDB = SafelyGetBoolean(reader, "AutoMaxDB");
        acousticImageInfo.ModelName = SafelyGetString(reader, "ModelName", "");
        acousticImageInfo.SensorHeadSerialNumber = SafelyGetDouble(reader, "sensorHeadSerialNumber");
        acousticImageInfo.SensorHeadVersion = SafelyGetString(reader, "sensorHeadVersion", "");
        // The serial number goes through GetSerialNumber rather than a plain string read, because
        // the column may hold either a number or text.
        acousticImageInfo.SerialNumber = GetSerialNumber(reader, "serialNumber");
        acousticImageInfo.SurveyName = SafelyGetString(reader, "SurveyName", "");
        acousticImageInfo.AcousticMeasurementGeneralTags = new AcousticMeasurementGeneralTags
        {
            AssetId = SafelyGetString(reader, "AssetId", ""), AssetName = SafelyGetString(reader, "AssetName", ""), AssetType = SafelyGetString(reader, "AssetType", "")
        };

        acousticImageInfo.AcousticMeasurementElectricalTags = new AcousticMeasurementElectricalTags
        {
            AmbientTemperature = SafelyGetDoubleNullable(reader, "AmbientTemperature"),
            DischargeType = SafelyGetString(reader, "DischargeType", ""),
            RelativeHumidity = SafelyGetDoubleNullable(reader, "RelativeHumidity"),
            Voltage = SafelyGetDoubleNullable(reader, "Voltage"),
            WeatherNote = SafelyGetString(reader, "WeatherNote", ""),
            TemperatureUnit = SafelyGetString(reader, "TemperatureUnit", ""),
        };

        // Must run after CaptureMode is assigned above, because PrepareSoundPressureInfo branches
        // on it.
        PrepareSoundPressureInfo(reader, acousticImageInfo);

        acousticImageInfo.InterposerVersion = SafelyGetDouble(reader, "InterposerVersion");
        return acousticImageInfo;
    }

    /// <summary>
    /// Returns the column as text whether it is stored as a number or a string. A database null
    /// gives "-----". A numeric value is formatted with the invariant culture, so 12345.0 becomes
    /// "12345" and 12.5 becomes "12.5" on any machine locale.
    /// </summary>
    private string GetSerialNumber(DbDataReader reader, string columnName)
    {
        // GetOrdinal throws if the column is absent from the result set, and nothing here catches
        // that.
        int ordinal = reader.GetOrdinal(columnName);
        if (reader.IsDBNull(ordinal))
        {
            return "-----";
        }

        try
        {
            double value = reader.GetDouble(ordinal);
            return value.ToString(CultureInfo.InvariantCulture);
        }
        catch (Exception ex)
        {
            // An InvalidCastException means the value is not a double, so the column is re-read as
            // a string with "-----" as the fallback. Any other exception also yields "-----".
            return ex is InvalidCastException ? SafelyGetString(reader, columnName, "-----") : "-----";
        }
    }

    /// <summary>
    /// Fills only one sound-pressure block, chosen by an exact, case-sensitive match on
    /// CaptureMode. "PDQ" reads the AMPD_ columns, "LeaQ" or "LeakQ" reads the unprefixed columns,
    /// and any other mode, such as "pdq" or "", sets neither block.
    /// </summary>
    private void PrepareSoundPressureInfo(DbDataReader reader, IAcousticImageInfo result)
    {
        if (result.CaptureMode.Equals("PDQ"))
        {
            result.AcousticMeasurementPdQ = new AcousticMeasurementPdQ
            {
                SoundPressurelevelAtSensor = SafelyGetDouble(reader, "AMPD_SoundPressurelevelAtSensor"), DistanceToSource = SafelyGetDouble(reader, "AMPD_DistanceToSource"),
                DistanceUnit = SafelyGetString(reader, "AMPD_DistanceUnit", ""), SoundPressurelevelAtSource = SafelyGetDouble(reader, "AMPD_SoundPressurelevelAtSource"),
                SoundPressureLevelUnit = SafelyGetString(reader, "AMPD_SoundPressureLevelUnit", ""), DischargePulsesPerMinute = SafelyGetDouble(reader, "AMPD_DischargePulsesPerMinute")
            };
        }
        else if (result.CaptureMode.Equals("LeaQ") || result.CaptureMode.Equals("LeakQ"))
        {
            // The two spellings "LeaQ" and "LeakQ" are treated the same. Unlike the report
            // variant, this one does not rewrite CaptureMode.
            result.AcousticMeasurementLeaQ = new AcousticMeasurementLeaQ
            {
                DistanceToSource = SafelyGetDouble(reader, "DistanceToSource"), DistanceUnit = SafelyGetString(reader, "DistanceUnit", ""),
                SoundPressureLevelUnit = SafelyGetString(reader, "SoundPressureLevelUnit", ""), SoundPressurelevelAtSensor = SafelyGetDouble(reader, "SoundPressurelevelAtSensor"),
                SoundPressurelevelAtSource = SafelyGetDouble(reader, "SoundPressurelevelAtSource")
            };
        }
    }

    /// <summary>
    /// Builds the full report object for one acoustic row. The requested temperature and length
    /// units drive conversion of the PDQ ambient temperature and of distance-to-source. Notes,
    /// photo notes and the PRPD plot come from separate lookups keyed by the measurement id.
    /// </summary>
    private IAcousticMeasurementData PrepareAcousticMeasurementReportData(DbDataReader reader, TemparatureUnit temparatureUnit, ITemperatureConverter temperatureConverter,
        LengthUnit lengthUnit, ILengthConverter lengthConverter)
    {
        AcousticMeasurementData acousticMeasureData = new AcousticMeasurementData();
        acousticMeasureData.MeasurementId = SafelyGetString(reader, "AcousticMeasurementDetailId");
        // The file extension is appended to the stored name, so "Leak01" becomes "Leak01.as2".
        acousticMeasureData.Title = SafelyGetString(reader, "MeasurementName") + ".as2";
        acousticMeasureData.CaptureMode = SafelyGetString(reader, "captureMode");
        // A fallback of -1 is passed here rather than 0, so a missing leak scale or leak rate can
        // be told apart from a real zero.
        acousticMeasureData.LeakqScaleAtSource = SafelyGetDouble(reader, "LeakQScaleAtSource", -1d);
        acousticMeasureData.LeakRateAtSource = SafelyGetDouble(reader, "LeakRateAtSource", -1d);
        acousticMeasureData.FirmwareVersion = SafelyGetString(reader, "FirmwareVersion");
        acousticMeasureData.GasType = SafelyGetString(reader, "GasType");
        acousticMeasureData.LeakType = SafelyGetString(reader, "LeakType");
        acousticMeasureData.Location = SafelyGetString(reader, "Location");
        acousticMeasureData.MaxDB = SafelyGetDouble(reader, "MaxDB");
        acousticMeasureData.MinDB = SafelyGetDouble(reader, "MinDB");
        acousticMeasureData.AutoMaxDB = SafelyGetBoolean(reader, "AutoMaxDB");
        acousticMeasureData.AutoMinDB = SafelyGetBoolean(reader, "AutoMinDB");
        acousticMeasureData.ModelName = SafelyGetString(reader, "ModelName");
        acousticMeasureData.SensorHeadSerialNumber = SafelyGetDouble(reader, "sensorHeadSerialNumber");
        acousticMeasureData.SensorHeadVersion = SafelyGetString(reader, "sensorHeadVersion");
        acousticMeasureData.SerialNumber = GetSerialNumber(reader, "serialNumber");
        acousticMeasureData.SurveyName = SafelyGetString(reader, "SurveyName");
        acousticMeasureData.CaptureDate = SafelyGetLocalDateTime(reader, "SurveyDate", DateTime.MinValue);
        acousticMeasureData.CreatedDate = SafelyGetLocalDateTime(reader, "CreatedDate", DateTime.MinValue);
        acousticMeasureData.ModifiedDate = SafelyGetLocalDateTime(reader, "ModifiedDate", DateTime.MinValue);

        // The original image is loaded from the disk path stored in the row, not from a database
        // column. Preview, by contrast, is read as bytes from the row.
        acousticMeasureData.OriginalImage = FileUtilInstance.Instance.GetPreviewFromDisk(SafelyGetString(reader, "ImageOrVideoPath"));
        acousticMeasureData.Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
        // These three lookups depend on MeasurementId being assigned above and must stay after it.
        acousticMeasureData.TextNotes = GetAcousticTextNotesByDetailId(acousticMeasureData.MeasurementId);
        acousticMeasureData.PhotoNotes = GetAcousticPhotoNotesDataByDetailId(acousticMeasureData.MeasurementId);
        acousticMeasureData.PrpdPlot = GetAcousticPrpdImageByDetailId(acousticMeasureData.MeasurementId);

        // The stored temperature unit name is kept in a local variable. It is used only as the
        // source unit for the PDQ ambient-temperature conversion and is not copied onto the
        // result.
        string baseTempUnitString = SafelyGetString(reader, "TemperatureUnit", "");
        acousticMeasureData.AssetId = SafelyGetString(reader, "AssetId", "");
        acousticMeasureData.AssetName = SafelyGetString(reader, "AssetName", "");
        acousticMeasureData.AssetType = SafelyGetString(reader, "AssetType", "");
        // Integer codes are cast straight to the enums with 0 as the fallback. No range check is
        // done, so an unknown code becomes an unnamed enum value.
        acousticMeasureData.AssetInspectionStatus = (AssetCalibrationStatus)SafelyGetInt(reader, "AssetCalibrationStatus", 0);
        acousticMeasureData.ActionRequired = (ActionRequired)SafelyGetInt(reader, "ActionRequired", 0);
        acousticMeasureData.ActionPriority = (ActionPriority)SafelyGetInt(reader, "ActionPriority", 0);
        acousticMeasureData.ActionNotes = SafelyGetString(reader, "ActionNotes", "");

        // The electrical and discharge fields are filled only for PDQ. For every other mode they
        // keep their defaults.
        if (acousticMeasureData.CaptureMode.Equals("PDQ"))
        {
            // The nullable read decides whether a temperature exists. The conversion below always
            // runs on the non-nullable read, but its result is discarded when the column is null,
            // so a missing temperature stays null instead of becoming a converted zero.
            double? ambientTemp = SafelyGetDoubleNullable(reader, "AmbientTemperature");

            // The stored unit is mapped through GetTempUnitForAcoustic, so any unit string other
            // than exactly "Fahrenheit" is treated as Celsius during conversion.
            double convertedTemp = temperatureConverter.ConvertTemperatureUnits(temparatureUnit, GetTempUnitForAcoustic(baseTempUnitString), SafelyGetDouble(reader, "AmbientTemperature"));
            acousticMeasureData.AmbientTemperature = ambientTemp == null ? null : convertedTemp;
            acousticMeasureData.DischargeType = SafelyGetString(reader, "DischargeType", "");
            acousticMeasureData.RelativeHumidity = SafelyGetDoubleNullable(reader, "RelativeHumidity");
            acousticMeasureData.Voltage = SafelyGetDoubleNullable(reader, "Voltage");
            acousticMeasureData.WeatherNote = SafelyGetString(reader, "WeatherNote", "");
            // The displayed unit symbol follows the requested unit, not the stored one, to match
            // the converted value above.
            acousticMeasureData.TemperatureUnit = CommonHelperFunctions.GetUiSymbol(temparatureUnit);

            acousticMeasureData.DischargeTypeExternal = SafelyGetIntNullable(reader, "DischargeTypeExternal");
            acousticMeasureData.DischargeTypeInternal = SafelyGetIntNullable(reader, "DischargeTypeInternal");
            acousticMeasureData.DischargeTypeOther = SafelyGetIntNullable(reader, "DischargeTypeOther");
            acousticMeasureData.DischargeTypeTracking = SafelyGetIntNullable(reader, "DischargeTypeTracking");
            acousticMeasureData.DischargeTypeCorona = SafelyGetIntNullable(reader, "DischargeTypeCorona");
            acousticMeasureData.DischargeTypeFloating = SafelyGetIntNullable(reader, "DischargeTypeFloating");
            acousticMeasureData.DischargeTypeSurface = SafelyGetIntNullable(reader, "DischargeTypeSurface");
        }


        // Calls the report overload, which also converts distance into lengthUnit and can rewrite
        // CaptureMode from "LeaQ" to "LeakQ". It runs after the PDQ block above, so that block
        // always sees the raw stored mode.
        PrepareSoundPressureInfo(reader, acousticMeasureData, lengthUnit, lengthConverter);

        acousticMeasureData.InterposerVersion = SafelyGetDouble(reader, "InterposerVersion");

        // Mechanical Fields
        acousticMeasureData.Pressure = SafelyGetDecimalNullable(reader, "Pressure");
        // OperatingPressure is read twice: once as a plain double here and once as a nullable
        // double into OperatingPressureOriginal below.
        acousticMeasureData.PressureUnit = SafelyGetString(reader, "PressureUnit");
        acousticMeasureData.OperatingPressure = SafelyGetDouble(reader, "OperatingPressure");
        acousticMeasureData.OperatingPressureUnit = SafelyGetString(reader, "OperatingPressureUnit");
        acousticMeasureData.CostsOfElectricity = SafelyGetDoubleNullable(reader, "CostsOfElectricity");
        // Each cost, hours and ratio value is read from the same column into both a working
        // property and an "Original" property, so the two start equal.
        acousticMeasureData.CostsOfElectricityOriginal = SafelyGetDoubleNullable(reader, "CostsOfElectricity");
        acousticMeasureData.OperatingPressureOriginal = SafelyGetDoubleNullable(reader, "OperatingPressure");
        acousticMeasureData.CostsOfGas = SafelyGetDoubleNullable(reader, "CostsOfGas");
        acousticMeasureData.CostsOfGasOriginal = SafelyGetDoubleNullable(reader, "CostsOfGas");
        acousticMeasureData.OperatingHoursPerYear = SafelyGetDoubleNullable(reader, "OperatingHoursPerYear");
        acousticMeasureData.OperatingHoursPerYearOriginal = SafelyGetDoubleNullable(reader, "OperatingHoursPerYear");
        acousticMeasureData.RatioOfPowerToFlowRate = SafelyGetDoubleNullable(reader, "RatioOfPowerToFlowRate");
        acousticMeasureData.RatioOfPowerToFlowRateOriginal = SafelyGetDoubleNullable(reader, "RatioOfPowerToFlowRate");
        acousticMeasureData.MecQMode = SafelyGetString(reader, "MecQMode", "");

        // The requested length unit is recorded on the object so it matches the converted
        // distance-to-source.
        acousticMeasureData.LengthUnit = lengthUnit;

        acousticMeasureData.OperatingFrequencyPDQ = SafelyGetString(reader, "OperatingFrequencyPDQ");
        acousticMeasureData.BaseRotationalFrequency = SafelyGetIntNullable(reader, "BaseRotationalFrequency");

        // Other is the value used when the mechanical component column is missing, so a missing
        // component does not fall back to enum value 0.
        acousticMeasureData.MechanicalComponent = (MechanicalComponent)SafelyGetInt(reader, "MechanicalComponent", (int)MechanicalComponent.Other);
        acousticMeasureData.Severity = (Severity)SafelyGetInt(reader, "Severity", 0);

        return acousticMeasureData;
    }

    /// <summary>
    /// Exact, case-sensitive comparison against "Fahrenheit". Values such as "fahrenheit", "F", ""
    /// or null all map to Celsius.
    /// </summary>
    private TemparatureUnit GetTempUnitForAcoustic(string tempUnitString)
    {
        if ("Fahrenheit".Equals(tempUnitString))
        {
            return TemparatureUnit.Fahrenheit;
        }

        return TemparatureUnit.Celsius;
    }

    /// <summary>
    /// For the PDQ and LeaQ/LeakQ modes, reads the same sound-pressure columns as the info variant.
    /// It then passes the distance value and its unit string by reference to the length converter,
    /// so both come back in the requested unit before they are stored.
    /// </summary>
    private void PrepareSoundPressureInfo(DbDataReader reader, AcousticMeasurementData acousticMeasData, LengthUnit lengthUnit, ILengthConverter lengthConverter)
    {
        if (acousticMeasData.CaptureMode.Equals("PDQ"))
        {
            acousticMeasData.SoundPressurelevelAtSensor = SafelyGetDouble(reader, "AMPD_SoundPressurelevelAtSensor");

            double distanceToSource = SafelyGetDouble(reader, "AMPD_DistanceToSource");
            string distanceToSourceUnit = SafelyGetString(reader, "AMPD_DistanceUnit", "");
            acousticMeasData.SoundPressurelevelAtSource = SafelyGetDouble(reader, "AMPD_SoundPressurelevelAtSource");
            acousticMeasData.SoundPressureLevelUnit = SafelyGetString(reader, "AMPD_SoundPressureLevelUnit", "");
            acousticMeasData.DischargePulsesPerMinute = SafelyGetDouble(reader, "AMPD_DischargePulsesPerMinute");

            // ConvertLength may replace both the unit text and the number. That is why they are
            // held in locals and assigned only after the call.
            lengthConverter.ConvertLength(lengthUnit, ref distanceToSourceUnit, ref distanceToSource);
            acousticMeasData.DistanceToSourceUnit = distanceToSourceUnit;
            acousticMeasData.DistanceToSource = distanceToSource;
        }
        else if (acousticMeasData.CaptureMode.Equals("LeaQ") || acousticMeasData.CaptureMode.Equals("LeakQ"))
        {
            // "LeaQ" is normalized to "LeakQ" on the result, so consumers of the report object see
            // a single spelling.
            acousticMeasData.CaptureMode = "LeakQ";
            double distanceToSource = SafelyGetDouble(reader, "DistanceToSource");
            string distanceToSourceUnit = SafelyGetString(reader, "DistanceUnit", "");
            acousticMeasData.SoundPressureLevelUnit = SafelyGetString(reader, "SoundPressureLevelUnit", "");
            acousticMeasData.SoundPressurelevelAtSensor = SafelyGetDouble(reader, "SoundPressurelevelAtSensor");
            acousticMeasData.SoundPressurelevelAtSource = SafelyGetDouble(reader, "SoundPressurelevelAtSource");

            lengthConverter.ConvertLength(lengthUnit, ref distanceToSourceUnit, ref distanceToSource);
            acousticMeasData.DistanceToSourceUnit = distanceToSourceUnit;
            acousticMeasData.DistanceToSource = distanceToSource;
        }
    }

    #endregion

    #region ReadCNXMeasurement

    /// <summary>
    /// Builds the CNX row used by the measurement tab. MeasurementGroupId and Id are read with
    /// GetString and no null handling, so a null or missing value throws. Any exception in this
    /// method is logged and turns into a null return, which callers must expect.
    /// </summary>
    private IMeasurementBaseData PrepareCnxMeasurementDataForMeasurementTab(DbDataReader reader)
    {
        try
        {
            IEeVeeMeasurementRequiredOnly masurementData = new EeVeeMeasurementRequiredOnly();
            masurementData.MeasurementGroupId = reader.GetString(reader.GetOrdinal("MeasurementGroupId"));
            masurementData.DateCaptured = SafelyGetLocalDateTime(reader, "CaptureDate", DateTime.MinValue);
            masurementData.MeasurementDetailId = reader.GetString(reader.GetOrdinal("Id"));

            // Each value column falls back to the localized NOT_AVAILABLE text. The unit is built
            // by concatenating magnitude and unit, so "k" and "Ohm" give "kOhm", and two empty
            // columns give "".
            masurementData.MeasuredResistanceValue = SafelyGetString(reader, "CPR_DisplayValue", LanguageLookup.GetString("NOT_AVAILABLE"));
            masurementData.MeasuredResistanceUnit = SafelyGetString(reader, "CPR_Magnitude", "") + SafelyGetString(reader, "CPR_Unit", "");
            masurementData.MeasuredVoltageValue = SafelyGetString(reader, "CSR_DisplayValue", LanguageLookup.GetString("NOT_AVAILABLE"));
            masurementData.MeasuredVoltageUnit = SafelyGetString(reader, "CSR_Magnitude", "") + SafelyGetString(reader, "CSR_Unit", "");
            masurementData.MeasuredCurrentValue = SafelyGetString(reader, "CTR_DisplayValue", LanguageLookup.GetString("NOT_AVAILABLE"));
            masurementData.MeasuredCurrentUnit = SafelyGetString(reader, "CTR_Magnitude", "") + SafelyGetString(reader, "CTR_Unit", "");
            masurementData.ReadingTag = SafelyGetFileName(reader, "OriginalName", "");
            masurementData.TestDuration = SafelyGetString(reader, "TestDuration", "");
            // The measurement type is fixed to Cnx and not read from the row.
            masurementData.MeasurementType = MeasurementTypeVariants.Cnx;
            masurementData.ModelName = SafelyGetString(reader, "ModelName", "");

            //Asset Info
            string assetId = SafelyGetString(reader, "AssetId", "");
            // Asset and container fields, including the hierarchy lookups below, are filled only
            // when the row carries a non-empty asset id. Otherwise they keep their defaults.
            if (!string.IsNullOrEmpty(assetId))
            {
                masurementData.MeasurementAssetId = assetId;
                masurementData.MeasurementAssetDescription = SafelyGetString(reader, "AssetAdminDesc");
                masurementData.MeasAssetContainerId = SafelyGetString(reader, "ContainerId");
                masurementData.MeasAssetContainerDescription = SafelyGetString(reader, "ContainerDesc");

                //Parent hierarchy
                string containerId = GetContainerIdForAsset(assetId);
                string assetDescriptionByAssetId = GetAssetDescriptionByAssetId(assetId);
                // The asset name shown is the parent path built from the asset id and its
                // description, not the bare AssetName column.
                masurementData.MeasurementAssetName = PrepareParentAssetPath(assetId, assetDescriptionByAssetId);
                masurementData.MeasurementContainerPath = PrepareContainerPath(containerId, GetContainerNameBasedOnId(containerId));
            }

            return masurementData;
        }
        catch (Exception ex)
        {
            ZenmeRexLogger.Logger.LogException("In PrepareCnxMeasurementDataForMeasurementTab : ", ex);
            return null;
        }
    }

    /// <summary>
    /// Maps a CNX row whose result set names its columns differently from the tab reader, for
    /// example MeasuredVoltage with VoltageMagnitude instead of the CSR_ columns. Only Id is read
    /// with GetString and no null handling. MeasurementGroupId is read with an "" fallback, so a
    /// row without a group still maps. Any failure is logged and returns null.
    /// </summary>
    private IEeVeeMeasurementRequiredOnly ReadCnxMeasurementData(DbDataReader reader)
    {
        try
        {
            IEeVeeMeasurementRequiredOnly measurementData = new EeVeeMeasurementRequiredOnly();
            measurementData.DateCaptured = SafelyGetLocalDateTime(reader, "CaptureDate", DateTime.MinValue);
            measurementData.MeasurementDetailId = reader.GetString(reader.GetOrdinal("Id"));
            measurementData.TestDuration = DataManagerUtils.SafelyGetString(reader, "TestDuration", "");
            measurementData.MeasuredVoltageValue = DataManagerUtils.SafelyGetString(reader, "MeasuredVoltage", LanguageLookup.GetString("NOT_AVAILABLE"));
            measurementData.MeasuredVoltageUnit = DataManagerUtils.SafelyGetString(reader, "VoltageMagnitude", "") + DataManagerUtils.SafelyGetString(reader, "VoltageUnit", "");
            measurementData.MeasuredCurrentValue = DataManagerUtils.SafelyGetString(reader, "MeasuredCurrent", LanguageLookup.GetString("NOT_AVAILABLE"));
            measurementData.MeasuredCurrentUnit = DataManagerUtils.SafelyGetString(reader, "CurrentMagnitude", "") + DataManagerUtils.SafelyGetString(reader, "CurrentUnit", "");
            measurementData.MeasuredResistanceValue = DataManagerUtils.SafelyGetString(reader, "MeasuredResistance", LanguageLookup.GetString("NOT_AVAILABLE"));
            measurementData.MeasuredResistanceUnit = DataManagerUtils.SafelyGetString(reader, "ResistanceMagnitude", "") + DataManagerUtils.SafelyGetString(reader, "ResistanceUnit", "");
            // ReadingTag goes through SafelyGetFileName, not a plain string read.
            measurementData.ReadingTag = SafelyGetFileName(reader, "ReadingTag", "");
            measurementData.ModelName = SafelyGetString(reader, "ModelName", "");
            measurementData.MeasurementGroupId = DataManagerUtils.SafelyGetString(reader, "MeasurementGroupId", "");
            return measurementData;
        }
        catch (Exception ex)
        {
            ZenmeRexLogger.Logger.LogException("In ReadCnxMeasurementData : ", ex);
            return null;
        }
    }

    #endregion

    #region CloudSync

    /// <summary>
    /// Builds a sync-status record. Id, user, data type, task type and status go to the
    /// constructor, and the times and counts are set afterwards. Enum codes are cast with 0 as the
    /// fallback. Times use SafelyGetDateTime, not the SafelyGetLocalDateTime used by the acoustic
    /// and CNX readers.
    /// </summary>
    private ISyncStatusInformation ReadCnxSyncStatusInformation(DbDataReader reader)
    {
        var syncStatusInformation = new SyncStatusInformation(SafelyGetInt(reader, "ID"), SafelyGetString(reader, "UserID"), (SyncStatusInfoDataType)SafelyGetInt(reader, "DataType", 0),
            (TaskType)SafelyGetInt(reader, "TaskType", 0),
            (DataStatusType)SafelyGetInt(reader, "DataStatusType", 0));

        syncStatusInformation.CreatedTime = SafelyGetDateTime(reader, "CreatedTime", DateTime.MinValue);
        syncStatusInformation.ModifiedTime = SafelyGetDateTime(reader, "ModifiedTime", DateTime.MinValue);
        syncStatusInformation.TotalDataCount = SafelyGetInt(reader, "TotalDataCount", 0);
        // Both counts fall back to 0, so a missing download count reads the same as nothing
        // downloaded.
        syncStatusInformation.DownloadedDataCount = SafelyGetInt(reader, "DownloadedDataCount", 0);

        return syncStatusInformation;
    }

    #endregion

    #region Measurement

    /// <summary>
    /// Maps a measurement group row. MeasurementGroupId is read with GetString and no null
    /// handling, and this method has no try/catch, so a null or missing group id throws to the
    /// caller.
    /// </summary>
    private IMeasurement ReadMeasurement(DbDataReader reader)
    {
        IMeasurement measurement = new Measurement();
        measurement.MeasGroupId = reader.GetString(reader.GetOrdinal("MeasurementGroupId"));
        measurement.DateCreated = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue);
        measurement.DateModified = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
        measurement.EquipmentId = SafelyGetString(reader, "EquipmentId");
        measurement.OrganizationId = SafelyGetString(reader, "OrganizationId");
        measurement.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
        // ObjectStatus is derived from ObjectStatusId, so this line must stay after the id is
        // assigned.
        measurement.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(measurement.ObjectStatusId);
        measurement.DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0);

        return measurement;
    }

    /// <summary>
    /// Maps a full header row. The header, type and user-account ids are read with GetString and no
    /// null handling and throw on null. Every other column goes through the helper reads.
    /// </summary>
    private IMeasurementHeader ReadMeasurementHeader(DbDataReader reader)
    {
        IMeasurementHeader measurementHeader = new MeasurementHeader();

        measurementHeader.MeasHeaderId = reader.GetString(reader.GetOrdinal("MeasurementHeaderId"));
        measurementHeader.MeasTypeId = reader.GetString(reader.GetOrdinal("MeasurementTypeId"));
        measurementHeader.UserAccountId = reader.GetString(reader.GetOrdinal("UserAccountId"));
        measurementHeader.CaptureDate = SafelyGetDateTime(reader, "CaptureDate", DateTime.MinValue);
        measurementHeader.CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue);
        measurementHeader.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
        measurementHeader.CaptureModeId = SafelyGetString(reader, "CaptureModeId");
        measurementHeader.MeasTestId = SafelyGetString(reader, "MeasurementTestId");
        measurementHeader.WorkOrderId = SafelyGetString(reader, "WorkOrderId");
        measurementHeader.TestPointId = SafelyGetString(reader, "TestPointId");
        measurementHeader.DeviceId = SafelyGetString(reader, "DeviceId");
        measurementHeader.MeasGroupId = SafelyGetString(reader, "MeasurementGroupId");
        measurementHeader.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
        // Like ReadMeasurement, the status is derived from the id just read, so the order of these
        // two lines matters.
        measurementHeader.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(measurementHeader.ObjectStatusId);
        // SafelyGetInt is called here without an explicit fallback, and the result is narrowed to
        // short?.
        measurementHeader.PhaseNum = (short?)SafelyGetInt(reader, "PhaseNum");
        measurementHeader.DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0);

        return measurementHeader;
    }

    /// <summary>
    /// Reads only the header id, which throws on null, and the group id. Every other header
    /// property stays at its default, so use this only where just these two ids are needed.
    /// </summary>
    private IMeasurementHeader ReadMeasurementHeaderAndGroupIds(DbDataReader reader)
    {
        var measHeader = new MeasurementHeader();
        measHeader.MeasHeaderId = reader.GetString(reader.GetOrdinal("MeasurementHeaderId"));
        measHeader.MeasGroupId = SafelyGetString(reader, "MeasurementGroupId");
        return measHeader;
    }

    #endregion
}
