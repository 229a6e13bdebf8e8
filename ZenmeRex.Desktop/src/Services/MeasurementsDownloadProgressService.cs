/*
 * Base class for import progress display. It holds the import service, Catel's UI visualizer
 * resolved from the default service locator, the async helper and a cancel registration. It
 * declares empty virtual hooks for setup, progress, cancel status, completion and closing, which
 * subclasses such as DownloadProgressService override. The constructor only stores these values.
 */
using System;
using System.Collections.Generic;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.ModelEntities;
using System.Threading;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Desktop.Services
{
    public class MeasurementsDownloadProgressService
    {
        #region Private

        protected readonly IImportService _importService;
        protected readonly IUIVisualizerService _uiVisualizerService;
        protected readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Set by a subclass when it registers a cancel callback; until then it holds the default
        /// value.
        /// </summary>
        protected CancellationTokenRegistration _cancellationTokenRegistration;

        protected virtual void InitDownloadProgress() { }
        protected virtual void ImportService_CancelationTaskStatus(object sender, bool isCancelable) { }
        protected virtual void CloseDownloadProgress() {}

        protected virtual void ImportService_DownloadCompleted(object sender, Dictionary<AddMeasurementFailureReason, List<string>> e)
        {
           
        }

        protected virtual void ImportService_DownloadExecuting(object sender, Tuple<int, int, string> args)
        {
        }
        #endregion

        public MeasurementsDownloadProgressService(IImportService importService, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            _importService = importService;
            _uiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();
            _asyncUtilsSingleton = asyncUtilsSingleton;
        }

        #region Public
        public virtual void EndDownloadProgress()
        {
        }
        #endregion
    }
}
