using System;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.Settings
{
    /// <summary>
    /// Stores application and user settings and raises events when they change.
    /// </summary>
    public interface ISettingsManager
    {
        string LoggedUser { get; set; }

        string Token { get; set; }

        string Password { get; set; }

        string MeasurementsFolder { get; set; }

        string GetSettingsFolderPath();

        string AutomaticUpdateInterval { get; set; }

        DateTime LastAutomaticUpdate { get; set; }

        string LastKnownUpdate { get; set; }

        long LastLaunchTime { get; set; }

        /// <summary>
        /// Compares the last update time against the update interval to decide whether an update is
        /// due.
        /// </summary>
        bool IsAutomaticUpdateRequired();

        TemparatureUnit SpecifiedTemparatureUnit { get; set; }

        /// <summary>
        /// Gets or sets the specified length unit.
        /// </summary>
        /// <value>
        /// The specified length unit.
        /// </value>
        LengthUnit SpecifiedLengthUnit { get; set; }

        /// <summary>
        /// Returns the settings string saved for that user.
        /// </summary>
        string ReadUserSettings(string userId);

        /// <summary>
        /// Overwrites the user's settings with the given value.
        /// </summary>
        void WriteUserSettings(string userId, string value);

        void ClearUserCache();

        /// <summary>
        /// Builds the measurements folder path from the given documents folder.
        /// </summary>
        string GetMeasurementFolderPath(string documentFolderPath);

		string RetrieveUsersLogged();

        /// <summary>
        /// The parameter holds user ids as a single string.
        /// </summary>
        void UpdateLoginUser(string userIds);

        /// <summary>
        /// Notification on Every Update in settings Happnes in SettingsManager
        /// </summary>
        /// <value>when settings is changed updates the subscribers</value>
        event Delegates.SettingsChanged SettingsChangedEvent;

        /// <summary>
        /// Occurs when [length unit settings changed event].
        /// </summary>
        event Delegates.SettingsChanged LengthUnitSettingsChangedEvent;
    }
}
