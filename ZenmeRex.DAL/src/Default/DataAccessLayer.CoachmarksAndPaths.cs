namespace ZenmeRex.DAL.Default
{
    using ZenmeRex.Base.Interface;
    using ZenmeRex.CommonServices.EnumMapping;
    using ZenmeRex.DAL.Data.Default;
    using ZenmeRex.DAL.Interface;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.ModelEntities.AcousticMeasurements;
    using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
    using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
    using ZenmeRex.ModelEntities.FileManagement.Interface;
    using ZenmeRex.ModelEntities.Measurements;
    using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
    using ZenmeRex.ModelEntities.Membership;
    using ZenmeRex.Utils;
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;
    using System.Windows.Media.Media3D;

    public partial class DataAccessLayer : IDataAccessLayer, IDisposable, IReadDataAccessLayer, ISyncStatusInfoDAL, IFrameworkReadDataAccessLayer
    {
        /// <summary>
        /// Update the total measurement detail count of a measurement header
        /// </summary>
        /// <param name="measurementHeaderId">measurementHeaderId</param>
        /// <param name="totalMeasurementDetailCount">totalMeasurementDetailCount</param>
        /// <returns>Returns true on success otherwise false</returns>
        public bool UpdateTotalMeasurementDetailCount(string measurementHeaderId, int totalMeasurementDetailCount)
        {
            // Each write gets its own transaction. The using block disposes it on every exit path,
            // including the rethrow.
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateTotalMeasurementDetailCount(cmd, measurementHeaderId, totalMeasurementDetailCount);
                        // The result decides whether the transaction completes. It is passed on
                        // before being returned, so the caller sees the same value.
                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("FAILED:UpdateTotalMeasurementDetailCount", exce);
                    // The rollback runs before the rethrow, so a failed update leaves no partial
                    // change behind.
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Method to get HeaderId List from UserId
        /// </summary>
        /// <param name="userId">userId</param>
        /// <returns>list of headerIds</returns>
        public List<string> GetHeaderIdListFromUserId(string userId)
        {
            try
            {
                return this._readManager.GetHeaderIdListFromUserId(userId);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetCnxMeasurementDetailId failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Get CnxMeasurementDetail object based on measurement details id
        /// </summary>
        /// <param name="cnxMeasurementDetailId">cnxMeasurementDetailId</param>
        /// <returns>Cnx info measurement data</returns>
        public ICnxInfoMeasurementData GetCnxInfoMeasurementData(string cnxMeasurementDetailId)
        {
            try
            {
                return this._readManager.GetCnxInfoMeasurementData(cnxMeasurementDetailId);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetCnxInfoMeasurementData failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Get seriesreadings based on CnxMeasurementDetailId
        /// </summary>
        /// <param name="cnxMeasurementDetailId">cnxMeasurementDetailId</param>
        /// <returns>IEnumerable<ISeriesReadingComplexData></returns>
        public IEnumerable<ISeriesReadingComplexData> GetSeriesReadingFromCnxMeasurementDetailId(string cnxMeasurementDetailId)
        {
            try
            {
                return this._readManager.GetSeriesReadingFromCnxMeasurementDetailId(cnxMeasurementDetailId);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetCnxInfoMeasurementData failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Get the downloaded series reading count
        /// </summary>
        /// <param name="cnxMeasurementDetailId">cnxMeasurementDetailId</param>
        /// <returns>Returns Count</returns>
        public int GetDownloadedSeriesReadingCount(string cnxMeasurementDetailId)
        {
            // Without a try block, exceptions from the read pass through unlogged.
            return this._readManager.GetDownloadedSeriesReadingCount(cnxMeasurementDetailId);
        }

        /// <summary>
        /// Update the user logged in
        /// </summary>
        /// <param name="userIds">the user ids</param>
        /// <returns>true if success else false</returns>
        public bool UpdateUserLogged(string userIds)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateUserLogged(cmd, userIds);
                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateUserLogged", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// This passes straight to the read manager, with no logging or exception handling at this
        /// layer.
        /// </summary>
        public string GetDeviceTypeByMeasurementDetailId(string measurementDetailId)
        {
            return this._readManager.GetDeviceTypeByMeasurementDetailId(measurementDetailId);
        }

        public string GetContainerIdForAsset(string assetId)
        {
            return this._readManager.GetContainerIdForAsset(assetId);
        }

        public string GetAssetDescriptionByAssetId(string assetId)
        {
            return this._readManager.GetAssetDescriptionByAssetId(assetId);
        }

        public string GetContainerNameBasedOnId(string containerId)
        {
            return this._readManager.GetContainerNameBasedOnId(containerId);
        }

        public string PrepareContainerPath(string containerId, string currentNodeName)
        {
            return this._readManager.PrepareContainerPath(containerId, currentNodeName);
        }

        public string PrepareParentAssetPath(string assetId, string currentNodeName)
        {
            return this._readManager.PrepareParentAssetPath(assetId, currentNodeName);
        }

        public bool InsertIntoMeasurementsRelatedAssetTable(string id, MeasurementTypeVariants measurementVariant, string orgId)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        var result = _sqliteDataManager.InsertIntoMeasurementsRelatedAssetTable(cmd, id, measurementVariant, orgId);
                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("InsertIntoMeasurementsRelatedAssetTable", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Get all Languages
        /// </summary>
        /// <returns>List of Languages</returns>
        public IList<ILanguage> GetLanguages()
        {
            try
            {
                return _readManager.GetLanguages();
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetLanguages failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Get user's language id
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>user's language id</returns>
        public string GetUserLanguageId(string userId)
        {
            try
            {
                // If no user details come back, reading LanguageId throws. That exception is
                // logged and rethrown.
                return _readManager.GetUserDetailsById(userId).LanguageId;
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetLanguages failed", ex);
                throw;
            }
        }

        /// <summary>
        /// To retrieve the count of available measurement based on search text
        /// </summary>
        /// <param name="searchText">search text</param>
        /// <param name="userAccountId">currently logged in user account id</param>
        /// <param name="measurementTypes">Measurement Types</param>
        /// <returns>Measurement Count</returns>
        public int RetrieveAvailableMeasurementCount(string searchText, string userAccountId, List<string> measurementTypes)
        {
            // Exceptions pass through unlogged. Callers must handle read failures themselves.
            return _readManager.RetrieveAvailableMeasurementCount(searchText, userAccountId, measurementTypes);
        }

        /// <summary>
        /// Update user Coachmarks details
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="coachmarkType">Coachmark type</param>
        /// <param name="isActionPerformed">is action performed</param>
        /// <returns>Result</returns>
        public bool UpdateCoachmarkDetailsForActionPerformed(string userId, Coachmarks coachmarkType, bool isActionPerformed)
        {
            // This is declared outside the using so the value can be returned after the
            // transaction has been disposed.
            bool result;
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        result = _sqliteDataManager.UpdateCoachmarkDetailsForActionPerformed(cmd, userId, coachmarkType, isActionPerformed);
                        this.CompleteTransaction(transaction, result);
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateCoachmarksForActionPerformed failed", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Insert user Coachmarks details
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="coachmarkType">Coachmark type</param>
        /// <param name="isActionPerformed">is action performed</param>
        /// <returns>Result</returns>
        public bool InsertCoachmarkDetailsForActionPerformed(string userId, Coachmarks coachmarkType, bool isActionPerformed)
        {
            // This is kept outside the transaction scope and returned once the scope has closed.
            bool result;
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        result = _sqliteDataManager.InsertCoachmarkDetailsForActionPerformed(cmd, userId, coachmarkType, isActionPerformed);
                        this.CompleteTransaction(transaction, result);
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("InsertCoachmarkDetailsForActionPerformed failed", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// To get coachmark details by user ID
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <returns>Coachmark detail</returns>
        public Dictionary<Coachmarks, bool> GetCoachmarkDetails(string userId)
        {
            // There is no try block, so a failing read reaches the caller without being logged
            // here.
            return _readManager.GetCoachmarkDetails(userId);
        }

        /// <summary>
        /// Get User Details
        /// </summary>
        /// <param name="userId">userId</param>
        /// <returns>User details</returns>
        public IUser GetCoachMarkCount(string userId)
        {
            try
            {
                // This returns the full user record; callers read the coach-mark count from it.
                return this._readManager.GetUserDetailsById(userId);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetCoachMarkCount failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Update the coachmark count to 1 if it is 0
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>True if success else false</returns>
        public bool UpdateUserCoachMarkCount(string userId)
        {
            // The value is assigned inside the try. If it is never assigned, the method exits
            // through the rethrow.
            bool result;
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        result = _sqliteDataManager.UpdateUserCoachMarkCount(cmd, userId);
                        this.CompleteTransaction(transaction, result);
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateUserCoachMarkCount failed", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Update the user's asset coachmark count
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>True if success else false</returns>
        public bool UpdateUserAssetCoachMarkCount(string userId)
        {
            // The result is returned only after the transaction scope has been disposed.
            bool result;
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        result = _sqliteDataManager.UpdateUserAssetCoachMarkCount(cmd, userId);
                        this.CompleteTransaction(transaction, result);
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateUserAssetCoachMarkCount failed", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Method to Retrieve Modified Measurements By UserId And Status
        /// </summary>
        /// <param name="userAccountId">User Account Id</param>
        /// <param name="sortOrder">Sort Order</param>
        /// <param name="status">Status</param>
        /// <param name="startElement">Start Element</param>
        /// <param name="pageSize">Page Size</param>
        /// <param name="supportedMeasurementTypes">Supported Measurement Types</param>
        /// <returns>list of measurements</returns>
        public IList<IMeasurement> RetrieveModifiedMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            try
            {
                return this._readManager.RetrieveModifiedMeasurementsByUserIdAndStatus(userAccountId, SortType.NewestToOldest, status, startElement, pageSize, supportedMeasurementTypes);
            }
            catch (Exception exce)
            {
                // A read failure is logged and turned into an empty list. Callers see no
                // measurements rather than an error.
                Logger.ZenmeRexLogger.Logger.LogException("RetrieveModifiedMeasurementsByUserIdAndStatus failed", exce);
                return new List<IMeasurement>();
            }
        }

        /// <summary>
        /// Method to Retrieve New Measurements By UserId And Status
        /// </summary>
        /// <param name="userAccountId">User Account Id</param>
        /// <param name="sortOrder">Sort Order</param>
        /// <param name="status">Status</param>
        /// <param name="startElement">Start Element</param>
        /// <param name="pageSize">Page Size</param>
        /// <param name="supportedMeasurementTypes">Supported Measurement Types</param>
        /// <returns>list of new measurements</returns>
        public IList<IMeasurement> RetrieveNewMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            try
            {
                return this._readManager.RetrieveNewMeasurementsByUserIdAndStatus(userAccountId, SortType.NewestToOldest, status, startElement, pageSize, supportedMeasurementTypes);
            }
            catch (Exception exce)
            {
                // Failures are logged and swallowed. An empty list means either no matches or a
                // failed read.
                Logger.ZenmeRexLogger.Logger.LogException("RetrieveNewMeasurementsByUserIdAndStatus failed", exce);
                return new List<IMeasurement>();
            }
        }

        /// <summary>
        /// Update Upload Retry Count
        /// </summary>
        /// <param name="measurementDetailId">Measurement Detail Id</param>
        /// <param name="count">Count</param>
        /// <returns>true on success otherwise false</returns>
        public bool UpdateUploadRetryCount(string measurementDetailId, int count)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateUploadRetryCount(cmd, measurementDetailId, count);
                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateUploadRetryCount ", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Method to Retrieve New Cnx Measurements By UserId And Status
        /// </summary>
        /// <param name="userAccountId">User Account Id</param>
        /// <param name="sortOrder">Sort Order</param>
        /// <param name="status">Status</param>
        /// <param name="startElement">Start Element</param>
        /// <param name="pageSize">Page Size</param>
        /// <returns>IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>></returns>
        public IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveNewCnxMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize)
        {
            try
            {
                return _readManager.RetrieveNewCnxMeasurementsByUserIdAndStatus(userAccountId, SortType.NewestToOldest, status, startElement, pageSize);
            }
            catch (Exception exce)
            {
                // A failed read yields an empty group list, not an exception.
                Logger.ZenmeRexLogger.Logger.LogException("RetrieveNewCnxMeasurementsByUserIdAndStatus failed", exce);
                return new List<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>>();
            }
        }

        /// <summary>
        /// Update Cnx Measurement Upload Retry Count
        /// </summary>
        /// <param name="measurementDetailId">Measurement Detail Id</param>
        /// <param name="count">Count</param>
        /// <returns>true on success otherwise false</returns>
        public bool UpdateCnxMeasurementUploadRetryCount(string measurementDetailId, int count)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateCnxMeasurementUploadRetryCount(cmd, measurementDetailId, count);
                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateCnxMeasurementUploadRetryCount ", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// To get coachmark details count by userId
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns>Coachmark detail</returns>
        public Dictionary<Coachmarks, int> GetCoachmarkDetailsCount(string userId)
        {
            // This passes straight through with no logging, so errors surface to the caller
            // unchanged.
            return _readManager.GetCoachmarkDetailsCount(userId);
        }

        /// <summary>
        /// Get the assets license notification count
        /// </summary>
        /// <param name="userId">user Id</param>
        /// <returns>Count</returns>
        public int GetAssetsLicenseNotificationCount(string userId)
        {
            return _readManager.GetAssetsLicenseNotificationCount(userId);
        }

        /// <summary>
        /// Update Asset's license notification count
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="count">Count</param>
        /// <returns>True on success else false</returns>
        public bool UpdateAssetsLicenseNotificationCount(string userId, int count)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateAssetsLicenseNotificationCount(cmd, userId, count);
                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateAssetsLicenseNotificationCount failed", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Method to store the cacheValues
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        /// <param name="deployment">Deployment</param>
        /// <returns>True on success else false</returns>
        public bool CacheSet(string key, string value, string deployment)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        // The key and deployment together identify a cache entry for CacheGet
                        // below.
                        var result = _sqliteDataManager.CacheSet(cmd, key, value, deployment);
                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("CacheSet failed", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Method to get the cacheValues
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="deployment">Deployment</param>
        /// <returns>CacheValue on success else empty string</returns>
        public string CacheGet(string key, string deployment)
        {
            try
            {
                return _readManager.CacheGet(key, deployment);
            }
            catch (Exception exce)
            {
                // A failed read returns string.Empty. That is the same value callers get for a
                // missing key, so the two cases look alike.
                Logger.ZenmeRexLogger.Logger.LogException("CacheGet failed", exce);
                return string.Empty;
            }
        }

        /// <summary>
        /// Method to update the user authorization status by UserId
        /// </summary>
        /// <param name="userId">UserId</param>
        /// <param name="isUserAuthorized">IsUserAuthorized</param>
        /// <returns>Result</returns>
        public int UpdateUserAuthorizationStatus(string userId, bool isUserAuthorized)
        {
            // The dictionary maps column names to the values to set. Only IsAuthorized is changed,
            // on the Users row whose UserAccountId equals userId.
            var conditions = new Dictionary<string, object>();
            conditions.Add("IsAuthorized", isUserAuthorized);
            // This goes through UpdateData directly and does not open its own TransactionManager,
            // unlike the other writes in this class.
            return UpdateData("Users", conditions, "UserAccountId", userId);
        }

        /// <summary>
        /// Method to retrive the measurement details by measurement path
        /// </summary>
        /// <param name="measurementFilePath">measurementFilePath</param>
        /// <returns>MeasurementDetail</returns>
        public IMeasurementDetail RetriveMeasurementDetailByFilePath(string measurementFilePath)
        {
            try
            {
                return this._readManager.GetMeasurementDetailByFilePath(measurementFilePath);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("RetriveMeasurementDetailByFilePath failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Method to create the ThermalImageDetail
        /// </summary>
        /// <param name="thermalImageDetails">ThermalImageDetail</param>
        /// <returns>Result</returns>
        public bool CreateThermalImageDetails(IThermalImageDetails thermalImageDetails, IThermalImageInfoDetails thermalImageInfoDetails, List<IThermalImagePhotoNotes> photoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IThermalImagePreviewDetails thermalImagePreviewDetails)
        {
            // This starts as false. A null thermalImageDetails therefore skips every later step,
            // and the transaction completes with false.
            bool result = false;
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        // The main detail row is written first. The preview and both note lists
                        // run only after it succeeds.
                        if (thermalImageDetails != null)
                        {
                            result = _sqliteDataManager.CreateThermalImageDetail(cmd, thermalImageDetails);
                        }

                        // Each step runs only while result is still true, so the first failure
                        // stops every later write in this transaction.
                        if (result && thermalImagePreviewDetails != null)
                        {
                            result = _sqliteDataManager.CreateThermalImagePreviewDetails(cmd, thermalImagePreviewDetails);
                        }

                        // A null or empty note list is skipped and leaves result unchanged.
                        if (result && photoNotes != null && photoNotes.Any())
                        {
                            foreach (var imagePhotoNote in photoNotes)
                            {
                                result = _sqliteDataManager.CreateThermalImagePhotNotes(cmd, imagePhotoNote);
                                if (!result)
                                {
                                    // Notes after the first failed insert are not written. Result
                                    // stays false and is passed to CompleteTransaction.
                                    break;
                                }
                            }
                        }

                        if (result && iRPhotoNotes != null && iRPhotoNotes.Any())
                        {
                            foreach (var noteDetails in iRPhotoNotes)
                            {
                                result = _sqliteDataManager.CreateThermalImageIRPhotNotes(cmd, noteDetails);
                                if (!result)
                                {
                                    break;
                                }
                            }
                        }

                        // The caller gets one combined result for all parts, with no sign of which
                        // write failed.
                        this.CompleteTransaction(transaction, result);
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("CreateThermalImageDetails failed", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Method to check whether ThermalImage details are exits or not ?
        /// </summary>
        /// <param name="measurementDetailId">Measurement Detail Id</param>
        /// <returns>Result</returns>
        public bool CheckThermalImageDetailsExits(string measurementDetailId)
        {
            try
            {
                return this._readManager.CheckThermalImageDetailsExits(measurementDetailId);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("CheckThermalImageDetailsExits", exce);
                throw;
            }
        }

        /// <summary>
        /// Method to get the user details by user id
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns>User details</returns>
        public IUser GetUserDetailsByUserId(string userId)
        {
            try
            {
                return _readManager.GetUserDetailsByUserId(userId);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetUserDetailsByUserId failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Method to Rename the Measurement
        /// </summary>
        /// <param name="oldPath">oldpath</param>
        /// <param name="newPath">newpath</param>
        /// <param name="isFcCloudEntry">FC cloud - Yes No</param>
        /// <param name="newOriginalName">The new original name</param>
        /// <param name="oldOriginalName">The existing original name</param>
        /// <returns>result</returns>
        public bool RenameMeasurement        (string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName, string oldOriginalName)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        // The renamed path and the original names are updated in one transaction,
                        // so either all of them change or none do.
                        var result = _sqliteDataManager.RenameMeasurement(cmd, oldPath, newPath, isFcCloudEntry, newOriginalName, oldOriginalName);
                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("RenameMeasurement failed", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Method to get the measurement details
        /// </summary>
        /// <param name="path">Path</param>
        /// <param name="temparatureUnit">Temparature Unit</param>
        /// <returns>Measurement details</returns>
        public IMeasurementRequiredOnly GetMeasurementData(string path, TemparatureUnit temparatureUnit)
        {
            try
            {
                return this._readManager.GetMeasurementData(path, temparatureUnit);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetUserDetailsByEmail failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Method to get the acoustic measurement details
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns>Acoustic Measurement details</returns>
        public IAcousticMeasurementTileData GetAcousticMeasurementData(string path)
        {
            try
            {
                return this._readManager.GetAcousticMeasurementData(path);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetAcousticMeasurementData failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Method to get the Acoustic image info
        /// </summary>
        /// <param name="detailId">detailId</param>
        /// <returns>acoustic image info</returns>
        public IAcousticImageInfo GetAcousticImageInfo(string detailId)
        {
            try
            {
                return this._readManager.GetAcousticImageInfo(detailId);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetAcousticImageInfo failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Method to delete the measurement based on the file path
        /// </summary>
        /// <param name="pathList">Path list</param>
        /// <param name="isFcCloudEntry">isFcCloudEntry</param>
        /// <param name="supportedMeasurementTypes">Supported Measurement Types</param>
        /// <returns>Result</returns>
        public bool DeleteMeasurementsBasedOnPath(List<string> pathList, bool isFcCloudEntry, List<string> supportedMeasurementTypes)
        {
            string _deletedObjectStatusId;
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        // Deleted records are recognised by this mapped status id, so it must be
                        // resolved before the records are filtered below.
                        _deletedObjectStatusId = this._enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                        var result = false;
                        // The hierarchy ids are read before any change is made, so they show each
                        // path's rows as they were on entry.
                        var measurementHeirarchyIds = this.RetrieveMeasurementHeirarchyIdsListBasedOnPath(pathList);

                        // Cloud entries are not removed. They get a bulk delete-status update.
                        // Local entries are removed outright in the else branch.
                        if (isFcCloudEntry)
                        {
                            result = _sqliteDataManager.UpdateDeleteStatusInBulk(cmd, measurementHeirarchyIds, isFcCloudEntry);
                        }
                        else
                        {
                            // A record is left out only when all three hold: it already has the
                            // deleted object status, its local status is Deleted, and its type is
                            // in supportedMeasurementTypes. A record that is deleted but of an
                            // unsupported type is still passed to the bulk delete.
                            var deletedStatusRecords = measurementHeirarchyIds
                                  .Where(x => x.ObjectStatusId == _deletedObjectStatusId
                                             && x.LocalDataStatus == LocalDataStatus.Deleted
                                             && supportedMeasurementTypes.Contains(x.MeasurementTypeId))
                                  .ToList();

                            if (deletedStatusRecords != null && deletedStatusRecords.Any())
                            {
                                foreach (var item in deletedStatusRecords)
                                {
                                    // This removes every entry with the same detail id, not just
                                    // the matching one. Other hierarchy rows of an already-deleted
                                    // detail are left out too.
                                    measurementHeirarchyIds.RemoveAll(x => x.MeasurementDetailId == item.MeasurementDetailId);
                                }
                            }

                            // If every path resolves to already-deleted records, the list passed
                            // here is empty.
                            result = _sqliteDataManager.DeleteBulkMeasurementsHeirarchy(cmd, measurementHeirarchyIds);
                        }

                        // CompleteTransaction receives the result of the delete branch or the
                        // update branch, whichever ran. The same result is returned to the caller.
                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    // Every failure is logged and the transaction is rolled back. The exception is
                    // then rethrown, so callers see the error rather than false.
                    Logger.ZenmeRexLogger.Logger.LogException("FAILED:UpdateDeleteStatusInBulk", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Method to retrieve the measurementHeirarchyIds
        /// </summary>
        /// <param name="filePaths">FilePaths</param>
        /// <returns>MeasurementHeirarchyIds</returns>
        public List<IMeasurementHeirarchyId> RetrieveMeasurementHeirarchyIdsListBasedOnPath(List<string> filePaths)
        {
            return this._readManager.RetrieveMeasurementHeirarchyIdsListBasedOnPath(filePaths);
        }

        /// <summary>
        /// Method to update the moved path when moving the measurements to Fc Cloud or the Desktop label area
        /// </summary>
        /// <param name="oldPath">Old Path</param>
        /// <param name="newPath">New Path</param>
        /// <param name="oldOriginalFileName">Old original file name</param>
        /// <param name="newOriginalFileName">New original file name</param>
        /// <param name="isFcCloudEntry">isFcCloudEntry</param>
        /// <param name="isMarkedForDelete">IsMarkedForDelete</param>
        /// <returns>Result</returns>
        public bool UpdateMovedPath(string oldPath, string newPath, string oldOriginalFileName, string newOriginalFileName, bool isFcCloudEntry, bool isMarkedForDelete)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        // Ids are looked up under oldPath before the update runs, so they belong
                        // to the rows at the old location.
                        var measurementHeirarchyIds = this.RetrieveMeasurementHeirarchyIdsListBasedOnPath(new List<string> { oldPath });
                        var result = _sqliteDataManager.UpdateMovedPath(cmd, oldPath, newPath, oldOriginalFileName, newOriginalFileName, isFcCloudEntry, isMarkedForDelete, measurementHeirarchyIds);

                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("FAILED:UpdateDeleteStatusInBulk", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Method to retrieve the measurement ids from the file path
        /// </summary>
        /// <param name="detailIds">DetailIds</param>
        /// <returns>MeasurementIds</returns>
        public IList<string> RetrieveMeasurementIdsByFilePaths(IList<string> detailIds)
        {
            try
            {
                return this._readManager.RetrieveMeasurementIdsByFilePaths(detailIds);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("RetrieveMeasurementIdsByFilePaths failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Method to Insert Into Fsw SkipTable
        /// </summary>
        /// <param name="fswSkipLists">Fsw SkipLists</param>
        /// <returns>Result</returns>
        public bool InsertIntoFswSkipTable(List<IFswSkipTable> fswSkipLists)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        // The whole skip list is inserted in one transaction, so a failure leaves
                        // none of the entries behind.
                        var result = _sqliteDataManager.InsertIntoFswSkipTable(cmd, fswSkipLists);

                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("FAILED:InsertIntoFswSkipTable", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Method to Delete From FswSkipTable
        /// </summary>
        /// <param name="fswSkipLists">Fsw SkipLists</param>
        /// <returns>Result</returns>
        public bool DeleteFromFswSkipTable(List<IFswSkipTable> fswSkipLists)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        // All given entries are deleted together, and a failure rolls back the
                        // whole batch.
                        var result = _sqliteDataManager.DeleteFromFswSkipTable(cmd, fswSkipLists);

                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("FAILED:DeleteFromFswSkipTable", exce);
                    transaction.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Method to Fetch SkipTable
        /// </summary>
        /// <returns>Fsw SkipTable</returns>
        public List<IFswSkipTable> FetchFswSkipTable()
        {
            try
            {
                return this._readManager.FetchFswSkipTable();
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("FetchFswSkipTable failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Method to update measurement details after uploading FSW file to cloud
        /// </summary>
        /// <param name="sourceFilePath">source FilePath</param>
        /// <param name="targetFilePath">target FilePath</param>
        /// <param name="isImageFile">true - if image, false - if thermal file</param>
        /// <returns>result</returns>
        public bool UpdateMeasurementDetails(string sourceFilePath, string targetFilePath, bool isImageFile)
        {
            using (var transaction = new TransactionManager())
            {
                try
                {
                    using (var cmd = transaction.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateMeasurementDetails(cmd, sourceFilePath, targetFilePath, isImageFile);

                        this.CompleteTransaction(transaction, result);

                        return result;
                    }
                }
                catch (Exception exce)
                {
                    // Unlike the other writes here, a failure is logged, rolled back and reported
                    // as false instead of being rethrown.
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateMeasurementDetails failed", exce);
                    transaction.RollbackTransaction();
                    // Callers cannot tell an exception from an update that simply returned false.
                    return false;
                }
            }
        }

        /// <summary>
        /// Get original name from the measurement detail id
        /// </summary>
        /// <param name="detailId">detailId</param>
        /// <returns>Original name</returns>
        public string GetOriginalName(string detailId)
        {
            try
            {
                return this._readManager.GetOriginalName(detailId);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("FetchFswSkipTable failed", exce);
                throw;
            }
        }

        /// <summary>
        /// Is the measurement moved from fc to non fc
        /// </summary>
        /// <param name="filePath">File Path</param>
        /// <returns>Result</returns>
        public bool CheckIfPathIsMovedFromFcToNonFc(string filePath)
        {
            // This goes to the read manager with no logging, so exceptions reach the caller
            // directly.
            return this._readManager.CheckIfPathIsMovedFromFcToNonFc(filePath);
        }

        /// <summary>
        /// Method to check if the given path with the given measurement detail id is available
        /// </summary>
        /// <param name="measDetailId">MeasDetailId</param>
        /// <param name="filePath">FilePath</param>
        /// <returns>Result</returns>
        public bool CheckIfGivenPathWithGivenIdAvailable(string measDetailId, string filePath)
        {
            return this._readManager.CheckIfGivenPathWithGivenIdAvailable(measDetailId, filePath);
        }

        /// <summary>
        /// Method to get the thermal measurement data to create report
        /// </summary>
        /// <param name="detailIds">Measurement detail Ids</param>
        /// <param name="temparatureUnit">temperature unit</param>
        /// <param name="isComparisonReport">is report for comparison</param>
        /// <returns>Thermal measurement details</returns>
        public IList<IThermalMeasurementData> GetThermalMeasurementData(IList<string> detailIds, TemparatureUnit temparatureUnit, bool isComparisonReport = false)
        {
            try
            {
                // isComparisonReport defaults to false, so callers that leave it out get data for
                // a regular report.
                return _readManager.GetThermalMeasurementData(detailIds, temparatureUnit, isComparisonReport);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetThermalMeasurementData for report", exce);
                throw;
            }
        }

        /// <summary>
        /// Method to get the non-themal measurement data to create report
        /// </summary>
        /// <param name="detailIds">Measurement detail Ids</param>
        /// <returns>Non-Thermal measurement details</returns>
        public IList<INonThermalMeasurementData> GetNonThermalMeasurementData(IList<string> detailIds)
        {
            try
            {
                return _readManager.GetNonThermalMeasurementData(detailIds);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetNonThermalMeasurementData for report", exce);
                throw;
            }
        }

        /// <summary>
        /// Method to get the acoustic measurement data to create report
        /// </summary>
        /// <param name="detailIds">Measurement detail Ids</param>
        /// <param name="temparatureUnit">temperature unit</param>
        /// <param name="lengthUnit">lengthUnit unit</param>
        /// <returns>Acoustic Measurement details</returns>
        public IList<IAcousticMeasurementData> GetAcousticMeasurementData(IList<string> detailIds, TemparatureUnit temparatureUnit, LengthUnit lengthUnit)
        {
            try
            {
                return _readManager.GetAcousticMeasurementData(detailIds, temparatureUnit, lengthUnit);
            }
            catch (Exception exce)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetAcousticMeasurementData for report", exce);
                throw;
            }
        }
    }
}
