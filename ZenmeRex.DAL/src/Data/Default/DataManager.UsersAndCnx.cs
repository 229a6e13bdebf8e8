/*
 * Writes user accounts, refresh tokens, per-user sync and display settings, measurement tests,
 * known tools, CNX measurement rows, asset mappings and patch rows into a SQLite database, using a
 * command object the caller supplies. Most public methods pass that command to QueryDatabase with
 * a lambda that adds named parameters, sets CommandText and runs ExecuteNonQuery, so the bool a
 * method returns is that lambda's result. No method here opens, commits or disposes a connection
 * or transaction; the caller owns the command and everything around it. Personal user fields such
 * as username, password, names, phone and country go through SecurityUtils.Instance.Protect before
 * binding, while ids, flags, units and times are stored as given.
 */
using System;
using System.Data.Common;
using System.Globalization;
using ZenmeRex.DAL.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;
using System.Data.SQLite;
using ZenmeRex.Logger;
using Newtonsoft.Json;

namespace ZenmeRex.DAL.Data.Default
{
    /// <summary>
    /// The role of the data manager is to check the incoming create, update, 
    /// retrieve, delete data operations and delegate it to query manager.
    /// This class takes care of dependecy or null checks for incoming 
    /// data operations,if all dependecy exists it will delegate the data
    /// operation call to query manager.
    /// </summary>
    public partial class DataManager : IDataManager
    {
        /// <summary>
        /// Rewrites the note text, modified date and both status columns of the
        /// AcousticMeasurementTextNotes row whose TextNoteId matches; DataStatus is converted with
        /// an int cast, while ObjectStatusId is bound as it comes.
        /// </summary>
        public bool UpdateAcousticTextNote(SQLiteCommand cmd, ITextNote textNote)
        {
            return QueryDatabase(cmd, query =>
            {
                // Parameters are appended to the caller's command; nothing here clears Parameters
                // before adding them.
                query.Parameters.Add(new SQLiteParameter("@TextNoteId", textNote.TextNoteId));
                query.Parameters.Add(new SQLiteParameter("@TextNote", textNote.Note));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", textNote.ModifiedDate));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", textNote.ObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)textNote.DataStatus));
                query.CommandText = @"UPDATE AcousticMeasurementTextNotes SET
                   TextNote=@TextNote,
                   ModifiedDate=@ModifiedDate, 
                   ObjectStatusId=@ObjectStatusId, DataStatusId=@DataStatusId
                    WHERE TextNoteId= @TextNoteId";
                return ExecuteNonQuery(query);
            }
            );
        }
        /// <summary>
        /// Adds one MeasurementTests row holding the serialized object under the given test id and
        /// group id. It is a plain INSERT with no OR IGNORE clause, so what happens on an existing
        /// key is left to the table's constraints.
        /// </summary>
        public bool CreateMeasurementTest(SQLiteCommand cmd, string measurementTestId, string groupId, string serializedObject)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementTestId", measurementTestId));
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                query.Parameters.Add(new SQLiteParameter("@serializedObject", serializedObject));
                query.CommandText = @"INSERT INTO MeasurementTests (MeasurementTestId, MeasurementGroupId, SerializedObject) VALUES (@measurementTestId, @groupId, @serializedObject)";
                return ExecuteNonQuery(query);
            }
            );
        }

        /// <summary>
        /// The row is chosen by measurementTestId, so this call can move a test to another group as
        /// well as replace its serialized content; a test id with no row changes nothing.
        /// </summary>
        public bool UpdateMeasurementTest(SQLiteCommand cmd, string measurementTestId, string groupId, string serializedObject)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementTestId", measurementTestId));
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                query.Parameters.Add(new SQLiteParameter("@serializedObject", serializedObject));
                query.CommandText = @"UPDATE MeasurementTests SET MeasurementGroupId=@groupId, SerializedObject=@serializedObject WHERE MeasurementTestId=@measurementTestId";
                return ExecuteNonQuery(query);
            }
            );
        }
        /// <summary>
        /// INSERT OR IGNORE keeps an existing row with the same key as it is and returns false, so
        /// columns not in this column list, such as Token, UserSettings or LengthUnit, are kept.
        /// </summary>
        public bool CreateUserIfNotExist(SQLiteCommand cmd, string userAccountId, string username, string roleId,
            string jobRoleId, string measurementsFolder, string password, string fullName, string phoneNumber, string countryId, UserDeployment deployment, string organizationID, int temperatureUnit, DateTime? lastSyncTime)
        {
            try
            {
                return QueryDatabase(cmd, query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@userAccountId", userAccountId));
                    // Username and the personal fields below are passed through Protect with an
                    // empty second argument and true, so the column holds Protect's output rather
                    // than the text that came in.
                    query.Parameters.Add(new SQLiteParameter("@username", SecurityUtils.Instance.Protect(username, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@roleId", roleId));
                    query.Parameters.Add(new SQLiteParameter("@jobRoleId", jobRoleId));
                    query.Parameters.Add(new SQLiteParameter("@measurementsFolder", measurementsFolder));
                    // A null lastSyncTime is stored as NULL, as for a user that never synced.
                    query.Parameters.Add(new SQLiteParameter("@syncLastRunTime", lastSyncTime.HasValue ? lastSyncTime.Value : DBNull.Value));
                    // The same password goes through Protect twice, once for Password and once for
                    // ServicePassword, so both columns start from one input.
                    query.Parameters.Add(new SQLiteParameter("@password", SecurityUtils.Instance.Protect(password, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@servicePassword", SecurityUtils.Instance.Protect(password, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@fullName", SecurityUtils.Instance.Protect(fullName, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@phoneNumber", SecurityUtils.Instance.Protect(phoneNumber, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@countryId", SecurityUtils.Instance.Protect(countryId, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@Deployment", (int)deployment));
                    query.Parameters.Add(new SQLiteParameter("@organizationId", organizationID));
                    query.Parameters.Add(new SQLiteParameter("@temperatureUnit", temperatureUnit));
                    // Fourteen columns pair by position with fourteen values; adding a column
                    // means adding it to both lists and adding a matching parameter above.
                    query.CommandText = @"INSERT OR IGNORE INTO Users (UserAccountId, Username, RoleId, JobRoleId, MeasurementsFolder, SyncLastRunTime,Password,FullName,PhoneNumber,CountryId, Deployment,OrganizationID,TemperatureUnit,ServicePassword)
                                    VALUES (@userAccountId, @username, @roleId, @jobRoleId, @measurementsFolder, @syncLastRunTime, @password,@fullName,@phoneNumber,@countryId,@Deployment,@organizationId,@temperatureUnit,@servicePassword)";
                    return ExecuteNonQuery(query);
                }
                );
            }
            catch (Exception e)
            {
                // Any exception thrown by Protect, the parameter setup or the insert ends here: it
                // is logged under the method name and turned into false, so the caller sees only a
                // false result.
                ZenmeRexLogger.Logger.LogException("CreateUserIfNotExist", e);
                return false;
            }
        }

        /// <summary>
        /// Builds the Users row from a User object and also fills token, licensing, subscription,
        /// product, trial expiry, authorization, user type and first and last name columns; Email
        /// supplies the Username column. It uses a plain INSERT without OR IGNORE and writes
        /// neither SyncLastRunTime nor TemperatureUnit.
        /// </summary>
        public bool CreateUserIfNotExist(SQLiteCommand cmd, User user)
        {
            try
            {
                return QueryDatabase(cmd, query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@userAccountId", user.UserId));
                    query.Parameters.Add(new SQLiteParameter("@username", SecurityUtils.Instance.Protect(user.Email, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@roleId", user.RoleId));
                    query.Parameters.Add(new SQLiteParameter("@jobRoleId", user.JobRoleId));
                    query.Parameters.Add(new SQLiteParameter("@measurementsFolder", user.MeasurementsFolder));
                    query.Parameters.Add(new SQLiteParameter("@password", SecurityUtils.Instance.Protect(user.Password, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@servicePassword", SecurityUtils.Instance.Protect(user.Password, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@fullName", SecurityUtils.Instance.Protect(user.FullName, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@phoneNumber", SecurityUtils.Instance.Protect(user.PhoneNumber, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@countryId", SecurityUtils.Instance.Protect(user.CountryId, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@Deployment", (int)user.Deployment));
                    query.Parameters.Add(new SQLiteParameter("@organizationId", user.OrganizationId));
                    // Token and TokenTime are bound without Protect, and AssetLicensed is
                    // converted with an int cast before binding.
                    query.Parameters.Add(new SQLiteParameter("@Token", user.Token));
                    query.Parameters.Add(new SQLiteParameter("@TokenTime", user.TokenTime));
                    query.Parameters.Add(new SQLiteParameter("@AssetLicensed", (int)user.AssetLicensed));
                    query.Parameters.Add(new SQLiteParameter("@SubscriptionId", user.SubscriptionId));
                    query.Parameters.Add(new SQLiteParameter("@ProductId", user.ProductId));
                    query.Parameters.Add(new SQLiteParameter("@AssetFreeTrailExp", user.AssetFreeTrailExp));
                    query.Parameters.Add(new SQLiteParameter("@IsAuthorized", user.IsAuthorized));
                    query.Parameters.Add(new SQLiteParameter("@UserType", user.UserType));
                    query.Parameters.Add(new SQLiteParameter("@FirstName", SecurityUtils.Instance.Protect(user.FirstName, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@LastName", SecurityUtils.Instance.Protect(user.LastName, string.Empty, true)));

                    // Twenty-two columns pair by position with twenty-two values, matching the
                    // twenty-two parameters added above.
                    query.CommandText = @"INSERT INTO Users (UserAccountId, Username, RoleId, JobRoleId, MeasurementsFolder,Password,FullName,PhoneNumber,CountryId, Deployment,OrganizationID,ServicePassword,AssetLicensed,Token,TokenTime, SubscriptionId, ProductId,AssetFreeTrailExp,IsAuthorized,UserType, FirstName, LastName)
                                    VALUES (@userAccountId, @username, @roleId, @jobRoleId, @measurementsFolder, @password,@fullName,@phoneNumber,@countryId,@Deployment,@organizationId,@servicePassword,@AssetLicensed,@Token,@TokenTime, @SubscriptionId, @ProductId,@AssetFreeTrailExp,@IsAuthorized,@UserType,@FirstName,@LastName)";
                    return ExecuteNonQuery(query);
                }
                );
            }
            catch (Exception e)
            {
                // Failures are logged under the same name as the other overload, so the log entry
                // alone does not tell the two apart.
                ZenmeRexLogger.Logger.LogException("CreateUserIfNotExist", e);
                return false;
            }
        }

        /// <summary>
        /// Stores a refresh token against a user id. The statement is a plain INSERT with no
        /// existence check and no OR IGNORE clause; a failing insert is logged and reported as
        /// false.
        /// </summary>
        public bool CreateRefreshTokenIfNotExist(SQLiteCommand cmd, string userId, string refreshtoken)
        {
            try
            {
                return QueryDatabase(cmd, query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@userAccountId", userId));
                    query.Parameters.Add(new SQLiteParameter("@RefreshToken", refreshtoken));
                    query.CommandText = @"INSERT INTO RefreshTokenData (UserAccountId,RefreshToken) VALUES(@userAccountId,@RefreshToken)";
                    return ExecuteNonQuery(query);
                }
                );
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CreateRefreshTokenIfNotExist", e);
                return false;
            }
        }

        /// <summary>
        /// Overwrites the role and profile columns of one Users row; JobRoleId, MeasurementsFolder,
        /// both passwords, units and sync columns are left untouched.
        /// </summary>
        public bool UpdateUser(SQLiteCommand cmd, string userAccountId, string username, string roleId, string firstName,
            string lastName, string phoneNumber, string countryId, string languageId)
        {
            try
            {
                return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userAccountId", userAccountId));
                        query.Parameters.Add(new SQLiteParameter("@username", SecurityUtils.Instance.Protect(username,string.Empty,true)));
                        query.Parameters.Add(new SQLiteParameter("@roleId", roleId));
                        // FullName is rebuilt from the two parts joined by one space before
                        // protection, e.g. "A" and "B" give "A B"; a null part concatenates as
                        // empty, so a null lastName gives "A " with a trailing space.
                        query.Parameters.Add(new SQLiteParameter("@fullName", SecurityUtils.Instance.Protect(firstName + " " + lastName, string.Empty, true)));
                        query.Parameters.Add(new SQLiteParameter("@firstName", SecurityUtils.Instance.Protect(firstName, string.Empty, true)));
                        query.Parameters.Add(new SQLiteParameter("@lastName", SecurityUtils.Instance.Protect(lastName, string.Empty, true)));
                        query.Parameters.Add(new SQLiteParameter("@phoneNumber", SecurityUtils.Instance.Protect(phoneNumber, string.Empty, true)));
                        query.Parameters.Add(new SQLiteParameter("@countryId", SecurityUtils.Instance.Protect(countryId, string.Empty, true)));
                        // RoleId and LanguageId are stored as given, without Protect.
                        query.Parameters.Add(new SQLiteParameter("@languageId", languageId));

                        query.CommandText = @"UPDATE Users SET RoleId = @roleId,
                                                            Username = @username,
                                                            FullName = @fullName,
                                                            FirstName = @firstName,
                                                            LastName = @lastName,
                                                            PhoneNumber = @phoneNumber,
                                                            CountryId = @countryId,
                                                            LanguageId = @languageId
                                                            WHERE UserAccountId = @userAccountId";
                        return ExecuteNonQuery(query);
                    }
                );
            }
            catch (Exception e)
            {
                // Exceptions are logged and become false; any earlier change on the same command
                // is not undone here.
                ZenmeRexLogger.Logger.LogException("UpdateUser", e);
                return false;
            }
        }

        /// <summary>
        /// Stamps the current time as the user's last sync run.
        /// </summary>
        public bool SetSyncLastRunTime(SQLiteCommand cmd, string userId)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                // The UTC time becomes text through the invariant culture's general pattern,
                // month/day/year then 24-hour hours:minutes:seconds with no zone marker, so the
                // stored text does not depend on the machine's locale; CreateUserIfNotExist binds
                // a DateTime for the same column instead of text.
                string tempDateTime = DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture);
                query.Parameters.Add(new SQLiteParameter("@syncLastRunTime", tempDateTime));
                query.CommandText = @"UPDATE Users SET SyncLastRunTime=@syncLastRunTime WHERE UserAccountId=@userId";
                return ExecuteNonQuery(query);
            }
            );
        }

        /// <summary>
        /// Stores an integer offset in SYNCDATAOFFSET; SQLite matches column names without regard
        /// to case, so the upper-case spelling finds the column however it was declared.
        /// </summary>
        public bool SetServiceLastSyncOffSet(SQLiteCommand cmd, string userId, int data)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@SYNCDATAOFFSET", data));
                query.CommandText = @"UPDATE Users SET SYNCDATAOFFSET=@SYNCDATAOFFSET WHERE UserAccountId=@userId";

                return ExecuteNonQuery(query);
            }
            );
        }

        /// <summary>
        /// Binds the long exactly as passed into ServiceLastModifiedTime; no unit or time
        /// conversion happens here.
        /// </summary>
        public bool SetServiceLastModifiedTime(SQLiteCommand cmd, string userId, long time)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@serviceLastModifiedTime", time));
                query.CommandText = @"UPDATE Users SET ServiceLastModifiedTime=@serviceLastModifiedTime WHERE UserAccountId=@userId";

                return ExecuteNonQuery(query);
            }
            );
        }

        /// <summary>
        /// Replaces the stored folder path for one user; the path is not checked or normalized
        /// here.
        /// </summary>
        public bool UpdateUserMeasurementsFolder(SQLiteCommand cmd, string userId, string measurementsFolder)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@measurementsFolder", measurementsFolder));
                query.CommandText = @"UPDATE Users SET MeasurementsFolder=@measurementsFolder WHERE UserAccountId=@userId";
                return ExecuteNonQuery(query);
            }
            );
        }
        /// <summary>
        /// The unit is a plain int with no range check here; the same holds for LengthUnit below.
        /// </summary>
        public bool UpdateUserTemperature(SQLiteCommand cmd, string userId, int temperatureUnit)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@temperatureUnit", temperatureUnit));
                query.CommandText = @"UPDATE Users SET TemperatureUnit=@temperatureUnit WHERE UserAccountId=@userId";
                return ExecuteNonQuery(query);
            }
            );
        }

        public bool UpdateUserLengthUnit(SQLiteCommand cmd, string userId, int lengthUnit)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@lengthUnit", lengthUnit));
                query.CommandText = @"UPDATE Users SET LengthUnit=@lengthUnit WHERE UserAccountId=@userId";
                return ExecuteNonQuery(query);
            }
            );
        }
        /// <summary>
        /// The status int is written as passed; no transition between states is enforced here.
        /// </summary>
        public bool UpdateSyncStatus(SQLiteCommand cmd, string userId, int syncStaus)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@syncStatus", syncStaus));
                query.CommandText = @"UPDATE Users SET SyncStatus=@syncStatus WHERE UserAccountId=@userId";
                return ExecuteNonQuery(query);
            }
            );
        }
        /// <summary>
        /// Sets ISSyncedWithCloud on the MeasurementGroups row chosen by groupID; the flag is bound
        /// as a bool.
        /// </summary>
        public bool UpdateMeasurementGroupSyncStatus(SQLiteCommand cmd, string userid, string groupID, bool isDataSynced)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ISSyncedWithCloud", isDataSynced));
                query.Parameters.Add(new SQLiteParameter("@groupId", groupID));
                query.CommandText = @"UPDATE MeasurementGroups 
                      SET ISSyncedWithCloud = @ISSyncedWithCloud
                      WHERE MeasurementGroupId=@groupId";
                return ExecuteNonQuery(query);
            }
            );
        }

        /// <summary>
        /// Sets the MoveRequested flag for one user from a bool.
        /// </summary>
        public bool UpdateUserMoveRequested(SQLiteCommand cmd, string userId, bool moveRequested)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@moveRequested", moveRequested));
                query.CommandText = @"UPDATE Users SET MoveRequested=@moveRequested WHERE UserAccountId=@userId";
                return ExecuteNonQuery(query);
            }
            );
        }

        /// <summary>
        /// Replaces the whole UserSettings text; nothing merges it with the earlier value, so the
        /// string passed in becomes the full stored settings.
        /// </summary>
        public bool UpdateUserSettings(SQLiteCommand cmd, string userId, string userSettings)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@userSettings", userSettings));
                query.CommandText = @"UPDATE Users SET UserSettings=@userSettings WHERE UserAccountId=@userId";
                return ExecuteNonQuery(query);
            }
            );
        }

        /// <summary>
        /// OR IGNORE makes an insert that hits a uniqueness constraint keep the existing row and
        /// raise no error; which columns are unique is set by the table definition.
        /// </summary>
        public bool CreateKnownTool(SQLiteCommand cmd, string userId, string serializedObject)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@serializedObject", serializedObject));
                query.CommandText = @"INSERT OR IGNORE INTO KnownTools (UserAccountId, SerializedObject) VALUES (@userId, @serializedObject)";
                return ExecuteNonQuery(query);
            }
            );
        }

        /// <summary>
        /// Applies one schema step: the entry of _dbVersionToScript at schemaVersionIndex is run as
        /// SQL, or, when that entry is null or empty, the DataSeedManager runs its insert command
        /// for that index.
        /// </summary>
        public bool UpgradeDbSchema(SQLiteCommand cmd, int schemaVersionIndex, DataSeedManager dataSeedManagerInstance)
        {
            return QueryDatabase(cmd, query =>
                {
                    if (string.IsNullOrEmpty(_dbVersionToScript[schemaVersionIndex]))
                    {
                        // The seed manager receives cmd, which is the same object this lambda
                        // knows as query, so it shares the same connection and parameters.
                        dataSeedManagerInstance.ExecuteDataInsertCommand(schemaVersionIndex, cmd);
                    }
                    else
                    {
                        query.CommandText = _dbVersionToScript[schemaVersionIndex];
                        ExecuteNonQuery(query);
                    }
                    // DbVersion is recorded after either branch as the index in string form, e.g.
                    // index 7 becomes "7"; true is then returned, and only an exception thrown by
                    // a step stops this setting from being written.
                    WriteSetting(cmd, @"DbVersion", schemaVersionIndex.ToString());
                    return true;
                }
            );
        }

        /// <summary>
        /// Runs the function on the given command and returns its result unchanged; it adds no
        /// connection handling, transaction, parameter clearing or exception catching, so those
        /// stay with the caller and the lambdas.
        /// </summary>
        public bool QueryDatabase(DbCommand dbCommand, Func<DbCommand, bool> queryFunction)
        {
            return queryFunction(dbCommand);
        }

        /// <summary>
        /// Writes a CNX measurement as the group, then its first header, then that header's first
        /// detail, returning false as soon as one step returns false; rows written by earlier steps
        /// are not removed here, and further headers or details in the lists are not written.
        /// </summary>
        public bool CreateCnxMeasurements(SQLiteCommand cmd, IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurementGroup)
        {
            return QueryDatabase(cmd, query =>
            {
                if (!CreateCnxMeasurementGroup(measurementGroup, query))
                {
                    return false;
                }
                // Expects at least one header here and at least one detail in that header below.
                var measurementHeader = measurementGroup.MeasurementHeaders[0];
                if (!CreateCnxMeasurementHeader(query, measurementHeader))
                {
                    return false;
                }

                var measurementDetail = measurementHeader.MeasurementDetails[0];
                // The detail row takes its asset id and both descriptions from the header, not
                // from the detail object.
                var assetId = measurementHeader.AssetId;
                var assetDescription = measurementHeader.AssetDescription;
                var assetContainerDescription = measurementHeader.AssetContainerDescription;
                return CreateCnxMeasurementDetail(query, measurementDetail, assetId, assetDescription, assetContainerDescription);
            }
            );
        }

        /// <summary>
        /// Mirrors CreateCnxMeasurements step for step with the update helpers: group, first
        /// header, then first detail, stopping at the first false.
        /// </summary>
        public bool UpdateCnxMeasurements(SQLiteCommand cmd, IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurementGroup)
        {
            return QueryDatabase(cmd, query =>
            {
                if (!UpdateCnxMeasurementGroup(measurementGroup, query))
                {
                    return false;
                }
                var measurementHeader = measurementGroup.MeasurementHeaders[0];
                if (!UpdateCnxMeasurementHeader(query, measurementHeader))
                {
                    return false;
                }

                var measurementDetail = measurementHeader.MeasurementDetails[0];
                var assetId = measurementHeader.AssetId;
                var assetDescription = measurementHeader.AssetDescription;
                var assetContainerDescription = measurementHeader.AssetContainerDescription;
                return UpdateCnxMeasurementDetail(query, measurementDetail, assetId, assetDescription, assetContainerDescription);
            }
            );
        }

        /// <summary>
        /// Sets one LocalDataStatus, as its int value, on a group, a header and an insulation
        /// detail row in that order. Each later update runs only if the one before returned true,
        /// and earlier updates are not rolled back here when a later one fails.
        /// </summary>
        public bool UpdateCnxGroupHeaderDetailLocalDatastatus(SQLiteCommand cmd, LocalDataStatus localDataStatus, string groupId, string headerId, string detailId)
        {
            return QueryDatabase(cmd, query =>
            {
                // All four parameters are added once and stay on the command while CommandText is
                // swapped, so each of the three statements reads the id it needs from the same
                // set.
                query.Parameters.Add(new SQLiteParameter("@MeasurementGroupId", groupId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", headerId));
                query.Parameters.Add(new SQLiteParameter("@Id", detailId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)localDataStatus));
                query.CommandText = @"UPDATE MeasurementGroups SET DataStatusId = @DataStatusId WHERE MeasurementGroupId=@MeasurementGroupId";
                if (ExecuteNonQuery(query))
                {
                    query.CommandText = @"UPDATE MeasurementHeaders SET DataStatusId = @DataStatusId WHERE MeasurementHeaderId=@MeasurementHeaderId";
                    if (ExecuteNonQuery(query))
                    {
                        query.CommandText = @"UPDATE InsulationMeasurementDetail SET DataStatusId = @DataStatusId WHERE Id=@Id";
                        return ExecuteNonQuery(query);
                    }
                }
                // Reached when the group or header update returned false; the detail update's own
                // result is returned directly above.
                return false;
            }
            );
        }

        /// <summary>
        /// Copies the asset id and both descriptions onto every MeasurementDetails row whose
        /// MeasurementHeaderId matches, so all details of that header end up with the same mapping.
        /// </summary>
        public bool UpdateMappedAssetDetails(SQLiteCommand cmd, IMappedAssetDetail mappedAssetDetail)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AssetId", mappedAssetDetail.AssetId));
                query.Parameters.Add(new SQLiteParameter("@AssetDescription", mappedAssetDetail.AssetDescription));
                query.Parameters.Add(new SQLiteParameter("@AssetContainerDescription", mappedAssetDetail.AssetContainerDescription));
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", mappedAssetDetail.MeasurementHedaerId));
                query.CommandText = @"UPDATE MeasurementDetails SET AssetId = @AssetId,
                                                    AssetDescription = @AssetDescription,
                                                    AssetContainerDescription=@AssetContainerDescription 
                                                WHERE MeasurementHeaderId=@MeasurementHeaderId";
                return ExecuteNonQuery(query);
            }
            );
        }

        /// <summary>
        /// Adds one pending patch row. PatchType is stored as its integer value. The Id used by
        /// DeleteFenlaZaPatchTableEntry comes from the table, not from this call.
        /// </summary>
        public bool CreateFenlaZaPatchTable(SQLiteCommand cmd, IFenlaZaAssetMappingPatchModel patchModel)
        {
            return QueryDatabase(cmd, query =>
            {
                // UserId, OrganizationId and Content are bound as given, without Protect.
                query.Parameters.Add(new SQLiteParameter("@UserId", patchModel.UserId));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", patchModel.OrganizationId));
                query.Parameters.Add(new SQLiteParameter("@PatchType", Convert.ToInt32(patchModel.PatchType)));
                query.Parameters.Add(new SQLiteParameter("@Content", patchModel.Content));
                query.CommandText = @"INSERT INTO FenlaZaPatchTable (UserId, OrganizationId, PatchType,Content) VALUES (@UserId, @OrganizationId, @PatchType,@Content)";
                return ExecuteNonQuery(query);
            }
            );
        }

        /// <summary>
        /// Removes the single patch row with the table-assigned Id; an id with no row deletes
        /// nothing.
        /// </summary>
        public bool DeleteFenlaZaPatchTableEntry(SQLiteCommand cmd, int id)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", id));
                query.CommandText = @"DELETE FROM FenlaZaPatchTable WHERE Id=@Id";
                return ExecuteNonQuery(query);
            }
            );
        }

    }
}
