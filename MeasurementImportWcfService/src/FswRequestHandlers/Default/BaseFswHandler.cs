/*
 * Stores the collaborators shared by the file-system-watcher event handlers and gives them one
 * import routine. The constructor keeps the watcher service, the failed-event list, the data
 * service and the measurement importer in protected fields that subclasses use directly.
 * ImportMeasurement sends one path through the importer, running .is3 files through
 * AsyncUtils.ExecuteOnUIThread.
 */
using System.Collections.Generic;
using ZenmeRex.MeasurementImport.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using MeasurementImportWcfService.FswRequestHandlers.Interface;
using WcfServiceHelpers.MeasurementImport.DataService.Interface;

namespace MeasurementImportWcfService.FswRequestHandlers.Default
{
    public class BaseFswHandler : IBaseFswHandler
    {
        #region Public APIs

        protected readonly IFileSystemWatcherService _fileSystemWatcherService;

        /// <summary>
        /// Passed in, not created here; the same list instance is given to every handler, so
        /// entries one handler appends are visible to the others.
        /// </summary>
        protected readonly List<IBaseFswEventEntity> _failedFswRequestEntries;

        protected readonly IMeasurementImportDataService _dataService;

        protected readonly IMeasurementImport _measurementImport;

        #endregion

        #region Private APIs

        /// <summary>
        /// Builds a new map with one empty list per failure reason on each call, so names collected
        /// during one import never carry over into the next.
        /// </summary>
        private Dictionary<AddMeasurementFailureReason, List<string>> InitMeasurementFailures()
        {
            return new Dictionary<AddMeasurementFailureReason, List<string>>
            {
                {AddMeasurementFailureReason.None, new List<string>()},
                {AddMeasurementFailureReason.ImportFailed, new List<string>()},
                {AddMeasurementFailureReason.NotPersistedInCloud, new List<string>()},
                {AddMeasurementFailureReason.AddMeasurementExceptionError, new List<string>()},
                {AddMeasurementFailureReason.InvalidPtuPath, new List<string>()}
            };
        }
        protected ImportFileResult ImportMeasurement(string fullPath, string originalName, FcCloudMeasurement fcCloudMeasurement, string userId)
        {
            var importResult = ImportFileResult.Undefined;
            var measFailureReason = InitMeasurementFailures();
            // The path is lowercased before the check, so both x.IS3 and x.is3 are imported inside
            // ExecuteOnUIThread, while every other file is imported on the calling thread;
            // importResult stays Undefined unless the importer assigns it.
            if (fullPath.ToLower().EndsWith(".is3"))
            {
                AsyncUtils.ExecuteOnUIThread(() => importResult = _measurementImport.ImportMeasurement_Ex(userId, fullPath, originalName, measFailureReason, fcCloudMeasurement));
            }
            else
            {
                importResult = _measurementImport.ImportMeasurement_Ex(userId, fullPath, originalName, measFailureReason, fcCloudMeasurement);
            }

            return importResult;
        }
        #endregion

        #region Constructor
        public BaseFswHandler(IMeasurementImport measImport, IFileSystemWatcherService fileSystemWatcherService, List<IBaseFswEventEntity> failedFswRequestEntries, IMeasurementImportDataService dataService)
        {
            _fileSystemWatcherService = fileSystemWatcherService;
            _failedFswRequestEntries = failedFswRequestEntries;
            _dataService = dataService;
            _measurementImport = measImport;
        }

        #endregion
    }
}
