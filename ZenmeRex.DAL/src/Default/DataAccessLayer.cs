/*
 * Brings the local SQLite database file up to the schema version the application expects, seeds
 * default templates, measurement types and feature toggles, and writes measurement data in
 * transactions. Constructing an initializing instance creates the file if needed, applies each
 * missing schema version one at a time, then runs the default-data checks against the version the
 * file had before upgrading. Nearly every write follows one pattern: a fresh TransactionManager, a
 * command from BeginTransaction, a data-manager call returning a bool, then commit on true or
 * rollback on false. Some seeding steps log and continue on an exception, while schema, template
 * and measurement writes roll back and rethrow.
 */
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Data;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Default;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using System.IO;
using System.Configuration;
using ZenmeRex.Logger;
using Newtonsoft.Json;
using System.Collections;
using System.Data;

namespace ZenmeRex.DAL.Default
{
    public partial class DataAccessLayer : IDataAccessLayer, IDisposable, IReadDataAccessLayer, ISyncStatusInfoDAL, IFrameworkReadDataAccessLayer
    {

        /// <summary>
        /// Upper bound of the upgrade loop in InitializeDatabase, and the threshold below which
        /// CheckAndInsertDefaultData treats the file as coming from an older schema. Raising it by
        /// one makes startup run UpgradeDbSchema for the new version on every existing file.
        /// </summary>
        private const int APPLICATION_EXPECTED_DB_VERSION = 136;

        private const int BASIC_INSULATION_DEFAULT_TEMPLATE_INSERT_VERSION = 81;

        /// <summary>
        /// Batch size for InsertIntoFcPatchTable: each patch row's JSON holds at most this many
        /// measurement header ids.
        /// </summary>
        private const int PATCH_TABLE_PER_JSON_COUNT = 20;
        /// <summary>
        /// Files whose pre-upgrade version is below this get asset-mapping patch rows written for
        /// each user's measurement headers that have no asset id.
        /// </summary>
        private const int PATCH_TABLE_VERSION = 77;

        /// <summary>
        /// Files whose pre-upgrade version is below this get the one-time Clean status propagation
        /// in UpdateExistingMeasurementLocalDataStatus.
        /// </summary>
        private const int EXISTING_MEASUREMENT_PATCH_VERSISON = 78;

        /// <summary>
        /// Below this pre-upgrade version, production builds reinsert the default feature toggles
        /// even when some are already present.
        /// </summary>
        private const int LOCAL_FEATURE_TOGGLE_VERSION = 104;

        /// <summary>
        /// Below this pre-upgrade version, the default measurement types are reinserted even when
        /// some are already present.
        /// </summary>
        private const int LOCAL_MEASUREMENT_TYPES_VERSION = 104;

        /// <summary>
        /// Long-lived transaction manager shared by PrepareTransactionCommand and the
        /// single-argument CompleteTransaction. The other write methods create and dispose their
        /// own manager for each operation instead.
        /// </summary>
        private ITransactionManager _transactionManager;
        protected SqliteDataManager _sqliteDataManager;
        private bool _disposedValue;
        /// <summary>
        /// Command of the transaction opened on _transactionManager, which is also handed to
        /// _sqliteDataManager.Command. It is non-null only between PrepareTransactionCommand and
        /// CompleteTransaction(bool).
        /// </summary>
        private SQLiteCommand _sqLiteCommand;
        private readonly IDataReadManager _readManager;
        private readonly IEnumMappingService _enumMappingService;
        public IAssetDataAccessLayer AssetDaL { get; }

        /// <summary>
        /// Writes the default feature toggles in one transaction. An exception is logged and rolled
        /// back but not rethrown, so startup continues without them.
        /// </summary>
        private void InsertDefaultFeatureToggles(DataSeedManager dataSeedManager)
        {
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        var transactionCompletionStatus = _sqliteDataManager.InsertDefaultFeatureToggles(cmd, dataSeedManager);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("InsertDefaultFeatureToggles failed", ex);
                    tm.RollbackTransaction();
                }
            }
        }

        /// <summary>
        /// Same transaction pattern as InsertDefaultFeatureToggles: a failure is logged and rolled
        /// back, and initialization carries on.
        /// </summary>
        private void InsertDefaultMeasurementTypes(DataSeedManager dataSeedManager)
        {
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        var transactionCompletionStatus = _sqliteDataManager.InsertDefaultMeasurementTypes(cmd, dataSeedManager);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("InsertDefaultMeasurementTypes failed", ex);
                    tm.RollbackTransaction();
                }
            }
        }

        /// <summary>
        /// The presence checks delegate to the read manager. CheckAndInsertDefaultData uses their
        /// results to decide whether seeding is needed.
        /// </summary>
        private bool CheckIfDefaultFeatureTogglesPresent()
        {
            return _readManager.CheckIfDefaultFeatureTogglesPresent();
        }

        private bool CheckIfDefaultNonThermalTemplatePresent()
        {
            return _readManager.CheckIfDefaultNonThermalTemplatePresent();
        }

        private bool CheckIfDefaultMeasurementTypePresent()
        {
            return _readManager.CheckIfDefaultMeasurementTypesPresent();
        }

        /// <summary>
        /// Seeds the default non-thermal template. Like the feature-toggle seeding, it swallows
        /// exceptions after rollback; the acoustic and insulation seeding rethrow instead.
        /// </summary>
        private void InsertDefaultNonThermalTemplate(DataSeedManager dataSeedManager)
        {
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        var transactionCompletionStatus = _sqliteDataManager.InsertDefaultNonThermalTemplate(cmd, dataSeedManager);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("InsertDefaultNonThermalTemplate failed", ex);
                    tm.RollbackTransaction();
                }
            }
        }

        /// <summary>
        /// Opens a transaction on a new manager and returns that manager. The command returned by
        /// BeginTransaction is not kept here. The caller must commit or roll back, then dispose the
        /// returned manager.
        /// </summary>
        private ITransactionManager PrepareTransactionCommand_EX()
        {
            var tm = new TransactionManager();
            ((ITransactionManager)tm).BeginTransaction();
            return tm;
        }

        /// <summary>
        /// Starts a transaction on the shared manager and points the data manager's Command at it.
        /// The reference stays set until CompleteTransaction(bool) clears it, so the two calls must
        /// be paired.
        /// </summary>
        private void PrepareTransactionCommand()
        {
            _sqLiteCommand = _transactionManager.BeginTransaction();
            _sqliteDataManager.Command = _sqLiteCommand;
        }

        /// <summary>
        /// Ends the shared-manager transaction opened by PrepareTransactionCommand, committing on
        /// true and rolling back on false.
        /// </summary>
        private void CompleteTransaction(bool transactionStatus)
        {
            if (transactionStatus)
            {
                _transactionManager.CommitTransaction();
            }
            else
            {
                _transactionManager.RollbackTransaction();
            }
            // Clearing both references afterwards keeps the data manager from holding a command
            // whose transaction has already ended.
            _sqLiteCommand = null;
            _sqliteDataManager.Command = null;
        }

        /// <summary>
        /// Per-operation counterpart used by most writes. It commits or rolls back the given
        /// manager but leaves disposal to the caller's using block.
        /// </summary>
        protected void CompleteTransaction(ITransactionManager tm, bool transactionStatus)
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

        /// <summary>
        /// Applies exactly one schema version in its own transaction. On an exception it rolls back
        /// and rethrows, which aborts the upgrade loop and so the constructor. Versions already
        /// committed stay in place.
        /// </summary>
        private void UpgradeDbSchema(int dbVersion, DataSeedManager dataSeedManagerInstance)
        {
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        var transactionCompletionStatus = _sqliteDataManager.UpgradeDbSchema(cmd, dbVersion, dataSeedManagerInstance);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpgradeDbSchema failed", ex);
                    tm.RollbackTransaction();
                    throw;
                }
            }
        }

        private void InitializeDatabase()
        {
            // In service mode, no directory, file, upgrade or seeding work happens at all.
            if (FileUtils.IsService)
            {
                return;
            }

            var fileName = FileUtils.GetLocalDbFilePath();

            var path = FileUtils.GetDBLocation();
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Both stay 0 for a new file. Every version from 1 upward is then applied, and every
            // version-gated seeding step in CheckAndInsertDefaultData runs.
            var currentDbVersion = 0;
            var olderDBVersion = 0;

            if (!System.IO.File.Exists(fileName))
            {
                SQLiteConnection.CreateFile(fileName);
            }
            else
            {
                // olderDBVersion keeps the version read before upgrading. Seeding decisions
                // therefore reflect what the file had, not the version reached afterwards.
                currentDbVersion = olderDBVersion = GetDbVersion();
            }
            //This is the startup - Seed the default data here.
            var dataSeedManagerInstance = new DataSeedManager();

            // Example: a file at version 130 gets UpgradeDbSchema for 131 through 136, one
            // transaction each, in ascending order. A file already at 136 or higher skips the
            // loop.
            for (var dbVer = currentDbVersion + 1; dbVer <= APPLICATION_EXPECTED_DB_VERSION; dbVer++)
            {
                UpgradeDbSchema(dbVer, dataSeedManagerInstance);
            }

            Logger.ZenmeRexLogger.Logger.LogDebug("AfterUpgradeSchema");
            Logger.ZenmeRexLogger.Logger.LogDebug("OlderVersion:" + olderDBVersion);
            // Seeding runs after the schema loop, so the tables it writes to exist at the latest
            // version.
            CheckAndInsertDefaultData(olderDBVersion, dataSeedManagerInstance);
        }

        /// <summary>
        /// Performs version-gated one-time data migrations, then presence-gated default seeding.
        /// Example: a file previously at version 90 gets service-password updates for users with
        /// passwords. It gets no patch rows (90 is not below 77) and no Clean propagation (90 is
        /// not below 78). Its measurement types are reinserted because 90 is below 104.
        /// </summary>
        private void CheckAndInsertDefaultData(int olderDBVersion, DataSeedManager dataSeedManager)
        {
            if (olderDBVersion < APPLICATION_EXPECTED_DB_VERSION)
            {
                // use read data to get userpassword as "user, password" string.

                foreach (var pair in GetAllUsers(false))
                {
                    var password = pair?.Item2;
                    if (!string.IsNullOrEmpty(password))
                    {
                        UpdateServicePassword(pair?.Item1?.UserId, password);
                    }

                    // Checked per user inside the loop, so each user's asset-less headers get
                    // their own patch rows.
                    if (olderDBVersion < PATCH_TABLE_VERSION)
                    {
                        InsertIntoFcPatchTable(pair);
                    }
                }

                if (olderDBVersion < EXISTING_MEASUREMENT_PATCH_VERSISON)
                {
                    UpdateExistingMeasurementLocalDataStatus();
                }
            }

            // The acoustic, insulation and non-thermal checks run on every startup regardless of
            // version, so a missing default is inserted whenever it is found absent.
            if (!CheckIfDefaultAcousticTemplatePresent())
            {
                InsertDefaultAcousticTemplate(dataSeedManager);
            }

            if (!CheckIfDefaultInsulationPresent())
            {
                InsertDefaultInsulationTemplate(dataSeedManager);
            }

            if (!CheckIfDefaultNonThermalTemplatePresent())
            {
                InsertDefaultNonThermalTemplate(dataSeedManager);
            }

            // Measurement types are inserted when absent. They are also reinserted for files older
            // than LOCAL_MEASUREMENT_TYPES_VERSION, even when present.
            if (!CheckIfDefaultMeasurementTypePresent())
            {
                InsertDefaultMeasurementTypes(dataSeedManager);
            }
            else if (olderDBVersion < LOCAL_MEASUREMENT_TYPES_VERSION)
            {
                InsertDefaultMeasurementTypes(dataSeedManager);
            }

            // Report templates are reconciled by version on every startup, independent of the
            // file's schema version.
            UpdateDefaultDevExpressReportTempaltes(dataSeedManager);

            // Feature toggles are seeded only when the BUILD app setting equals PRODUCTION. Other
            // builds leave them untouched here.
            if (ConfigurationManager.AppSettings["BUILD"].Equals("PRODUCTION"))
            {
                
                if (CheckIfDefaultFeatureTogglesPresent())
                {
                    // In this branch, present toggles are rewritten only for files older than
                    // LOCAL_FEATURE_TOGGLE_VERSION, and absent ones are inserted regardless of
                    // version.
                    if (olderDBVersion < LOCAL_FEATURE_TOGGLE_VERSION)
                    {
                        InsertDefaultFeatureToggles(dataSeedManager);
                    }
                }
                else
                {
                    InsertDefaultFeatureToggles(dataSeedManager);
                }

            }
        }

        /// <summary>
        /// Compares the report template versions stored in the database with the built-in system
        /// defaults for each ReportType. A type missing from the database is inserted. A type whose
        /// stored Version differs in either direction is updated. Types found only in the database
        /// are left alone. Each insert or update gets its own transaction through
        /// ExecuteTransaction, so an exception stops the remaining ones while those already
        /// committed stay.
        /// </summary>
        private void UpdateDefaultDevExpressReportTempaltes(DataSeedManager dataSeedManager)
        {
            IDictionary<ReportType, Version> dbReportVersion = _readManager.GetDefaultTemplateVersions();
            var devExpressDefaultTemplate = new DevExpressTemplates.Data.DevExpressSystemDefaultTemplates();
            IDictionary<ReportType, Version> systemReportVersion = devExpressDefaultTemplate.GetSystemDefaultTemplateVersions();

            var reportTypesToInsert = new List<ReportType>();
            var reportTypesToUpdate = new List<ReportType>();

            foreach (var reportTypeToVersion in systemReportVersion)
            {
                if (dbReportVersion.ContainsKey(reportTypeToVersion.Key))
                {
                    // Version's inequality operator compares component values. A stored 1.2
                    // against a shipped 1.3 triggers an update, and so would a stored 1.4.
                    if (dbReportVersion[reportTypeToVersion.Key] != reportTypeToVersion.Value)
                    {
                        reportTypesToUpdate.Add(reportTypeToVersion.Key);
                    }

                    // Types already in the database never go on the insert list, even when their
                    // versions match.
                    continue;
                }

                reportTypesToInsert.Add(reportTypeToVersion.Key);
            }

            foreach (var reportType in reportTypesToInsert)
            {
                // The template is fetched inside the lambda, so it is built only when its
                // transaction runs.
                ExecuteTransaction(cmd =>
                {
                    IDevExpressTemplateData defaultTemplate = devExpressDefaultTemplate.GetSystemDefaultTemplate(reportType);
                    return _sqliteDataManager.InsertDevExpressTemplates(cmd, dataSeedManager, defaultTemplate);
                });
            }

            foreach (var reportType in reportTypesToUpdate)
            {
                ExecuteTransaction(cmd =>
                {
                    IDevExpressTemplateData defaultTemplate = devExpressDefaultTemplate.GetSystemDefaultTemplate(reportType);
                    return _sqliteDataManager.UpdateDevExpressTemplates(cmd, dataSeedManager, defaultTemplate);
                });
            }
        }

        /// <summary>
        /// Inserts a caller-supplied template through the same data-manager call used for shipped
        /// defaults, with a fresh DataSeedManager. Failures are rethrown from ExecuteTransaction.
        /// </summary>
        public void SaveAsTemplate(IDevExpressTemplateData templateData)
        {
            var dataSeedManager = new DataSeedManager();
            ExecuteTransaction(cmd =>
            {
                return _sqliteDataManager.InsertDevExpressTemplates(cmd, dataSeedManager, templateData);
            });
        }

        /// <summary>
        /// Runs the given callback with a transaction command, committing on true and rolling back
        /// on false. Exceptions are logged, rolled back and rethrown. The logged text is the same
        /// for every caller, including SaveAsTemplate.
        /// </summary>
        private void ExecuteTransaction(Func<SQLiteCommand, bool> executor)
        {
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        var transactionCompletionStatus = executor(cmd);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("Devexpress Default Tempalte upgradation failed", ex);
                    tm.RollbackTransaction();
                    throw;
                }
            }
        }
        /// <summary>
        /// Seeds the default insulation template. Unlike the toggle and measurement-type seeding, a
        /// failure is rethrown, which aborts database initialization.
        /// </summary>
        private void InsertDefaultInsulationTemplate(DataSeedManager dataSeedManager)
        {
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        var transactionCompletionStatus = _sqliteDataManager.InsertDefaultInsulationTemplate(cmd, dataSeedManager);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpgradeDbSchema failed", ex);
                    tm.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Acoustic template seeding also rethrows on failure, so startup stops if the template
        /// cannot be written.
        /// </summary>
        private void InsertDefaultAcousticTemplate(DataSeedManager dataSeedManager)
        {
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        var transactionCompletionStatus = _sqliteDataManager.InsertDefaultAcousticTemplate(cmd, dataSeedManager);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("InsertDefaultAcousticTemplate failed", ex);
                    tm.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// One-time migration that pushes the Clean status across related tables. The order
        /// matters: details are marked before the Clean details are read, so details just marked in
        /// the first step feed the insulation update in the second. Each step is skipped when its
        /// id list is empty. Any exception is logged without rethrowing, so startup continues.
        /// </summary>
        private void UpdateExistingMeasurementLocalDataStatus()
        {
            try
            {
                // Ids of Clean headers are the filter for the MeasurementDetails update.
                IList<string> headerIds = _readManager.GetIdsBasedOnLocalDataStatus(LocalDataStatus.Clean, MeasurementTables.MeasurementHeaders);
                if (headerIds.Count > 0)
                {
                    UpdateMeasurementDataStatus(MeasurementTables.MeasurementDetails, headerIds, LocalDataStatus.Clean);
                }

                IList<string> measDetailIds = _readManager.GetIdsBasedOnLocalDataStatus(LocalDataStatus.Clean, MeasurementTables.MeasurementDetails);
                if (measDetailIds.Count > 0)
                {
                    UpdateMeasurementDataStatus(MeasurementTables.InsulationMeasurementDetail, measDetailIds, LocalDataStatus.Clean);
                }

                // Group ids taken from Clean headers are passed as the filter for the
                // MeasurementHeaders update.
                IList<string> measGroupIds = _readManager.GetMeasurementGroupIdsFromHeaderBasedOnLocalDataStatus(LocalDataStatus.Clean);
                if (measGroupIds.Count > 0)
                {
                    UpdateMeasurementDataStatus(MeasurementTables.MeasurementHeaders, measGroupIds, LocalDataStatus.Clean);
                }
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("Exception in UpdateExistingMeasurementLocalDataStatus", ex);
            }
        }

        /// <summary>
        /// Sets the status, passed as its integer enum value, for the given ids in one table, in
        /// its own transaction. Errors are logged and rolled back but not rethrown, so the caller's
        /// remaining steps still run.
        /// </summary>
        private void UpdateMeasurementDataStatus(MeasurementTables tableName, IList<string> ids, LocalDataStatus dataStatus)
        {
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        var transactionCompletionStatus = _sqliteDataManager.UpdateLocalDataStatus(cmd, (int)dataStatus, ids, tableName);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateServicePassword failed", ex);
                    tm.RollbackTransaction();
                }
            }
        }

        /// <summary>
        /// Splits one user's asset-less measurement header ids into batches of
        /// PATCH_TABLE_PER_JSON_COUNT and writes one AssetMapping patch row per batch. Example: 45
        /// ids give Math.Ceiling(45 / 20.0) = 3 batches of 20, 20 and 5. Zero ids give 0 batches
        /// and no rows.
        /// </summary>
        private void InsertIntoFcPatchTable(Tuple<IUser, string> user)
        {
            var allHeaderIds = RetrieveMeasurementHeaderIdsWhoseAssetIdIsNull(user.Item1.UserId).ToList();

            // The cast to double is required. Integer division would give 2 for 45 ids, and the
            // ceiling would then drop the last 5.
            var max = Math.Ceiling(allHeaderIds.Count / (double)PATCH_TABLE_PER_JSON_COUNT);
            var skipCount = 0;

            for (int i = 1; i <= max; i++)
            {
                // skipCount advances by the batch size each pass, so batch i covers positions
                // (i-1)*20 through i*20-1.
                var currentList = allHeaderIds.Skip(skipCount).Take(PATCH_TABLE_PER_JSON_COUNT);
                var fcList = new List<MeasurementHeaderIdJsonModel>();
                foreach (var item in currentList)
                {
                    fcList.Add(new MeasurementHeaderIdJsonModel() { MeasurementHeaderId = item });
                }

                // Each batch becomes a JSON array of objects that carry only MeasurementHeaderId.
                var json = JsonConvert.SerializeObject(fcList.ToArray());

                IFenlaZaAssetMappingPatchModel fenlaZaAssetMappingPatchModel = new FenlaZaAssetMappingPatchModel();
                // The JSON is stored as UTF-32 bytes, so any reader of Content must decode it as
                // UTF-32, not UTF-8.
                fenlaZaAssetMappingPatchModel.Content = Encoding.UTF32.GetBytes(json);
                fenlaZaAssetMappingPatchModel.OrganizationId = user.Item1.OrganizationId;
                fenlaZaAssetMappingPatchModel.UserId = user.Item1.UserId;
                fenlaZaAssetMappingPatchModel.PatchType = FenlaZaPatchType.AssetMapping;
                skipCount += PATCH_TABLE_PER_JSON_COUNT;

                CreateFenlaZaPatchTableEntry(fenlaZaAssetMappingPatchModel);
            }
        }

        /// <summary>
        /// Resolves the enum-mapping service from the Catel service locator, builds the managers,
        /// then initializes the database. Constructing this instance can therefore create, upgrade
        /// and seed the database file, and it throws if an upgrade or a rethrowing seeding step
        /// fails.
        /// </summary>
        public DataAccessLayer()
        {
            _enumMappingService = (IEnumMappingService)this.GetServiceLocator().ResolveType(typeof(IEnumMappingService));
            _transactionManager = new TransactionManager();
            _sqliteDataManager = new SqliteDataManager(_enumMappingService);
            _readManager = new DataReadManager(_enumMappingService);
            // Must come last: initialization uses _readManager and _sqliteDataManager, which are
            // assigned above.
            InitializeDatabase();
        }

        /// <summary>
        /// Takes the mapping service directly and skips InitializeDatabase, so it works against the
        /// database file as it already is.
        /// </summary>
        public DataAccessLayer(IEnumMappingService _enumMappingService)
        {
            // The this qualifier is needed because the parameter shares the field's name.
            this._enumMappingService = _enumMappingService;
            _transactionManager = new TransactionManager();
            _sqliteDataManager = new SqliteDataManager(_enumMappingService);
            _readManager = new DataReadManager(_enumMappingService);
        }

        /// <summary>
        /// Inserts a measurement group and its related rows in one transaction, in this order:
        /// group, headers, details, thermal image details, preview details, photo notes, IR photo
        /// notes. A null measurement or collection is skipped. The first false result breaks its
        /// loop, every later step is guarded by the status, and the whole transaction is rolled
        /// back. Returns that status; exceptions roll back and are rethrown.
        /// </summary>
        public bool CreateMeasurement(IMeasurement measurement, IList<IMeasurementHeader> measurementHeader, IList<IMeasurementDetail> measurementDetail, IList<IThermalImageDetails> thermalImageDetails, List<IThermalImagePhotoNotes> photoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IList<IThermalImagePreviewDetails> thermalImagePreviewDetails)
        {
            // Starts as true, so a call with nothing to insert commits an empty transaction and
            // returns true.
            bool transactionCompletionStatus = true;

            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        if (measurement != null)
                        {
                            transactionCompletionStatus = _sqliteDataManager.CreateMeasurementGroup(cmd, measurement);
                        }

                        if (transactionCompletionStatus && measurementHeader != null)
                        {
                            foreach (var header in measurementHeader)
                            {
                                transactionCompletionStatus = _sqliteDataManager.CreateMeasurementHeader(cmd, header);
                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        if (transactionCompletionStatus && measurementDetail != null)
                        {
                            foreach (var item in measurementDetail)
                            {
                                transactionCompletionStatus = _sqliteDataManager.CreateMeasurementDetail(cmd, item);
                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        if (transactionCompletionStatus && thermalImageDetails != null)
                        {
                            foreach (var item in thermalImageDetails)
                            {
                                transactionCompletionStatus = _sqliteDataManager.CreateThermalImageDetail(cmd, item);
                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        if (transactionCompletionStatus && thermalImagePreviewDetails != null)
                        {
                            foreach (var item in thermalImagePreviewDetails)
                            {
                                transactionCompletionStatus = _sqliteDataManager.CreateThermalImagePreviewDetails(cmd, item);
                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        if (transactionCompletionStatus && photoNotes != null && photoNotes.Any())
                        {
                            foreach (var item in photoNotes)
                            {
                                transactionCompletionStatus = _sqliteDataManager.CreateThermalImagePhotNotes(cmd, item);

                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        if (transactionCompletionStatus && iRPhotoNotes != null && iRPhotoNotes.Any())
                        {
                            foreach (var item in iRPhotoNotes)
                            {
                                transactionCompletionStatus = _sqliteDataManager.CreateThermalImageIRPhotNotes(cmd, item);

                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        // Commit or rollback is decided once for all steps, so rows inserted
                        // before a false result are discarded as well.
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("CreateMeasurement", ex);
                    tm.RollbackTransaction();
                    throw;
                }
            }

            return transactionCompletionStatus;
        }

        /// <summary>
        /// Updates a measurement group and its related rows in one transaction, with the same step
        /// order and stop-on-false rule as CreateMeasurement. Thermal image and preview rows are
        /// updated or created depending on whether thermal image details already exist for the
        /// first measurement detail. Photo notes are replaced rather than merged.
        /// </summary>
        public bool UpdateMeasurement(IMeasurement measurement, IList<IMeasurementHeader> measurementHeaders, IList<IMeasurementDetail> measurementDetails, IList<IThermalImageDetails> thermalImageDetails, List<IThermalImagePhotoNotes> photoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IList<IThermalImagePreviewDetails> thermalImagePreviewDetails)
        {
            bool transactionCompletionStatus = true;

            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        if (measurement != null)
                        {
                            transactionCompletionStatus = _sqliteDataManager.UpdateMeasurementGroup(cmd, measurement);
                        }

                        if (transactionCompletionStatus && measurementHeaders != null)
                        {
                            foreach (var item in measurementHeaders)
                            {
                                transactionCompletionStatus = _sqliteDataManager.UpdateMeasurementHeader(cmd, item);
                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        if (transactionCompletionStatus && measurementDetails != null)
                        {
                            foreach (var item in measurementDetails)
                            {
                                transactionCompletionStatus = _sqliteDataManager.UpdateMeasurementDetail(cmd, item);
                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        // Stays false when thermalImageDetails is null. Preview details below are
                        // then created rather than updated, and the photo-note deletes are
                        // skipped.
                        var thermalImageDetailsIsExits = false;

                        if (transactionCompletionStatus && thermalImageDetails != null)
                        {
                            // Existence is read once, from the first measurement detail's id, and
                            // applies to every thermal image row. When thermalImageDetails is
                            // given, measurementDetails needs at least one entry. The check goes
                            // through the read manager rather than the open command.
                            thermalImageDetailsIsExits = _readManager.CheckThermalImageDetailsExits(measurementDetails[0].MeasDetailId);

                            foreach (var item in thermalImageDetails)
                            {
                                if (thermalImageDetailsIsExits)
                                {
                                    transactionCompletionStatus = _sqliteDataManager.UpdateThermalImageDetail(cmd, item);
                                }
                                else
                                {
                                    transactionCompletionStatus = _sqliteDataManager.CreateThermalImageDetail(cmd, item);
                                }

                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        if (transactionCompletionStatus && thermalImagePreviewDetails != null)
                        {
                            foreach (var item in thermalImagePreviewDetails)
                            {
                                if (thermalImageDetailsIsExits)
                                {
                                    transactionCompletionStatus = _sqliteDataManager.UpdateThermalImagePreviewDetails(cmd, item);
                                }
                                else
                                {
                                    transactionCompletionStatus = _sqliteDataManager.CreateThermalImagePreviewDetails(cmd, item);
                                }

                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }


                        // When existing thermal details were found, every stored photo note for
                        // that detail is deleted before the supplied notes are inserted. A null or
                        // empty photoNotes list therefore leaves that detail with no notes.
                        if (transactionCompletionStatus && thermalImageDetailsIsExits)
                        {
                            if (_readManager.CheckThermalImagePhotoNotesExits(measurementDetails[0].MeasDetailId))
                            {
                                transactionCompletionStatus = _sqliteDataManager.DeleteThermalImagePhotNotes(cmd, measurementDetails[0].MeasDetailId);
                            }
                        }

                        if (transactionCompletionStatus && photoNotes != null && photoNotes.Any())
                        {
                            foreach (var item in photoNotes)
                            {
                                transactionCompletionStatus = _sqliteDataManager.CreateThermalImagePhotNotes(cmd, item);

                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        // IR photo notes follow the same delete-then-insert replacement as photo
                        // notes.
                        if (transactionCompletionStatus && thermalImageDetailsIsExits)
                        {
                            if (_readManager.CheckThermalImageIRPhotoNotesExits(measurementDetails[0].MeasDetailId))
                            {
                                transactionCompletionStatus = _sqliteDataManager.DeleteThermalImageIRPhotNotes(cmd, measurementDetails[0].MeasDetailId);
                            }
                        }

                        if (transactionCompletionStatus && iRPhotoNotes != null && iRPhotoNotes.Any())
                        {
                            foreach (var item in iRPhotoNotes)
                            {
                                transactionCompletionStatus = _sqliteDataManager.CreateThermalImageIRPhotNotes(cmd, item);

                                if (!transactionCompletionStatus)
                                {
                                    break;
                                }
                            }
                        }

                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateMeasurement", ex);
                    tm.RollbackTransaction();
                    throw;
                }
            }

            return transactionCompletionStatus;
        }

        /// <summary>
        /// Writes new preview bytes for one detail in its own transaction and rethrows on failure.
        /// The status needs no initial value because the catch always rethrows.
        /// </summary>
        public bool UpdateMeasurementDetailPreviewById(string detailId, byte[] previewBytes)
        {
            bool transactionCompletionStatus;
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        transactionCompletionStatus = _sqliteDataManager.UpdateMeasurementDetailPreviewById(cmd, detailId, previewBytes);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateMeasurementDetailPreviewById failed", ex);
                    tm.RollbackTransaction();
                    throw;
                }
            }

            return transactionCompletionStatus;
        }

        /// <summary>
        /// Unlike the other single-row updates, an exception here is logged, rolled back and
        /// reported as false rather than rethrown.
        /// </summary>
        public bool UpdateLeakQScale(double leakQScaleAtSource, string measurementId)
        {
            bool transactionCompletionStatus;
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        transactionCompletionStatus = _sqliteDataManager.UpdateLeakQScale(cmd, leakQScaleAtSource, measurementId);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateLeakQScale failed", ex);
                    tm.RollbackTransaction();
                    transactionCompletionStatus = false;
                }
            }

            return transactionCompletionStatus;
        }

        /// <summary>
        /// Passes the new name, file path, modified date, status and upload flag for one detail to
        /// the data manager in a single transaction. Exceptions are rethrown after rollback. The
        /// status starts as false, so it is true only when the data manager reported success.
        /// </summary>
        public bool UpdateMeasurementDetailPreviewByName(string detailId, string headerId, string newName, string measfilePath, DateTime modifiedDate, LocalDataStatus dataStatusId, bool isS3uploadRequired)
        {
            bool transactionCompletionStatus = false;
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (var cmd = tm.BeginTransaction())
                    {
                        transactionCompletionStatus = _sqliteDataManager.UpdateMeasurementDetailPreviewByName(cmd, detailId, headerId, newName, measfilePath, modifiedDate, dataStatusId, isS3uploadRequired);
                        CompleteTransaction(tm, transactionCompletionStatus);
                    }
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("UpdateMeasurementDetailPreviewByName failed", ex);
                    tm.RollbackTransaction();
                    throw;
                }
            }

            return transactionCompletionStatus;
        }
    }
}
