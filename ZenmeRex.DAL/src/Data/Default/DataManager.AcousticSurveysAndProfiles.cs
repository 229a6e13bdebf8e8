/*
 * Writes acoustic measurement data into SQLite tables as a series of parameterised INSERT
 * statements. Every statement runs through the one DbCommand the caller passes in, which each
 * method fills and reuses. Each Create method binds parameters through a matching Add...Params
 * helper or inline SQLiteParameter calls, replaces CommandText, runs ExecuteNonQuery and returns
 * false at the first insert that reports failure. Several statements name parameters their own
 * method never adds, such as @ProfileId, @ProfileSettingsId and @AcousticMeasurementDetailId, so
 * they depend on those values already being on the shared command. In the profile settings path
 * the parent row is inserted before its child rows.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using AcousticMeasurementPdQDischargeTypeLikelyhoodEntity = ZenmeRex.ModelEntities.AcousticMeasurements.Default.AcousticMeasurementPdQDischargeTypeLikelyhood;
using AcousticMeasurementPdQDischargeTypeLikelyhoodInterface = ZenmeRex.ModelEntities.AcousticMeasurements.Interface.IAcousticMeasurementPdQDischargeTypeLikelyhood;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

using ZenmeRex.ModelEntities.AcousticMeasurements.Default;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataManager : IDataManager
    {
        // PdQ Discharge Types
        private bool CreateAcousticMeasurementPdQDischargeTypeLikelyhood(ZenmeRex.ModelEntities.AcousticMeasurements.Interface.IAcousticMeasurementPdQ acousticMeasurementPdQ, DbCommand query)
        {
            // The statement below names nine parameters, and all of them must be on the command
            // once this helper has run. The helper receives only the PdQ object, so every value,
            // ids included, comes from that object or from parameters already on the command.
            AddAcousticMeasurementPdQDischargeTypeLikelyhoodParams(query, acousticMeasurementPdQ);
            query.CommandText = @"INSERT INTO AcousticMeasurementPdQDischargeTypeLikelyhood (PdQDischargeTypeLikelyhoodId, PdQId, DischargeTypeExternal, DischargeTypeInternal, 
                        DischargeTypeOther, DischargeTypeTracking, DischargeTypeCorona, DischargeTypeFloating, DischargeTypeSurface)
                        VALUES (@PdQDischargeTypeLikelyhoodId, @PdQId, @DischargeTypeExternal, @DischargeTypeInternal, @DischargeTypeOther, @DischargeTypeTracking, @DischargeTypeCorona, @DischargeTypeFloating, @DischargeTypeSurface)";

            // Returns whatever ExecuteNonQuery reports, so the caller sees false when this single
            // insert fails.
            return ExecuteNonQuery(query);
        }

        //AcousticMeasurementPhotoNotes 
        private bool CreateAcousticMeasurementPhotoNotes(IList<IAcousticMeasurementPhotoNotes> acousticMeasurementPhotoNotes, IAcousticMeasurementDetail acousticMeasurementDetail, DbCommand query)
        {
            // Inserts one AcousticMeasurementPhotoNotes row per note, in list order; an empty list
            // inserts nothing and returns true.
            foreach (var acousticMeasurementPhotoNote in acousticMeasurementPhotoNotes)
            {
                // Parameters are bound again for each note before the text is set, so each
                // execution carries the current note's values. The detail is passed in as well,
                // and the statement links the row through @AcousticMeasurementDetailId.
                AddAcousticMeasurementPhotoNotesParams(query, acousticMeasurementPhotoNote, acousticMeasurementDetail);
                query.CommandText = @"INSERT INTO AcousticMeasurementPhotoNotes (PhotoNoteId, AcousticMeasurementDetailId, PhotoNoteName, PhotoNotePath,
                                ModifiedDate, ObjectStatusId, DataStatusId, CreatedDate)
                        VALUES (@PhotoNoteId, @AcousticMeasurementDetailId, @PhotoNoteName, @PhotoNotePath,
                                @ModifiedDate, @ObjectStatusId, @DataStatusId, @CreatedDate)";
                // Stops at the first failed insert; notes written by earlier iterations are not
                // removed by this method.
                if (!ExecuteNonQuery(query))
                {
                    return false;
                }
            }
            return true;
        }

        //AcousticMeasurementPlot
        private bool CreateAcousticMeasurementPlots(IList<IAcousticMeasurementPlot> acousticMeasurementPlots, IAcousticMeasurementDetail acousticMeasurementDetail, DbCommand query)
        {

            // Same loop shape as the photo notes: one AcousticMeasurementPlot row per plot, each
            // holding the PrpdImage and PrpdCsv names and paths. An empty list writes nothing and
            // returns true.
            foreach (var acousticMeasurementPlot in acousticMeasurementPlots)
            {
                AddAcousticMeasurementPlotParams(query, acousticMeasurementPlot, acousticMeasurementDetail);
                query.CommandText = @"INSERT INTO AcousticMeasurementPlot (PlotId, AcousticMeasurementDetailId, PrpdImageName, PrpdImagePath, PrpdCsvName, PrpdCsvPath)
                        VALUES (@PlotId, @AcousticMeasurementDetailId, @PrpdImageName, @PrpdImagePath, @PrpdCsvName, @PrpdCsvPath)";
                // A failing insert ends the loop with false; later plots in the list are not
                // attempted.
                if (!ExecuteNonQuery(query))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Variant of CreateAcousticMeasurementPhotoNotes for notes held on the group rather than
        /// passed as a list of entities. Each group note is first copied into a new
        /// AcousticMeasurementPhotoNotes entity, then inserted with the same helper and statement.
        /// </summary>
        private bool CreateAcousticMeasurementPhotoNotesViaSyncDownload(DbCommand query, IAcousticMeasurementGroup acousticMeasurementGroup, IAcousticMeasurementDetail acousticMeasurementDetail)
        {
            foreach (var acousticMeasurementPhotoNote in acousticMeasurementGroup.PhotoNotes)
            {
                // The copy takes id, name, path, dates and status fields from the group note, but
                // the detail id comes from the detail argument, so every inserted note is linked
                // to that detail.
                IAcousticMeasurementPhotoNotes acousticMeasurementPhotoNotes = new AcousticMeasurementPhotoNotes()
                {
                    PhotoNoteId = acousticMeasurementPhotoNote.PhotoNoteId,
                    PhotoNoteName = acousticMeasurementPhotoNote.PhotoNoteName,
                    PhotoNotePath = acousticMeasurementPhotoNote.PhotoNotePath,
                    AcousticMeasurementDetailId = acousticMeasurementDetail.MeasurementDetailId,
                    ModifiedDate = acousticMeasurementPhotoNote.ModifiedDate,
                    DataStatus = acousticMeasurementPhotoNote.DataStatus,
                    ObjectStatusId = acousticMeasurementPhotoNote.ObjectStatusId,
                    CreatedDate = acousticMeasurementPhotoNote.CreatedDate
                };

                // Binding from the copied entity gives the helper the same shape it gets in the
                // non-sync path.
                AddAcousticMeasurementPhotoNotesParams(query, acousticMeasurementPhotoNotes, acousticMeasurementDetail);
                query.CommandText = @"INSERT INTO AcousticMeasurementPhotoNotes (PhotoNoteId, AcousticMeasurementDetailId, PhotoNoteName, PhotoNotePath,
                            ModifiedDate, ObjectStatusId, DataStatusId, CreatedDate)
                        VALUES (@PhotoNoteId, @AcousticMeasurementDetailId, @PhotoNoteName, @PhotoNotePath,
                                @ModifiedDate, @ObjectStatusId, @DataStatusId, @CreatedDate)";

                // Returns false at the first failed insert, leaving earlier notes written.
                if (!ExecuteNonQuery(query)) return false;
            }

            // An empty group note list inserts nothing and returns true.
            return true;
        }

        // AcousticSurvey
        private bool CreateAcousticMeasurementSurveyAndTagsAndTextNotes(IAcousticMeasurementGroup acousticMeasurementGroup, IAcousticMeasurementDetail acousticMeasurementDetail, DbCommand query)
        {
            // Writes, in this order, the survey, the tags with their electrical and mechanical
            // sub-tags, the detail's own text note, and then every text note on the group. Each
            // part is skipped when absent, and the first failed insert returns false.
            IAcousticMeasurementSurvey acousticMeasurementSurvey = acousticMeasurementDetail.AcousticMeasurementSurvey;
            // GetFileNameWithoutExtension drops the folder and the last extension, so a
            // LocalFilePath ending in M0042.wav gives M0042. A null or empty path gives null or
            // empty, which leaves the name untouched.
            string fileName = Path.GetFileNameWithoutExtension(acousticMeasurementDetail.LocalFilePath);
            if (acousticMeasurementSurvey != null && !string.IsNullOrEmpty(fileName) && acousticMeasurementSurvey.MeasurementName != fileName)
            {
                // The name is overwritten on the passed-in survey object itself, so the caller's
                // object changes too. For example, a survey named Old with file M0042 is saved,
                // and left in memory, as M0042.
                acousticMeasurementSurvey.MeasurementName = fileName;
            }
            if (acousticMeasurementSurvey != null)
            {
                // The helper receives only the survey, so the statement's values,
                // @AcousticMeasurementDetailId included, come from the survey or from parameters
                // already on the command.
                AddAcousticMeasurementSurveyParams(query, acousticMeasurementSurvey);
                query.CommandText = @"INSERT INTO AcousticMeasurementSurvey (SurveyId, AcousticMeasurementDetailId, SurveyName, MeasurementName,
                        SurveyDate, SequenceNumber)
                        VALUES (@SurveyId, @AcousticMeasurementDetailId, @SurveyName, @MeasurementName, 
                        @SurveyDate, @SequenceNumber)";
                if (!ExecuteNonQuery(query)) return false;
            }

            // Tags
            IAcousticMeasurementTags acousticMeasurementTags = acousticMeasurementDetail.AcousticMeasurementTags;
            // Electrical and mechanical tags hang off the tags object, so they are written only
            // when a tags row is written first.
            if (acousticMeasurementTags != null)
            {
                AddAcousticMeasurementTagParams(query, acousticMeasurementTags);
                query.CommandText = @"INSERT INTO AcousticMeasurementTags (TagId, AcousticMeasurementDetailId, GasType, LeakType,
                        Location, Pressure, PressureUnit, AssetId, AssetName, AssetType, ManualLeakType, ManualGasType, AssetCalibrationStatus,
                        ActionRequired, ActionPriority, ActionNotes)
                        VALUES (@TagId, @AcousticMeasurementDetailId, @GasType, @LeakType, 
                        @Location, @Pressure, @PressureUnit, @AssetId, @AssetName, @AssetType, @ManualLeakType, @ManualGasType, @AssetCalibrationStatus,
                        @ActionRequired, @ActionPriority, @ActionNotes)";
                // A failed tags insert returns false before any electrical or mechanical tags are
                // tried.
                if (!ExecuteNonQuery(query)) return false;

                // Tags Electrical
                if (acousticMeasurementTags.AcousticMeasurementElectricalTags != null)
                {
                    // Electrical and mechanical tags are checked independently: either, both or
                    // neither may be written.
                    AddAcousticMeasurementElectricalTagParams(query, acousticMeasurementTags.AcousticMeasurementElectricalTags);
                    query.CommandText = @"INSERT INTO AcousticMeasurementElectricalTags (ElectricalTagsId, AcousticMeasurementDetailId, 
                        AmbientTemperature, DischargeType, RelativeHumidity, Voltage, WeatherNote, ManualDischargeType, Frequency, TemperatureUnit)
                        VALUES (@ElectricalTagsId, @AcousticMeasurementDetailId, 
                        @AmbientTemperature, @DischargeType, @RelativeHumidity, @Voltage, @WeatherNote, @ManualDischargeType, @Frequency, @TemperatureUnit)";
                    if (!ExecuteNonQuery(query)) return false;
                }

                // Tags Mechanical
                if (acousticMeasurementTags.AcousticMeasurementMechanicalTags != null)
                {
                    AddAcousticMeasurementMechanicalTagParams(query, acousticMeasurementTags.AcousticMeasurementMechanicalTags);
                    query.CommandText = @"INSERT INTO AcousticMeasurementMechanicalTags (MechanicalTagsId, AcousticMeasurementDetailId, 
                        BaseRotationalFrequency, MechanicalComponent, Severity)
                        VALUES (@MechanicalTagsId, @AcousticMeasurementDetailId, 
                        @BaseRotationalFrequency, @MechanicalComponent, @Severity)";
                    if (!ExecuteNonQuery(query)) return false;
                }
            }

            // The detail's single text note, if any, is written before the group's list of text
            // notes.
            IAcousticMeasurementTextNotes measurementTextNote = acousticMeasurementDetail.AcousticMeasurementTextNotes;
            if (measurementTextNote != null)
            {
                // Unlike the survey and tag helpers, this one also receives the detail and binds
                // @AcousticMeasurementDetailId from its MeasurementDetailId.
                AddAcousticMeasurementTextNotesParams(query, measurementTextNote, acousticMeasurementDetail);
                query.CommandText = @"INSERT INTO AcousticMeasurementTextNotes (TextNoteId, AcousticMeasurementDetailId, TextNote, CreatedDate, CreatedBy, 
                        ModifiedDate, ObjectStatusId, DataStatusId)
                        VALUES (@TextNoteId, @AcousticMeasurementDetailId, @TextNote, @CreatedDate, @CreatedBy, 
                        @ModifiedDate, @ObjectStatusId, @DataStatusId)";
                if (!ExecuteNonQuery(query)) return false;
            }

            // add multiple acoustic TextNotes
            if (acousticMeasurementGroup.TextNotes != null && acousticMeasurementGroup.TextNotes.Any())
            {
                // Each group text note is copied into a new AcousticMeasurementTextNotes entity.
                // Its Note field becomes TextNote, and the detail id is taken from the detail
                // argument.
                foreach (var photoNote in acousticMeasurementGroup.TextNotes)
                {
                    //create text note database interface object and copy over the attributes from DTO object
                    IAcousticMeasurementTextNotes acousticMeasurementTextNote = new AcousticMeasurementTextNotes
                    {
                        TextNoteId = photoNote.TextNoteId,
                        TextNote = photoNote.Note,
                        CreatedDate = photoNote.CreatedDate,
                        ModifiedDate = photoNote.ModifiedDate,
                        CreatedBy = photoNote.CreatedBy,
                        DataStatus = photoNote.DataStatus,
                        ObjectStatusId = photoNote.ObjectStatusId,
                        AcousticMeasurementDetailId = acousticMeasurementDetail.MeasurementDetailId
                    };

                    // Uses the same helper and insert text as the single note above, so both kinds
                    // of note land in the same table.
                    AddAcousticMeasurementTextNotesParams(query, acousticMeasurementTextNote, acousticMeasurementDetail);
                    query.CommandText = @"INSERT INTO AcousticMeasurementTextNotes (TextNoteId, AcousticMeasurementDetailId, TextNote, CreatedDate, CreatedBy, 
                        ModifiedDate, ObjectStatusId, DataStatusId)
                        VALUES (@TextNoteId, @AcousticMeasurementDetailId, @TextNote, @CreatedDate, @CreatedBy, 
                        @ModifiedDate, @ObjectStatusId, @DataStatusId)";
                    // A failure here returns false after the survey, the tags and any earlier
                    // notes have already been inserted.
                    if (!ExecuteNonQuery(query)) return false;
                }
            }

            // Returns true when every present part was inserted. A detail with no survey, tags or
            // notes, and a group with no text notes, also gives true.
            return true;
        }

        //AcousticMeasurementProfileSettings
        private bool CreateAcousticMeasurementProfileSettings(
            IAcousticMeasurementProfileSettings acousticMeasurementProfileSettings,
            DbCommand query)
        {
            //create and execute AcousticMeasurementProfileSettings insert.
            AddAcousticMeasurementProfileSettingsParams(query, acousticMeasurementProfileSettings);
            // The statement uses @ProfileId, which AddAcousticMeasurementProfileSettingsParams
            // does not add, so that parameter must already be on the command.
            query.CommandText = @"INSERT INTO AcousticMeasurementProfileSettings (ProfileSettingsId, ProfileId, FrequencyBands, Palettes, Greyscale, MultipleSources, MecQMode)
                        VALUES (@ProfileSettingsId, @ProfileId, @FrequencyBands, @Palettes, @Greyscale, @MultipleSources, @MecQMode)";
            // The settings row goes in first. The child statements below reuse the
            // @ProfileSettingsId bound by the helper above, since their own helpers do not add it.
            if (!ExecuteNonQuery(query)) return false;

            //create AcousticMeasurementProfileDbSettings.
            IList<IAcousticMeasurementProfileDbSettings> acousticMeasurementProfileDbSettingsList = acousticMeasurementProfileSettings.AcousticMeasurementProfileDbSettings;
            // Calling Any requires the list to be non-null; an empty list writes no dB settings
            // rows.
            if (acousticMeasurementProfileDbSettingsList.Any())
            {
                foreach (IAcousticMeasurementProfileDbSettings acousticMeasurementProfileDbSettings in acousticMeasurementProfileDbSettingsList)
                {
                    // Each row binds its own id and the AutoMaxDB, AutoMinDB, MaxDB and MinDB
                    // values. The link to the settings row comes from @ProfileSettingsId, already
                    // on the command.
                    AddAcousticMeasurementProfileDbSettingsParams(query, acousticMeasurementProfileDbSettings);
                    query.CommandText = @"INSERT INTO AcousticMeasurementProfileDbSettings (ProfileDbSettingsId, ProfileSettingsId, AutoMaxDB, 
                                AutoMinDB, MaxDB, MinDB)
                                VALUES (@ProfileDbSettingsId, @ProfileSettingsId, @AutoMaxDB, @AutoMinDB, @MaxDB, @MinDB)";
                    if (!ExecuteNonQuery(query)) return false;
                }
            }

            //create AcousticMeasurementProfileMarkerSettings.
            IList<IAcousticMeasurementProfileMarkerSettings> acousticMeasurementProfileMarkerSettingsList =
                acousticMeasurementProfileSettings.AcousticMeasurementProfileMarkerSettings;
            // Marker settings follow the same pattern: one row per entry, storing only
            // ShowCenterpoint besides its ids. The list must be non-null.
            if (acousticMeasurementProfileMarkerSettingsList.Any())
            {
                foreach (IAcousticMeasurementProfileMarkerSettings acousticMeasurementProfileMarkerSettings in acousticMeasurementProfileMarkerSettingsList)
                {
                    AddAcousticMeasurementProfileMarkerSettingsParams(query, acousticMeasurementProfileMarkerSettings);
                    query.CommandText = @"INSERT INTO AcousticMeasurementProfileMarkerSettings (ProfileMarkerSettingsId, ProfileSettingsId, ShowCenterpoint)
                                VALUES (@ProfileMarkerSettingsId, @ProfileSettingsId, @ShowCenterpoint)";
                    if (!ExecuteNonQuery(query)) return false;
                }
            }

            //create AcousticMeasurementProfileScaleSettings.
            IList<IAcousticMeasurementProfileScaleSettings> acousticMeasurementProfileScaleSettingsList = acousticMeasurementProfileSettings.AcousticMeasurementProfileScaleSettings;
            // Scale settings likewise store one ShowScale value per row, and their list must be
            // non-null.
            if (acousticMeasurementProfileScaleSettingsList.Any())
            {
                foreach (IAcousticMeasurementProfileScaleSettings acousticMeasurementProfileScaleSettings in acousticMeasurementProfileScaleSettingsList)
                {
                    AddAcousticMeasurementProfileScaleSettingsParams(query, acousticMeasurementProfileScaleSettings);
                    query.CommandText = @"INSERT INTO AcousticMeasurementProfileScaleSettings (ProfileScaleSettingsId, ProfileSettingsId, ShowScale)
                                VALUES (@ProfileScaleSettingsId, @ProfileSettingsId, @ShowScale)";
                    if (!ExecuteNonQuery(query)) return false;
                }
            }

            //AcousticMeasurementProfileMeasurementSettings
            IAcousticMeasurementMeasurementSettings acousticMeasurementMeasurementSettings =
                acousticMeasurementProfileSettings.AcousticMeasurementMeasurementSettings;
            // At most one measurement settings row is written, and only when the object is
            // present.
            if (acousticMeasurementMeasurementSettings != null)
            {
                // Bound inline rather than through a helper. The @ProfileMeasurementSettingsId
                // value comes from the AcousticMeasurementMeasurementSettingsId property, and
                // @ProfileSettingsId again comes from the command.
                query.Parameters.Add(new SQLiteParameter("@ProfileMeasurementSettingsId", acousticMeasurementMeasurementSettings.AcousticMeasurementMeasurementSettingsId));
                query.Parameters.Add(new SQLiteParameter("@HighFrequency", acousticMeasurementMeasurementSettings.HighFrequency));
                query.CommandText = @"INSERT INTO AcousticMeasurementProfileMeasurementSettings (ProfileMeasurementSettingsId, ProfileSettingsId, HighFrequency)
                                VALUES (@ProfileMeasurementSettingsId, @ProfileSettingsId, @HighFrequency)";
                if (!ExecuteNonQuery(query)) return false;
            }

            //AcousticMeasurementProfileOpConditionSettings
            IList<IAcousticMeasurementProfileOpConditionSettings> acousticMeasurementProfileOpConditionSettingsList =
                acousticMeasurementProfileSettings.AcousticMeasurementProfileOpConditionSettings;
            // Operating condition rows are written last; like the other lists, this one must be
            // non-null, and an empty list means no rows.
            if (acousticMeasurementProfileOpConditionSettingsList.Any())
            {
                foreach (
                    IAcousticMeasurementProfileOpConditionSettings acousticMeasurementProfileOpConditionSettings
                    in acousticMeasurementProfileOpConditionSettingsList)
                {
                    AddAcousticMeasurementProfileOpConditionSettingsParams(query,
                        acousticMeasurementProfileOpConditionSettings);

                    // Columns and parameters pair by name, so the helper's order of adding, with
                    // the pressure pair last, need not match the column order here.
                    query.CommandText = @"INSERT INTO AcousticMeasurementProfileOpConditionSettings (ProfileOpConditionSettingsId, ProfileSettingsId, CostsOfElectricity, CostsOfGas, Currency, OperatingPressure,
                                    OperatingPressureUnit,OperatingConditionsDecimals, OperatingFrequencyPDQ, OperatingHoursPerYear, RatioOfPowerToFlowRate, ShowCostsPerYear, ShowLeakQScale, ShowLeakRate)
                                VALUES (@ProfileOpConditionSettingsId, @ProfileSettingsId, @CostsOfElectricity, @CostsOfGas, @Currency, @OperatingPressure, @OperatingPressureUnit, @OperatingConditionsDecimals, 
                                        @OperatingFrequencyPDQ, @OperatingHoursPerYear, @RatioOfPowerToFlowRate, @ShowCostsPerYear, @ShowLeakQScale, @ShowLeakRate)";

                    // A failure on any item returns false, with the settings row and earlier child
                    // rows already inserted.
                    if (!ExecuteNonQuery(query)) return false;
                }
            }

            // Returns true when the settings row and every present child row were inserted.
            return true;
        }

        //AcousticMeasurementMiscellaneousData
        private bool CreateAcousticMeasurementMiscellaneousData(DbCommand query, IAcousticMeasurementMiscellaneousData acousticMeasurementMiscellaneousData)
        {
            // Only the id and three data values are bound here. The statement's
            // @AcousticMeasurementDetailId is not added by this method and must already be on the
            // command.
            query.Parameters.Add(new SQLiteParameter("@MiscellaneousDataId", acousticMeasurementMiscellaneousData.MiscellaneousDataId));
            query.Parameters.Add(new SQLiteParameter("@Beams", acousticMeasurementMiscellaneousData.Beams));
            query.Parameters.Add(new SQLiteParameter("@Heatmap", acousticMeasurementMiscellaneousData.Heatmap));
            query.Parameters.Add(new SQLiteParameter("@RawSensorData", acousticMeasurementMiscellaneousData.RawSensorData));
            query.CommandText = @"INSERT INTO AcousticMeasurementMiscellaneousData (MiscellaneousDataId, AcousticMeasurementDetailId, Beams, Heatmap, RawSensorData)
                        VALUES (@MiscellaneousDataId, @AcousticMeasurementDetailId, @Beams, @Heatmap, @RawSensorData)";
            // Single insert; its result is returned directly.
            return ExecuteNonQuery(query);
        }

        private static void AddAcousticMeasurementProfileScaleSettingsParams(DbCommand query, IAcousticMeasurementProfileScaleSettings acousticMeasurementProfileScaleSetting)
        {
            query.Parameters.Add(new SQLiteParameter("@ProfileScaleSettingsId", acousticMeasurementProfileScaleSetting.ProfileScaleSettingsId));
            query.Parameters.Add(new SQLiteParameter("@ShowScale", acousticMeasurementProfileScaleSetting.ShowScale));
        }

        /// <summary>
        /// Binds ProfileMarkerSettingsId and ShowCenterpoint for the marker settings insert, and
        /// nothing else.
        /// </summary>
        private static void AddAcousticMeasurementProfileMarkerSettingsParams(DbCommand query, IAcousticMeasurementProfileMarkerSettings acousticMeasurementProfileMarkerSetting)
        {
            query.Parameters.Add(new SQLiteParameter("@ProfileMarkerSettingsId", acousticMeasurementProfileMarkerSetting.ProfileMarkerSettingsId));
            query.Parameters.Add(new SQLiteParameter("@ShowCenterpoint", acousticMeasurementProfileMarkerSetting.ShowCenterpoint));
        }

        /// <summary>
        /// Binds the row id and the AutoMaxDB, AutoMinDB, MaxDB and MinDB values for the dB
        /// settings insert.
        /// </summary>
        private static void AddAcousticMeasurementProfileDbSettingsParams(DbCommand query, IAcousticMeasurementProfileDbSettings acousticMeasurementProfileDbSetting)
        {
            query.Parameters.Add(new SQLiteParameter("@ProfileDbSettingsId", acousticMeasurementProfileDbSetting.ProfileDbSettingsId));
            query.Parameters.Add(new SQLiteParameter("@AutoMaxDB", acousticMeasurementProfileDbSetting.AutoMaxDB));
            query.Parameters.Add(new SQLiteParameter("@AutoMinDB", acousticMeasurementProfileDbSetting.AutoMinDB));
            query.Parameters.Add(new SQLiteParameter("@MaxDB", acousticMeasurementProfileDbSetting.MaxDB));
            query.Parameters.Add(new SQLiteParameter("@MinDB", acousticMeasurementProfileDbSetting.MinDB));
        }

        private static void AddAcousticMeasurementProfileSettingsParams(DbCommand query,
            IAcousticMeasurementProfileSettings acousticMeasurementProfileSettings)
        {
            query.Parameters.Add(new SQLiteParameter("@ProfileSettingsId", acousticMeasurementProfileSettings.ProfileSettingsId));
            query.Parameters.Add(new SQLiteParameter("@FrequencyBands", acousticMeasurementProfileSettings.FrequencyBands));
            query.Parameters.Add(new SQLiteParameter("@Palettes", acousticMeasurementProfileSettings.Palettes));
            query.Parameters.Add(new SQLiteParameter("@Greyscale", acousticMeasurementProfileSettings.Greyscale));
            query.Parameters.Add(new SQLiteParameter("@MultipleSources", acousticMeasurementProfileSettings.MultipleSources));
            query.Parameters.Add(new SQLiteParameter("@MecQMode", acousticMeasurementProfileSettings.MecQMode));
        }

        /// <summary>
        /// Binds thirteen of the fourteen columns of the operating condition insert; only
        /// ProfileSettingsId is left to the command.
        /// </summary>
        private static void AddAcousticMeasurementProfileOpConditionSettingsParams(DbCommand query, IAcousticMeasurementProfileOpConditionSettings acousticMeasurementProfileOpConditionSetting)
        {
            query.Parameters.Add(new SQLiteParameter("@ProfileOpConditionSettingsId", acousticMeasurementProfileOpConditionSetting.ProfileOpConditionSettingsId));
            query.Parameters.Add(new SQLiteParameter("@CostsOfElectricity", acousticMeasurementProfileOpConditionSetting.CostsOfElectricity));
            query.Parameters.Add(new SQLiteParameter("@CostsOfGas", acousticMeasurementProfileOpConditionSetting.CostsOfGas));
            query.Parameters.Add(new SQLiteParameter("@Currency", acousticMeasurementProfileOpConditionSetting.Currency));
            query.Parameters.Add(new SQLiteParameter("@OperatingConditionsDecimals", acousticMeasurementProfileOpConditionSetting.OperatingConditionsDecimals));
            query.Parameters.Add(new SQLiteParameter("@OperatingFrequencyPDQ", acousticMeasurementProfileOpConditionSetting.OperatingFrequencyPDQ));
            query.Parameters.Add(new SQLiteParameter("@OperatingHoursPerYear", acousticMeasurementProfileOpConditionSetting.OperatingHoursPerYear));
            query.Parameters.Add(new SQLiteParameter("@RatioOfPowerToFlowRate", acousticMeasurementProfileOpConditionSetting.RatioOfPowerToFlowRate));
            query.Parameters.Add(new SQLiteParameter("@ShowCostsPerYear", acousticMeasurementProfileOpConditionSetting.ShowCostsPerYear));
            query.Parameters.Add(new SQLiteParameter("@ShowLeakQScale", acousticMeasurementProfileOpConditionSetting.ShowLeakQScale));
            query.Parameters.Add(new SQLiteParameter("@ShowLeakRate", acousticMeasurementProfileOpConditionSetting.ShowLeakRate));
            query.Parameters.Add(new SQLiteParameter("@OperatingPressure", acousticMeasurementProfileOpConditionSetting.OperatingPressure));
            query.Parameters.Add(new SQLiteParameter("@OperatingPressureUnit", acousticMeasurementProfileOpConditionSetting.OperatingPressureUnit));
        }

        private static void AddAcousticMeasurementProfileParams(DbCommand query, IAcousticMeasurementProfile acousticMeasurementProfile)
        {
            query.Parameters.Add(new SQLiteParameter("@ProfileId", acousticMeasurementProfile.ProfileId));
            query.Parameters.Add(new SQLiteParameter("@Name", acousticMeasurementProfile.Name));
            query.Parameters.Add(new SQLiteParameter("@Version", acousticMeasurementProfile.Version));
            query.Parameters.Add(new SQLiteParameter("@Id", acousticMeasurementProfile.Id));
        }

        /// <summary>
        /// Binds the two instrument settings values, InstrumentSettingsId and FrontendUnitSystem.
        /// </summary>
        private void AddAcousticMeasurementInstrumentSettingsParams(DbCommand query, IAcousticMeasurementInstrumentSettings acousticMeasurementInstrumentSettings)
        {
            query.Parameters.Add(new SQLiteParameter("@InstrumentSettingsId", acousticMeasurementInstrumentSettings.InstrumentSettingsId));
            query.Parameters.Add(new SQLiteParameter("@FrontendUnitSystem", acousticMeasurementInstrumentSettings.FrontendUnitSystem));
        }

        /// <summary>
        /// Binds all eight parameters named by the AcousticMeasurementTextNotes insert, so text
        /// note inserts need nothing else on the command.
        /// </summary>
        private void AddAcousticMeasurementTextNotesParams(DbCommand query, IAcousticMeasurementTextNotes acousticMeasurementTextNotes,
            IAcousticMeasurementDetail acousticMeasurementDetail)
        {
            query.Parameters.Add(new SQLiteParameter("@TextNoteId", acousticMeasurementTextNotes.TextNoteId));
            query.Parameters.Add(new SQLiteParameter("@TextNote", acousticMeasurementTextNotes.TextNote));
            query.Parameters.Add(new SQLiteParameter("@CreatedDate", acousticMeasurementTextNotes.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@CreatedBy", acousticMeasurementTextNotes.CreatedBy));
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", acousticMeasurementTextNotes.ModifiedDate));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", acousticMeasurementTextNotes.ObjectStatusId));
            // The cast stores DataStatus as its integer value in the DataStatusId column.
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)acousticMeasurementTextNotes.DataStatus));
            // The detail id comes from the detail argument, not from the note, so the note's own
            // AcousticMeasurementDetailId is not used here.
            query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", acousticMeasurementDetail.MeasurementDetailId));
        }
    }
}
