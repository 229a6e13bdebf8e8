/*
 * Shared sending logic for the analytics senders. Subclasses supply the endpoint, prefix and
 * suffix through abstract properties, and Log and Identify Base64 encode the payload before
 * handing it to the network interface or the identity helper. When a send replies "0" or throws
 * WebException, Log stores the raw value and its ticks in the OfflineLogs table; any other
 * exception is logged and swallowed. The constructor requires the data layer and the network
 * interface, while the identity helper is optional.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;

namespace ZenmeRex.Services.Analytics.Default
{
    public abstract class AnalyticInterestBase : IAnalyticInterest
    {
        #region private fields
        public const string LINK = "http://api.mixpanel.com/track/";
      
        public const string DEFAULT_PREFIX = "data=";
        public const string DEFAULT_SUFIX = "";

        protected INetworkInterface _networkInterface;
        protected IDataAccessLayer _dataAccessLayer;
        protected IAnalyticIdentify _analyticIdentity;

        #endregion

        #region private methods

        protected abstract string Link { get; }
        protected abstract string Prefix { get; }
        protected abstract string Sufix { get; }

        /// <summary>
        /// Stores the unencoded value, not its Base64 form, under LogData, with the caller's ticks
        /// under LogDate.
        /// </summary>
        private void LogEntryToDb(string value, long ticks)
        {
            var rowData = new Dictionary<string, object>();
            rowData.Add("LogData", value);
            rowData.Add("LogDate", ticks);
            _dataAccessLayer.InsertData("OfflineLogs", rowData);
        }
        protected string Base64Encode(string plainText)
        {
            // Null or empty input yields null rather than an empty string, and that null is passed
            // on to the network call.
            if(string.IsNullOrEmpty(plainText))
                return null;
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }
        #endregion

        protected AnalyticInterestBase(IDataAccessLayer dbLayer, INetworkInterface networkInterface, IAnalyticIdentify analyticIdentity)
        {
            // The identity helper is not checked here because Identify tolerates it being null.
            if ((dbLayer == null || networkInterface == null))
            {
                throw new InvalidOperationException();
            }
            _dataAccessLayer = dbLayer;
            _networkInterface = networkInterface;
            _analyticIdentity = analyticIdentity;
        }

        public virtual void Log(string value, long ticks)
        {
            var link = Link;
            var prefix = Prefix;
            var sufix = Sufix;
            try
            {
                string encryptedResult = Base64Encode(value);
                string response = _networkInterface.HttpPostRequest(link, encryptedResult, prefix, sufix);
                // A "0" reply counts as a failed send. A null, empty or any other reply counts as
                // delivered, and nothing is stored.
                if (!string.IsNullOrEmpty(response) && response.Equals("0")) 
                    LogEntryToDb(value, ticks);
            }
            catch (WebException)
            {
                // temporary omit them in db and send them to analytic server in chunks
                LogEntryToDb(value, ticks);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(value, ex);
            }
        }

        public virtual void Identify(string value)
        {
            var prefix = Prefix;
            var sufix = Sufix;
            try
            {
                string encryptedResult = Base64Encode(value);
                // With no identity helper the call is skipped without error, and the helper's
                // returned string is discarded.
                _analyticIdentity?.Identify(Link, encryptedResult, prefix, sufix);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(value, ex);
            }
        }
    }
}
