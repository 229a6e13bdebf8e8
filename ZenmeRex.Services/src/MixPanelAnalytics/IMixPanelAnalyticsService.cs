using System;
using System.Collections.Generic;

namespace ZenmeRex.Services.MixPanelAnalytics
{
    /// <summary>
    /// Builds the property sets that are sent to Mixpanel analytics. Dispose the service when done.
    /// </summary>
    public interface IMixPanelAnalyticsService : IDisposable
    {
        /// <summary>
        /// Gets the product information.
        /// </summary>
        /// <returns>Collection of Product Information</returns>
        Dictionary<string, object> GetProductInformation();

        /// <summary>
        /// Initiates update for API token.
        /// </summary>
        void UpdateApiToken();

        /// <summary>
        /// Gets the API token.
        /// </summary>
        string ApiToken { get; }

        /// <summary>
        /// Gets the tools information.
        /// </summary>
        /// <param name="toolNames">The tools.</param>
        /// <returns>Collection of Tool Information</returns>
        Dictionary<string, object> GetToolsInformation(List<Tuple<string, string>> toolNames);

        /// <summary>
        /// Gets the super set information.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, object> GetSuperSetInformation(bool errorStatus = false);

        /// <summary>
        /// Gets the measurement information.
        /// </summary>
        /// <returns>Collection of Measurement Information</returns>
        Dictionary<string, object> GetMeasurementInformation(bool isNotesAdded, bool isVoiceAdded = false);

        /// <summary>
        /// Gets the asset information.
        /// </summary>
        /// <returns>Collection of Asset Information</returns>
        Dictionary<string, object> GetAssetInformation(string assetId);

        /// <summary>
        /// Gets the coachmark information.
        /// </summary>
        /// <param name="name">The name of the tips. <see cref="System.Windows.Controls.ToolTip.ToolTip"/></param>
        /// <param name="displayCount">The number of times you uses the specified type of tips.</param>
        /// <returns></returns>
        Dictionary<string, object> GetCoachmarkInformation(string name, int displayCount);

        /// <summary>
        /// Gets the report information.
        /// </summary>
        /// <param name="reportType">Report Type supported by FCA. IS2 | HTML | CSV | EXCEL | PDF</param>
        /// <returns></returns>
        Dictionary<string, object> GetReportInformation(string reportType, DateTime? creationTime = null,params string[] reportName );
    }
}
