/*
 * Turns rows from SQLite data readers into the model objects the reports and data layer use:
 * thermal, non-thermal and insulation measurements, measurement details, text notes, users and
 * sync status. The chosen temperature unit picks which set of stored preview, marker and
 * image-info columns a thermal row is read from. Many readers go beyond the current row and run
 * further queries, each through its own new connection, for notes, photo notes, asset paths and an
 * asset's other measurements. Those queries collect their rows into a local list inside a lambda,
 * and the method returns that list after the query call.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Xml.Linq;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;
using Newtonsoft.Json;
using System.Collections;
using Selmetra.Thermography.IRAccess;
using ZenmeRex.Language;
using Newtonsoft.Json.Linq;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        #region Read Methods

        /// <summary>
        /// Builds one report-ready thermal measurement from the current row. The row is expected to
        /// carry unit-specific columns for all three units. JSON and XML columns are parsed here.
        /// Notes, photo notes, asset path and sibling measurements are fetched with separate
        /// queries keyed on the measurement id, so each call costs several extra round trips.
        /// </summary>
        private IThermalMeasurementData ReadThermalMeasurement(DbDataReader reader, TemparatureUnit temparatureUnit, bool isComparisonReport)
        {
            // Read before the object is built because it is needed only later, to decide whether
            // the average temperature is copied from the image info JSON.
            var deviceType = SafelyGetString(reader, "DeviceType");
            var thermalMeasurementData = new ThermalMeasurementData
            {
                MeasurementId = SafelyGetString(reader, "MeasId"),
                Title = SafelyGetFileName(reader, "OriginalName", ""),
                CreatedDate = SafelyGetLocalDateTime(reader, "CreatedDate", DateTime.MinValue),
                ModifiedDate = SafelyGetLocalDateTime(reader, "ModifiedDate", DateTime.MinValue),
                CaptureDate = SafelyGetLocalDateTime(reader, "CaptureDate", DateTime.MinValue)
            };
            string previewFieldName;
            string preViewWithScaleFieldName;
            string markerDetailsFieldName;
            string imageInfoDetailsFiled;

            // Only Celsius and Fahrenheit are tested explicitly; Kelvin and any other enum value
            // fall through to the Kelvin columns.
            if (temparatureUnit == TemparatureUnit.Celsius)
            {
                previewFieldName = "CelsiusPreview";
                preViewWithScaleFieldName = "CelsiusPreviewWithScale";
                markerDetailsFieldName = "CelsiusMarkerDetails";
                imageInfoDetailsFiled = "CelsiusImageInfoDetails";
            }
            else if (temparatureUnit == TemparatureUnit.Fahrenheit)
            {
                previewFieldName = "FahrenheitPreview";
                preViewWithScaleFieldName = "FahrenheitPreviewWithScale";
                markerDetailsFieldName = "FahrenheitMarkerDetails";
                imageInfoDetailsFiled = "FahrenheitImageInfoDetails";
            }
            else
            {
                previewFieldName = "KelvinPreview";
                preViewWithScaleFieldName = "KelvinPreviewWithScale";
                markerDetailsFieldName = "KelvinMarkerDetails";
                imageInfoDetailsFiled = "KelvinImageInfoDetails";
            }

            // Both preview images are resized with the comparison-report flag, so the same row can
            // give different image sizes depending on the report kind.
            thermalMeasurementData.Preview = ReportUtils.ReSizeImage(DataManagerUtils.SafelyGetByteArray(reader, previewFieldName), isComparisonReport);
            thermalMeasurementData.PreviewWithScale = ReportUtils.ReSizeImage(DataManagerUtils.SafelyGetByteArray(reader, preViewWithScaleFieldName), isComparisonReport);

            var markerDetailsJson = SafelyGetString(reader, markerDetailsFieldName);
            // The column must hold a JSON array of marker details; each element is cast to the
            // interface so the list matches the property's element type.
            thermalMeasurementData.MarkerDetails = JsonConvert.DeserializeObject<List<MarkerDetails>>(markerDetailsJson).ConvertAll(o => (IMarkerDetails)o);
            // Stored as the enum name, for example "Fahrenheit", not as a symbol.
            thermalMeasurementData.TemperatureUnit = temparatureUnit.ToString();
            // The visible-light image has one column for all units and, unlike the previews, is
            // not resized.
            thermalMeasurementData.VisibleLightImage = DataManagerUtils.SafelyGetByteArray(reader, "VisibleLightImage");

            var imageInfoDetailsJson = SafelyGetString(reader, imageInfoDetailsFiled);
            // Copies camera, lens, environment and temperature fields from the unit-specific JSON
            // onto the measurement; see ReadThermalImageInfoDetails for the average-temperature
            // rule.
            ReadThermalImageInfoDetails(thermalMeasurementData, imageInfoDetailsJson, deviceType);
            thermalMeasurementData.TextNotes = GetDisplayTextNotesByMeasId(thermalMeasurementData.MeasurementId);
            thermalMeasurementData.PhotoNotes = GetPhotoNotesData(thermalMeasurementData.MeasurementId);
            thermalMeasurementData.IRPhotoNotes = GetIRPhotoNotesData(thermalMeasurementData.MeasurementId);
            // The annotations column must hold XML; ParseAnnotations keeps only categories with at
            // least one checked item.
            thermalMeasurementData.Annotations = ParseAnnotations(SafelyGetString(reader, "Annotations"));
            thermalMeasurementData.AssetPathContainer = PrepareAssetPathContiner(thermalMeasurementData.MeasurementId);
            // Sibling measurements are loaded only when an asset path container was found and it
            // names an assigned asset; otherwise SelectedMeasurements keeps whatever the
            // constructor gave it.
            if (null != thermalMeasurementData.AssetPathContainer && null != thermalMeasurementData.AssetPathContainer.AssignedAssetId) 
            {
                thermalMeasurementData.SelectedMeasurements =   GetSelectedMeasurementsForAsset(thermalMeasurementData.AssetPathContainer.AssignedAssetId, temparatureUnit);
            }
            // Kept as the raw stored string; it is not parsed here.
            thermalMeasurementData.SecondaryReadings = SafelyGetString(reader, "SecondaryReadings");
            return thermalMeasurementData;
        }

        /// <summary>
        /// Lists the active measurements assigned to an asset, each with its preview in the
        /// requested unit and its three temperatures rounded to one decimal.
        /// </summary>
        public IList<ISelectedMeasurement> GetSelectedMeasurementsForAsset(string  assetId,TemparatureUnit temparatureUnit)
        {
            IList<ISelectedMeasurement> selectedMeasurements = new List<ISelectedMeasurement>();
            QueryDatabaseWithNewConnection(query =>
             {
                 query.Parameters.Add(new SQLiteParameter("@AssetId", assetId));
                 query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active)));
                 // The inner join drops any measurement that has no row in
                 // ThermalImagePreviewDetails. Rows come back oldest capture first, so the list is
                 // in capture-date order. The status filter uses the id mapped from
                 // ObjectStatus.Active, so deleted or other-status rows are left out.
                 query.CommandText = @"SELECT TP.CelsiusPreview,TP.FahrenheitPreview,TP.KelvinPreview,MD.OriginalName,MD.CaptureDate,MD.Preview,MD.MeasurementValue,MD.MaxMeasValue,MD.MinMeasValue,MD.MeasurementDetailId 
                                     FROM ThermalImagePreviewDetails TP JOIN MeasurementDetails MD ON TP.MeasurementDetailId=MD.MeasurementDetailId  WHERE MD.AssetId=@AssetId and MD.ObjectStatusId=@ObjectStatusId ORDER BY MD.CaptureDate";
                 var reader = ExecuteReader(query);
                 while (reader.Read())
                 {
                     var selectedMeasurement = ReadSelectcedMeasurement(reader, temparatureUnit);
                     selectedMeasurements.Add(selectedMeasurement);
                 }

                 return true;

             });
            // Empty when the asset has no active measurements with previews.
            return selectedMeasurements;
        }

        /// <summary>
        /// Maps one row of the asset query above; it expects the column names that query selects.
        /// </summary>
        public ISelectedMeasurement ReadSelectcedMeasurement(DbDataReader reader, TemparatureUnit temparatureUnit) 
        {
            ISelectedMeasurement selectedMeasurement = new SelectedMeasurement();
            // The capture date fills ModifiedDateTime. It is read with SafelyGetDateTime, not the
            // local-time variant the thermal reader uses.
            selectedMeasurement.ModifiedDateTime = SafelyGetDateTime(reader, "CaptureDate", DateTime.MinValue);
             if (temparatureUnit == TemparatureUnit.Celsius)
            {
                // Picks the preview column matching the unit; as in ReadThermalMeasurement,
                // anything other than Celsius or Fahrenheit uses the Kelvin column.
                selectedMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "CelsiusPreview");
            }
            else if (temparatureUnit == TemparatureUnit.Fahrenheit)
            {
                selectedMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "FahrenheitPreview");

            }
            else
            {
                selectedMeasurement.Preview = DataManagerUtils.SafelyGetByteArray(reader, "KelvinPreview");

            }

            // Center, hot and cold values are the stored MeasurementValue, MaxMeasValue and
            // MinMeasValue, each passed through the same unit conversion and rounding.
            selectedMeasurement.CenterPointTemperature = GetConvertedTemperature(SafelyGetDouble(reader, "MeasurementValue"), temparatureUnit);
            selectedMeasurement.HotPointTemperature = GetConvertedTemperature(SafelyGetDouble(reader, "MaxMeasValue"), temparatureUnit);
            selectedMeasurement.ColdPointTemperature = GetConvertedTemperature(SafelyGetDouble(reader, "MinMeasValue"), temparatureUnit);
            selectedMeasurement.MeasurementId = SafelyGetString(reader, "MeasurementDetailId");
            selectedMeasurement.MeasuremetName = SafelyGetString(reader, "OriginalName");
            return selectedMeasurement;
        }

        /// <summary>
        /// Passes the stored value to Is2Utils.ConvertTemperatureUnits with the chosen unit and
        /// Celsius, then rounds to one decimal; for Celsius it only rounds.
        /// </summary>
        private double GetConvertedTemperature(double temperature, TemparatureUnit temparatureUnit)
        {
            // Starts from the raw value so that an enum value matching no case is returned
            // unchanged and unrounded.
            var reslutedTemperature = temperature;
            switch (temparatureUnit)
            {
                case TemparatureUnit.Fahrenheit:
                    {
                        // The two IR library unit values are handed to the converter in this
                        // order; the result is rounded to one decimal with Math.Round's default
                        // midpoint rule.
                        reslutedTemperature = Math.Round(Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Fahrenheit, TemperatureUnit.Celsius, temperature), 1);
                        break;
                    }
                case TemparatureUnit.Kelvin:
                    {
                        reslutedTemperature = Math.Round(Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Kelvin, TemperatureUnit.Celsius, temperature), 1);
                        break;
                    }
                case TemparatureUnit.Celsius:
                    {
                        // No conversion for Celsius, only rounding: 23.46 becomes 23.5 and 23.44
                        // becomes 23.4.
                        reslutedTemperature = Math.Round(temperature, 1);
                        break;
                    }
            }
            
            return reslutedTemperature; 
        }


        /// <summary>
        /// Deserializes the image-info JSON and copies its fields onto the measurement one by one;
        /// the JSON must describe an object, because its result is dereferenced straight away.
        /// </summary>
        private void ReadThermalImageInfoDetails(ThermalMeasurementData thermalMeasurementData, string imageInfoDetails, string deviceType)
        {
            var imageInfoDetail = JsonConvert.DeserializeObject<ThermalImageInfoDetails>(imageInfoDetails);
            thermalMeasurementData.Transmission = imageInfoDetail.Transmission;
            thermalMeasurementData.Emissivity = imageInfoDetail.Emissivity;
            thermalMeasurementData.BackgroundTemperature = imageInfoDetail.BackgroundTemperature;
            // The average temperature is copied only when the device type is not "279FC" and the
            // camera model does not start with "VT", both compared ignoring case. A null device
            // type or camera model counts as not matching, so the average is copied. Otherwise
            // AverageTemperature keeps its default value.
            if (deviceType == null || !deviceType.Equals("279FC", StringComparison.InvariantCultureIgnoreCase))
            {
                if (imageInfoDetail.CameraModel == null || !imageInfoDetail.CameraModel.StartsWith("VT", StringComparison.InvariantCultureIgnoreCase))
                {
                    thermalMeasurementData.AverageTemperature = imageInfoDetail.AverageTemperature;
                }
            }
            // The remaining fields are copied unchanged, whatever the device or camera.
            thermalMeasurementData.Severity = imageInfoDetail.Severity;
            thermalMeasurementData.CalibrationRange = imageInfoDetail.CalibrationRange;
            thermalMeasurementData.ImageRange = imageInfoDetail.ImageRange;
            thermalMeasurementData.CameraModel = imageInfoDetail.CameraModel;
            thermalMeasurementData.IRSensorSize = imageInfoDetail.IRSensorSize;
            thermalMeasurementData.CameraSerialNumber = imageInfoDetail.CameraSerialNumber;
            thermalMeasurementData.DSPVersion = imageInfoDetail.DSPVersion;
            thermalMeasurementData.OCAVersion = imageInfoDetail.OCAVersion;
            thermalMeasurementData.CameraManufacturer = imageInfoDetail.CameraManfacturer;
            thermalMeasurementData.LensDescription = imageInfoDetail.LensDescription;
            thermalMeasurementData.LensSerialNumber = imageInfoDetail.LensSerialNumber;
            thermalMeasurementData.FileResolution = imageInfoDetail.FileResolution;
            thermalMeasurementData.AirTemperatureAdjustment = imageInfoDetail.AirTemperatureAdjustment;
            thermalMeasurementData.HumidityAdjustment = imageInfoDetail.HumidityAdjustment;
            thermalMeasurementData.CompassInformation = imageInfoDetail.CompassInformation;
            thermalMeasurementData.IsDewPointSelected = imageInfoDetail.IsDewPointSelected;
            thermalMeasurementData.DewPointValue = imageInfoDetail.DewPointValue;
        }

        /// <summary>
        /// Builds a non-thermal measurement from the current row using the single Preview column,
        /// with no unit choice and no resizing. Only text notes are fetched, and they are found
        /// through the measurement's group.
        /// </summary>
        private INonThermalMeasurementData ReadNonThermalMeasurement(DbDataReader reader)
        {
            var nonThermalMeasurementData = new NonThermalMeasurementData
            {
                MeasurementId = SafelyGetString(reader, "MeasId"),
                Title = SafelyGetFileName(reader, "OriginalName", ""),
                CreatedDate = SafelyGetLocalDateTime(reader, "CreatedDate", DateTime.MinValue),
                ModifiedDate = SafelyGetLocalDateTime(reader, "ModifiedDate", DateTime.MinValue),
                CaptureDate = SafelyGetLocalDateTime(reader, "CaptureDate", DateTime.MinValue),
                Preview = DataManagerUtils.SafelyGetByteArray(reader, "Preview")
            };
            nonThermalMeasurementData.TextNotes = GetDisplayTextNotesByMeasId(nonThermalMeasurementData.MeasurementId);
            return nonThermalMeasurementData;
        }

        /// <summary>
        /// Builds an insulation test result. This row uses its own column names: the id comes from
        /// MeasurementDetailID, the capture date from CapturedDate, the title from ModelName, and
        /// the original file name becomes TestTag.
        /// </summary>
        private IInsulationMeasurementData ReadInsulationMeasurement(DbDataReader reader)
        {
            // The third argument of each reader call is the fallback value handed to the helper.
            // Capacitance falls back to the localized NOT_AVAILABLE text, and the display values
            // for voltage and current fall back to null.
            var insulationMeasurementData = new InsulationMeasurementData
            {
                MeasurementId = SafelyGetString(reader, "MeasurementDetailID"),
                Title = SafelyGetString(reader, "ModelName", ""),
                ModifiedDate = SafelyGetLocalDateTime(reader, "ModifiedDate", DateTime.MinValue),
                CaptureDate = SafelyGetLocalDateTime(reader, "CapturedDate", DateTime.MinValue),
                TestTag = SafelyGetFileName(reader, "OriginalName", ""),
                ResistanceValue = DataManagerUtils.SafelyGetDouble(reader, "ResistanceValue", 0),
                ResistanceDisplayValue = SafelyGetString(reader, "MeasuredResistance"),
                ResistanceUnit = DataManagerUtils.SafelyGetString(reader, "ResistanceUnit", ""),
                ResistanceMagnitude = DataManagerUtils.SafelyGetString(reader, "ResistanceMagnitude", ""),

                VoltageValue = DataManagerUtils.SafelyGetDouble(reader, "VoltageValue", 0),
                VoltageDisplayValue = DataManagerUtils.SafelyGetString(reader, "MeasuredVoltage", null),
                VoltageUnit = DataManagerUtils.SafelyGetString(reader, "VoltageUnit", ""),
                VoltageMagnitude = DataManagerUtils.SafelyGetString(reader, "VoltageMagnitude", ""),

                CurrentValue = DataManagerUtils.SafelyGetDouble(reader, "CurrentValue", 0),
                CurrentDisplayValue = DataManagerUtils.SafelyGetString(reader, "MeasuredCurrent", null),
                CurrentUnit = DataManagerUtils.SafelyGetString(reader, "CurrentUnit", ""),
                CurrentMagnitude = DataManagerUtils.SafelyGetString(reader, "CurrentMagnitude", ""),

                TestDuration = DataManagerUtils.SafelyGetString(reader, "TestDuration", ""),
                CapacitanceValue = DataManagerUtils.SafelyGetString(reader, "MeasuredCapacitance",LanguageLookup.GetString("NOT_AVAILABLE")),
                CapacitanceUnit = DataManagerUtils.SafelyGetString(reader, "MeasuredCapacitanceMagnitude", "") + DataManagerUtils.SafelyGetString(reader, "MeasuredCapacitanceUnit", ""),
                PI = DataManagerUtils.SafelyGetString(reader, "MeasuredPI", ""),
                DAR = DataManagerUtils.SafelyGetString(reader, "MeasuredDAR", ""),
                TestConditionVoltage = DataManagerUtils.SafelyGetInt(reader, "Voltage", 0).ToString(),
                Ramp = DataManagerUtils.SafelyGetBoolean(reader, "Ramp", false) ? LanguageLookup.GetString("ON") : LanguageLookup.GetString("OFF"),
                TimeLimit = DataManagerUtils.SafelyGetString(reader, "TimeLimit", ""),
                TestEnded = DataManagerUtils.SafelyGetString(reader, "TestEnded", "")
            };
            // Joins the value and the unit with no space: "2.5" and "nF" give "2.5nF". If the
            // value is the NOT_AVAILABLE text, the unit is still appended.
            insulationMeasurementData.Capacitance = insulationMeasurementData.CapacitanceValue + insulationMeasurementData.CapacitanceUnit;
            // Insulation measurements resolve their note group through an insulation-specific
            // lookup, not through the general detail lookup.
            insulationMeasurementData.TextNotes = GetDisplayTextNotesByInsulationMeasId(insulationMeasurementData.MeasurementId);
            return insulationMeasurementData;
        }

        /// <summary>
        /// Reads the annotation XML into categories. Each "anncat" child of the root is one
        /// category, and its "it" children whose checked attribute is "true" (any case) become its
        /// entries. Example: a category named Zone with items " Roof " checked and "Wall" unchecked
        /// gives one category Zone holding the single entry "Roof".
        /// </summary>
        private IList<IAnnotationCategory> ParseAnnotations(string xml)
        {
            var annotationCategory = new List<IAnnotationCategory>();

            // XElement.Parse throws on null, empty or malformed text, so the annotations column
            // must always hold a well-formed XML document.
            var categories = XElement.Parse(xml).Elements("anncat");
            foreach (var category in categories)
            {
                // Every category element must carry a name attribute, and every item a checked
                // attribute; .Value is read with no null check.
                var parameterName = category.Attribute("name").Value;

                var parameterValues = category.Elements("it").Where(x => x.Attribute("checked").Value.Equals("true", StringComparison.OrdinalIgnoreCase));
                // Categories with no checked item are left out, so the result never contains empty
                // categories.
                if (parameterValues.Any())
                {
                   // Entry text is trimmed, and entries keep their document order.
                   var annotationData =  new AnnotationCategory { AnnotationName = parameterName,
                        AnnotationsData = parameterValues.Select(x => new AnnotationData { Annotation = x.Value.Trim() }).ToList<IAnnotationData>()
                   };
                    annotationCategory.Add(annotationData);
                }
            }

            return annotationCategory;
        }

        /// <summary>
        /// Loads the id and preview image of every photo note stored for a thermal measurement; the
        /// list is empty when there are none.
        /// </summary>
        private IList<IPhotoNoteData> GetPhotoNotesData(string measurementId)
        {
            IList<IPhotoNoteData> photoNotes = new List<IPhotoNoteData>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementId));
                query.CommandText = "SELECT PhotoNotePreview, PhotoNoteId FROM ThermalImagePhotoNotes WHERE MeasurementDetailId = @measurementDetailId";

                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    IPhotoNoteData photoNotesData = new PhotoNoteData
                    {
                        PhotoNotesId = SafelyGetString(reader, "PhotoNoteId"),
                        PhotoNotesPreview = DataManagerUtils.SafelyGetByteArray(reader, "PhotoNotePreview")
                    };
                    photoNotes.Add(photoNotesData);
                }
                return true;
            });
            return photoNotes;
        }

        /// <summary>
        /// Loads the IR photo notes of a thermal measurement. Unlike plain photo notes, each one
        /// also carries its name.
        /// </summary>
        private IList<IIRPhotoNoteData> GetIRPhotoNotesData(string measurementId)
        {
            var iRPhotoNotes = new List<IIRPhotoNoteData>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementId));
                // All columns are selected, but only the id, the preview and the name are mapped.
                query.CommandText = "SELECT * FROM ThermalImageIRPhotoNotes WHERE MeasurementDetailId = @measurementDetailId";

                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    var iRPhotoNote = new IRPhotoNoteData
                    {
                        PhotoNotesId = SafelyGetString(reader, "PhotoNoteId"),
                        PhotoNotesPreview = DataManagerUtils.SafelyGetByteArray(reader, "PhotoNotePreview"),
                        PhotoNoteName = SafelyGetString(reader, "PhotoNoteName")
                    };

                    iRPhotoNotes.Add(iRPhotoNote);
                }

                return true;
            });

            return iRPhotoNotes;
        }

        /// <summary>
        /// Text notes belong to a measurement group, so the group id is looked up from the detail
        /// id first, then every note in that group is read.
        /// </summary>
        private IList<ITextNoteData> GetDisplayTextNotesByMeasId(string measurementId)
        {
            var groupId = GetMeasurementGroupIdByDetailId(measurementId);
            return GetDisplayTextNotesByGroup(groupId);
        }

        /// <summary>
        /// Same two-step lookup as above, but the group is found from an insulation measurement id.
        /// </summary>
        private IList<ITextNoteData> GetDisplayTextNotesByInsulationMeasId(string measurementId)
        {
            var groupId = GetMeasurementGroupIdByInsulationDetailId(measurementId);
            return GetDisplayTextNotesByGroup(groupId);
        }

        /// <summary>
        /// Maps a full MeasurementDetail row. MeasurementDetailId and IsS3UploadRequired are read
        /// without a null check, so those columns must not be NULL. The three measurement values
        /// become null for NULL, not zero.
        /// </summary>
        private IMeasurementDetail ReadMeasurementDetail(DbDataReader reader)
        {
            IMeasurementDetail measurementDetail = new MeasurementDetail
            {
                MeasDetailId = reader.GetString(reader.GetOrdinal("MeasurementDetailId")),
                MeasHeaderId = SafelyGetString(reader, "MeasurementHeaderId"),
                MeasFilePath = SafelyGetString(reader, "MeasurementFilePath"),
                MeasurementMagnitudeId = SafelyGetString(reader, "MeasurementMagnitudeId"),
                CaptureDate = SafelyGetDateTime(reader, "CaptureDate", DateTime.MinValue),
                AggregationTypeId = SafelyGetString(reader, "AggregationTypeId"),
                MeasValue = reader.IsDBNull(reader.GetOrdinal("MeasurementValue")) ? null : reader.GetDouble(reader.GetOrdinal("MeasurementValue")),
                MeasDisplayValue = reader.IsDBNull(reader.GetOrdinal("MeasurementDisplayValue")) ? null : reader.GetDouble(reader.GetOrdinal("MeasurementDisplayValue")),
                MetaData = SafelyGetString(reader, "MetaData"),
                MeasFile = SafelyGetString(reader, "MeasurementFile"),
                MeasFileHash = SafelyGetString(reader, "MeasFileHash"),
                OriginalFileHash = SafelyGetString(reader, "OriginalFileHash"),
                AnnotMeasFile = SafelyGetString(reader, "AnnotationMeasurementFile"),
                CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue),
                ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue),
                ObjectStatusId = SafelyGetString(reader, "ObjectStatusId"),
                ObjectStatus = _enumMappingService.GuessObjectStatusFromId(SafelyGetString(reader, "ObjectStatusId")),
                DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0),
                OriginalFileName = SafelyGetFileName(reader, "OriginalName", ""),
                Comments = SafelyGetString(reader, "Comments"),
                AssetId = SafelyGetString(reader, "AssetId"),
                IsS3UploadRequired = reader.GetBoolean(reader.GetOrdinal("IsS3UploadRequired")),
                MaxMeasValue = reader.IsDBNull(reader.GetOrdinal("MaxMeasValue")) ? null : reader.GetDouble(reader.GetOrdinal("MaxMeasValue")),
                MinMeasValue = reader.IsDBNull(reader.GetOrdinal("MinMeasValue")) ? null : reader.GetDouble(reader.GetOrdinal("MinMeasValue")),
                ModelName = SafelyGetString(reader, "ModelName"),
                DeviceType = SafelyGetString(reader, "DeviceType"),
                UploadRetryCount = SafelyGetInt(reader, "UploadRetryCount"),
                Preview = GetImageFromPreviewBytes(DataManagerUtils.SafelyGetByteArray(reader, "Preview")),
                FcCloudMeasurement = (FcCloudMeasurement)SafelyGetInt(reader, "FcCloudMeasurement", (int)FcCloudMeasurement.Yes)
            };
            //Read descriptions of ancestor assets
            var assetId = SafelyGetString(reader, "AssetId", "");
            // Path descriptions are built only for a non-empty asset id; otherwise both
            // descriptions keep their defaults.
            if (!string.IsNullOrEmpty(assetId))
            {
                var containerId = GetContainerIdForAsset(assetId);
                // Each path is built from the id plus its own description, using an extra lookup
                // per call.
                measurementDetail.AssetDescription = PrepareParentAssetPath(assetId, GetAssetDescriptionByAssetId(assetId));
                measurementDetail.AssetContainerDescription = PrepareContainerPath(containerId, GetContainerNameBasedOnId(containerId));
            }
            return measurementDetail;
        }

        /// <summary>
        /// Maps a text note row. ObjectStatus is derived from the same ObjectStatusId column that
        /// is also stored raw, so the two always agree.
        /// </summary>
        protected ITextNote ReadTextNote(DbDataReader reader)
        {
            ITextNote textNote = new TextNote
            {
                TextNoteId = SafelyGetString(reader, "TextNoteId"),
                MeasurementGroupId = SafelyGetString(reader, "MeasurementGroupId"),
                TextTitle = SafelyGetString(reader, "TextTitle"),
                Note = SafelyGetString(reader, "Note"),
                ObjectId = SafelyGetString(reader, "ObjectId"),
                ObjectType = SafelyGetString(reader, "ObjectType"),
                CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue),
                CreatedBy = SafelyGetString(reader, "CreatedBy"),
                ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue),
                ObjectStatusId = SafelyGetString(reader, "ObjectStatusId"),
                ObjectStatus = _enumMappingService.GuessObjectStatusFromId(SafelyGetString(reader, "ObjectStatusId")),
                DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0)
            };

            return textNote;
        }

        private string ReadMeasurementFilePath(DbDataReader reader)
        {
            return SafelyGetString(reader, "MeasurementFilePath");
        }

        /// <summary>
        /// Returns the user only when the given password equals the unprotected stored password, in
        /// an exact, case-sensitive comparison. On a mismatch it returns null. Any exception,
        /// including a null password argument, is logged and also gives null, so callers cannot
        /// tell a failure from a wrong password.
        /// </summary>
        private IUser ReadUserDetails(DbDataReader reader, string password)
        {
            try
            {
                var user = new User();
                var passwordField = reader.GetString(reader.GetOrdinal("Password"));
                // The stored password is unprotected with an empty second argument and false
                // before it is compared.
                if (password.Equals(SecurityUtils.Instance.Unprotect(passwordField, "", false)))
                {
                    user.UserId = reader.GetString(reader.GetOrdinal("UserAccountId"));
                    // Username, full name, phone number, country, first name and last name are
                    // stored protected and unprotected one by one. Ids, role, language, licensing
                    // and deployment are read as stored.
                    user.Email = SecurityUtils.Instance.Unprotect(reader.GetString(reader.GetOrdinal("Username")), "", false);
                    user.RoleId = reader.GetString(reader.GetOrdinal("RoleId"));
                    user.JobRoleId = SafelyGetString(reader, "JobRoleId");
                    user.FullName = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "FullName"), "", false);
                    user.PhoneNumber = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "PhoneNumber"), "", false);
                    user.CountryId = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "CountryId"), "", false);
                    user.OrganizationId = SafelyGetString(reader, "OrganizationID");
                    user.LanguageId = SafelyGetString(reader, "LanguageId");
                    user.IsAuthorized = SafelyGetBoolean(reader, "IsAuthorized");
                    user.AssetFreeTrailExp = SafelyGetDateTime(reader, "AssetFreeTrailExp", DateTime.MinValue);
                    user.Deployment = (UserDeployment)SafelyGetInt(reader, "Deployment", 0);
                    user.AssetLicensed = (AssetLicense)SafelyGetInt(reader, "AssetLicensed");
                    user.FirstName = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "FirstName"), "", false);
                    user.LastName = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "LastName"), "", false);
                    return user;
                }

                // Reached only when the passwords differ; none of the user's other fields are read
                // in that case.
                return null;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ReadUserDetails", ex);
                return null;
            }
        }

        /// <summary>
        /// Builds a sync status record. The id, the user id and the data type go to the
        /// constructor; the data type defaults to 0 and both counts default to 0.
        /// </summary>
        private ISyncStatusInformation ReadSyncStatusInformation(DbDataReader reader)
        {
            ISyncStatusInformation syncStatusInfo = new SyncStatusInformation(SafelyGetInt(reader, "ID"), SafelyGetString(reader, "UserID"), (SyncStatusInfoDataType)SafelyGetInt(reader, "DataType", 0))
            {
                CreatedTime = SafelyGetDateTime(reader, "CreatedTime", DateTime.MinValue),
                ModifiedTime = SafelyGetDateTime(reader, "ModifiedTime", DateTime.MinValue),
                TotalDataCount = SafelyGetInt(reader, "TotalDataCount", 0),
                DownloadedDataCount = SafelyGetInt(reader, "DownloadedDataCount", 0)
            };

            return syncStatusInfo;
        }
        #endregion
    }
}
