using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace ZenmeRex.Desktop.Services
{
    /// <summary>
    /// Defines the <see cref="IImportService" />.
    /// </summary>
    public interface IImportService
    {
        #region Public

        /// <summary>
        /// Gets a value indicating whether this instance is downloading.
        /// </summary>
        bool IsDownloading
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether [download cancelled].
        /// </summary>
        bool DownloadCancelled
        {
            get;
        }

        /// <summary>
        /// The DownloadFromTool.
        /// </summary>
        /// <param name="tool">The tool<see cref="ITool"/>.</param>
        /// <param name="files">The files<see cref="IEnumerable{IToolFile}"/>.</param>
        /// <param name="checkDuplicateMeasurement">The checkDuplicateMeasurement<see cref="bool"/>.</param>
        /// <param name="localDrive">The localDrive<see cref="bool"/>.</param>
        /// <param name="downloadLocation">The downloadLocation<see cref="string"/>.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        Task DownloadFromTool(ITool tool, IEnumerable<IToolFile> files, bool checkDuplicateMeasurement = false, bool localDrive = false, string downloadLocation = "");

        /// <summary>
        /// The DownloadFromToolToLocalDrive.
        /// </summary>
        /// <param name="tool">The tool<see cref="ITool"/>.</param>
        /// <param name="files">The files<see cref="IList{IToolFile}"/>.</param>
        /// <param name="downloadLocation">The downloadLocation<see cref="string"/>.</param>
        /// <returns>The <see cref="Task{IList{IToolFile}}"/>.</returns>
        Task<IList<IToolFile>> DownloadFromToolToLocalDrive(ITool tool, IList<IToolFile> files, string downloadLocation);

        /// <summary>
        /// The DeleteFromTool.
        /// </summary>
        /// <param name="tool">The tool<see cref="ITool"/>.</param>
        /// <param name="files">The files<see cref="IEnumerable{IToolFile}"/>.</param>
        /// <param name="skipConfirmationDialog">The skipConfirmationDialog<see cref="bool"/>.</param>
        /// <param name="location">The location<see cref="string"/>.</param>
        /// <param name="zenmeRex">The zenmeRex<see cref="bool"/>.</param>
        /// <param name="localDrive">The localDrive<see cref="bool"/>.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        Task DeleteFromTool(ITool tool, IEnumerable<IToolFile> files, bool skipConfirmationDialog = false, string location = "", bool zenmeRex = false, bool localDrive = false);

        /// <summary>
        /// The ImportFiles.
        /// </summary>
        /// <param name="files">The files<see cref="IEnumerable{string}"/>.</param>
        void ImportFiles(IEnumerable<string> files);

        /// <summary>
        /// The CancelDownload.
        /// </summary>
        void CancelDownload();

        /// <summary>
        /// Defines the DownloadExecuting.
        /// </summary>
        event EventHandler<Tuple<int, int, string>> DownloadExecuting;

        /// <summary>
        /// Defines the DownloadCompleted.
        /// </summary>
        event EventHandler<Dictionary<AddMeasurementFailureReason, List<string>>> DownloadCompleted;

        /// <summary>
        /// Gets or Sets the NewFiles.
        /// </summary>
        List<IToolFile> NewFiles
        {
            get; set;
        }

        /// <summary>
        /// Gets or Sets a value indicating whether DownloadSuccess.
        /// </summary>
        bool DownloadSuccess
        {
            get; set;
        }

        /// <summary>
        /// The ImportLiveData.
        /// </summary>
        /// <param name="tool">The tool<see cref="ITool"/>.</param>
        /// <param name="cancellationTokenSource">The cancellationTokenSource<see cref="CancellationTokenSource"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        string ImportLiveData(ITool tool, CancellationTokenSource cancellationTokenSource);
        #endregion

        /// <summary>
        /// Gets a value indicating whether IsNewAssetsCreated.
        /// </summary>
        bool IsNewAssetsCreated { get; }

        /// <summary>
        /// Reports whether cancelling a task succeeded.
        /// </summary>
        event EventHandler<bool> CancelationTaskStatus;


        void AssignDownloadedMesurementToAssets();

        int NewAssetsCount { get; }
        int RecordsWritten { get; }
    }
}
