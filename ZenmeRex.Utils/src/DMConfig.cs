using System;
using System.Collections.Generic;

namespace ZenmeRex.Utils
{
    /// <summary>
    /// To hold the DM Configuration data
    /// </summary>
    [Serializable]
    public class DMConfig
    {
        /// <summary>
        /// IsCompletedForCurrentUser
        /// </summary>
        public bool IsCompletedForCurrentUser { get; set; } = false;

        /// <summary>
        /// To hold the configuration data for each user whichever logged in
        /// </summary>
        public List<WindowsUserInfo> WindowsUserInfoList { get; set; }
    }

    /// <summary>
    /// Thsi class will hold the information for specific user who logged in on the machine.
    /// </summary>
    public class WindowsUserInfo
    {
        /// <summary>
        /// DM Installation paths
        /// </summary>
        public string FcDataPath { get; set; }

        /// <summary>
        /// DashboardVersion
        /// </summary>
        public int DMVersion { get; set; } = 0;

        /// <summary>
        /// Retry Count
        /// </summary>
        public int RetryCount { get; set; } = 0;

        /// <summary>
        /// Holds failed measurements ids
        /// </summary>
        public IList<string> FailedMeas { get; set; }
    }

}
