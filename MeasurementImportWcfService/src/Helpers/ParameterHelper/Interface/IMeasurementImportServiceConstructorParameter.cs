/*
 * Property bag of dependencies for the import service, so a single argument supplies all of them:
 * the measurement import, delete and rename objects, the data and asset database services, the
 * async and file utilities, the watcher service and wrapper, and the add, rename and delete
 * handlers. It declares only settable properties, so whoever fills it decides which instances are
 * shared, for example whether the watcher service was built on the same wrapper.
 */
using AssetWcfService;
using ZenmeRex.MeasurementImport.Interface;
using ZenmeRex.Utils.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using MeasurementImportWcfService.FswRequestHandlers.Interface;
using MeasurementImportWcfService.Helpers.Utils.FileUtils.Interface;
using System.Collections.Generic;
using WcfServiceHelpers.MeasurementImport.DataService.Interface;

namespace MeasurementImportWcfService.Helpers.ParameterHelper.Interface
{
    public interface IMeasurementImportServiceConstructorParameter
    {
        IMeasurementImport MeasurementImport { get; set; }
        IAsyncUtilsSingleton AsyncUtilSingleton { get; set; }
        IMeasurementImportDataService MeasurementImportDataService { get; set; }
        IMeasurementDelete MeasurementDelete { get; set; }
        IFileSystemWatcherService FileSystemWatcherService { get; set; }
        IFswAddHandler FswAddHandler{ get; set; }
        IFswRenameHandler FswRenameHandler { get; set; }
        IFswDeleteHandler FswDeleteHandler { get; set; }
        /// <summary>
        /// Shared list of watcher entities that failed processing.
        /// </summary>
        List<IBaseFswEventEntity> FailedFswEntries { get; set; }
        IMeasurementRename MeasurementRename { get; set; }
        IMeasurementImportServiceFileUtil MeasurementImportServiceFileUtil { get; set; }
        IAssetDbService AssetDbService { get; set; }
        IFileSystemWatcherWrapper FileSystemWatcherWrapper { get; set; }
    }
}
