/*
 * Sends analytics events to a backend and uploads logs cached in the "OfflineLogs" table in
 * batches. LogAsync runs on a background task and drops events whose "$email" ends with a blocked
 * domain. Other events are serialized to JSON and passed, with a Unix-seconds timestamp, to the
 * instance the type resolver returns for the log type; an identify record follows when the needed
 * properties exist. SyncPending splits cached rows at a cutoff four days back, sending rows above
 * it through Log and the rest through LogOld. Each batch is deleted once its send returns without
 * InvalidOperationException.
 */
using Catel.IoC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.Utils;
using Newtonsoft.Json;
using static ZenmeRex.DAL.Data.Default.DataManagerUtils;

namespace ZenmeRex.Services.Analytics.Default
{
    public class MixPanelAnalyticsManager : IAnalyticsSync, IMixPanelAnalytics
    {
        /// <summary>
        /// Row limit handed to FetchLimit, so each upload sends at most 49 cached rows as one JSON
        /// array.
        /// </summary>
        private const int MAX_FEED_ALLOWED_IN_MIXPANEL = 49;
        /// <summary>
        /// Negative because SyncPending passes it to AddDays, which moves the cutoff four days into
        /// the past.
        /// </summary>
        private const int MAX_CACHE_DAYS = -4;
        private const string TIME = "time";
        private readonly INetworkInterface _networkInterface;
        private readonly IDataAccessLayer _dataAccessLayer;
        private readonly IAnalyticIdentify _identity;
        private readonly IAnalyticsTypeResolver _typeResolver;
        private readonly String[] BLOCKED_EMAILS = { "maker.example", "yopmail.com" };
        private readonly string API_TOKEN = "MIXPANEL_DEFAULT_TOKEN";
        public MixPanelAnalyticsManager()
        {
            // Replaces the field initializer value; API_TOKEN is read only as the token argument
            // to LogOld.
            API_TOKEN = "MIXPANEL_API_TOKEN";
            // All dependencies come from the Catel service locator, so they must be registered
            // before construction; the factory is resolved first because the data access layer
            // comes from it.
            var dbManager = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _typeResolver = this.GetServiceLocator().ResolveType<IAnalyticsTypeResolver>();
            _dataAccessLayer = dbManager.GetDataAccessLayer<IDataAccessLayer>();
            _networkInterface = this.GetServiceLocator().ResolveType<INetworkInterface>();
            _identity = this.GetServiceLocator().ResolveType<IAnalyticIdentify>();
        }

        /// <summary>
        /// A null logTrack does nothing, and any exception inside is logged rather than faulting
        /// the returned task.
        /// </summary>
        public Task LogAsync(LogTypes logType, LogTrack logTrack)
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                if (logTrack != null)
                {
                    try
                    {
                        // Blocked-domain events are dropped silently: no Log, no Identify.
                        var isDev = IsDevLog(logTrack.Properties);
                        if (!isDev)
                        {
                            string data = GetSerializedString(logTrack);

                            var ticks = GetUnixLongTicks(logTrack);
                            var instance = GetInstance(logType);
                            // If the resolver returns null, no event and no identify record are
                            // sent.
                            instance?.Log(data, ticks);

                            // Null when any required property is missing, so identify is skipped
                            // for anonymous events.
                            var identityLog = GetIdentityLog(logTrack);
                            if (identityLog != null)
                            {
                                data = GetSerializedString(identityLog);
                                instance?.Identify(data);
                            }
                        }
                       
                    }
                    catch (Exception e)
                    {
                        ZenmeRexLogger.Logger.LogException("LogAsync", e);
                    }
                }
            });
        }

        private bool IsDevLog(Dictionary<string, object> properties)
        {
            var isDev = false;
            if (properties != null && properties.ContainsKey("$email"))
            {
                string email = (string)properties["$email"];
                if (email != null && !string.IsNullOrEmpty(email))
                {
                    foreach (var blockedEmail in BLOCKED_EMAILS)
                    {
                        if (email.EndsWith(blockedEmail))
                        {
                            isDev = true;
                            break;
                        }
                    }
                }
            }

            return isDev;
        }

        /// <summary>
        /// Needs "token", "distinct_id", "$first_name", "$email" and "User ID"; a missing key or a
        /// non-string "User ID" throws and the method returns null. "User ID" becomes both UserId
        /// and AnonymousId.
        /// </summary>
        private IdentityLog GetIdentityLog(LogTrack logTrack)
        {
            IdentityLog log = null;
            try
            {
                var dictionary = new Dictionary<string, object>();
                log = new IdentityLog();
                dictionary.Add("token", logTrack.Properties["token"]);
                dictionary.Add("distinct_id", logTrack.Properties["distinct_id"]);
                dictionary.Add("name", logTrack.Properties["$first_name"]);
                dictionary.Add("email", logTrack.Properties["$email"]);
                log.UserId = log.AnonymousId = (string)logTrack.Properties["User ID"];
                log.Properties = dictionary;
            }
            catch (Exception )
            {
                log = null;
            }

            return log;
        }

        /// <summary>
        /// Defaults to the current time in whole seconds since the Unix epoch. A "time" property
        /// replaces it only if it unboxes as long; a boxed int such as 42 throws on unboxing and
        /// the current time is kept.
        /// </summary>
        private long GetUnixLongTicks(LogTrack logTrack)
        {
            long ticks = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            if (logTrack != null && logTrack.Properties != null && logTrack.Properties.ContainsKey(TIME))
            {
                try
                {
                    ticks = (long)logTrack.Properties[TIME];
                }
                catch (Exception e)
                {
                    ticks = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                }
            }

            return ticks;
        }

        /// <summary>
        /// Returns an empty string for null input or when serialization throws, so callers always
        /// get a non-null string.
        /// </summary>
        private string GetSerializedString(object logTrack)
        {
            var data = "";
            if (logTrack != null)
            {
                try
                {
                    data = JsonConvert.SerializeObject(logTrack);
                }
                catch (Exception e)
                {
                    data = "";
                }
            }

            return data;
        }

        /// <summary>
        /// Returns true only when both passes finish; any exception not handled lower down is
        /// logged and yields false. Newer rows are sent before older ones.
        /// </summary>
        public Task<bool> SyncPending()
        {
            return AsyncUtils.ExecuteAsync<bool>(() =>
            {
                try
                {
                    // Cutoff in Unix seconds, four days before now; both passes filter LogDate
                    // against it with opposite operators.
                    var ticks = (long)DateTime.UtcNow.AddDays(MAX_CACHE_DAYS).Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                    var dictionary = GetWhereClauseDictionary(ticks);
                    UploadLatestOfflineLogs(ticks, dictionary);
                    UploadOlderOfflineLogs(ticks, dictionary);
                    return true;
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(SyncPending), e);
                    return false;
                }
            });
        }

        /// <summary>
        /// Repeats batches until no matching rows remain or a batch reports failure; re-counting
        /// after each delete is what moves the loop forward.
        /// </summary>
        private void UploadOlderOfflineLogs(long ticks, Dictionary<string, object> dictionary)
        {
            var count = _dataAccessLayer.GetCount("OfflineLogs", dictionary, " <= ");
            if (count > 0)
            {
                do
                {
                    var isSuccess = UploadAndDeleteOlderOnSuccess(ticks, dictionary);
                    if (!isSuccess)
                    {
                        break;
                    }
                    count = _dataAccessLayer.GetCount("OfflineLogs", dictionary, " <= ");
                } while (count > 0);
            }
        }

        /// <summary>
        /// Same loop as the older pass, but for rows above the cutoff, sent through
        /// UploadAndDeleteOnSuccess.
        /// </summary>
        private void UploadLatestOfflineLogs(long ticks, Dictionary<string, object> dictionary)
        {
            var count = _dataAccessLayer.GetCount("OfflineLogs", dictionary, " > ");
            if (count > 0)
            {
                do
                {
                    var isSuccess = UploadAndDeleteOnSuccess(ticks, dictionary);
                    if (!isSuccess)
                    {
                        break;
                    }
                    count = _dataAccessLayer.GetCount("OfflineLogs", dictionary, " > ");
                } while (count > 0);
            }
        }

        /// <summary>
        /// Reads up to 49 rows above the cutoff, joins their stored JSON into one array and sends
        /// it as a single Log call.
        /// </summary>
        private bool UploadAndDeleteOnSuccess(long ticks, Dictionary<string, object> dictionary)
        {
            var isSuccess = true;
            var listOfData = new List<TempData>();

            _dataAccessLayer.FetchLimit("OfflineLogs", dictionary,
                (db) =>
                {
                    while (db.Read())
                    {
                        var item = ReadData(db);
                        if (item != null)
                        {
                            listOfData.Add(item);
                        }
                    }
                }, " > ", MAX_FEED_ALLOWED_IN_MIXPANEL);

            //Make log feed string
            var builder = new StringBuilder();
            builder.Append("[");
            foreach (var item in listOfData)
            {
                builder.Append(item.Data);
                builder.Append(",");
            }

            // Drops the trailing comma: items "{a}" and "{b}" give "[{a},{b}]".
            builder.Remove(builder.Length - 1, 1);
            builder.Append("]");
            var logFeed = builder.ToString();
            try
            {
                //Upload feed
                var instance = GetInstance(LogTypes.LogLatest);
                // The cutoff, not each row's own time, is passed as the timestamp for the whole
                // batch.
                instance?.Log(logFeed, ticks);

                //Delete uploaded keys
                DeleteEntriesFromDb(listOfData);
            }
            catch (InvalidOperationException )
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Counterpart for rows at or below the cutoff, sent through LogOld with the API token
        /// instead of Log.
        /// </summary>
        private bool UploadAndDeleteOlderOnSuccess(long ticks, Dictionary<string, object> dictionary)
        {
            var isSuccess = true;
            var listOfData = new List<TempData>();

            _dataAccessLayer.FetchLimit("OfflineLogs", dictionary,
                (db) =>
                {
                    while (db.Read())
                    {
                        var item = ReadData(db);
                        if (item != null)
                        {
                            listOfData.Add(item);
                        }
                    }
                }, " <= ", MAX_FEED_ALLOWED_IN_MIXPANEL);

            //Make log feed string
            var builder = new StringBuilder();
            builder.Append("[");
            foreach (var item in listOfData)
            {
                builder.Append(item.Data);
                builder.Append(",");
            }

            builder.Remove(builder.Length - 1, 1);
            builder.Append("]");
            var logFeed = builder.ToString();
            try
            {
                //Upload feed
                var instance = GetInstance(LogTypes.LogLatest);
                (instance as IAnalyticOlderInterst)?.LogOld(logFeed, API_TOKEN);

                //Delete uploaded keys
                DeleteEntriesFromDb(listOfData);
            }
            catch (InvalidOperationException )
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Deletes by the LogId values read from the batch; rows whose LogId was unreadable carry
        /// Id 0.
        /// </summary>
        private void DeleteEntriesFromDb(List<TempData> listOfData)
        {
            if (listOfData != null)
            {
                var listOfLogId = listOfData.Select(item => item.Id).ToList();
                _dataAccessLayer.DeleteById("OfflineLogs", "LogId", listOfLogId);
            }
        }

        /// <summary>
        /// Asks the resolver again on every call, passing the shared data access layer, network
        /// interface and identity.
        /// </summary>
        private IAnalyticInterest GetInstance(LogTypes logType)
        {
            return _typeResolver.ResolveType(logType, _dataAccessLayer, _networkInterface, _identity);
        }

        /// <summary>
        /// A single-key filter on LogDate; the comparison operator is supplied separately by each
        /// caller.
        /// </summary>
        private Dictionary<string, object> GetWhereClauseDictionary(long ticks)
        {
            var dictionary = new Dictionary<string, object>();
            dictionary["LogDate"] = ticks;
            return dictionary;
        }

        /// <summary>
        /// Missing or unreadable columns fall back to Id 0 and Data null; a null Data still gets
        /// joined into the feed.
        /// </summary>
        private TempData ReadData(System.Data.Common.DbDataReader reader)
        {
            if (reader != null)
            {
                var item = new TempData();
                item.Id = reader.SafelyGetInt("LogId", 0);
                item.Data = reader.SafelyGetString("LogData", null);
                return item;
            }

            return null;
        }

        private class TempData
        {
            public int Id { get; set; }
            public string Data { get; set; }
        }
    }
}
