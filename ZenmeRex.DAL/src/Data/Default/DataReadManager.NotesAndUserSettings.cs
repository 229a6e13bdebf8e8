/*
 * Reads notes, measurement records, per-user settings and feature toggles from the local SQLite
 * database for the DataReadManager. Each public method binds SQLite parameters and sets the SQL
 * text on a command inside a callback passed to QueryDatabaseWithNewConnection. It then reads rows
 * through ExecuteReader or ExecuteScalar and maps them with the Safely* helpers or the Read*
 * mappers. Results are gathered in locals captured by the callback and copied to out parameters or
 * returned once the call completes. In the bool-returning methods the callback answers true when a
 * row or value was found, and the method returns what QueryDatabaseWithNewConnection reports.
 * Status filters use _enumMappingService and _activeObjectStatus, and protected user names are
 * decoded through SecurityUtils.Instance.Unprotect.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.FeatureToggle;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.CommonServices.EnumMapping;
using System.IO;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        /// <summary>
        /// Collects the SerializedObject text of each VoiceNotes row in the group without
        /// deserializing it. The list is filled inside the callback and handed to the out parameter
        /// afterwards, so callers get an empty list rather than null when the group has no voice
        /// notes. The callback answers true only when at least one row came back.
        /// </summary>
        public bool GetAllVoiceNotesByGroup(string groupId, out IList<string> serializedObjects)
        {
            var sO = new List<string>();
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                query.CommandText = "SELECT SerializedObject FROM VoiceNotes WHERE MeasurementGroupId=@groupId";
                var reader = ExecuteReader(query);
                // HasRows separates the no-voice-notes case, which answers false, from the found
                // case before any row is read; the loop then adds every row.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The direct cast expects a text value; a database NULL arrives as DBNull,
                        // which cannot be cast to string.
                        sO.Add((string)reader["SerializedObject"]);
                    }
                    return true;
                }
                return false;
            });
            serializedObjects = sO;
            return result;
        }

        /// <summary>
        /// Counts TextNotes rows with this id and answers true when the count is non-zero. SQLite
        /// returns COUNT as a 64-bit integer, which is why the scalar is unboxed as long; unboxing
        /// it as int would throw. One matching note gives 1L and true; none gives 0L and false.
        /// </summary>
        public bool IsMeasurementTextNoteAvailable(string textNoteId)
        {
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@textNoteId", textNoteId));
                query.CommandText = "select count(*) from TextNotes where TextNoteId = @textNoteId";
                var count = ExecuteScalar(query);
                return count != null && (long)count != 0;
            });
            return result;
        }

        /// <summary>
        /// Maps every TextNotes row of the group through ReadTextNote, whatever its object status,
        /// in the order SQLite returns them. The callback always answers true and the outcome is
        /// ignored, so an empty list is the only sign that the group has no notes.
        /// </summary>
        public IList<ITextNote> GetAllTextNotesByGroup(string groupId)
        {
            IList<ITextNote> result = new List<ITextNote>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                query.CommandText = "SELECT * FROM TextNotes WHERE MeasurementGroupId=@groupId";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    result.Add(ReadTextNote(reader));
                }
                return true;
            });
            return result;
        }

        public ITextNote GetTextNoteById(string textNoteId)
        {
            // Starting from a fresh TextNote means a missing id yields an empty note object rather
            // than null, so callers cannot detect absence with a null test. If several rows shared
            // the id, the loop would keep overwriting and the last row read would win.
            ITextNote result = new TextNote();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@textNoteId", textNoteId));
                query.CommandText = "SELECT * FROM TextNotes WHERE TextNoteId = @textNoteId";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    result = ReadTextNote(reader);
                }
                return true;
            });
            return result;
        }
        /// <summary>
        /// Builds lightweight display records for the group's notes, newest created first, leaving
        /// out any note whose status id maps to Deleted. The inner JOIN on Users drops notes whose
        /// CreatedBy has no matching user row. ModifiedDate is converted to local time, and a NULL
        /// date falls back to DateTime.MinValue before the conversion.
        /// </summary>
        public IList<ITextNoteData> GetDisplayTextNotesByGroup(string groupId)
        {
            IList<ITextNoteData> result = new List<ITextNoteData>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                // The Deleted status id comes from _enumMappingService rather than a literal, so
                // the filter follows whatever id that mapping holds.
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Deleted)));
                query.CommandText = @"SELECT TN.TextNoteId, TN.Note, TN.ModifiedDate ,USR.FullName FROM TextNotes TN
                    JOIN Users USR ON USR.UserAccountId = TN.CreatedBy 
                    WHERE TN.MeasurementGroupId = @groupId and TN.ObjectStatusId != @ObjectStatusId ORDER BY TN.CreatedDate desc";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    var textNoteData = new TextNoteData();
                    textNoteData.TextNoteId = SafelyGetString(reader, "TextNoteId");
                    textNoteData.Note = SafelyGetString(reader, "Note");
                    var userAccountId = SafelyGetString(reader, "CreatedBy");
                    textNoteData.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue).ToLocalTime();
                    // FullName is stored in protected form, so it passes through
                    // SecurityUtils.Instance.Unprotect before it becomes the creator's display
                    // name.
                    textNoteData.CreatedByName = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "FullName"), "", false);
                    result.Add(textNoteData);
                }
                return true;
            });
            return result;
        }
        /// <summary>
        /// Works like GetDisplayTextNotesByGroup, but over AcousticMeasurementTextNotes keyed by
        /// the acoustic detail id, where the note text column is TextNote rather than Note. Deleted
        /// notes are excluded, authors without a Users row are dropped by the join, and the newest
        /// created note comes first.
        /// </summary>
        public IList<ITextNoteData> GetAcousticTextNotesByDetailId(string detailId)
        {
            IList<ITextNoteData> result = new List<ITextNoteData>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", detailId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Deleted)));
                query.CommandText = @"SELECT TN.TextNoteId, TN.TextNote,TN.CreatedBy ,TN.ModifiedDate ,USR.FullName FROM AcousticMeasurementTextNotes TN
                    JOIN Users USR ON USR.UserAccountId = TN.CreatedBy 
                    WHERE TN.AcousticMeasurementDetailId = @AcousticMeasurementDetailId and TN.ObjectStatusId != @ObjectStatusId ORDER BY TN.CreatedDate desc";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    var textNoteData = new TextNoteData();
                    textNoteData.TextNoteId = SafelyGetString(reader, "TextNoteId");
                    textNoteData.Note = SafelyGetString(reader, "TextNote");
                    var userAccountId = SafelyGetString(reader, "CreatedBy");
                    textNoteData.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue).ToLocalTime();
                    textNoteData.CreatedByName = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "FullName"), "", false);
                    result.Add(textNoteData);
                }
                return true;
            });
            return result;
        }
        /// <summary>
        /// Returns full PhotoNote objects for an acoustic detail, newest created first. There is no
        /// status filter, so deleted rows are included and carry their status for the caller to
        /// check.
        /// </summary>
        public IList<IPhotoNote> GetAcousticPhotoNotesByDetailId(string detailId)
        {
            IList<IPhotoNote> result = new List<IPhotoNote>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", detailId));
                query.CommandText = @"SELECT * FROM AcousticMeasurementPhotoNotes WHERE AcousticMeasurementDetailId=@AcousticMeasurementDetailId ORDER BY CreatedDate desc";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    var photoNote = new PhotoNote();
                    photoNote.PhotoNoteId = SafelyGetString(reader, "PhotoNoteId");
                    photoNote.PhotoNoteName = SafelyGetString(reader, "PhotoNoteName");
                    photoNote.PhotoNotePath = SafelyGetString(reader, "PhotoNotePath");
                    photoNote.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue).ToLocalTime();
                    photoNote.MeasurementDetailId = SafelyGetString(reader, "AcousticMeasurementDetailId");
                    photoNote.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
                    // The stored status id is turned back into the ObjectStatus enum by the
                    // mapping service, so both the raw id and the enum travel with the note.
                    photoNote.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(photoNote.ObjectStatusId);
                    // The integer is cast straight to LocalDataStatus, and the cast does not check
                    // that the number is a defined member of that enum.
                    photoNote.DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId");
                    // The relative path is the note id used as a folder plus the file name, joined
                    // with the platform separator. For id "a1" and name "p.jpg" on Windows, it
                    // becomes "a1\p.jpg".
                    photoNote.PhotoNoteRelativePath = Path.Combine(photoNote.PhotoNoteId, photoNote.PhotoNoteName);
                    result.Add(photoNote);
                }
                return true;
            });
            return result;
        }
        /// <summary>
        /// Returns only the id and an on-disk preview for each photo note of the acoustic detail,
        /// newest first. Only notes whose status id equals _activeObjectStatus are returned. This
        /// differs from the text-note queries, which instead exclude the Deleted id.
        /// </summary>
        public IList<IPhotoNoteData> GetAcousticPhotoNotesDataByDetailId(string detailId)
        {
            IList<IPhotoNoteData> result = new List<IPhotoNoteData>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", detailId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _activeObjectStatus));
                query.CommandText = @"SELECT PN.PhotoNoteId, PN.PhotoNotePath FROM AcousticMeasurementPhotoNotes PN
                    WHERE PN.AcousticMeasurementDetailId = @AcousticMeasurementDetailId AND PN.ObjectStatusId = @ObjectStatusId ORDER BY PN.CreatedDate desc";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    var photonoteData = new PhotoNoteData();
                    photonoteData.PhotoNotesId = SafelyGetString(reader, "PhotoNoteId");
                    // The preview is read from disk once per row, inside the callback while the
                    // reader is still open, so the file reads add to the time the query runs.
                    photonoteData.PhotoNotesPreview = FileUtilInstance.Instance.GetPreviewFromDisk(SafelyGetString(reader, "PhotoNotePath"));
                    result.Add(photonoteData);
                }
                return true;
            });
            return result;
        }
        /// <summary>
        /// Loads a preview for each PRPD plot image of the acoustic detail from the stored image
        /// path. No status filter or ORDER BY is applied, so the list follows SQLite's row order.
        /// </summary>
        public IList<IPrpdPlotData> GetAcousticPrpdImageByDetailId(string detailId)
        {
            IList<IPrpdPlotData> result = new List<IPrpdPlotData>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", detailId));
                query.CommandText = @"SELECT P.PlotId, P.PrpdImagePath FROM AcousticMeasurementPlot P
                    WHERE P.AcousticMeasurementDetailId = @AcousticMeasurementDetailId";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    var prpdPlotData = new PrpdPlotData();
                    prpdPlotData.PlotId = SafelyGetString(reader, "PlotId");
                    prpdPlotData.PrpdPlotPreview = FileUtilInstance.Instance.GetPreviewFromDisk(SafelyGetString(reader, "PrpdImagePath"));
                    result.Add(prpdPlotData);
                }
                return true;
            });
            return result;
        }
        /// <summary>
        /// Uses the same pattern as GetAllVoiceNotesByGroup, over MeasurementTests. Serialized
        /// strings are returned as stored, and the result is an empty list with false when the
        /// group has none.
        /// </summary>
        public bool GetAllMeasurementTestsByGroup(string groupId, out IList<string> serializedObjects)
        {
            var sO = new List<string>();
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                query.CommandText = "SELECT SerializedObject FROM MeasurementTests WHERE MeasurementGroupId=@groupId";
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        sO.Add((string)reader["SerializedObject"]);
                    }
                    return true;
                }
                return false;
            });
            serializedObjects = sO;
            return result;
        }

        /// <summary>
        /// Usernames are stored protected, so the email cannot be matched in SQL. Instead the
        /// method reads every user of the given deployment, unprotects each Username and compares
        /// it with the email, ignoring case under invariant rules. The first match ends the scan
        /// and its UserAccountId is returned; no match gives null. Any exception is logged and also
        /// becomes null, so null does not tell a missing user from a failure.
        /// </summary>
        public string GetUserIdByEmail(string email, UserDeployment deployment)
        {
            try
            {

                string userId = null;
                QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@email", email));
                    // The deployment enum is bound as its integer value, which is what the
                    // Deployment column is compared against.
                    query.Parameters.Add(new SQLiteParameter("@Deployment", (int)deployment));
                    query.CommandText = "SELECT UserAccountId,Username FROM Users WHERE Deployment =@Deployment";
                    var reader = ExecuteReader(query);

                    while (reader.Read())
                    {
                        var usernameBuffer = SecurityUtils.Instance.Unprotect(reader.GetString(reader.GetOrdinal("Username")), string.Empty, false);
                        if (usernameBuffer.Equals(email, StringComparison.InvariantCultureIgnoreCase))
                        {
                            userId = reader.GetString(reader.GetOrdinal("UserAccountId"));
                            // Returning from inside the loop stops the reading of further rows
                            // once the first matching user is found.
                            return true;
                        }
                    }
                    return false;
                });
                return userId;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetUserIdByEmail", ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the Users row for the id and maps only the first row with ReadUserDetails, passing
        /// the supplied password along. Null comes back both when no row exists and when anything
        /// throws, because exceptions are logged and swallowed.
        /// </summary>
        public IUser GetUserDetailsByUserId(string userId, string password)
        {
            try
            {
                IUser user = null;
                QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@userAccountId", userId));
                    query.CommandText = "SELECT * FROM Users WHERE UserAccountId=@userAccountId";
                    var reader = ExecuteReader(query);

                    while (reader.Read())
                    {
                        user = ReadUserDetails(reader, password);
                        return true;
                    }
                    return false;
                });
                return user;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetUserDetailsByUserId", ex);
                return null;
            }
        }

        /// <summary>
        /// Returns true whenever the user row exists, even when SyncLastRunTime is empty.
        /// lastRunTime is null when there is no row or when the stored text is null, empty or
        /// whitespace.
        /// </summary>
        public bool GetSyncLastRunTime(string userId, out DateTime? lastRunTime)
        {
            DateTime? lastRunTimeResult = null;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = "SELECT SyncLastRunTime FROM Users WHERE UserAccountId=@userId";

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    reader.Read();
                    // The column is read as text; "as string" yields null for a database NULL or a
                    // non-text value, which then skips the parse.
                    var lastRunTimeText = reader["SyncLastRunTime"] as string;
                    if (!string.IsNullOrWhiteSpace(lastRunTimeText))
                    {
                        // Parsing with InvariantCulture keeps the stored format independent of the
                        // machine's regional settings; text that does not parse makes
                        // DateTime.Parse throw.
                        lastRunTimeResult = DateTime.Parse(lastRunTimeText, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return true;
                }
                return false;
            });
            lastRunTime = lastRunTimeResult;
            return result;
        }

        public bool GetServiceLastModifiedTime(string userId, out long time)
        {
            // time starts at 0 and changes only when a value is read, so 0 stands for both "no
            // user row" and "no stored value"; the bool tells these apart by reporting whether the
            // row exists.
            time = 0;
            long? serviceLastModifiedTime = null;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = "SELECT ServiceLastModifiedTime FROM Users WHERE UserAccountId=@userId";

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    reader.Read();
                    // A database NULL arrives as DBNull rather than null, so this test passes; the
                    // "as long?" below then yields null for DBNull and time stays 0.
                    if (reader["ServiceLastModifiedTime"] != null)
                    {
                        serviceLastModifiedTime = reader["ServiceLastModifiedTime"] as long?;
                    }
                    return true;
                }
                return false;
            });

            if (serviceLastModifiedTime != null && serviceLastModifiedTime.HasValue)
            {
                time = serviceLastModifiedTime.Value;
            }

            return result;
        }

        /// <summary>
        /// Returns true when the user row exists; the out value is the stored SyncStatus, or 0 when
        /// there is no row.
        /// </summary>
        public bool GetSyncStatus(string userId, out int _syncStatus)
        {
            var status = 0;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = "SELECT SyncStatus FROM Users WHERE UserAccountId=@userId";

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    reader.Read();
                    if (!Convert.IsDBNull(reader["SyncStatus"]))
                    {
                        // Convert.ToInt32 accepts the long SQLite returns; a database NULL leaves
                        // the status at 0.
                        status = Convert.ToInt32(reader["SyncStatus"]);
                    }
                    return true;
                }
                return false;
            });

            _syncStatus = status;

            return result;
        }

        /// <summary>
        /// Reads IsAppIdle into the out parameter as an integer. The value is 0 when the column is
        /// NULL or the user row is missing, and the bool reports whether the row exists.
        /// </summary>
        public bool GetApplicationIdleStatus(string userId, out int _syncStatus)
        {
            var status = 0;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = "SELECT IsAppIdle FROM Users WHERE UserAccountId=@userId";

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    reader.Read();
                    if (!Convert.IsDBNull(reader["IsAppIdle"]))
                    {
                        status = Convert.ToInt32(reader["IsAppIdle"]);
                    }
                    return true;
                }
                return false;
            });
            _syncStatus = status;
            return result;
        }

        /// <summary>
        /// Returns true with the stored folder when the scalar yields a value; otherwise the folder
        /// stays empty and the result is false. Unlike GetUserIdByEmail, exceptions here are logged
        /// and then rethrown, so callers must handle them.
        /// </summary>
        public bool GetUserMeasurementsFolder(string userId, out string measurementsFolder)
        {
            try
            {

                var mFolder = string.Empty;
                var result = QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userId));
                    query.CommandText = "SELECT MeasurementsFolder FROM Users WHERE UserAccountId=@userId";

                    var value = ExecuteScalar(query);
                    if (value != null)
                    {
                        mFolder = (string)value;
                        return true;
                    }
                    return false;
                });

                measurementsFolder = mFolder;
                return result;
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("GetUserMeasurementsFolder", exception);
                throw;
            }
        }

        public bool GetUserTemperatureUnit(string userId, out int temperatureUnit)
        {
            // The unit defaults to 1 when no value is found, and the method then returns false.
            // Convert.ToInt32 narrows the 64-bit SQLite integer, so a stored 2 gives 2 and true.
            // Exceptions are logged and rethrown.
            const int defaultTempUnit = 1;
            try
            {
                var temperature = defaultTempUnit;
                var result = QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userId));
                    query.CommandText = "SELECT TemperatureUnit FROM Users WHERE UserAccountId=@userId";

                    var value = ExecuteScalar(query);
                    if (value != null)
                    {
                        temperature = Convert.ToInt32(value);
                        return true;
                    }
                    return false;
                });

                temperatureUnit = temperature;
                return result;
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("GetUserTemperatureUnit", exception);
                throw;
            }
        }

        /// <summary>
        /// Only a stored 1 counts as a requested move; any other number gives false. The method
        /// still returns true in that case, because true only means a value was found.
        /// </summary>
        public bool GetUserMoveRequested(string userId, out bool moveRequested)
        {
            var mRequested = false;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = "SELECT MoveRequested FROM Users WHERE UserAccountId=@userId";

                var value = ExecuteScalar(query);
                if (value != null)
                {
                    mRequested = ((long)value == 1);
                    return true;
                }
                return false;
            });

            moveRequested = mRequested;
            return result;
        }
        /// <summary>
        /// Returns the settings text as stored. "as string" leaves it null when the scalar is
        /// DBNull or non-text, yet the method still returns true for any non-null scalar, so true
        /// does not guarantee a non-null string.
        /// </summary>
        public bool GetUserSettings(string userId, out string userSettings)
        {
            string uSettings = null;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = "SELECT UserSettings FROM Users WHERE UserAccountId=@userId";

                var value = ExecuteScalar(query);
                if (value != null)
                {
                    uSettings = value as string;
                    return true;
                }
                return false;
            });

            userSettings = uSettings;
            return result;
        }

        /// <summary>
        /// Collects the user's serialized KnownTools entries unchanged; the result is an empty list
        /// with false when there are none.
        /// </summary>
        public bool GetKnownTools(string userId, out IList<string> serializedObjects)
        {
            var sO = new List<string>();
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = "SELECT SerializedObject FROM KnownTools WHERE UserAccountId=@userId";
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        sO.Add((string)reader["SerializedObject"]);
                    }
                    return true;
                }
                return false;
            });
            serializedObjects = sO;
            return result;
        }

        /// <summary>
        /// Joins headers to details, so only a header with at least one detail row produces a group
        /// id; a header without details gives null and false. When several details exist, the
        /// scalar takes the first column of the first row.
        /// </summary>
        public bool GetMeasurementGroupId(string measurementHeaderId, out string measurementGroupId)
        {
            string uGroupId = null;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", measurementHeaderId));
                query.CommandText =
                    "select MeasurementGroupId from MeasurementHeaders inner join MeasurementDetails on MeasurementHeaders.MeasurementHeaderId = MeasurementDetails.MeasurementHeaderId where MeasurementDetails.MeasurementHeaderId = @MeasurementHeaderId";

                var value = ExecuteScalar(query);
                if (value != null)
                {
                    uGroupId = value as string;
                    return true;
                }
                return false;
            });

            measurementGroupId = uGroupId;
            return result;
        }

        //Validation method
        public bool IsMeasurementDetailAvailable(string userid, string detailId)
        {
            // The lookup uses the detail id alone; userid takes no part in the query. The result
            // is true when COUNT(1) is non-zero, and the count is unboxed as long for the reason
            // given in IsMeasurementTextNoteAvailable.
            var result = QueryDatabaseWithNewConnection(query =>
            {
                //query parameters
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));

                //query statement
                query.CommandText =
                    "select count(1) from MeasurementDetails MD where MD.MeasurementDetailId = @MeasurementDetailId ";

                var count = ExecuteScalar(query);
                return count != null && (long)count != 0;
            });

            return result;
        }

        //Validation method
        public bool IsMeasurementGroupAvailable(string userid, string groupId)
        {
            // Matches on the group id alone, with userid unused by the query; the result is true
            // when at least one MeasurementGroups row has that id.
            var result = QueryDatabaseWithNewConnection(query =>
            {
                //query parameters
                query.Parameters.Add(new SQLiteParameter("@MeasurementGroupId", groupId));

                //query statement
                query.CommandText =
                    "select count(1) from MeasurementGroups MG where MG.MeasurementGroupId = @MeasurementGroupId ";

                var count = ExecuteScalar(query);
                return count != null && (long)count != 0;
            });

            return result;
        }

        //Validation method
        public bool IsMeasurementHeaderAvailable(string userid, string headerId)
        {
            // Unlike the detail and group checks, this one also requires the header to belong to
            // the given user, so a header owned by another user counts as unavailable.
            var result = QueryDatabaseWithNewConnection(query =>
            {
                //query parameters
                query.Parameters.Add(new SQLiteParameter("@userId", userid));
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", headerId));

                //query statement
                query.CommandText =
                    "select count(1) from MeasurementHeaders MH where MH.MeasurementHeaderId = @MeasurementHeaderId and MH.UserAccountId = @userId"; ;

                var count = ExecuteScalar(query);
                return count != null && (long)count != 0;
            });

            return result;
        }

        //Feature Toggle
        public IList<IFeature> GetAllFeatureToggle()
        {
            // Reads every FeatureToggle row and maps it with ReadFeature, with no filtering. The
            // callback always answers true, so an empty list is the only sign that nothing is
            // stored.
            var features = new List<IFeature>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.CommandText = "SELECT * FROM FeatureToggle";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    features.Add(ReadFeature(reader));
                }
                return true;
            });
            return features;
        }

        public IList<Tuple<IUser, string>> GetAllUsers(bool fromService)
        {
            // Only users with a non-null OrganizationID are read. ReadUsers receives fromService
            // and may return null for a row, and such rows are skipped rather than added.
            var result = new List<Tuple<IUser, string>>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.CommandText = "select * from Users WHERE OrganizationID is not null";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    var userResult = ReadUsers(reader, fromService);
                    if (userResult != null)
                    {
                        result.Add(userResult);
                    }
                }
                return true;
            });
            return result;
        }

        public IMeasurementHeader RetrieveMeasurementHeaderByDetailId(string detailId)
        {
            // Finds the header that owns the detail through the details-to-headers join and maps
            // all of its columns with ReadMeasurementHeader. The result is null when the detail id
            // matches nothing, and only the first row is used.
            IMeasurementHeader header = null;
            QueryDatabaseWithNewConnection(query =>
            {
                //query parameters
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));

                //query statement
                query.CommandText =
                    @"SELECT MH.* FROM MeasurementDetails MD JOIN 
                                    MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                                    where MD.MeasurementDetailId = @detailId"; ;

                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    header = ReadMeasurementHeader(reader);
                    return true;
                }
                return false;
            });

            return header;
        }

        //Measurement header and measurement group id by detail id
        public IMeasurementHeader RetrieveMeasurementHeaderAndGroupIdIdByDetailId(string detailId)
        {
            // Selects only the header id and the group id, the two columns handed to
            // ReadMeasurementHeaderAndGroupIds. The result is null when the detail id matches
            // nothing.
            IMeasurementHeader header = null;
            QueryDatabaseWithNewConnection(query =>
            {
                //query parameters
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));

                //query statement
                query.CommandText =
                    @"SELECT MH.MeasurementHeaderId,MH.MeasurementGroupId FROM MeasurementDetails MD JOIN 
                                    MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                                    where MD.MeasurementDetailId = @detailId"; ;

                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    header = ReadMeasurementHeaderAndGroupIds(reader);
                    return true;
                }
                return false;
            });

            return header;
        }

        //Measurment details from Id
        public IMeasurementDetail RetrieveMeasurementDetailsById(string measurementId)
        {
            // Maps the first matching MeasurementDetails row with ReadMeasurementDetail and
            // returns null when no row has the id.
            IMeasurementDetail details = null;
            QueryDatabaseWithNewConnection(query =>
            {
                //query parameters
                query.Parameters.Add(new SQLiteParameter("@measurementId", measurementId));

                //query statement
                query.CommandText =
                    @"SELECT * FROM MeasurementDetails 
                      where MeasurementDetailId = @measurementId";

                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    details = ReadMeasurementDetail(reader);
                    return true;
                }
                return false;
            });

            return details;
        }

        public string RetrieveMeasurementFilePathByDetailId(string measurementId)
        {
            // Starts as an empty string, so an unknown detail id yields empty rather than null,
            // and callers should test for empty; otherwise the path comes from
            // ReadMeasurementFilePath for the first row.
            string measurementFilePath = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                //query parameters
                query.Parameters.Add(new SQLiteParameter("@measurementId", measurementId));

                //query statement
                query.CommandText =
                    @"SELECT MeasurementFilePath FROM MeasurementDetails 
                      where MeasurementDetailId = @measurementId";

                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measurementFilePath = ReadMeasurementFilePath(reader);
                    return true;
                }
                return false;
            });

            return measurementFilePath;
        }
    }
}
