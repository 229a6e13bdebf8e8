/*
 * Keeps per-user preferences, the last sort type and the last tab, in memory and writes them
 * through the settings manager. The constructor loads the current user's stored text once and
 * deserializes it, or starts from defaults when nothing is stored. Every setter then serializes
 * the whole settings object and writes it back immediately.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using Catel;

namespace ZenmeRex.Desktop.Services.Default
{
    public class UserSettingsManager : IUserSettingsManager
    {
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        private readonly ISettingsManager _settingsManager;
        private readonly UserSettings _userSettings;

        #region Constructors
        
        public UserSettingsManager(IApplicationAuthenticationProvider authProvider, ISettingsManager settingsManager)
        {
            Argument.IsNotNull(() => authProvider);
            Argument.IsNotNull(() => settingsManager);

            _authenticationProvider = authProvider;
            _settingsManager = settingsManager;

            //Get the actual user settings.
            var settingsJson = _settingsManager.ReadUserSettings(_authenticationProvider.CurrentUser.UserId);
            // A null result from ReadUserSettings means no saved settings, so a fresh UserSettings
            // with its default values is used.
            _userSettings = settingsJson != null ? SerializationUtils.Deserialize<UserSettings>(settingsJson) : new UserSettings();
        }

        #endregion

        #region IUserSettingsManager implementation

        public SortType UserLastSortType 
        {
            get => _userSettings.UserLastSortType;
            set
            {
                _userSettings.UserLastSortType = value;
                // Each set writes at once under the user id current at that moment, while the
                // values come from the object loaded in the constructor.
                UpdateUserSetting(_authenticationProvider.CurrentUser.UserId);
            }
        }
        
        public AppTab UserLastTab 
        {
            get => _userSettings.UserLastTab;
            set
            {
                _userSettings.UserLastTab = value;
                UpdateUserSetting(_authenticationProvider.CurrentUser.UserId);
            }
        }
        #endregion

        #region Helpers

        private void UpdateUserSetting(string userId)
        {
            //Serialize
            var serializedObject = SerializationUtils.Serialize(_userSettings);

            //Update config file.
            _settingsManager.WriteUserSettings(userId, serializedObject);
        }

        #endregion
    }
}
