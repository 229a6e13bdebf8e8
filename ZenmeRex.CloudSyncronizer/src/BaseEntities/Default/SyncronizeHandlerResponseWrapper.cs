using System;
using System.Collections.Generic;
using ZenmeRex.CloudSyncronizer.BaseEntities;

namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    /// <summary>
    /// Collects the per-entity responses of one sync run together with the run's cloud and
    /// processed counts and an error flag.
    /// </summary>
    public class SyncronizeHandlerResponseWrapper<T> : ISyncronizeHandlerResponseWrapper<T> where T : class
    {
        /// <summary>
        /// Created lazily on the first AddHandlerResponse, so HandlerResults is null for a run that
        /// added no responses.
        /// </summary>
        private IList<ISyncronizeHandlerResponse<T>> _handlerResponses;
        /// <summary>
        /// Defaults to false and is set only through SetHasError, never from the individual
        /// responses' success flags.
        /// </summary>
        private bool _hasError;

        /// <summary>
        /// Constructor for the response wrapper
        /// </summary>
        public SyncronizeHandlerResponseWrapper()
        {
        }

        /// <summary>
        /// Add the response of an individual instace after the processing has been done
        /// </summary>
        /// <param name="response"></param>
        public void AddHandlerResponse(ISyncronizeHandlerResponse<T> response)
        {
            if (_handlerResponses == null)
            {
                _handlerResponses = new List<ISyncronizeHandlerResponse<T>>();
            }
            _handlerResponses.Add(response);
        }

        /// <summary>
        /// Set the Flags for error
        /// </summary>
        /// <param name="haserror"></param>
        /// <returns></returns>
        public ISyncronizeHandlerResponseWrapper<T> SetHasError(bool haserror)
        {
            // Returns this so the flag can be set while the wrapper is being returned.
            _hasError = haserror;
            return this;
        }


        #region Properties

        /// <summary>
        /// Plain settable counts with no check that DataCountProcessed stays at or below
        /// DataCountCloud.
        /// </summary>
        public int DataCountCloud
        {
            get;
            set;
        }

        public int DataCountProcessed
        {
            get;
            set;
        }

        /// <summary>
        /// Returns one or more response after  processing
        /// </summary>
        public IList<ISyncronizeHandlerResponse<T>> HandlerResults
        {
            get
            {
                // The live list, not a copy, so changes by a caller show up in this wrapper.
                return _handlerResponses;
            }
        }

        /// <summary>
        /// Check if there is an error
        /// </summary>
        public bool HasError
        {
            get
            {
                return _hasError;
            }
        }

        #endregion
    }
}
