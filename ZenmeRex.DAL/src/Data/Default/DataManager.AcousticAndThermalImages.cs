/*
 * Writes, updates and deletes SQLite rows for acoustic measurements and for thermal image data.
 * Each public method passes its command to QueryDatabase with a lambda. The lambda binds named
 * parameters on the command it receives, sets the SQL text and returns the bool from
 * ExecuteNonQuery. CreateAcousticMeasurement walks one acoustic measurement group down through its
 * detail and optional child objects. It calls the private Create helpers in turn on a single
 * command and returns false at the first failed statement. RenameAcousticMeasurement chains three
 * updates on one command in the same way, while the thermal methods each run a single statement.
 */
using Catel.IoC;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Utils;
using System;
using System.Linq;
using System.Data.Common;
using System.Data.SQLite;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Language;

namespace ZenmeRex.DAL.Data.Default
{
    /// <summary>
    /// Default DataManager object
    /// </summary>
    public partial class DataManager : IDataManager
    {
        
        #region Acoustic Measurement Create methods

        /// <summary>
        /// Create acoustic updated details to database
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="acousticMeasurementGroup">IAcousticMeasurementGroup acousticMeasurementGroup</param>
        /// <returns>Return created or not</returns>
        public bool CreateAcousticMeasurement(SQLiteCommand cmd, IAcousticMeasurementGroup acousticMeasurementGroup)
        {
            // Every INSERT below runs on the same command object, each step replacing CommandText
            // after binding its values. Parent rows go in before the rows that carry their ids:
            // the detail row stores @AcousticMeasurementGroupId, and the child rows store
            // @AcousticMeasurementDetailId.
            return QueryDatabase(cmd, query =>
            {
                // A failed group insert returns false before any detail row is attempted. Each
                // later step follows the same early return, so a false result does not say which
                // table failed.
                if (!CreateAcousticMeasurementGroup(acousticMeasurementGroup, query))
                {
                    return false;
                }

                // From here on, almost every step reads from this detail object. Only the
                // sync-download photo note fallback and the survey, tags and text-note step also
                // receive the group.
                var acousticMeasurement = acousticMeasurementGroup.AcousticMeasurementDetail;
                if (!CreateAcousticMeasurementDetail(acousticMeasurement, query))
                {
                    return false;
                }

                var acousticMeasurementInstrument = acousticMeasurement.AcousticMeasurementInstrument;
                // The instrument is optional, so a null instrument is skipped and is not treated
                // as a failure.
                if (acousticMeasurementInstrument != null)
                {
                    if (!CreateIAcousticMeasurementInstrument(acousticMeasurementInstrument, query))
                    {
                        return false;
                    }
                }

                var acousticMeasurementLeaQ = acousticMeasurement.AcousticMeasurementLeaQ;
                // LeaQ and PdQ are exclusive here. When LeaQ is set, PdQ is never examined, so a
                // detail that carries both stores only the LeaQ row.
                if (acousticMeasurementLeaQ != null)
                {
                    if (!CreateAcousticMeasurementLeaQ(acousticMeasurementLeaQ, query))
                    {
                        return false;
                    }
                }
                else
                {
                    var acousticMeasurementPdQ = acousticMeasurement.AcousticMeasurementPdQ;
                    if (acousticMeasurementPdQ != null)
                    {
                        if (!CreateAcousticMeasurementPdQ(acousticMeasurementPdQ, query))
                        {
                            return false;
                        }
                        // Discharge-type likelihood rows are written only after the PdQ row was
                        // inserted and only when the likelihood object is present.
                        if (acousticMeasurementPdQ.AcousticMeasurementPdQDischargeTypeLikelyhood != null)
                        {
                            CreateAcousticMeasurementPdQDischargeTypeLikelyhood(acousticMeasurementPdQ, query);
                        }
                    }
                }

                // MecQ is checked on its own, outside the LeaQ/PdQ branch, so it can be stored
                // next to either of them.
                if (acousticMeasurement.AcousticMeasurementMecQ != null)
                {
                    if (!CreateAcousticMeasurementMecQ(acousticMeasurement.AcousticMeasurementMecQ, query))
                    {
                        return false;
                    }
                }

                // photo notes
                var photoNotes = acousticMeasurement.AcousticMeasurementPhotoNotes;
                // The detail's own photo notes take precedence, and the group's PhotoNotes are
                // used only when the detail list is null or empty. For example, a detail with 0
                // notes and a group with 3 notes takes the sync-download path. When both are
                // empty, no photo-note rows are written and the method carries on.
                if (photoNotes != null && photoNotes.Any())
                {
                    if (!CreateAcousticMeasurementPhotoNotes(photoNotes, acousticMeasurement, query))
                    {
                        return false;
                    }
                }
                else if (acousticMeasurementGroup.PhotoNotes != null && acousticMeasurementGroup.PhotoNotes.Any())
                {
                    if (!CreateAcousticMeasurementPhotoNotesViaSyncDownload(query, acousticMeasurementGroup, acousticMeasurement))
                    {
                        return false;
                    }
                }

                // This step runs for every measurement, with no null check here, and it receives
                // both the group and the detail.
                if (!CreateAcousticMeasurementSurveyAndTagsAndTextNotes(acousticMeasurementGroup, acousticMeasurement, query))
                {
                    return false;
                }

                // This is called even when the miscellaneous data property is null, so the helper
                // decides what a null value means.
                if (!CreateAcousticMeasurementMiscellaneousData(query, acousticMeasurement.AcousticMeasurementMiscellaneousData))
                {
                    return false;
                }

                // plots
                var plots = acousticMeasurement.AcousticMeasurementPlots;
                // Plot rows are written only for a non-empty plot list, and a null or empty list
                // is not a failure.
                if (plots != null && plots.Any())
                {
                    if (!CreateAcousticMeasurementPlots(plots, acousticMeasurement, query))
                    {
                        return false;
                    }
                }

                var profile = acousticMeasurement.AcousticMeasurementProfile;
                // A missing profile ends the whole method with true, so the profile and its
                // settings must stay the last writes. Any step added below this check would be
                // skipped for measurements that have no profile.
                if (profile == null)
                {
                    return true;
                }

                // The profile row is inserted inline rather than through a helper. The names bound
                // by AddAcousticMeasurementProfileParams must match the VALUES list below.
                AddAcousticMeasurementProfileParams(query, profile);
                query.CommandText = @"INSERT INTO AcousticMeasurementProfile (ProfileId, AcousticMeasurementDetailId, Name, Version, Id)
                        VALUES (@ProfileId, @AcousticMeasurementDetailId, @Name, @Version, @Id)";

                if (!ExecuteNonQuery(query))
                {
                    return false;
                }

                var profileSettings = profile.AcousticMeasurementProfileSettings;
                // A profile without settings still counts as success once its own row is in.
                if (profileSettings == null)
                {
                    return true;
                }

                // The settings insert is the final statement, and its result becomes the lambda's
                // result.
                return CreateAcousticMeasurementProfileSettings(profileSettings, query);
            });
        }

       

        #endregion Acoustic Measurement Create methods

        #region Acoustic Measurement Update methods
        /// <summary>
        /// Update acoustic moved path for local measurements
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="oldPath">Old Path</param>
        /// <param name="newPath">New Path</param>
        /// <param name="isFcCloudEntry">isFcCloudEntry</param>
        /// <returns>Return created or not</returns>
        public bool UpdateAcousticMeasurementMovedPath(SQLiteCommand cmd, string oldPath, string newPath, bool isFcCloudEntry)
        {
            // Only rows whose LocalFilePath equals oldPath exactly are changed, because there is
            // no prefix match as in RenameAcousticMeasurement. For example, oldPath "C:\A"
            // rewrites a row stored as "C:\A" but leaves "C:\A\m1.x" untouched. No group's
            // ModifiedDate is changed here.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@LocalFilePath", newPath));
                // Every matched row gets its FcCloudMeasurement flag overwritten with
                // isFcCloudEntry.
                query.Parameters.Add(new SQLiteParameter("@FcCloudMeasurement", isFcCloudEntry));
                query.Parameters.Add(new SQLiteParameter("@OldLocalFilePath", oldPath));

                query.CommandText = @"UPDATE AcousticMeasurementDetail SET LocalFilePath=@LocalFilePath, FcCloudMeasurement=@FcCloudMeasurement 
                    WHERE LocalFilePath=@OldLocalFilePath";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Rename acoustic updated details to database
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="oldPath">Old Path</param>
        /// <param name="newPath">New Path</param>
        /// <param name="isFcCloudEntry">isFcCloudEntry</param>
        /// <param name="newOriginalName">newOriginalName</param>
        /// <param name="measurementId">measurementId</param>
        /// <returns>Return created or not</returns>
        public bool RenameAcousticMeasurement(SQLiteCommand cmd, string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName, string measurementId)
        {
            // All three updates share one command, and parameters added here stay bound for the
            // later statements. @AcousticMeasurementDetailId is used by the second and third
            // updates, and @MeasurementName only by the third. Each update runs only if the
            // previous one reported success.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@LocalFilePath", newPath));
                query.Parameters.Add(new SQLiteParameter("@FcCloudMeasurement", isFcCloudEntry));
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", measurementId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementName", newOriginalName));
                query.Parameters.Add(new SQLiteParameter("@OldLocalFilePath", oldPath));
                // The LIKE prefix alone is too wide, so the extra conditions in the WHERE clause
                // narrow it. With oldPath "C:\A", the pattern "C:\A%" also matches "C:\AB\m2.x".
                // That row is excluded because its lengths differ, oldPath does not end in a
                // separator, and the next character is 'B'. If oldPath is "C:\A\", every prefix
                // match is accepted.
                query.Parameters.Add(new SQLiteParameter("@OldLocalFilePathPattern", oldPath + "%"));
                // Matches the row whose path is oldPath and every row stored beneath it, where the
                // character after oldPath is a path separator, so renaming a folder also
                // moves every measurement stored beneath it. replace() swaps each occurrence of
                // oldPath within the path. For example, renaming "C:\A" to "C:\B" turns
                // "C:\A\m1.x" into "C:\B\m1.x".
                query.CommandText =
                    "UPDATE AcousticMeasurementDetail SET FcCloudMeasurement=@FcCloudMeasurement, LocalFilePath = replace(LocalFilePath,@OldLocalFilePath,@LocalFilePath) WHERE LocalFilePath LIKE @OldLocalFilePathPattern AND (length(LocalFilePath) = length(@OldLocalFilePath) OR substr(@OldLocalFilePath, -1) IN ('\\', '/') OR substr(LocalFilePath, length(@OldLocalFilePath) + 1, 1) IN ('\\', '/'))";

                // Every matched row, which for a folder rename can be many measurements, is set to
                // isFcCloudEntry in FcCloudMeasurement.
                var result = ExecuteNonQuery(query);
                if (!result)
                {
                    return false;
                }

                // The modified date is taken in UTC at the moment of the rename.
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
                // Only the group of the measurement named by measurementId is touched. Groups of
                // other rows that a folder rename moved keep their ModifiedDate. The CASE keeps a
                // DataStatusId of 2 as 2 and sets any other value to 1, so 0 becomes 1.
                query.CommandText = @"UPDATE AcousticMeasurementGroup SET ModifiedDate=@ModifiedDate, DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END
                                    WHERE AcousticMeasurementGroupId IN 
                    (SELECT AcousticMeasurementGroupId From AcousticMeasurementDetail WHERE AcousticMeasurementDetailId=@AcousticMeasurementDetailId)";

                result = ExecuteNonQuery(query);
                // File paths with '/' are not files.
                if (!result)
                {
                    return false;
                }
                // When FileUtils.IsDirectory reports newPath as a directory, the survey name
                // update is skipped. The method then returns the true result of the group update.
                if (FileUtils.IsDirectory(newPath))
                {
                    return result;
                }

                // For a single measurement, the survey rows of measurementId take newOriginalName
                // as their MeasurementName.
                query.CommandText = @"UPDATE AcousticMeasurementSurvey SET MeasurementName=@MeasurementName  
                    WHERE AcousticMeasurementDetailId=@AcousticMeasurementDetailId";
                return ExecuteNonQuery(query);
            });
        }
        #endregion Acoustic Measurement Update methods

        /// <summary>
        /// Delete acoustic Measurement from database
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="acousticMeasurementGroupId">acousticMeasurementGroupId</param>
        /// <returns>Return Delete or not</returns>
        public bool DeleteAcousticMeasurement(SQLiteCommand cmd, string acousticMeasurementGroupId)
        {
            // The statement deletes only the group row with this id and names no other table.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementGroupId", acousticMeasurementGroupId));
                query.CommandText = @"DELETE FROM AcousticMeasurementGroup WHERE AcousticMeasurementGroupId=@AcousticMeasurementGroupId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Delete acoustic text note from database
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="textNoteId">Acoustic text note id</param>
        /// <returns>Return Delete or not</returns>
        public bool DeleteAcousticTextNote(SQLiteCommand cmd, string textNoteId)
        {
            // Removes the single text note whose TextNoteId matches. If no row matches, nothing is
            // deleted.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@TextNoteId", textNoteId));
                query.CommandText = @"DELETE FROM AcousticMeasurementTextNotes WHERE TextNoteId=@TextNoteId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Delete acoustic photo note from database
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="photoNoteId">Acoustic photo note id</param>
        /// <returns>Return Delete or not</returns>
        public bool DeleteAcousticPhotoNote(SQLiteCommand cmd, string photoNoteId)
        {
            // Removes the single acoustic photo note whose PhotoNoteId matches.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@PhotoNoteId", photoNoteId));
                query.CommandText = @"DELETE FROM AcousticMeasurementPhotoNotes WHERE PhotoNoteId=@PhotoNoteId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Create Acoustic Photo note
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="photoNote">Acoustic Photo Note</param>
        /// <returns>Return created or not</returns>
        public bool CreateAcousticPhotoNote(SQLiteCommand cmd, IPhotoNote photoNote)
        {
            // INSERT OR REPLACE makes SQLite delete any row that conflicts on a unique key before
            // inserting this one. That lets the same PhotoNoteId be written again without a
            // duplicate-key error. The note links to its acoustic detail through
            // photoNote.MeasurementDetailId.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@PhotoNoteId", photoNote.PhotoNoteId));
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", photoNote.MeasurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@PhotoNoteName", photoNote.PhotoNoteName));
                query.Parameters.Add(new SQLiteParameter("@PhotoNotePath", photoNote.PhotoNotePath));
                query.Parameters.Add(new SQLiteParameter("@CreatedDate", photoNote.CreatedDate));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", photoNote.ModifiedDate));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", photoNote.ObjectStatusId));
                // DataStatus is cast to int so the numeric DataStatusId column stores the enum's
                // underlying value.
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int) photoNote.DataStatus));
                query.CommandText = @"INSERT or REPLACE INTO AcousticMeasurementPhotoNotes (PhotoNoteId, AcousticMeasurementDetailId, PhotoNoteName,
                                        PhotoNotePath,CreatedDate, ModifiedDate, ObjectStatusId, DataStatusId)
                                     VALUES (@PhotoNoteId, @AcousticMeasurementDetailId,@PhotoNoteName,@PhotoNotePath,
                                        @CreatedDate, @ModifiedDate, @ObjectStatusId, @DataStatusId)";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Records one downloaded non-thermal image as a new NonThermalImageDownloadDetails row
        /// holding its path, model name and capture date. No id is bound, and it is a plain INSERT,
        /// not INSERT OR REPLACE.
        /// </summary>
        public bool CreateNonThermalImageDownLoadDetails(SQLiteCommand cmd,string modelName,string imagePath, DateTime captureDate)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ImagePath", imagePath));
                query.Parameters.Add(new SQLiteParameter("@ModelName", modelName));
                query.Parameters.Add(new SQLiteParameter("@CaptureDate", captureDate));
                query.CommandText = @"INSERT INTO NonThermalImageDownloadDetails (ImagePath,ModelName,CaptureDate)
                                     VALUES (@ImagePath,@ModelName,@CaptureDate)";
                return ExecuteNonQuery(query);
            });
        }
        #region Private methods

        #region Acoustic Measurement Private methods

        /// <summary>
        /// Binds the group's values through AddAcousticMeasurementGroupParams and inserts the group
        /// row. CreateAcousticMeasurement calls it first, because the detail row refers to its id.
        /// </summary>
        private bool CreateAcousticMeasurementGroup(IAcousticMeasurementGroup acousticMeasurementGroup, DbCommand query)
        {
            AddAcousticMeasurementGroupParams(query, acousticMeasurementGroup);
            query.CommandText = @"INSERT INTO AcousticMeasurementGroup (AcousticMeasurementGroupId, CreatedDate, ModifiedDate, ObjectStatusId, DataStatusId, 
                        MeasurementTypeId, UserAccountId, DeviceId, MeasurementHeaderId, AssetId, AssetDescription)
                        VALUES (@AcousticMeasurementGroupId, @CreatedDate, @ModifiedDate, @ObjectStatusId, @DataStatusId, 
                        @MeasurementTypeId, @UserAccountId, @DeviceId, @MeasurementHeaderId, @AssetId, @AssetDescription)";
            return ExecuteNonQuery(query);
        }

        /// <summary>
        /// Inserts the detail row, including LocalFilePath and FcCloudMeasurement, the two columns
        /// that UpdateAcousticMeasurementMovedPath and RenameAcousticMeasurement later rewrite.
        /// </summary>
        private bool CreateAcousticMeasurementDetail(IAcousticMeasurementDetail acousticMeasurementDetail, DbCommand query)
        {
            AddAcousticMeasurementDetailParams(query, acousticMeasurementDetail);
            query.CommandText = @"INSERT INTO AcousticMeasurementDetail (AcousticMeasurementDetailId, ModelName, Preview, ServerFilePath, FileHash, 
                        captureMode, ImageOrVideoPath, version, AcousticMeasurementGroupId, LocalFilePath, FcCloudMeasurement)
                        VALUES (@AcousticMeasurementDetailId, @ModelName, @Preview, @ServerFilePath, @FileHash, 
                        @captureMode, @ImageOrVideoPath, @version, @AcousticMeasurementGroupId, @LocalFilePath, @FcCloudMeasurement)";
            return ExecuteNonQuery(query);
        }

        /// <summary>
        /// Inserts the instrument row, then its optional settings row, then its optional
        /// camera-registers row. Each child insert runs only after the instrument insert succeeded.
        /// When both optional parts are null, the method returns true after the single instrument
        /// insert.
        /// </summary>
        private bool CreateIAcousticMeasurementInstrument(IAcousticMeasurementInstrument acousticMeasurementInstrument, DbCommand query)
        {
            AddAcousticMeasurementInstrumentParams(query, acousticMeasurementInstrument);
            query.CommandText = @"INSERT INTO AcousticMeasurementInstrument (InstrumentId, FirmwareVersion, sensorHeadChannelCount, sensorHeadSerialNumber, sensorHeadType, 
                        sensorHeadVersion, serialNumber, AcousticMeasurementDetailId, InterposerVersion, FpgaVersion, MaxFrequency, 
                        MinFrequency, SampleRate, UiVersion, WindowSize)
                        VALUES (@InstrumentId, @FirmwareVersion, @sensorHeadChannelCount, @sensorHeadSerialNumber, @sensorHeadType, 
                        @sensorHeadVersion, @serialNumber, @AcousticMeasurementDetailId, @InterposerVersion, @FpgaVersion, @MaxFrequency,
                        @MinFrequency, @SampleRate, @UiVersion, @WindowSize)";

            if (!ExecuteNonQuery(query))
            {
                return false;
            }

            var instrumentSettings = acousticMeasurementInstrument.AcousticMeasurementInstrumentSettings;
            if (instrumentSettings != null)
            {
                // Settings reference their instrument through @InstrumentId, so they are written
                // only after the instrument row exists.
                AddAcousticMeasurementInstrumentSettingsParams(query, instrumentSettings);
                query.CommandText = @"INSERT INTO AcousticMeasurementInstrumentSettings (InstrumentSettingsId, FrontendUnitSystem, InstrumentId)
                        VALUES (@InstrumentSettingsId, @FrontendUnitSystem, @InstrumentId)";
                if (!ExecuteNonQuery(query))
                {
                    return false;
                }
            }

            var cameraRegisters = acousticMeasurementInstrument.AcousticMeasurementCameraRegisters;
            if (cameraRegisters != null)
            {
                // The camera-registers INSERT below uses @InstrumentId, which this block does not
                // add. It relies on that parameter already being on the command from the
                // instrument or settings binding.
                query.Parameters.Add(new SQLiteParameter("@InstrumentCameraRegistersId", cameraRegisters.AcousticMeasurementCameraRegistersId));
                query.Parameters.Add(new SQLiteParameter("@AEC_PK_EXPOSURE_0", cameraRegisters.AECPKEXPOSURE0));
                query.Parameters.Add(new SQLiteParameter("@AEC_PK_EXPOSURE_1", cameraRegisters.AECPKEXPOSURE1));
                query.Parameters.Add(new SQLiteParameter("@AEC_PK_EXPOSURE_2", cameraRegisters.AECPKEXPOSURE2));
                query.Parameters.Add(new SQLiteParameter("@AEC_PK_MANUAL", cameraRegisters.AECPKMANUAL));
                query.Parameters.Add(new SQLiteParameter("@AEC_PK_REAL_GAIN_0", cameraRegisters.AECPKREALGAIN0));
                query.Parameters.Add(new SQLiteParameter("@AEC_PK_REAL_GAIN_1", cameraRegisters.AECPKREALGAIN1));
                query.CommandText = @"INSERT INTO AcousticMeasurementInstrumentCameraRegisters (InstrumentCameraRegistersId, AEC_PK_EXPOSURE_0, AEC_PK_EXPOSURE_1,
                        AEC_PK_EXPOSURE_2, AEC_PK_MANUAL, AEC_PK_REAL_GAIN_0, AEC_PK_REAL_GAIN_1, InstrumentId)
                        VALUES (@InstrumentCameraRegistersId, @AEC_PK_EXPOSURE_0, @AEC_PK_EXPOSURE_1, 
                        @AEC_PK_EXPOSURE_2, @AEC_PK_MANUAL, @AEC_PK_REAL_GAIN_0, @AEC_PK_REAL_GAIN_1, @InstrumentId)";
                if (!ExecuteNonQuery(query))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Binds the LeaQ values and inserts one LeaQ row for the detail. Only
        /// CreateAcousticMeasurement calls it, and only when LeaQ is present.
        /// </summary>
        private bool CreateAcousticMeasurementLeaQ(IAcousticMeasurementLeaQ acousticMeasurementLeaQ, DbCommand query)
        {
            AddAcousticMeasurementLeaQParams(query, acousticMeasurementLeaQ);
            query.CommandText = @"INSERT INTO AcousticMeasurementLeaQ (LeaQId, AcousticMeasurementDetailId, DistanceToSource, 
                        NormalisationDistance, DistanceVariance, DistanceUnit, SoundPressurelevelAtSource, SoundPressurelevelAtSensor, SoundPressureLevelUnit,
                        OptimizationFrequencyBand, OptimizationFrequencyUnit, LeakqScaleAtSource, ManualDistance,LeakRateAtSource)
                        VALUES (@LeaQId, @AcousticMeasurementDetailId, @DistanceToSource, 
                        @NormalisationDistance, @DistanceVariance, @DistanceUnit, @SoundPressurelevelAtSource, @SoundPressurelevelAtSensor, @SoundPressureLevelUnit,
                        @OptimizationFrequencyBand, @OptimizationFrequencyUnit, @LeakqScaleAtSource, @ManualDistance, @LeakRateAtSource)";
            return ExecuteNonQuery(query);
        }

        /// <summary>
        /// Binds the PdQ values and inserts one PdQ row. The caller runs it only when the detail
        /// has no LeaQ.
        /// </summary>
        private bool CreateAcousticMeasurementPdQ(IAcousticMeasurementPdQ acousticMeasurementPdQ, DbCommand query)
        {
            AddAcousticMeasurementPdQParams(query, acousticMeasurementPdQ);
            query.CommandText = @"INSERT INTO AcousticMeasurementPdQ (PdQId, AcousticMeasurementDetailId, DistanceToSource, 
                        NormalisationDistance, DistanceVariance, DistanceUnit, SoundPressurelevelAtSource, SoundPressurelevelAtSensor, SoundPressureLevelUnit,
                        DischargePulsesPerMinute, ManualDistance)
                        VALUES (@PdQId, @AcousticMeasurementDetailId, @DistanceToSource, 
                        @NormalisationDistance, @DistanceVariance, @DistanceUnit, @SoundPressurelevelAtSource, @SoundPressurelevelAtSensor, @SoundPressureLevelUnit,
                        @DischargePulsesPerMinute, @ManualDistance)";
            return ExecuteNonQuery(query);
        }

        /// <summary>
        /// Binds the MecQ values and inserts one MecQ row. Its FrequencyPeaks value is stored in a
        /// single column.
        /// </summary>
        private bool CreateAcousticMeasurementMecQ(IAcousticMeasurementMecQ acousticMeasurementMecQ, DbCommand query)
        {
            AddAcousticMeasurementMecQParams(query, acousticMeasurementMecQ);
            query.CommandText = @"INSERT INTO AcousticMeasurementMecQ (MecQId, AcousticMeasurementDetailId, DistanceToSource, DistanceUnit, 
                        DistanceVariance, FrequencyPeaks, NormalisationDistance, SoundSourcesFrequencyPeakUnit, SoundSourcesSoundPressureLevelUnit)
                        VALUES (@MecQId, @AcousticMeasurementDetailId, @DistanceToSource, @DistanceUnit,
                        @DistanceVariance, @FrequencyPeaks, @NormalisationDistance, @SoundSourcesFrequencyPeakUnit, @SoundSourcesSoundPressureLevelUnit)";
            return ExecuteNonQuery(query);
        }
        #endregion

        #region Thermal Image Measurement Create methods

        /// <summary>
        /// Create thermal image details
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="thermalImageDetails">thermalImageDetails</param>
        /// <returns>Return update or not</returns>
        public bool CreateThermalImageDetail(SQLiteCommand cmd, IThermalImageDetails thermalImageDetails)
        {
            // Inserts one ThermalImageDetails row. Celsius, Fahrenheit and Kelvin versions of both
            // the marker details and the image info are kept in separate columns side by side.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ImageDetailId", thermalImageDetails.ImageDetailId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", thermalImageDetails.MeasurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@CelsiusMarkerDetails", thermalImageDetails.CelsiusMarkerDetails));
                query.Parameters.Add(new SQLiteParameter("@FahrenheitMarkerDetails", thermalImageDetails.FahrenheitMarkerDetails));
                query.Parameters.Add(new SQLiteParameter("@KelvinMarkerDetails", thermalImageDetails.KelvinMarkerDetails));
                query.Parameters.Add(new SQLiteParameter("@CelsiusImageInfoDetails", thermalImageDetails.CelsiusImageInfoDetails));
                query.Parameters.Add(new SQLiteParameter("@FahrenheitImageInfoDetails", thermalImageDetails.FahrenheitImageInfoDetails));
                query.Parameters.Add(new SQLiteParameter("@KelvinImageInfoDetails", thermalImageDetails.KelvinImageInfoDetails));
                query.Parameters.Add(new SQLiteParameter("@Annotations", thermalImageDetails.Annotations));
                query.Parameters.Add(new SQLiteParameter("@SecondaryReadings", thermalImageDetails.SecondaryReadings));
                query.CommandText = @"INSERT INTO ThermalImageDetails (ImageDetailId, MeasurementDetailId, CelsiusMarkerDetails,FahrenheitMarkerDetails,KelvinMarkerDetails,CelsiusImageInfoDetails,FahrenheitImageInfoDetails,
                                     KelvinImageInfoDetails,Annotations,SecondaryReadings) 
                                    VALUES (@ImageDetailId, @MeasurementDetailId, @CelsiusMarkerDetails,@FahrenheitMarkerDetails,@KelvinMarkerDetails,@CelsiusImageInfoDetails,@FahrenheitImageInfoDetails,@KelvinImageInfoDetails,
                                    @Annotations, @SecondaryReadings)";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Create thermal image Photo notes
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="thermalImagePhotoNotes">thermal Image Photo Notes</param>
        /// <returns>Return update or not</returns>
        public bool CreateThermalImagePhotNotes(SQLiteCommand cmd, IThermalImagePhotoNotes thermalImagePhotoNotes)
        {
            // Inserts one ThermalImagePhotoNotes row for a measurement detail, using a plain
            // INSERT with no replace on conflict.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@PhotoNoteId", thermalImagePhotoNotes.PhotoNoteId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", thermalImagePhotoNotes.MeasurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@PhotoNoteName", thermalImagePhotoNotes.PhotoNoteName));
                query.Parameters.Add(new SQLiteParameter("@PhotoNotePreview", thermalImagePhotoNotes.PhotoNotePreview));
                query.CommandText = @"INSERT INTO ThermalImagePhotoNotes (PhotoNoteId, MeasurementDetailId, PhotoNoteName,PhotoNotePreview) 
                                    VALUES (@PhotoNoteId, @MeasurementDetailId, @PhotoNoteName,@PhotoNotePreview)";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Create thermal image IR Photo notes
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="thermalImageIRPhotoNotes">thermal Image IR Photo Notes</param>
        /// <returns>Return update or not</returns>
        public bool CreateThermalImageIRPhotNotes(SQLiteCommand cmd, IThermalImageIRPhotoNotes thermalImageIRPhotoNotes)
        {
            // Has the same shape as CreateThermalImagePhotNotes but writes to the
            // ThermalImageIRPhotoNotes table.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@PhotoNoteId", thermalImageIRPhotoNotes.PhotoNoteId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", thermalImageIRPhotoNotes.MeasurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@PhotoNoteName", thermalImageIRPhotoNotes.PhotoNoteName));
                query.Parameters.Add(new SQLiteParameter("@PhotoNotePreview", thermalImageIRPhotoNotes.PhotoNotePreview));
                query.CommandText = @"INSERT INTO ThermalImageIRPhotoNotes (PhotoNoteId, MeasurementDetailId, PhotoNoteName,PhotoNotePreview) 
                                    VALUES (@PhotoNoteId, @MeasurementDetailId, @PhotoNoteName,@PhotoNotePreview)";
                return ExecuteNonQuery(query);
            });
        }

        #endregion Thermal Image Measurement Create methods

        #region Thermal Image Measurement Update methods

        /// <summary>
        /// Update thermal image detail
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="thermalImageDetails">thermalImageDetails</param>
        /// <returns>Return update or not</returns>
        public bool UpdateThermalImageDetail(SQLiteCommand cmd, IThermalImageDetails thermalImageDetails)
        {
            // Matches rows on MeasurementDetailId, not ImageDetailId. ImageDetailId is not bound
            // here and keeps the value it was inserted with. Every other column is overwritten, so
            // the caller must supply all marker, image info, annotation and secondary reading
            // values.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", thermalImageDetails.MeasurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@CelsiusMarkerDetails", thermalImageDetails.CelsiusMarkerDetails));
                query.Parameters.Add(new SQLiteParameter("@FahrenheitMarkerDetails", thermalImageDetails.FahrenheitMarkerDetails));
                query.Parameters.Add(new SQLiteParameter("@KelvinMarkerDetails", thermalImageDetails.KelvinMarkerDetails));
                query.Parameters.Add(new SQLiteParameter("@CelsiusImageInfoDetails", thermalImageDetails.CelsiusImageInfoDetails));
                query.Parameters.Add(new SQLiteParameter("@FahrenheitImageInfoDetails", thermalImageDetails.FahrenheitImageInfoDetails));
                query.Parameters.Add(new SQLiteParameter("@KelvinImageInfoDetails", thermalImageDetails.KelvinImageInfoDetails));
                query.Parameters.Add(new SQLiteParameter("@Annotations", thermalImageDetails.Annotations));
                query.Parameters.Add(new SQLiteParameter("@SecondaryReadings", thermalImageDetails.SecondaryReadings));

                query.CommandText = @"UPDATE ThermalImageDetails SET CelsiusMarkerDetails=@CelsiusMarkerDetails, FahrenheitMarkerDetails=@FahrenheitMarkerDetails, KelvinMarkerDetails=@KelvinMarkerDetails, 
                CelsiusImageInfoDetails=@CelsiusImageInfoDetails,FahrenheitImageInfoDetails=@FahrenheitImageInfoDetails,KelvinImageInfoDetails=@KelvinImageInfoDetails,Annotations=@Annotations,SecondaryReadings=@SecondaryReadings WHERE MeasurementDetailId =@MeasurementDetailId";
                return ExecuteNonQuery(query);
            });
        }

        #endregion Thermal Image Measurement Update methods

        /// <summary>
        /// Delete thermal image Photo notes
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="measurementDetailId">Measurement Detail Id</param>
        /// <returns>Return Delete or not</returns>
        public bool DeleteThermalImagePhotNotes(SQLiteCommand cmd, string measurementDetailId)
        {
            // Removes every ThermalImagePhotoNotes row of the measurement detail in one statement,
            // not a single note.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measurementDetailId));
                query.CommandText = @"DELETE FROM ThermalImagePhotoNotes WHERE MeasurementDetailId=@MeasurementDetailId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Delete thermal image Photo notes
        /// </summary>
        /// <param name="cmd">Database connection</param>
        /// <param name="measurementDetailId">Measurement Detail Id</param>
        /// <returns>Return Delete or not</returns>
        public bool DeleteThermalImageIRPhotNotes(SQLiteCommand cmd, string measurementDetailId)
        {
            // Removes every ThermalImageIRPhotoNotes row of the measurement detail, mirroring
            // DeleteThermalImagePhotNotes.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measurementDetailId));
                query.CommandText = @"DELETE FROM ThermalImageIRPhotoNotes WHERE MeasurementDetailId=@MeasurementDetailId";
                return ExecuteNonQuery(query);
            });
        }

        #endregion Private methods
    }
}
