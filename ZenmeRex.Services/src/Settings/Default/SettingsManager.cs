/*
 * Reads and writes named string settings through a data access layer. Values that are read are
 * kept in an in-memory cache, and each entry expires one day after it is stored. Typed properties
 * convert to and from those strings; for example, the last automatic update time round-trips
 * through invariant-culture text, and IsAutomaticUpdateRequired combines that time with the chosen
 * interval. The two unit properties live only in fields and raise their change events only when
 * the value really changes. Per-user settings use one cache entry tagged with the user id, which
 * WriteUserSettings fills and ClearUserCache drops.
 */
using Catel.Data;
using Catel.IoC;
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;

namespace ZenmeRex.Services.Settings.Default
{
    public class SettingsManager : ISettingsManager
    {
        /// <summary>
        /// Single cache slot for per-user settings; it holds a user id and value pair, so only the
        /// most recently written user is cached at a time.
        /// </summary>
        private const string UserSettingsCacheKey = "UserSettings";

        /// <summary>
        /// Raised only by the temperature unit setter; length unit changes go through
        /// LengthUnitSettingsChangedEvent instead.
        /// </summary>
        public event Delegates.SettingsChanged SettingsChangedEvent;
        public event Delegates.SettingsChanged LengthUnitSettingsChangedEvent;

        public string LoggedUser
        {
            get => ReadSetting(nameof(LoggedUser), null);
            set => WriteSetting(nameof(LoggedUser), value);
        }

        public string Token
        {
            get => ReadSetting(nameof(Token), null);
            set => WriteSetting(nameof(Token), value);
        }

        public string Password
        {
            // When no password has been stored, ReadSetting yields null and that null is passed to
            // Unprotect.
            get => SecurityUtils.Instance.Unprotect(ReadSetting(nameof(Password), null), "", false);
            set
            {
                // The same protected value is stored under two keys, Password and ServicePassword;
                // only the Password key is read back by the getter.
                WriteSetting(nameof(Password), SecurityUtils.Instance.Protect(value, string.Empty, true));
                WriteSetting("Service" + nameof(Password), SecurityUtils.Instance.Protect(value, string.Empty, true));
            }
        }

        public string MeasurementsFolder
        {
            get
            {
                string documentFolderPath = string.Empty;
                // The default root depends on the mode: FileUtils.DocumentPath when running as a
                // service, otherwise the user's Personal folder. A stored MeasurementsFolder value
                // overrides the combined default.
                if (ZenmeRex.Utils.FileUtils.IsService)
                {
                    documentFolderPath = FileUtils.DocumentPath;
                }
                else
                {
                    documentFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                var measurementPath = System.IO.Path.Combine(documentFolderPath, "ZenmeRex");
                var result = ReadSetting(nameof(MeasurementsFolder), measurementPath);
                // The folder is created on every read, so callers can write into the returned path
                // directly.
                FileUtils.CreateDirectory(result);
                return result;
            }
            set => WriteSetting(nameof(MeasurementsFolder), value);
        }

        public string AutomaticUpdateInterval
        {
            get
            {
                return ReadSetting(nameof(AutomaticUpdateInterval), "Daily");
            }
            set => WriteSetting(nameof(AutomaticUpdateInterval), value);
        }

        public DateTime LastAutomaticUpdate
        {
            // With nothing stored, the default is DateTime.MinValue formatted and reparsed with
            // the invariant culture, which IsAutomaticUpdateRequired treats as never updated.
            // Invariant formatting keeps whole seconds only, so a stored 10:15:30.750 reads back
            // as 10:15:30.
            get => DateTime.Parse(ReadSetting(nameof(LastAutomaticUpdate), DateTime.MinValue.ToString(System.Globalization.CultureInfo.InvariantCulture)), System.Globalization.CultureInfo.InvariantCulture);
            set => WriteSetting(nameof(LastAutomaticUpdate), value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private TemparatureUnit _specifiedTemparatureUnit;

        public TemparatureUnit SpecifiedTemparatureUnit
        {
            get => _specifiedTemparatureUnit;

            set
            {
                // This value is held in memory only and never passed to WriteSetting; the event
                // fires only when the value actually changes.
                if (_specifiedTemparatureUnit != value)
                {
                    _specifiedTemparatureUnit = value;
                    SettingsChangedEvent?.Invoke();
                }
            }
        }

        private LengthUnit _specifiedLengthUnit;

        public LengthUnit SpecifiedLengthUnit
        {
            get => _specifiedLengthUnit;

            set
            {
                // Same change check as the temperature unit, but it notifies
                // LengthUnitSettingsChangedEvent.
                if (_specifiedLengthUnit != value)
                {
                    _specifiedLengthUnit = value;
                    LengthUnitSettingsChangedEvent?.Invoke();
                }
            }
        }

        public string LastKnownUpdate
        {
            get => ReadSetting(nameof(LastKnownUpdate), "");
            set => WriteSetting(nameof(LastKnownUpdate), value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public long LastLaunchTime
        {
            // A missing value reads as 0.
            get => long.Parse(ReadSetting(nameof(LastLaunchTime), "0"));
            set => WriteSetting(nameof(LastLaunchTime), value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private readonly IDataAccessLayer _dataAccessLayer;

        private readonly MemoryCache _cache = new MemoryCache("Selmetra");

        /// <summary>
        /// Resolves the database access factory from the service locator once; the resulting data
        /// access layer serves every read and write of this instance.
        /// </summary>
        public SettingsManager()
        {
            var dataAccessLabel = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = dataAccessLabel.GetDataAccessLayer<IDataAccessLayer>();
        }

        public bool IsAutomaticUpdateRequired()
        {
            var lastUpdate = LastAutomaticUpdate;
            // MinValue is what LastAutomaticUpdate returns when no time was stored, so a first run
            // always requires an update.
            if (lastUpdate == DateTime.MinValue)
            {
                return true;
            }

            // Elapsed time is measured against DateTime.UtcNow. Example: with Weekly and a last
            // update on Monday at 08:00, no update is required until the next Monday at 08:00.
            // Unrecognised interval text falls back to the daily rule, and EveryTime always
            // requires an update.
            switch (AutomaticUpdateInterval)
            {
                case "Daily":
                    if (DateTime.UtcNow < lastUpdate.AddDays(1))
                    {
                        return false;
                    }
                    break;
                case "Weekly":
                    if (DateTime.UtcNow < lastUpdate.AddDays(7))
                    {
                        return false;
                    }
                    break;
                case "Monthly":
                    if (DateTime.UtcNow < lastUpdate.AddMonths(1))
                    {
                        return false;
                    }
                    break;
                case "EveryTime":
                    return true;
                default:
                    if (DateTime.UtcNow < lastUpdate.AddDays(1))
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        public string GetSettingsFolderPath()
        {
            // The settings folder sits under the roaming ApplicationData folder and is created
            // when missing.
            var myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var settingsPath = System.IO.Path.Combine(myDocumentsPath, "Selmetra", "ZenmeRex");
            if (!System.IO.Directory.Exists(settingsPath))
            {
                System.IO.Directory.CreateDirectory(settingsPath);
            }
            return settingsPath;
        }

        private string ReadSetting(string key, string defaultValue)
        {
            // A cache hit returns immediately; an entry that is not a string counts as a miss.
            var settingValueRaw = _cache.Get(key) as string;
            if (settingValueRaw == null)
            {
                // Only values the data layer reports as found are cached. A missing key returns
                // defaultValue without caching it, so every such read queries the data layer
                // again.
                if (_dataAccessLayer.ReadSetting(key, out settingValueRaw))
                {
                    try
                    {
                        _cache.Set(key, settingValueRaw, GetCachePolicy());
                    }
                    catch(Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("ReadSetting Method: Token null", ex);
                    }
                }
                else
                {
                    settingValueRaw = defaultValue;
                }
            }
            return settingValueRaw;
        }

        public string GetMeasurementFolderPath(string documentFolderPath)
        {
            // Same lookup as the MeasurementsFolder getter, but the caller supplies the default;
            // the resulting folder is created before returning.
            var result = ReadSetting(nameof(MeasurementsFolder), documentFolderPath);
            FileUtils.CreateDirectory(result);
            return result;
        }

        private void WriteSetting(string key, string value)
        {
            // The cache is updated only after the data layer confirms the write. On failure the
            // cache keeps whatever it held, and reads return that until it expires.
            if (_dataAccessLayer.WriteSetting(key, value))
            {
                _cache.Set(key, value, GetCachePolicy());
            }
        }

        public string ReadUserSettings(string userId)
        {
            // One cache key serves all users; a cached value is returned only for the userId it
            // was written for.
            var cachedEntry = _cache.Get(UserSettingsCacheKey) as Tuple<string, string>;
            var valueFromCache = cachedEntry != null && cachedEntry.Item1 == userId ? cachedEntry.Item2 : null;
            // An empty cached value is treated like a miss and reloaded from the data layer. A
            // value read here is not put into the cache; only WriteUserSettings fills it.
            if (string.IsNullOrEmpty(valueFromCache))
            {
                _dataAccessLayer.GetUserSettings(userId, out valueFromCache);
            }
            return valueFromCache;
        }

        public void WriteUserSettings(string userId, string value)
        {
            if (_dataAccessLayer.UpdateUserSettings(userId, value))
            {
                // This replaces any cached entry belonging to another user.
                _cache.Set(UserSettingsCacheKey, Tuple.Create(userId, value), GetCachePolicy());
            }
        }

        public void ClearUserCache()
        {
            // Drops the per-user entry so the next ReadUserSettings call goes to the data layer.
            _cache.Remove(UserSettingsCacheKey);
        }

        private CacheItemPolicy GetCachePolicy()
        {
            // A new policy is built per entry, so each item expires one day, in local time, after
            // it was stored.
            return new CacheItemPolicy()
            {
                AbsoluteExpiration = DateTime.Now.AddDays(1)
            };
        }

        public string RetrieveUsersLogged()
        {
            // Reads the UsersLogged key through the cache, defaulting to an empty string.
            return ReadSetting( "UsersLogged","");
        }

        public void UpdateLoginUser(string userIds)
        {
            // Goes straight to the data layer and does not touch the cache that
            // RetrieveUsersLogged reads from.
            _dataAccessLayer.UpdateUserLogged( userIds);
        }

    }
}
