/*
 * Exposes user-folder and measurement-file database operations by forwarding each call to one of
 * two managers built in the constructor. Reads go straight to the read manager with no
 * transaction, while each write runs inside its own TransactionManager. BeginTransaction yields a
 * command that is handed to the data manager, and the manager's boolean result decides between
 * commit and rollback. Failure handling differs by method: the folder writes log, roll back and
 * rethrow, while the measurement import read and the download-detail delete log and return an
 * empty list or false.
 */
using System.Collections.Generic;
using Catel.IoC;
using ZenmeRex.DAL.Data;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Membership;
using System.Data.SQLite;
using System;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Default
{
    /// <summary>
    /// Default Folder view Data Access Layer class implementation
    /// </summary>
    public class FileManagementDataAccessLayer : IFileManagementDataAccessLayer
    {
        /// <summary>
        /// Performs the writes; each call in this class passes it the command of an open
        /// transaction.
        /// </summary>
        private IFileManagementDataManager _folderViewDataManager;
        /// <summary>
        /// Serves the lookups; its methods are called without any transaction.
        /// </summary>
        private IFileManagementDataReadManager _folderViewDataReadManager;

        /// <summary>
        /// Commits when the data manager reports success and rolls back otherwise, so a false
        /// result leaves no partial write; either path also closes the connection and clears the
        /// manager's fields.
        /// </summary>
        private void CompleteTransaction(ITransactionManager tm, bool transactionStatus)
        {
            if (transactionStatus)
            {
                tm.CommitTransaction();
            }
            else
            {
                tm.RollbackTransaction();
            }
        }
        public FileManagementDataAccessLayer()
        {
            // Both managers share the one enum mapping service resolved from the Catel service
            // locator, so that service must be registered before this class is constructed.
            var enumMappingService = (IEnumMappingService)this.GetServiceLocator().ResolveType(typeof(IEnumMappingService));
            _folderViewDataReadManager = new FileManagementDataReadManager(enumMappingService);
            _folderViewDataManager = new FileManagementDataManager(enumMappingService);
        }

        public bool AddUsersFolder(IUserFolder userfolder)
        {
            // A new manager, and so a new connection, for every call; the using block disposes it
            // even when the exception is rethrown.
            using (ITransactionManager tm = new TransactionManager())
            {

                try
                {
                    using (var transaction = tm.BeginTransaction())
                    {
                        var result = _folderViewDataManager.AddUsersFolder(transaction, userfolder);
                        CompleteTransaction(tm, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:AddUsersFolder", ex);
                    // If the exception came after CompleteTransaction had cleared the fields, this
                    // call finds nothing left to roll back or close.
                    tm.RollbackTransaction();
                    // Unlike DeleteMeasurementDownLoadDetails, failures reach the caller instead
                    // of becoming false.
                    throw;
                }

            }
        }

        public bool IsUsersFolderAvailable(string userAccountId)
        {
            return _folderViewDataReadManager.IsUsersFolderAvailable(userAccountId);
        }

        public List<IUserFolder> GetUserFolderInformation()
        {
            return _folderViewDataReadManager.GetUserFolderInformation();
        }

        public bool UpdateUserFolderProperties(string columnName, string userAccountId, object value)
        {
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand transaction = tm.BeginTransaction())
                    {
                        // columnName and value are passed through unchanged; which column is
                        // written and how is decided by the data manager.
                        var result = _folderViewDataManager.UpdateUserFolderProperties(transaction, columnName,
                                                                                       userAccountId, value);
                        CompleteTransaction(tm, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateUserFolderProperties", ex);
                    tm.RollbackTransaction();
                    throw;
                }
            }
        }

        public bool IsGivenPathAvailableInMeasurementDetailTable(string path)
        {
            return _folderViewDataReadManager.IsGivenPathAvailableInMeasurementDetailTable(path);
        }

        public DateTime GetFileCreationTime(string path)
        {
            return _folderViewDataReadManager.GetFileCreationTime(path);
        }

        public List<IFilePathAndCreationTimeModelEntity> GetChildFilePathAndCreationTIme(string path)
        {
            return _folderViewDataReadManager.GetChildFilePathAndCreationTIme(path);
        }

        public List<string> RetrieveMeasurementImportEntries()
        {
            // Any failure is logged and turned into an empty list, so callers cannot tell an error
            // apart from having no entries.
            try
            {
                return _folderViewDataReadManager.RetrieveMeasurementImportEntries();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementImportEntries", ex);
            }
            return new List<string>();
        }
        public bool DeleteMeasurementDownLoadDetails(string imagePath)
        {
            // Disposing tm at the end of this block releases any transaction still open and closes
            // the connection.
            using (TransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand transactionManager = tm.BeginTransaction())
                    {
                        var result = _folderViewDataManager.DeleteMeasurementDownLoadDetails(transactionManager, imagePath);
                        CompleteTransaction(tm, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    // There is no explicit rollback here; the exception is swallowed, cleanup is
                    // left to the disposal of tm, and the method falls through to return false.
                    ZenmeRexLogger.Logger.LogException("DeleteMeasurementDownLoadDetails failed", ex);
                }
            }
            return false;
        }
    }
}
