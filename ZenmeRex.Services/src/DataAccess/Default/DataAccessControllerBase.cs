using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Threading.Tasks;
using Catel.IoC;
using ZenmeRex.DAL.Factory;

namespace ZenmeRex.Services.DataAccess.Default
{
    /// <summary>
    /// Shared base for saving, updating, archiving and loading records; derived classes give the
    /// table, columns, primary key and row mapping.
    /// </summary>
    public abstract class DataAccessControllerBase<T> : ITemplateAccessController<T>,
        IReportAccessController<T>,
        IDataAccessController<T>,
        IDisposable where T : IDataSkeleton
    {
        #region Declations

        /// <summary>
        /// Database access objects
        /// </summary>
        private readonly IDataAccessLayer _dataAccessLayer;

        private readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// application authentication provider
        /// </summary>
        protected readonly IApplicationAuthenticationProvider _applicationAuthenticationProvider;

        #endregion

        #region Functions

        #region Report interface event

        public event EventHandler<T> OnReportAddedEvent;

        public event EventHandler<T> OnReportDeledEvent;

        public event EventHandler<T> OnReportUpdatedEvent;

        #endregion


        /// <summary>
        /// Data delete by id
        /// </summary>
        public int Delete(T data)
        {
            var count = 0;
            // Records with no id are skipped and give zero without touching the database.
            if (data != null && !string.IsNullOrEmpty(data.Id))
            {
                var primaryColumn = PrimaryColumn;
                count = _dataAccessLayer.DeleteData(TableName, primaryColumn, data.Id);
                // The delete hook and deleted event fire only when at least one row was deleted.
                if (count > 0)
                {
                    OnDeleteSuccess(data);
                    OnReportDeledEvent?.Invoke(this, data);
                }
            }
            return count;
        }

        /// <summary>
        /// Insertion of records
        /// </summary>
        /// <param name="data">record to insert</param>
        /// <returns>affected rows</returns>
        public int Insert(T data)
        {
            if (data != null)
            {
                int recordRows;
                var newRecord = GetDictinaryOf(data);
                var tableName = TableName;
                // The success hook and added event fire only when at least one row was inserted.
                if ((recordRows = _dataAccessLayer.InsertData(tableName, newRecord)) > 0)
                {
                    OnInsertSuccess(data);
                    OnReportAddedEvent?.Invoke(this, data);
                }
                return recordRows;
            }
            return 0;
        }

        /// <summary>
        /// Method to update records
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int Update(T data)
        {
            if (data != null)
            {
                int updatedRows;
                var dictionary = GetDictinaryOf(data);
                var tableName = TableName;
                if ((updatedRows = _dataAccessLayer.UpdateData(tableName, dictionary, PrimaryColumn, data.Id)) > 0)
                {
                    // The insert hook is also used after an update, so derived classes see saves
                    // from both paths.
                    OnInsertSuccess(data);
                    OnReportUpdatedEvent?.Invoke(this, data);
                }
                return updatedRows;
            }
            return 0;
        }

        public int UpdateReport(T data)
        {
            // int.MinValue marks that this base does no report update.
            return int.MinValue;
        }

        /// <summary>
        /// Method to set the object status of the data to archived
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int UpdateObjectStatus(T data)
        {
            var count = 0;
            if (data != null && !string.IsNullOrEmpty(data.Id))
            {
                // The object's status is set to archived before the write, so it stays changed in
                // memory even if no row matches.
                data.ObjectStatus = ObjectStatus.Inactive;
                data.ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(data.ObjectStatus);
                var newRecord = new Dictionary<string, object>
                {
                    {"LastModifiedTime", data.LastModified.Ticks},
                    {"LastModifiedBy", _applicationAuthenticationProvider.CurrentUser.UserId},
                    {"ObjectStatusId", data.ObjectStatusId}
                };
                var primaryColumn = PrimaryColumn;
                // Writes to the table given by the derived class.
                count = _dataAccessLayer.UpdateData(TableName, newRecord, primaryColumn, data.Id);
                OnItemObjectStatusChanged(data);
            }
            return count;
        }

        /// <summary>
        /// Retrieve all the templates which match the specified object scope and current user.
        /// </summary>
        /// <returns>Returns Enumable of templates.</returns>
        public Task<IEnumerable<T>> GetRecordsWithObjScope()
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                IEnumerable<T> enumeradble = null;
                // Keys are SQL operators: rows that are not archived and belong to the current
                // user.
                var filter = new Dictionary<string, KeyValuePair<string, object>>
                {
                    {
                        " <> ", new KeyValuePair<string, object>(
                            "ObjectStatusId",
                            _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Inactive)
                        )
                    },
                    {
                        " = ", new KeyValuePair<string, object>(
                            "UserAccountId",
                            _applicationAuthenticationProvider.CurrentUser.UserId)
                    }
                };
                var columnNames = Columns;
                // Joins users on the last editor, or takes any default template, newest first.
                enumeradble = _dataAccessLayer.RetriveDataFromMultipleTables(TableName, "Users",
                    "Templates.LastModifiedBy = Users.UserAccountId OR Templates.IsDefaultTemplate=1", columnNames, filter, OnDataAvialable,
                    " ORDER BY LastModifiedTime DESC ");
                return enumeradble;
            });
        }


        /// <summary>
        /// Retrieve all the records of the table, newest first.
        /// </summary>
        public Task<IEnumerable<T>> GetAll()
        {
            return AsyncUtils.ExecuteAsync(() => _dataAccessLayer.RetriveDataFromMultipleTables(TableName, "Users",
                TableName + ".LastModifiedBy = Users.UserAccountId", Columns, null, OnDataAvialable, " ORDER BY LastModifiedTime DESC "));
        }

        /// <summary>
        /// The records in scope that the current user modified last.
        /// </summary>
        public async Task<IEnumerable<T>> GetUserRecords()
        {
            var data = await GetRecordsWithObjScope();
            return data?.Where(item => item.LastModifierId == _applicationAuthenticationProvider.CurrentUser.UserId).ToList();
        }

        /// <summary>
        /// This base keeps no reports, so it has no archived ones.
        /// </summary>
        public Task<IEnumerable<IReport>> GetArchivedUserReports()
        {
            return Task.FromResult<IEnumerable<IReport>>(new List<IReport>());
        }

        /// <summary>
        /// This base keeps no cache of reports to clear.
        /// </summary>
        public void ClearAllReports()
        {
        }

        public void Dispose()
        {
        }

        public async Task<T> GetPerticular(string id)
        {
            // Stays default when no row is read; the base ReadData also gives default unless
            // overridden.
            var data = default(T);
            await _dataAccessLayer.RetriveSpecificDataById(TableName, id, db =>
            {
                if (db.Read())
                {
                    data = ReadData(db);
                }
            });
            return data;
        }

        #endregion

        #region DataAccessconrollerBase interface

        /// <summary>
        /// Initialization
        /// </summary>
        protected DataAccessControllerBase(IApplicationAuthenticationProvider authenticationProvider,
            IEnumMappingService mapService)
        {
            _applicationAuthenticationProvider = authenticationProvider;

            // The data layer comes from the Catel service locator, so a database access factory
            // must be registered before construction.
            var factory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = factory.GetDataAccessLayer<IDataAccessLayer>();
            _enumMappingService = mapService;
        }

        protected virtual T ReadData(DbDataReader reader)
        {
            return default(T);
        }

        /// <summary>
        /// Abstract Data reading
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        protected abstract IEnumerable<T> OnDataAvialable(DbDataReader reader);

        /// <summary>
        /// Specifies the table name
        /// </summary>
        protected abstract string TableName { get; }

        /// <summary>
        /// Specifies the attributes or columns
        /// </summary>
        protected abstract string[] Columns { get; }

        /// <summary>
        /// Specifies the primary column
        /// </summary>
        protected abstract string PrimaryColumn { get; }

        /// <summary>
        /// Triggers for inseration of records
        /// </summary>
        /// <param name="data"></param>
        protected abstract void OnInsertSuccess(T data);

        /// <summary>
        /// Triggers on data deletion
        /// </summary>
        /// <param name="data"></param>
        protected virtual void OnDeleteSuccess(T data)
        {
        }

        /// <summary>
        /// Triggers on object status change
        /// </summary>
        /// <param name="data"></param>
        protected virtual void OnItemObjectStatusChanged(T data)
        {
        }

        /// <summary>
        /// Every record have column names.
        /// </summary>
        /// <param name="data">Operable enumermable</param>
        /// <returns>Retrive dictionary of column names</returns>
        protected abstract Dictionary<string, object> GetDictinaryOf(T data);

        public virtual void RetrieveUserMeasurementsFolder(string userId, out string measurementsFolder)
        {
            measurementsFolder = string.Empty;
        }

        public virtual IDictionary<string, string> RetrieveMeasurementNamesByMeasdurementDetailIds(IList<string> detailIds)
        {
            return new Dictionary<string, string>();
        }

        #endregion

        public virtual IList<string> RetrieveTemplateNames()
        {
            return new List<string>();
        }

        public virtual byte[] RetrieveTemplateContent(string templateTitle)
        {
            return null;
        }

        public List<string> GetActiveMeasurementDetailIds(List<string> measurementDetialIds)
        {
            return new List<string>();
        }

    }
}
