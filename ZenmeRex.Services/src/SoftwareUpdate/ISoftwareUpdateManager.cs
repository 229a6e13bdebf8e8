using ZenmeRex.ModelEntities;
using ZenmeRex.Services.SoftwareUpdate.Default;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Threading.Tasks;


namespace ZenmeRex.Services.SoftwareUpdate
{
    /// <summary>
    /// Contract for finding, downloading and installing application updates; it is IDisposable, so
    /// whoever creates an instance owns its disposal.
    /// </summary>
    public interface ISoftwareUpdateManager : IDisposable
    {
        /// <summary>
        /// Checks for new updates
        /// </summary>
        /// <returns>Update type according to checking</returns>
        UpdateType CheckForNewUpdates();

        /// <summary>
        /// Checks for slim updates
        /// </summary>
        /// <returns>Update type according to checking</returns>
        UpdateType CheckForSlimUpdates();

        /// <summary>
        /// Checks if There is a newer version then the currently installed one
        /// </summary>
        /// <returns>A task whose result is a boolean that tells if a newer version exists</returns>
        Task<bool> CheckIfNewerVersionExistsAsync();

        /// <summary>
        /// Downloads the latest version installation files
        /// </summary>
        /// <returns>A task that downloads the latest installation files</returns>
        Task DownloadLatestUpdate();

        /// <summary>
        /// Cancells the download
        /// </summary>
        /// <returns>A task that cancells the latest download</returns>
        Task CancelDownload();

        /// <summary>
        /// Starts the new version's installation process
        /// </summary>
        void StartInstalation();

        /// <summary>
        /// These properties describe the result of the most recent check, so read them only after a
        /// CheckFor call has run.
        /// </summary>
        string RequiredVersion { get; }
        string CurrentInstalledVersion();
        string Size { get; }
        string Notes { get; }
        UpdateType UpdateType { get; }
        List<string> ReleaseNotes { get; set; }
        string ReleaseNotesURL { get; set; }
        /// <summary>
        /// Release description for the slim update, exposed as a raw XML document.
        /// </summary>
        XmlDocument SlimUpdateReleaseXml { get; }

        /// <summary>
        /// Method used to update the status of the slim update
        /// </summary>
        /// <param name="slimVersion">Slim update version</param>
        /// <param name="updateStatus">Update status</param>
        /// <returns>True if the update was successful; false otherwise</returns>
        bool UpdateSlimUpdateStatusDetails(string slimVersion, SlimUpdateStatus updateStatus);

        /// <summary>
        /// Raised as the web update status changes; the progress argument defaults to 0 when a
        /// caller omits it.
        /// </summary>
        event WebUpdateStatusEvenetHandler OnWebUpdateStatusChanged;
    }
}
