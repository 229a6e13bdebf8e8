/*
 * Turns a deserialized acoustic measurement (AcousticMeasurementJsonData), together with the
 * folder its files were unpacked into, into model entities: either a new group holding one detail,
 * or an existing detail refilled in place. ConvertJsonObjectToModel and
 * ConvertJsonObjectToDetailModel both convert the survey timestamp and build the tags, instrument,
 * survey, profile and miscellaneous data through private builders. Both also call
 * FillLeaQAndPdQAndMecQDetails, which leaves its results in three instance fields that the caller
 * reads straight afterwards, so calls on one instance must not overlap. File names taken from the
 * JSON are joined to the folder through CombineWithinFolder, which drops any name that resolves
 * outside it. Nested numeric arrays and string lists are flattened into strings delimited by "]",
 * "[" and "|", and each created child object gets a fresh GUID id.
 */
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Default;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Utils;
using ZenmeRex.Logger;
using ZenmeRex.Utils.Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Path = System.IO.Path;

namespace ZenmeRex.Services.AcousticMeasurements.Default
{
    /// <summary>
    /// Holds four things: the file helper given to the constructor, the enum mapping service looked
    /// up once from the Catel service locator, and three per-call slots for the mode-specific LeaQ,
    /// PdQ and MecQ results. The slots are cleared at the start of every
    /// FillLeaQAndPdQAndMecQDetails call, so a result from an earlier measurement is not carried
    /// into the next one.
    /// </summary>
    public class AcousticMeasurementJsonToModelConverter : IAcousticMeasurementJsonToModelConverter, IDisposable
    {
        /// <summary>
        /// The enum mapping service
        /// </summary>
        private readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// The file util instance
        /// </summary>
        private readonly IFileUtilInstance _fileUtilInstance;

        /// <summary>
        /// Acoustic measurement leakq
        /// </summary>
        private IAcousticMeasurementLeaQ _acousticMeasurementLeaQ;

        /// <summary>
        /// Acoustic measurement PdQ
        /// </summary>
        private IAcousticMeasurementPdQ _acousticMeasurementPdQ;

        /// <summary>
        /// Acoustic measurement MecQ
        /// </summary>
        private IAcousticMeasurementMecQ _acousticMeasurementMecQ;

        /// <summary>
        /// Converts ticks to date time.
        /// </summary>
        /// <param name="ticks">
        /// The ticks to parse
        /// </param>
        /// <returns>
        /// The <see cref="DateTime"/>.
        /// </returns>
        private DateTime ConvertTicksToDateTime(long ticks)
        {
            // A Unix timestamp counts from the UTC epoch, so the result is already UTC and the
            // callers' ToUniversalTime leaves it unchanged.
            var calendar = new GregorianCalendar();

            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, calendar, DateTimeKind.Utc);

            // Seconds are tried first, and only a value too large for that reading falls back to
            // milliseconds. Example: 1,600,000,000 fits as seconds. The same instant in
            // milliseconds, 1,600,000,000,000, would as seconds be about 50,000 years past the
            // epoch, beyond DateTime.MaxValue, so AddSeconds throws and the value is read as
            // milliseconds instead.
            try
            {
                return dateTime.AddSeconds(ticks);
            }
            catch (ArgumentOutOfRangeException)
            {
                return dateTime.AddMilliseconds(ticks);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ConvertTicksToDateTime", ex);
                // Any other failure is logged and yields the epoch date, created here without a
                // DateTimeKind.
                return new DateTime(1970, 1, 1);
            }
        }

        /// <summary>
        /// Combines a folder with a file name and returns the result only when it stays inside the folder.
        /// </summary>
        /// <param name="folder">The base folder.</param>
        /// <param name="fileName">The file name relative to the folder.</param>
        /// <returns>The combined path, or null when it points outside the folder.</returns>
        private string CombineWithinFolder(string folder, string fileName)
        {
            var combined = _fileUtilInstance.Combine(folder, fileName);
            // The folder is normalized to an absolute path with exactly one trailing separator, so
            // a sibling folder that shares the prefix does not pass. With folder C:\m, a file
            // resolving to C:\m2\a.jpg fails the check, while C:\m\a.jpg passes. An empty or null
            // folder is taken as the current directory.
            var baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(combined);
            // The comparison ignores case. A name such as ..\x.jpg under C:\m resolves to C:\x.jpg
            // and yields null. On success the combined form from the file helper is returned, not
            // the absolute path used for the check.
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) ? combined : null;
        }

        /// <summary>
        /// Loads the image with System.Drawing and re-encodes it in its own RawFormat, giving the
        /// bytes stored as the measurement preview. Any failure while loading or saving is logged
        /// and gives an empty array, so the result is never null.
        /// </summary>
        private byte[] ConvertImagePathToByteArray(string imagePath)
        {
            try
            {
                var img = Image.FromFile(imagePath);
                using (var memoryStream = new MemoryStream())
                {
                    img.Save(memoryStream, img.RawFormat);
                    img.Dispose();
                    return memoryStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ConvertImagePathToByteArray", ex);
                return new byte[] { };
            }
        }

        /// <summary>
        /// Create profile model
        /// </summary>
        /// <param name="profile">
        /// Profile data in json format
        /// </param>
        /// <returns>
        /// The profile server model
        /// </returns>
        private IAcousticMeasurementProfile CreateProfileData(Profile profile)
        {
            // A missing profile gives a null profile, not an empty one.
            if (profile == null)
                return null;

            var profileSettings = profile.ProfileSettings;

            var frequencyBands = new StringBuilder();
            var palettes = new StringBuilder();
            IAcousticMeasurementProfileSettings acousticMeasurementProfileSettings = null;

            // When ProfileSettings is null, the profile is still created, with null settings.
            if (profileSettings != null)
            {
                // Both helpers write into the StringBuilders passed in and clear them on any
                // error, so a broken list becomes an empty string rather than a failed conversion.
                this.CreateFrequencyBandsInfo(profileSettings, frequencyBands);
                this.CreatePalettesInfo(profileSettings, palettes);

                var acousticMeasurementProfileDbSettings = this.CreateProfileDbSettings(profileSettings);
                var acousticMeasurementProfileMarkerSettings = this.CreateProfileMarkerSettings(profileSettings);
                var acousticMeasurementProfileScaleSettings = this.CreateProfileScaleSettings(profileSettings);

                IAcousticMeasurementMeasurementSettings acousticMeasurementMeasurementSettings = null;
                // Measurement settings carry only HighFrequency and stay null when the JSON has
                // none.
                if (profileSettings.MeasurementSettings != null)
                {
                    acousticMeasurementMeasurementSettings = new AcousticMeasurementMeasurementSettings
                    {
                        AcousticMeasurementMeasurementSettingsId = Guid.NewGuid().ToString(),
                        HighFrequency = profileSettings.MeasurementSettings.HighFrequency
                    };
                }
                var acousticMeasurementProfileOpConditionSettings = this.CreateProfileOpConditionSettings(profileSettings);
                acousticMeasurementProfileSettings = new AcousticMeasurementProfileSettings
                                                        {
                                                            ProfileSettingsId = Guid.NewGuid().ToString(),
                                                            FrequencyBands = frequencyBands.ToString(),
                                                            Palettes = palettes.ToString(),

                                                            AcousticMeasurementProfileDbSettings = acousticMeasurementProfileDbSettings,
                                                            AcousticMeasurementProfileMarkerSettings = acousticMeasurementProfileMarkerSettings,
                                                            AcousticMeasurementProfileScaleSettings = acousticMeasurementProfileScaleSettings,
                                                            Greyscale = profileSettings.Greyscale,
                                                            AcousticMeasurementMeasurementSettings = acousticMeasurementMeasurementSettings,
                                                            MultipleSources = profileSettings.MultipleSources,
                                                            AcousticMeasurementProfileOpConditionSettings = acousticMeasurementProfileOpConditionSettings,
                                                            MecQMode = profileSettings.MecQMode
                                                        };
            }

            // ProfileId is a fresh GUID for this model object, while Id copies the profile's own
            // id from the JSON.
            var measurementProfile = new AcousticMeasurementProfile
                                        {
                                            ProfileId = Guid.NewGuid().ToString(),
                                            Name = profile.Name,
                                            Version = profile.Version,
                                            AcousticMeasurementProfileSettings = acousticMeasurementProfileSettings,
                                            Id = profile.Id
                                        };

            return measurementProfile;
        }

        /// <summary>
        /// Flattens a three-level array into one string. Values in a band are joined by ']', bands
        /// in a group by '[', and groups by '|'. Example: [[[1,2],[3,4]],[[5]]] builds 1]2[ , then
        /// 1]2[3]4[, which is trimmed and closed to 1]2[3]4|. Then 5| is appended, and the final
        /// trim gives 1]2[3]4|5. Numbers go through StringBuilder.Append(double), so they follow
        /// the current culture's number format.
        /// </summary>
        private void CreateFrequencyBandsInfo(ProfileSettings settings, StringBuilder frequencyBands)
        {
            try
            {
                foreach (double[][] freqBands in settings.FrequencyBands)
                {
                    // An empty group is skipped and adds no delimiter; an empty band is skipped
                    // the same way.
                    if (freqBands.Any())
                    {
                        foreach (double[] freq in freqBands)
                        {
                            if (freq.Any())
                            {
                                foreach (double f in freq)
                                {
                                    frequencyBands.Append(f);
                                    frequencyBands.Append("]");
                                }
                                // Drops the ']' after the last value before closing the band with
                                // '['.
                                frequencyBands.Remove(frequencyBands.Length - 1, 1);
                                frequencyBands.Append("[");
                            }
                        }
                        // Drops the '[' after the last band before closing the group with '|'.
                        frequencyBands.Remove(frequencyBands.Length - 1, 1);
                        frequencyBands.Append("|");
                    }
                }
                // Removes the last '|'; an empty result stays empty.
                int length = frequencyBands.Length;
                if (length > 0)
                {
                    frequencyBands.Remove(length - 1, 1);
                }
            }
            catch (Exception e)
            {
                // A null FrequencyBands list, or any other error, is logged and the builder is
                // cleared, so the profile gets an empty string instead of a partial one.
                ZenmeRexLogger.Logger.LogException("CreateFrequencyBandsInfo", e);
                frequencyBands.Clear();
            }
        }

        /// <summary>
        /// Joins the palette names with ']', so a and b give a]b. A null Palettes list is logged
        /// and leaves an empty string.
        /// </summary>
        private void CreatePalettesInfo(ProfileSettings settings, StringBuilder palettes)
        {
            try
            {
                foreach (string palette in settings.Palettes)
                {
                    palettes.Append(palette);
                    palettes.Append("]");
                }
                int length = palettes.Length;
                if (length > 0)
                {
                    palettes.Remove(length - 1, 1);
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CreatePalettesInfo", e);
                palettes.Clear();
            }
        }

        /// <summary>
        /// Copies each non-null marker into a new settings object with its own GUID. A null Markers
        /// list gives an empty list, never null. The scale, dB and operating-condition builders
        /// follow the same rules.
        /// </summary>
        private IList<IAcousticMeasurementProfileMarkerSettings> CreateProfileMarkerSettings(ProfileSettings profileSettings)
        {
            var profileMarkerSettingsList = new List<IAcousticMeasurementProfileMarkerSettings>();
            if (profileSettings.Markers != null)
            {
                foreach (Marker acousticMeasurementProfileMarkerSettings in profileSettings.Markers)
                {
                    if (acousticMeasurementProfileMarkerSettings != null)
                    {
                        profileMarkerSettingsList.Add(new AcousticMeasurementProfileMarkerSettings()
                        {
                            ProfileMarkerSettingsId = Guid.NewGuid().ToString(),
                            ShowCenterpoint = acousticMeasurementProfileMarkerSettings.ShowCenterpoint
                        });
                    }
                }
            }
            return profileMarkerSettingsList;
        }

        /// <summary>
        /// Same pattern as the marker settings, copying only ShowScale from each entry.
        /// </summary>
        private IList<IAcousticMeasurementProfileScaleSettings> CreateProfileScaleSettings(ProfileSettings profileSettings)
        {
            var profileScaleSettingsList = new List<IAcousticMeasurementProfileScaleSettings>();
            if (profileSettings.Scale != null)
            {
                foreach (Scale acousticMeasurementProfileScaleSettings in profileSettings.Scale)
                {
                    if (acousticMeasurementProfileScaleSettings != null)
                    {
                        profileScaleSettingsList.Add(new AcousticMeasurementProfileScaleSettings()
                        {
                            ProfileScaleSettingsId = Guid.NewGuid().ToString(),
                            ShowScale = acousticMeasurementProfileScaleSettings.ShowScale
                        });
                    }
                }
            }
            return profileScaleSettingsList;
        }

        /// <summary>
        /// Maps AutoMaxDb and AutoMinDb onto the model's AutoMaxDB and AutoMinDB, and copies MaxDB
        /// and MinDB unchanged.
        /// </summary>
        private IList<IAcousticMeasurementProfileDbSettings> CreateProfileDbSettings(ProfileSettings profileSettings)
        {
            var profileDbSettingsList = new List<IAcousticMeasurementProfileDbSettings>();
            if (profileSettings.DbSettings != null)
            {
                foreach (DbSetting acousticMeasurementProfileDbSettings in profileSettings.DbSettings)
                {
                    if (acousticMeasurementProfileDbSettings != null)
                    {
                        profileDbSettingsList.Add(new AcousticMeasurementProfileDbSettings()
                        {
                            ProfileDbSettingsId = Guid.NewGuid().ToString(),
                            AutoMaxDB = acousticMeasurementProfileDbSettings.AutoMaxDb,
                            AutoMinDB = acousticMeasurementProfileDbSettings.AutoMinDb,
                            MaxDB = acousticMeasurementProfileDbSettings.MaxDB,
                            MinDB = acousticMeasurementProfileDbSettings.MinDB
                        });
                    }
                }
            }
            return profileDbSettingsList;
        }

        /// <summary>
        /// Builds the tag model only when tags are present; null tags give null and skip every
        /// mode-specific part. captureMode must be non-null, because Equals is called on it. That
        /// check is an ordinal, case-sensitive match, so only exactly "PDQ" adds electrical tags
        /// and only "MecQ" adds mechanical tags.
        /// </summary>
        private IAcousticMeasurementTags CreateAcousticMeasurementTags(Tags tags, string captureMode)
        {
            IAcousticMeasurementTags acousticMeasurementTags = null;

            if (tags != null)
            {
                // Every occurrence of "AssetType_" is removed from AssetType, so AssetType_Pump
                // becomes Pump. A null AssetType becomes an empty string.
                acousticMeasurementTags = new AcousticMeasurementTags
                {
                    TagId = Guid.NewGuid().ToString(),
                    GasType = tags.GasType,
                    LeakType = tags.LeakType,
                    Location = tags.Location,
                    Pressure = tags.Pressure,
                    PressureUnit = tags.PressureUnit,

                    AcousticMeasurementGeneralTags = new AcousticMeasurementGeneralTags(tags.AssetId, tags.AssetName, tags.AssetType != null ? tags.AssetType.Replace("AssetType_", "") : string.Empty),

                    ManualLeakType = tags.ManualLeakType,
                    ManualGasType = tags.ManualGasType,
                    ActionNotes = tags.ActionNotes
                };

                // A value outside the listed strings, null included, matches no case and leaves
                // AssetCalibrationStatus at the model's default. The same holds for ActionRequired
                // and ActionPriority below.
                switch (tags.AssetCalibrationStatus)
                {
                    case "AssetCalibrationStatus_AsLeft":
                        acousticMeasurementTags.AssetCalibrationStatus = AssetCalibrationStatus.AsLeft;
                        break;
                    case "AssetCalibrationStatus_AsFound":
                        acousticMeasurementTags.AssetCalibrationStatus = AssetCalibrationStatus.AsFound;
                        break;
                    case "AssetCalibrationStatus_Undetermined":
                        acousticMeasurementTags.AssetCalibrationStatus = AssetCalibrationStatus.Undetermined;
                        break;
                }

                switch (tags.ActionRequired)
                {
                    case "ActionRequired_Yes":
                        acousticMeasurementTags.ActionRequired = ActionRequired.Yes;
                        break;
                    case "ActionRequired_No":
                        acousticMeasurementTags.ActionRequired = ActionRequired.No;
                        break;
                    case "ActionRequired_Undetermined":
                        acousticMeasurementTags.ActionRequired = ActionRequired.Undetermined;
                        break;
                }

                // Two naming sets are accepted. High, Medium and Low map onto Critical,
                // Intermediate and Normal, while the Normal, Intermediate, Serious and Critical
                // names map onto themselves, so ActionPriority_High and ActionPriority_Critical
                // give the same value.
                switch (tags.ActionPriority)
                {
                    case "ActionPriority_High":
                        acousticMeasurementTags.ActionPriority = ActionPriority.Critical;
                        break;
                    case "ActionPriority_Medium":
                        acousticMeasurementTags.ActionPriority = ActionPriority.Intermediate;
                        break;
                    case "ActionPriority_Low":
                        acousticMeasurementTags.ActionPriority = ActionPriority.Normal;
                        break;
                    case "ActionPriority_Undetermined":
                        acousticMeasurementTags.ActionPriority = ActionPriority.Undetermined;
                        break;
                    case "ActionPriority_Normal":
                        acousticMeasurementTags.ActionPriority = ActionPriority.Normal;
                        break;
                    case "ActionPriority_Intermediate":
                        acousticMeasurementTags.ActionPriority = ActionPriority.Intermediate;
                        break;
                    case "ActionPriority_Serious":
                        acousticMeasurementTags.ActionPriority = ActionPriority.Serious;
                        break;
                    case "ActionPriority_Critical":
                        acousticMeasurementTags.ActionPriority = ActionPriority.Critical;
                        break;
                }

                // Electrical tags are built only for PDQ captures and copy the environment and
                // discharge fields from the flat JSON tags.
                if (captureMode.Equals("PDQ"))
                {
                    acousticMeasurementTags.AcousticMeasurementElectricalTags = new AcousticMeasurementElectricalTags
                    {
                        ElectricalTagsId = Guid.NewGuid().ToString(),
                        AmbientTemperature = tags.AmbientTemperature,
                        DischargeType = tags.DischargeType,
                        RelativeHumidity = tags.RelativeHumidity,
                        Voltage = tags.Voltage,
                        WeatherNote = tags.WeatherNote,
                        ManualDischargeType = tags.ManualDischargeType,
                        Frequency = tags.Frequency,
                        TemperatureUnit = tags.TemperatureUnit,
                    };
                    
                }

                // The helper sets AcousticMeasurementMechanicalTags on the tag object created
                // above instead of returning a new one.
                if (captureMode.Equals("MecQ"))
                    this.CreateAcousticMeasurementMechanicalTags(acousticMeasurementTags, tags);
            }

            return acousticMeasurementTags;
        }

        /// <summary>
        /// Public, so a text note can also be built on its own. The JSON TextNote holds a file name
        /// inside the parse folder, and that file's contents become the note. An empty name, or one
        /// that resolves outside the folder, gives null, and no file is read. The created and
        /// modified dates are both the measurement time, and the note starts as New with the
        /// Pending object status.
        /// </summary>
        public IAcousticMeasurementTextNotes CreateAcousticMeasurementTextNotes(AcousticMeasurementJsonData acousticMeasurementJsonData, string userId, DateTime dateTime, string acousticMeasurementParsePath)
        {
            IAcousticMeasurementTextNotes acousticMeasurementTextNote = null;
            string textNote = acousticMeasurementJsonData.TextNote;
            string textNotePath = string.IsNullOrEmpty(textNote) ? null : this.CombineWithinFolder(acousticMeasurementParsePath, textNote);
            if (textNotePath != null)
            {
                acousticMeasurementTextNote = new AcousticMeasurementTextNotes
                {
                    TextNoteId = Guid.NewGuid().ToString(),
                    TextNote = _fileUtilInstance.ReadFileContents(textNotePath),
                    CreatedBy = userId,
                    CreatedDate = dateTime,
                    ModifiedDate = dateTime,
                    DataStatus = LocalDataStatus.New,
                    ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Pending)
                };
            }

            return acousticMeasurementTextNote;
        }

        /// <summary>
        /// survey must be non-null; both callers read its Timestamp before this. SurveyDate is the
        /// converted measurement time passed in, not a value from the survey object itself.
        /// </summary>
        private IAcousticMeasurementSurvey CreateSurveyInfo(Survey survey, DateTime dateTime)
        {
            return new AcousticMeasurementSurvey
            {
                SurveyId = Guid.NewGuid().ToString(),
                MeasurementName = survey.MeasurementName,
                SurveyName = survey.SurveyName,
                SurveyDate = dateTime,
                SequenceNumber = (int)survey.SequenceNumber
            };
        }

        /// <summary>
        /// Returns null for a missing instrument. Settings and camera registers each stay null when
        /// their JSON part is absent.
        /// </summary>
        private IAcousticMeasurementInstrument CreateInstrumentModel(Instrument instrument)
        {
            if (instrument == null)
                return null;

            IAcousticMeasurementInstrumentSettings acousticMeasurementInstrumentSettings = null;
            if (instrument.Settings != null)
            {
                acousticMeasurementInstrumentSettings = new AcousticMeasurementInstrumentSettings
                {
                    InstrumentSettingsId = Guid.NewGuid().ToString()
                };
                // A settings block without a Frontend still gets a settings object, with an empty
                // unit system instead of null.
                if (instrument.Settings.Frontend == null)
                {
                    acousticMeasurementInstrumentSettings.FrontendUnitSystem = string.Empty;
                }
                else
                {
                    acousticMeasurementInstrumentSettings.FrontendUnitSystem = instrument.Settings.Frontend.UnitSystem;
                }
            }

            IAcousticMeasurementCameraRegisters acousticMeasurementCameraRegisters = null;
            if (instrument.CameraRegisters != null)
            {
                var reg = instrument.CameraRegisters;
                acousticMeasurementCameraRegisters = new AcousticMeasurementCameraRegisters
                {
                    AcousticMeasurementCameraRegistersId = Guid.NewGuid().ToString(),
                    AECPKEXPOSURE0 = reg.AECPKEXPOSURE0,
                    AECPKEXPOSURE1 = reg.AECPKEXPOSURE1,
                    AECPKEXPOSURE2 = reg.AECPKEXPOSURE2,
                    AECPKMANUAL = reg.AECPKMANUAL,
                    AECPKREALGAIN0 = reg.AECPKREALGAIN0,
                    AECPKREALGAIN1 = reg.AECPKREALGAIN1
                };
            }

            // serialNumber uses SerialNumber and falls back to InstrumentSerialNumber when that is
            // null or empty.
            var acousticMeasurementInstrument = new AcousticMeasurementInstrument
            {
                InstrumentId = Guid.NewGuid().ToString(),
                AcousticMeasurementInstrumentSettings = acousticMeasurementInstrumentSettings,
                FirmwareVersion = instrument.FirmwareVersion,
                serialNumber = string.IsNullOrEmpty(instrument.SerialNumber) ? instrument.InstrumentSerialNumber : instrument.SerialNumber,
                InterposerVersion = instrument.InterposerVersion,
                FpgaVersion = instrument.FpgaVersion,
                MaxFrequency = instrument.MaxFrequency,
                MinFrequency = instrument.MinFrequency,
                SampleRate = instrument.SampleRate,
                UiVersion = instrument.UiVersion,
                WindowSize = instrument.WindowSize,
                AcousticMeasurementCameraRegisters = acousticMeasurementCameraRegisters
            };

            // Sensor head data is flattened onto the instrument itself. Without a sensor head,
            // these four properties keep their defaults.
            if (instrument.SensorHead != null)
            {
                var sensorHead = instrument.SensorHead;

                acousticMeasurementInstrument.sensorHeadChannelCount = (int)sensorHead.ChannelCount;
                acousticMeasurementInstrument.sensorHeadSerialNumber = sensorHead.SerialNumber;
                acousticMeasurementInstrument.sensorHeadType = (int)sensorHead.Type;
                acousticMeasurementInstrument.sensorHeadVersion = sensorHead.Version;
            }

            return acousticMeasurementInstrument;
        }

        /// <summary>
        /// leaQ must be non-null; FillLeaQAndPdQAndMecQDetails calls this only after checking. The
        /// optimization band values are joined with ']', so [1000, 2000] gives 1000]2000, and a
        /// null band gives an empty string.
        /// </summary>
        private IAcousticMeasurementLeaQ CreateAcousticMeasurementLeaQ(LeaQ leaQ)
        {
            IAcousticMeasurementLeaQ acousticMeasurementLeaQ;

            var optimizationFrequencyBand = new StringBuilder();
            if (leaQ.OptimizationFrequencyBand != null)
            {
                foreach (long f in leaQ.OptimizationFrequencyBand)
                {
                    optimizationFrequencyBand.Append(f);
                    optimizationFrequencyBand.Append("]");
                }
                int length = optimizationFrequencyBand.Length;
                if (length > 0)
                {
                    optimizationFrequencyBand.Remove(length - 1, 1);
                }
            }

            // Each sound pressure level is read from one of two JSON property spellings.
            // SoundPressurelevelAtSensor is used unless CommonUtils.NearlyEqual finds it about
            // 0.0, in which case SoundPressureLevelAtSensor is taken. For example, 0.0 and 72.5
            // give 72.5, while 68.0 and 72.5 give 68.0. The AtSource pair works the same way.
            acousticMeasurementLeaQ = new AcousticMeasurementLeaQ
            {
                Id = Guid.NewGuid().ToString(),
                DistanceToSource = leaQ.DistanceToSource,
                DistanceUnit = leaQ.DistanceUnit,
                DistanceVariance = leaQ.DistanceVariance,
                NormalisationDistance = leaQ.NormalisationDistance,
                SoundPressurelevelAtSensor = CommonUtils.NearlyEqual(leaQ.SoundPressurelevelAtSensor, 0.0) ? leaQ.SoundPressureLevelAtSensor : leaQ.SoundPressurelevelAtSensor,
                SoundPressurelevelAtSource = (CommonUtils.NearlyEqual(leaQ.SoundPressurelevelAtSource, 0.0) ? leaQ.SoundPressureLevelAtSource : leaQ.SoundPressurelevelAtSource),
                SoundPressureLevelUnit = leaQ.SoundPressureLevelUnit,
                OptimizationFrequencyUnit = leaQ.OptimizationFrequencyUnit,
                OptimizationFrequencyBand = optimizationFrequencyBand.ToString(),
                LeakqScaleAtSource = leaQ.LeakqScaleAtSource,
                ManualDistance = leaQ.ManualDistance,
                LeakRateAtSource = leaQ.LeakRateAtSource,
            };

            return acousticMeasurementLeaQ;
        }

        /// <summary>
        /// Creates one note per non-empty photo name, each with a new GUID, and gives an empty list
        /// for a null array. PhotoNotePath is the parse folder plus that GUID and the original
        /// extension, so a name ending in .jpg gives &lt;guid&gt;.jpg and only the extension of the
        /// JSON name reaches the path. RenameExtractedPhotoNotes relies on this GUID-based name.
        /// </summary>
        public IList<IAcousticMeasurementPhotoNotes> CreateAcousticMeasurementPhotoNotes(string[] photoNotes, string acousticMeasurementParsePath, DateTime dateTime)
        {
            IList<IAcousticMeasurementPhotoNotes> acousticMeasurementPhotoNotes = new List<IAcousticMeasurementPhotoNotes>();
            if (photoNotes != null)
            {
                foreach (string photo in photoNotes)
                {
                    if (!string.IsNullOrEmpty(photo))
                    {
                        var photoNoteId = Guid.NewGuid().ToString();
                        acousticMeasurementPhotoNotes.Add(new AcousticMeasurementPhotoNotes
                        {
                            PhotoNoteId = photoNoteId,
                            PhotoNoteName = photo,
                            PhotoNotePath = _fileUtilInstance.Combine(acousticMeasurementParsePath, photoNoteId + Path.GetExtension(photo)),
                            CreatedDate = dateTime,
                            ModifiedDate = dateTime,
                            DataStatus = LocalDataStatus.New,
                            ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Pending)
                        });
                    }
                }
            }

            return acousticMeasurementPhotoNotes;
        }

        /// <summary>
        /// Chooses the main media file: the first video for "Video", the first picture for Image,
        /// LeaQ, LeakQ, PDQ and MecQ, and an empty string for any other mode, null included. A null
        /// or empty array throws at the [0] index and is logged. That case, like a name that
        /// resolves outside the folder, ends as an empty string, so the result is never null.
        /// </summary>
        private string RetrievePictureOrVideoPath(AcousticMeasurementJsonData acousticMeasurementJsonData, string acousticMeasurementParsePath, string captureMode)
        {
            string imageOrVideoPath;
            try
            {
                switch (captureMode)
                {
                    case "Video":
                        imageOrVideoPath = this.CombineWithinFolder(acousticMeasurementParsePath, acousticMeasurementJsonData.Videos[0]) ?? string.Empty;
                        break;
                    case "Image":
                    case "LeaQ":
                    case "LeakQ":
                    case "PDQ":
                    case "MecQ":
                        imageOrVideoPath = this.CombineWithinFolder(acousticMeasurementParsePath, acousticMeasurementJsonData.Pictures[0]) ?? string.Empty;
                        break;
                    default:
                        imageOrVideoPath = string.Empty;
                        break;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Measurement doesnt have picture or video", ex);
                imageOrVideoPath = string.Empty;
            }

            return imageOrVideoPath;
        }

        /// <summary>
        /// Create acoustic measurement pdq from Pdq
        /// </summary>
        /// <param name="pdq">
        ///  Pdq in json format
        /// </param>
        /// <returns>
        /// The <see cref="IAcousticMeasurementPdQ"/>.
        /// </returns>
        private IAcousticMeasurementPdQ CreateAcousticMeasurementPdQ(Pdq pdq)
        {
            // pdq must be non-null, while the likelihood breakdown may be null. The sound pressure
            // levels are copied straight from SoundPressureLevelAtSensor and
            // SoundPressureLevelAtSource, with no fallback like the one used for LeaQ.
            IAcousticMeasurementPdQDischargeTypeLikelyhood acousticMeasurementPdQDischargeTypeLikelyhood = this.CreateAcousticMeasurementPdQDischargeTypeLikelyhood(pdq);

            var acousticMeasurementPdq = new AcousticMeasurementPdQ
            {
                Id = Guid.NewGuid().ToString(),
                DistanceToSource = pdq.DistanceToSource,
                DistanceUnit = pdq.DistanceUnit,
                DistanceVariance = pdq.DistanceVariance,
                NormalisationDistance = pdq.NormalisationDistance,
                SoundPressurelevelAtSensor = pdq.SoundPressureLevelAtSensor,
                SoundPressurelevelAtSource = pdq.SoundPressureLevelAtSource,
                SoundPressureLevelUnit = pdq.SoundPressureLevelUnit,
                DischargePulsesPerMinute = pdq.DischargePulsesPerMinute,
                ManualDistance = pdq.ManualDistance,
                AcousticMeasurementPdQDischargeTypeLikelyhood = acousticMeasurementPdQDischargeTypeLikelyhood
            };

            return acousticMeasurementPdq;
        }

        /// <summary>
        /// Create json path with directory path and file name
        /// </summary>
        /// <param name="data">
        /// The data list of file paths
        /// </param>
        /// <param name="acousticMeasurementParsePath">
        /// The acoustic measurement parse path
        /// </param>
        /// <returns>
        /// The json path.
        /// </returns>
        private string CreateJsonPath(List<string> data, string acousticMeasurementParsePath)
        {
            // Keeps a beam name only if it resolves inside the parse folder and drops rejected
            // names without logging. The result is always a JSON array, "[]" for null or empty
            // input. For example, the names b1.bin and ../x.bin serialize to a one-element array
            // holding the combined path of b1.bin.
            var beams = new List<string>();
            if (data != null && data.Any())
            {
                foreach (string path in data)
                {
                    var beamPath = this.CombineWithinFolder(acousticMeasurementParsePath, path);
                    if (beamPath != null)
                    {
                        beams.Add(beamPath);
                    }
                }
            }

            return JsonConvert.SerializeObject(beams);
        }

        /// <summary>
        /// Unlike CreateJsonPath, this serializes the list unchanged and returns an empty string,
        /// not "[]", for null or empty input.
        /// </summary>
        private string CreateJsonString(List<string> data)
        {
            if (data != null && data.Any())
            {
                return JsonConvert.SerializeObject(data);
            }

            return string.Empty;
        }

        /// <summary>
        /// Must run before the three fields are read. It clears all of them and then sets at most
        /// one, chosen by capture mode, so the other two stay null. The LeaQ property is preferred,
        /// and LeakQ is used only when it is null. A mode whose data block is missing leaves all
        /// three null. CaptureMode must be non-null.
        /// </summary>
        private void FillLeaQAndPdQAndMecQDetails(AcousticMeasurementJsonData acousticMeasurementJsonData)
        {
            string captureMode = acousticMeasurementJsonData.CaptureMode;

            _acousticMeasurementLeaQ = null;
            _acousticMeasurementPdQ = null;
            _acousticMeasurementMecQ = null;

            LeaQ leaQ = acousticMeasurementJsonData.LeaQ;
            if (leaQ == null) { leaQ = acousticMeasurementJsonData.LeakQ;  }

            // The rename to "LeakQ" affects only this local copy, so the detail's CaptureMode
            // keeps the JSON spelling "LeaQ".
            if (captureMode.Equals("LeaQ"))
                captureMode = "LeakQ";

            if (captureMode.Equals("LeakQ") && leaQ != null)
            {    
                _acousticMeasurementLeaQ = this.CreateAcousticMeasurementLeaQ(leaQ);
            }
            else if (captureMode.Equals("PDQ"))
            {
                Pdq pdq = acousticMeasurementJsonData.PDQ;
                if (pdq != null)
                {
                    _acousticMeasurementPdQ = this.CreateAcousticMeasurementPdQ(pdq);
                }
            }
            else if (captureMode.Equals("MecQ"))
            {
                // MecQ data comes from the MecQSoundSources part. A missing MecQ or missing sound
                // sources leaves the field null.
                var mecq = acousticMeasurementJsonData.MecQ?.MecQSoundSources;
                if (mecq != null)
                {
                    _acousticMeasurementMecQ = CreateAcousticMeasurementMecQ(mecq);
                }
            }
        }

        /// <summary>
        /// Copies each non-null operating condition with all its cost, pressure and display fields.
        /// A null OperatingConditions list gives an empty list.
        /// </summary>
        private IList<IAcousticMeasurementProfileOpConditionSettings> CreateProfileOpConditionSettings(ProfileSettings profileSettings)
        {
            var profileOpConditionSettingsList = new List<IAcousticMeasurementProfileOpConditionSettings>();

            if (profileSettings.OperatingConditions != null)
            {
                foreach (OperatingCondition acousticMeasurementProfileOpConditionSettings in profileSettings.OperatingConditions)
                {
                    if (acousticMeasurementProfileOpConditionSettings != null)
                    {
                        profileOpConditionSettingsList.Add(new AcousticMeasurementProfileOpConditionSettings()
                        {
                            ProfileOpConditionSettingsId = Guid.NewGuid().ToString(),
                            CostsOfElectricity = acousticMeasurementProfileOpConditionSettings.CostsOfElectricity,
                            CostsOfGas = acousticMeasurementProfileOpConditionSettings.CostsOfGas,
                            Currency = acousticMeasurementProfileOpConditionSettings.Currency,
                            OperatingPressure = acousticMeasurementProfileOpConditionSettings.OperatingPressure,
                            OperatingPressureUnit = acousticMeasurementProfileOpConditionSettings.OperatingPressureUnit,
                            OperatingConditionsDecimals = acousticMeasurementProfileOpConditionSettings.OperatingConditionsDecimals,
                            OperatingFrequencyPDQ = acousticMeasurementProfileOpConditionSettings.OperatingFrequencyPDQ,
                            OperatingHoursPerYear = acousticMeasurementProfileOpConditionSettings.OperatingHoursPerYear,
                            RatioOfPowerToFlowRate = acousticMeasurementProfileOpConditionSettings.RatioOfPowerToFlowRate,
                            ShowCostsPerYear = acousticMeasurementProfileOpConditionSettings.ShowCostsPerYear,
                            ShowLeakQScale = acousticMeasurementProfileOpConditionSettings.ShowLeakQScale,
                            ShowLeakRate = acousticMeasurementProfileOpConditionSettings.ShowLeakRate
                        });
                    }
                }
            }
            return profileOpConditionSettingsList;
        }

        /// <summary>
        /// Returns null when the JSON has no likelihood block. Otherwise each DischargeType_* value
        /// is copied onto the matching DischargeType* property.
        /// </summary>
        private IAcousticMeasurementPdQDischargeTypeLikelyhood CreateAcousticMeasurementPdQDischargeTypeLikelyhood(Pdq pdq)
        {
            IAcousticMeasurementPdQDischargeTypeLikelyhood pdQDischargeTypeLikelyhood = null;
            if (pdq.DischargeTypeLikelyhood != null)
            {
                pdQDischargeTypeLikelyhood = new AcousticMeasurementPdQDischargeTypeLikelyhood
                {
                    PdQDischargeTypeLikelyhoodId = Guid.NewGuid().ToString(),
                    DischargeTypeExternal = pdq.DischargeTypeLikelyhood.DischargeType_External,
                    DischargeTypeInternal = pdq.DischargeTypeLikelyhood.DischargeType_Internal,
                    DischargeTypeOther = pdq.DischargeTypeLikelyhood.DischargeType_Other,
                    DischargeTypeTracking = pdq.DischargeTypeLikelyhood.DischargeType_Tracking,
                    DischargeTypeCorona = pdq.DischargeTypeLikelyhood.DischargeType_Corona,
                    DischargeTypeFloating = pdq.DischargeTypeLikelyhood.DischargeType_Floating,
                    DischargeTypeSurface = pdq.DischargeTypeLikelyhood.DischargeType_Surface
                };
            }
            return pdQDischargeTypeLikelyhood;
        }

        /// <summary>
        /// Builds at most one plot: all non-empty names share a single plot object and GUID. A name
        /// containing .csv fills the CSV fields; otherwise one containing .png fills the image
        /// fields. Names with neither are ignored, and a later match overwrites an earlier one.
        /// Both paths use the GUID as the file stem, so GUID g gives g.csv and g.png. A null array
        /// gives an empty list, but a non-null array always gives one plot, even if every name is
        /// empty.
        /// </summary>
        private IList<IAcousticMeasurementPlot> CreateAcousticMeasurementPlots(string[] plots, string acousticMeasurementParsePath)
        {
            IList<IAcousticMeasurementPlot> acousticMeasurementPlots = new List<IAcousticMeasurementPlot>();
            if (plots != null)
            {
                var plotId = Guid.NewGuid().ToString();
                var acousticMeasurementPlot = new AcousticMeasurementPlot
                {
                    PlotId = plotId
                };

                foreach (string plot in plots)
                {
                    if (!string.IsNullOrEmpty(plot))
                    {
                        if (plot.Contains(".csv"))
                        {
                            acousticMeasurementPlot.PrpdCsvName = plot;
                            acousticMeasurementPlot.PrpdCsvPath = _fileUtilInstance.Combine(acousticMeasurementParsePath, plotId + Path.GetExtension(plot));
                        }
                        else if (plot.Contains(".png"))
                        {
                            acousticMeasurementPlot.PrpdImageName = plot;
                            acousticMeasurementPlot.PrpdImagePath = _fileUtilInstance.Combine(acousticMeasurementParsePath, plotId + Path.GetExtension(plot));
                        }
                    }
                }
                acousticMeasurementPlots.Add(acousticMeasurementPlot);
            }
            return acousticMeasurementPlots;
        }

        /// <summary>
        /// Create acoustic measurement mecq from mecq
        /// </summary>
        /// <param name="mecQSoundSources">
        /// mecQsoundsources in json format
        /// </param>
        /// <returns>
        /// The <see cref="IAcousticMeasurementMecQ"/>.
        /// </returns>
        private IAcousticMeasurementMecQ CreateAcousticMeasurementMecQ(MecQSoundSources mecQSoundSources)
        {
            // mecQSoundSources must be non-null. The peaks are flattened first, and an error there
            // gives an empty FrequencyPeaks string rather than a failure.
            var frequencyPeaks = new StringBuilder();
            this.CreateMecQFrequencyPeaksInfo(mecQSoundSources, frequencyPeaks);
            var acousticMeasurementMecq = new AcousticMeasurementMecQ
            {
                Id = Guid.NewGuid().ToString(),
                DistanceToSource = mecQSoundSources.DistanceToSource,
                DistanceUnit = mecQSoundSources.DistanceUnit,
                DistanceVariance = mecQSoundSources.DistanceVariance,
                FrequencyPeaks = frequencyPeaks.ToString(),
                NormalisationDistance = mecQSoundSources.NormalisationDistance,
                SoundSourcesFrequencyPeakUnit = mecQSoundSources.SoundSourcesFrequencyPeakUnit,
                SoundSourcesSoundPressureLevelUnit = mecQSoundSources.SoundSourcesSoundPressureLevelUnit
            };
            return acousticMeasurementMecq;
        }

        /// <summary>
        /// A two-level form of the frequency band flattening: values in a peak are joined by ']'
        /// and peaks by '|'. Example: [[100,60],[200,55]] builds 100]60|, then 100]60|200]55|, and
        /// the final trim gives 100]60|200]55. Empty peak arrays are skipped, and a null
        /// FrequencyPeaks list gives an empty string.
        /// </summary>
        private void CreateMecQFrequencyPeaksInfo(MecQSoundSources mecQSoundSources, StringBuilder frequencyPeaks)
        {
            try
            {
                if (mecQSoundSources.FrequencyPeaks != null)
                {
                    foreach (double[] freqPeaks in mecQSoundSources.FrequencyPeaks)
                    {
                        if (freqPeaks.Any())
                        {
                            foreach (double fp in freqPeaks)
                            {
                                frequencyPeaks.Append(fp);
                                frequencyPeaks.Append("]");
                            }
                            frequencyPeaks.Remove(frequencyPeaks.Length - 1, 1);
                            frequencyPeaks.Append("|");
                        }
                    }
                }
                int length = frequencyPeaks.Length;
                if (length > 0)
                {
                    frequencyPeaks.Remove(length - 1, 1);
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CreateMecQFrequencyPeaksInfo", e);
                frequencyPeaks.Clear();
            }
        }

        /// <summary>
        /// Adds the mechanical tags to the tag object passed in. An unknown or null Severity
        /// matches no case and keeps the model's default severity. An unknown or null component
        /// falls to the default case and becomes MechanicalComponent.Other.
        /// </summary>
        private void CreateAcousticMeasurementMechanicalTags(IAcousticMeasurementTags acousticMeasurementTags, Tags tags)
        {
            acousticMeasurementTags.AcousticMeasurementMechanicalTags = new AcousticMeasurementMechanicalTags
            {
                MechanicalTagsId = Guid.NewGuid().ToString(),
                BaseRotationalFrequency = tags.BaseRotationalFrequency,
            };

            switch (tags.Severity)
            {
                case "Severity_High":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.Severity = Severity.High;
                    break;
                case "Severity_Medium":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.Severity = Severity.Medium;
                    break;
                case "Severity_Low":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.Severity = Severity.Low;
                    break;
                case "Severity_Undetermined":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.Severity = Severity.Undetermined;
                    break;
            }

            switch (tags.MechanicalComponent)
            {
                case "MechanicalComponent_Actuator":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Actuator;
                    break;
                case "MechanicalComponent_Bearing_Drive":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Bearing_Drive;
                    break;
                case "MechanicalComponent_Bearing_ElectricMotor":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Bearing_ElectricMotor;
                    break;
                case "MechanicalComponent_Bearing_Fan":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Bearing_Fan;
                    break;
                case "MechanicalComponent_Bearing_Idler":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Bearing_Idler;
                    break;
                case "MechanicalComponent_Bearing_PillowBlock":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Bearing_PillowBlock;
                    break;
                case "MechanicalComponent_Bearing_Pump":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Bearing_Pump;
                    break;
                case "MechanicalComponent_Bearing_Roller":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Bearing_Roller;
                    break;
                case "MechanicalComponent_Cam":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Cam;
                    break;
                case "MechanicalComponent_Clutch":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Clutch;
                    break;
                case "MechanicalComponent_Compressor":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Compressor;
                    break;
                case "MechanicalComponent_Coupling":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Coupling;
                    break;
                case "MechanicalComponent_Drive_Belt":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Drive_Belt;
                    break;
                case "MechanicalComponent_Drive_Chain":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Drive_Chain;
                    break;
                case "MechanicalComponent_ElectricMotor":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.ElectricMotor;
                    break;
                case "MechanicalComponent_Gear":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Gear;
                    break;
                case "MechanicalComponent_Gearbox":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Gearbox;
                    break;
                case "MechanicalComponent_Lever":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Lever;
                    break;
                case "MechanicalComponent_Linkage":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Linkage;
                    break;
                case "MechanicalComponent_Piston":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Piston;
                    break;
                case "MechanicalComponent_Pulley":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Pulley;
                    break;
                case "MechanicalComponent_Pump":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Pump;
                    break;
                case "MechanicalComponent_Trolley":
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Trolley;
                    break;
                default:
                    acousticMeasurementTags.AcousticMeasurementMechanicalTags.MechanicalComponent = MechanicalComponent.Other;
                    break;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticMeasurementJsonToModelConverter"/> class.
        /// </summary>
        /// <param name="fileUtilInstance">
        /// The file util instance.
        /// </param>
        public AcousticMeasurementJsonToModelConverter(IFileUtilInstance fileUtilInstance)
        {
            _fileUtilInstance = fileUtilInstance;
            // The enum mapping service is resolved once here through Catel's service locator, so
            // it has to be registered before this converter is created.
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
        }

        /// <summary>
        /// The convert json object to model.
        /// </summary>
        /// <param name="acousticMeasurementJsonData">
        /// The acoustic measurement json data
        /// </param>
        /// <param name="acousticMeasurementParsePath">
        /// The acoustic measurement parse path
        /// </param>
        /// <param name="measurementId">
        /// The measurement Id
        /// </param>
        /// <param name="measurementTypeId">
        /// The measurement type id
        /// </param>
        /// <param name="filePath">
        /// The full file path
        /// </param>
        /// <param name="fcCloudMeasurement">
        /// The cloud measurement parameter if measurement is from cloud
        /// return empty value otherwise
        /// </param>
        /// <param name="userId">The user id</param>
        /// <returns>
        /// Acoustic measurement group model
        /// </returns>
        public IAcousticMeasurementGroup ConvertJsonObjectToModel(AcousticMeasurementJsonData acousticMeasurementJsonData, string acousticMeasurementParsePath, string measurementId, string measurementTypeId, string filePath, FcCloudMeasurement fcCloudMeasurement, string userId)
        {
            // Survey must be non-null, since its Timestamp is read below. Instrument, Tags,
            // Profile and the media lists may be null. CaptureMode must be non-null, because
            // several builders call Equals on it.
            var acousticMeasurementInstrument = acousticMeasurementJsonData.Instrument;
            var acousticMeasurementSurvey = acousticMeasurementJsonData.Survey;
            string captureMode = acousticMeasurementJsonData.CaptureMode;

            // The Unix timestamp becomes one UTC time, shared by the survey date, the text and
            // photo note dates and the group's ModifiedDate.
            var timestamp = ConvertTicksToDateTime(acousticMeasurementSurvey.Timestamp);
            DateTime dateTime = timestamp.ToUniversalTime();
         
            var acousticMeasurementTags = this.CreateAcousticMeasurementTags(acousticMeasurementJsonData.Tags, captureMode);

            var acousticMeasurementTextNotes = this.CreateAcousticMeasurementTextNotes(acousticMeasurementJsonData, userId, dateTime, acousticMeasurementParsePath);

            // Never null; an empty string when no usable media file is found.
            var imageOrVideoPath = this.RetrievePictureOrVideoPath(acousticMeasurementJsonData, acousticMeasurementParsePath, captureMode);            

            // Sets the three mode-specific fields that the detail initializer below reads, so it
            // has to run before that initializer.
            this.FillLeaQAndPdQAndMecQDetails(acousticMeasurementJsonData);

            // Beams hold folder-checked paths as a JSON array, while the raw sensor data and
            // heatmap lists are stored as given.
            var acousticMeasurementMiscellaneousData = new AcousticMeasurementMiscellaneousData()
            {
                MiscellaneousDataId = Guid.NewGuid().ToString(),
                Beams = this.CreateJsonPath(acousticMeasurementJsonData.Beams, acousticMeasurementParsePath),
                RawSensorData = this.CreateJsonString(acousticMeasurementJsonData.RawSensorData),
                Heatmap = this.CreateJsonString(acousticMeasurementJsonData.Heatmap)
            };

            // MeasurementDetailId takes the measurementId passed in, while the group gets its own
            // fresh GUID below. ModelName falls back to "II900" when the JSON has no instrument.
            // Preview comes from Thumbnail.jpg in the parse folder when there are no pictures.
            // Otherwise it comes from the first picture checked against the folder, and a picture
            // name that escapes the folder passes null to the loader. Plots are built only for PDQ
            // captures and are null otherwise.
            var acousticMeasurementDetail = new AcousticMeasurementDetail
            {
                MeasurementDetailId = measurementId,

                AcousticMeasurementInstrument = this.CreateInstrumentModel(acousticMeasurementInstrument),
                AcousticMeasurementSurvey = this.CreateSurveyInfo(acousticMeasurementSurvey, dateTime),
                AcousticMeasurementTags = acousticMeasurementTags,
                AcousticMeasurementTextNotes = acousticMeasurementTextNotes,
                CaptureMode = captureMode,
                ModelName = acousticMeasurementInstrument != null ? acousticMeasurementInstrument.Type : "II900",
                Version = acousticMeasurementJsonData.Version,
                AcousticMeasurementProfile = this.CreateProfileData(acousticMeasurementJsonData.Profile),
                Preview = acousticMeasurementJsonData.Pictures is null || acousticMeasurementJsonData.Pictures.Length == 0
                    ? ConvertImagePathToByteArray(_fileUtilInstance.Combine(acousticMeasurementParsePath, "Thumbnail.jpg"))
                    : ConvertImagePathToByteArray(this.CombineWithinFolder(acousticMeasurementParsePath, acousticMeasurementJsonData.Pictures[0])),
                ImageOrVideoPath = imageOrVideoPath,
                AcousticMeasurementPhotoNotes = this.CreateAcousticMeasurementPhotoNotes(acousticMeasurementJsonData.PhotoNotes, acousticMeasurementParsePath, dateTime),
                AcousticMeasurementLeaQ = _acousticMeasurementLeaQ,
                LocalFilePath = filePath,
                FcCloudMeasurement = fcCloudMeasurement,
                AcousticMeasurementPdQ = _acousticMeasurementPdQ,
                AcousticMeasurementMiscellaneousData = acousticMeasurementMiscellaneousData,
                AcousticMeasurementPlots = captureMode.Equals("PDQ") ? this.CreateAcousticMeasurementPlots(acousticMeasurementJsonData.Plot, acousticMeasurementParsePath) : null,
                AcousticMeasurementMecQ = _acousticMeasurementMecQ
            };

            // CreatedDate is the source file's creation time from FileUtils, while ModifiedDate is
            // the measurement time. The group starts as New with the Pending object status and the
            // acoustic device type id.
            var acousticMeasurementGroup = new AcousticMeasurementGroup
            {
                MeasurementGroupId = Guid.NewGuid().ToString(),

                UserAccountId = userId,

                CreatedDate = FileUtils.GetCreationTime(filePath),
                ModifiedDate = dateTime,
                DataStatus = LocalDataStatus.New,
                ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Pending),

                DeviceId = _enumMappingService.GuessDeviceTypeIdFromEnum(DeviceType.AcousticDevice),

                MeasTypeId = measurementTypeId,
                AcousticMeasurementDetail = acousticMeasurementDetail,
                MeasurementHeaderId = Guid.NewGuid().ToString()
            };

            return acousticMeasurementGroup;
        }

        /// <summary>
        /// Refills an existing detail in place and returns the same instance. Version, media path,
        /// instrument, survey, tags, profile, capture mode, the LeaQ/PdQ/MecQ parts, plots and
        /// miscellaneous data are replaced with newly built objects carrying fresh ids. Text notes,
        /// photo notes, preview, model name, local file path and cloud data are left as they were.
        /// acousticMeasurementDetail and Survey must be non-null.
        /// </summary>
        public IAcousticMeasurementDetail ConvertJsonObjectToDetailModel(IAcousticMeasurementDetail acousticMeasurementDetail, AcousticMeasurementJsonData acousticMeasurementJsonData, string acousticMeasurementParsePath)
        {
            string captureMode = acousticMeasurementJsonData.CaptureMode;

            acousticMeasurementDetail.Version = acousticMeasurementJsonData.Version;
            acousticMeasurementDetail.ImageOrVideoPath = this.RetrievePictureOrVideoPath(acousticMeasurementJsonData, acousticMeasurementParsePath, captureMode);

            var acousticMeasurementInstrument = acousticMeasurementJsonData.Instrument;
            acousticMeasurementDetail.AcousticMeasurementInstrument = this.CreateInstrumentModel(acousticMeasurementInstrument);

            var acousticMeasurementSurvey = acousticMeasurementJsonData.Survey;
            DateTime dateTime = this.ConvertTicksToDateTime(acousticMeasurementSurvey.Timestamp).ToUniversalTime();
            acousticMeasurementDetail.AcousticMeasurementSurvey = this.CreateSurveyInfo(acousticMeasurementSurvey, dateTime);

            IAcousticMeasurementTags acousticMeasurementTags = this.CreateAcousticMeasurementTags(acousticMeasurementJsonData.Tags, captureMode);
            acousticMeasurementDetail.AcousticMeasurementTags = acousticMeasurementTags;

            acousticMeasurementDetail.AcousticMeasurementProfile = this.CreateProfileData(acousticMeasurementJsonData.Profile);

            // Same ordering rule as in ConvertJsonObjectToModel: the three fields are only valid
            // after this call.
            this.FillLeaQAndPdQAndMecQDetails(acousticMeasurementJsonData);

            acousticMeasurementDetail.CaptureMode = captureMode;
            acousticMeasurementDetail.AcousticMeasurementLeaQ = _acousticMeasurementLeaQ;
            acousticMeasurementDetail.AcousticMeasurementPdQ = _acousticMeasurementPdQ;
            acousticMeasurementDetail.AcousticMeasurementMecQ = _acousticMeasurementMecQ;
            acousticMeasurementDetail.AcousticMeasurementPlots = captureMode.Equals("PDQ") ? this.CreateAcousticMeasurementPlots(acousticMeasurementJsonData.Plot, acousticMeasurementParsePath) : null;

            IAcousticMeasurementMiscellaneousData acousticMeasurementMiscellaneousData = new AcousticMeasurementMiscellaneousData()
            {
                MiscellaneousDataId = Guid.NewGuid().ToString(),
                Beams = this.CreateJsonPath(acousticMeasurementJsonData.Beams, acousticMeasurementParsePath),
                RawSensorData = this.CreateJsonString(acousticMeasurementJsonData.RawSensorData),
                Heatmap = this.CreateJsonString(acousticMeasurementJsonData.Heatmap)
            };

            acousticMeasurementDetail.AcousticMeasurementMiscellaneousData = acousticMeasurementMiscellaneousData;

            return acousticMeasurementDetail;
        }

        /// <summary>
        /// Pairs each photo note's GUID-based file name, as built by
        /// CreateAcousticMeasurementPhotoNotes, with its original name in measurementFolder. Both
        /// paths are passed to FileUtils.RenameFile, the original-name path first. A null or empty
        /// list does nothing.
        /// </summary>
        public void RenameExtractedPhotoNotes(IList<IAcousticMeasurementPhotoNotes> acousticMeasurementPhotoNotes, string measurementFolder)
        {
            if(acousticMeasurementPhotoNotes != null && acousticMeasurementPhotoNotes.Any())
            {
                foreach (var photoNote in acousticMeasurementPhotoNotes)
                {
                    var foldedName = photoNote.PhotoNoteId + Path.GetExtension(photoNote.PhotoNoteName);
                    var oldFileName = _fileUtilInstance.Combine(measurementFolder, foldedName);
                    // A note whose original name resolves outside the folder is skipped, and no
                    // rename is attempted for it.
                    var newFileName = this.CombineWithinFolder(measurementFolder, photoNote.PhotoNoteName);
                    if (newFileName == null)
                    {
                        continue;
                    }
                    FileUtils.RenameFile(newFileName, oldFileName);
                }
            }
        }

        /// <summary>
        /// Releases nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
