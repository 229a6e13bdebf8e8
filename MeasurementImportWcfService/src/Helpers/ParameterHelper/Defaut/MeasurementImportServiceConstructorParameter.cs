/*
 * Builds and holds the object graph of the measurement import service. The constructor creates
 * each collaborator once and hands the same instances to the three event handlers, so the rename,
 * add and delete handlers share one data service, one watcher service with its FswAddRenameList,
 * one importer and one failed-event list. Order matters: the handlers are created last, after
 * every object they take.
 */
using System.Collections.Generic;
using MeasurementImportWcfService.AssetClient;
using MeasurementImportWcfService.FileSystemMonitor.Default;
using MeasurementImportWcfService.FileSystemMonitor.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using ZenmeRex.MeasurementImport;
using ZenmeRex.MeasurementImport.Default;
using MeasurementImportWcfService.Helpers.ParameterHelper.Interface;
using MeasurementImportWcfService.Helpers.Utils.FileUtils.Default;
using MeasurementImportWcfService.Helpers.Utils.FileUtils.Interface;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using ZenmeRex.Utils;
using MeasurementImportWcfService.FswRequestHandlers.Default;
using WcfServiceHelpers.MeasurementImport.DataService.Default;
using WcfServiceHelpers.MeasurementImport.DataService.Interface;
using AssetWcfService;
using AssetWcfService.Default;
using ZenmeRex.MeasurementImport.Interface;
using ZenmeRex.Utils.Interface;
using MeasurementImportWcfService.FswRequestHandlers.Interface;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;

namespace MeasurementImportWcfService.Helpers.ParameterHelper.Defaut
{
    public class MeasurementImportServiceConstructorParameter : IMeasurementImportServiceConstructorParameter
    {
        #region Constructor

        public MeasurementImportServiceConstructorParameter()
        {
            MeasurementImportDataService = new MeasurementImportDataService();
            // The watcher wrapper watches the path returned by
            // FileUtils.GetSelmetraUserFolderPath; the wrapper, the watcher service and the
            // importer all use the FileUtilInstance singleton.
            FileSystemWatcherWrapper = new FileSystemWatcherWrapper(FileUtils.GetSelmetraUserFolderPath(string.Empty), FileUtilInstance.Instance);
            FileSystemWatcherService = new FileSystemWatcherService(MeasurementImportDataService, FileSystemWatcherWrapper, FileUtilInstance.Instance);
            IThreadSleeper threadSleeper = new ThreadSleeper();
            MeasurementImport = new MeasurementImport(FileUtilInstance.Instance, IsiImageWrapper.Instance, threadSleeper);
            AsyncUtilSingleton = AsyncUtilsSingleton.Instance;
            // One list for all three handlers, so events that any handler fails to process collect
            // here.
            FailedFswEntries = new List<IBaseFswEventEntity>();
            AssetDbService = new AssetDbService();            
            MeasurementDelete = new MeasurementDelete();
            MeasurementRename = new MeasurementRename();
            MeasurementImportServiceFileUtil = new MeasurementImportServiceFileUtil();
            // Each handler keeps the references passed here, so assigning a property later through
            // its public setter does not change the objects that handler uses.
            FswRenameHandler = new FswRenameHandler(MeasurementRename, MeasurementImport, FileSystemWatcherService, FailedFswEntries, MeasurementImportDataService);
            // Constructing FswAddHandler also starts creating its asset service client on a
            // background task.
            FswAddHandler = new FswAddHandler(MeasurementImport, FileSystemWatcherService, FailedFswEntries, AssetDbService, MeasurementImportDataService);
            FswDeleteHandler = new FswDeleteHandler(MeasurementImport, MeasurementDelete, FileSystemWatcherService, FailedFswEntries, MeasurementImportDataService);
        }

        #endregion

        #region Public APIs

        public IMeasurementImport MeasurementImport { get; set; }
        public IAsyncUtilsSingleton AsyncUtilSingleton { get; set; }
        public IMeasurementImportDataService MeasurementImportDataService { get; set; }
        public IMeasurementDelete MeasurementDelete { get; set; }
        public IFileSystemWatcherService FileSystemWatcherService { get; set; }
        public IFswAddHandler FswAddHandler { get; set; }
        public IFswRenameHandler FswRenameHandler { get; set; }
        public IFswDeleteHandler FswDeleteHandler { get; set; }
        public List<IBaseFswEventEntity> FailedFswEntries { get; set; }
        public IMeasurementRename MeasurementRename { get; set; }
        public IMeasurementImportServiceFileUtil MeasurementImportServiceFileUtil { get; set; }
        public IAssetDbService AssetDbService { get; set; }

        public IFileSystemWatcherWrapper FileSystemWatcherWrapper { get; set; }

        #endregion
    }
}
