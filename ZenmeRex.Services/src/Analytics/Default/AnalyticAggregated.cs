/*
 * Sends analytics events in the aggregated mode. Each payload is Base64 encoded and posted through
 * the network interface. Log posts to the track endpoint inherited from the base class, and LogOld
 * posts to the import endpoint with an api_key suffix. Unlike the base class, a "0" reply or a
 * WebException is not written to the offline table. Instead it reaches the caller as
 * InvalidOperationException, while any other exception is logged and swallowed.
 */
using System;
using System.Net;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;

namespace ZenmeRex.Services.Analytics.Default
{
    public class AnalyticAggregated : AnalyticInterestBase, IAnalyticOlderInterst
    {
        #region private fields

        public const string IMPORT_URL = @"http://api.mixpanel.com/import/";
        /// <summary>
        /// Format template: LogOld fills {0} with the caller's key through String.Format, so a key
        /// "k1" becomes "&amp;api_key=k1".
        /// </summary>
        public const string SUFFIX = @"&api_key={0}";
        #endregion

        public AnalyticAggregated(IDataAccessLayer dbLayer, INetworkInterface networkInterface, IAnalyticIdentify analyticIdentity)
            : base(dbLayer, networkInterface, analyticIdentity)
        {
        }

        protected override string Link
        {
            get { return LINK; }
        }

        protected override string Prefix
        {
            get { return DEFAULT_PREFIX; }
        }

        protected override string Sufix
        {
            get { return SUFFIX; }
        }

        /// <summary>
        /// LogOld posts to this import endpoint instead of Link.
        /// </summary>
        public string ImportLink
        {
            get
            {
                return IMPORT_URL;
            }
        }

        public override void Log(string value, long ticks)
        {
            var linkPrefix = Prefix;
            try
            {
                string encryptedResult = Base64Encode(value);
                // Passes an empty suffix, so this path attaches no api_key, only the "data="
                // prefix.
                string response = _networkInterface.HttpPostRequest(Link, encryptedResult, linkPrefix, "");
                if (!string.IsNullOrEmpty(response) && response.Equals("0"))
                    throw new InvalidOperationException();
            }
            catch (WebException)
            {
                // Network errors become InvalidOperationException. Other exceptions thrown inside
                // the try are caught by the general handler below and only logged.
                throw new InvalidOperationException();
            }
            catch (InvalidOperationException)
            {
                // Rethrows the exception raised above for a "0" reply unchanged. This clause must
                // stay ahead of catch (Exception), or that handler would log and swallow it.
                throw;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(value, ex);
            }

        }

        public void LogOld(string value, string apiKey)
        {
            var linkPrefix = Prefix;
            // A null apiKey formats as an empty value, giving "&api_key=".
            var sufix = String.Format(Sufix, apiKey);
            try
            {
                string encryptedResult = Base64Encode(value);
                // Handles the reply the same way as Log, but against ImportLink and with the
                // key-bearing suffix.
                string response = _networkInterface.HttpPostRequest(ImportLink, encryptedResult, linkPrefix, sufix);
                if (!string.IsNullOrEmpty(response) && response.Equals("0"))
                    throw new InvalidOperationException();
            }
            catch (WebException)
            {
                throw new InvalidOperationException();
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(value, ex);
            }

        }
    }
}
