using System.Collections.Generic;
using ZenmeRex.CloudSyncronizer.BaseEntities;

namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    /// <summary>
    /// An instance having the response of a single resource
    /// </summary>
    public class SyncronizeHandlerResponse<T> : ISyncronizeHandlerResponse<T> where T : class
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so Entity always returns the instance
        /// this response was built for.
        /// </summary>
        private readonly T _entity;
        private bool _success;

        /// <summary>
        /// Created lazily on the first AddConflict, so it stays null while no conflict has been
        /// recorded.
        /// </summary>
        private List<ConflictDetail> _conflictDetails;

        public SyncronizeHandlerResponse(T entity)
        {
            _entity = entity;
            // A new response counts as successful until SetSucess(false) is called; adding a
            // conflict does not change it.
            _success = true;
        }

        public void AddConflict(ConflictDetail conflict)
        {
            if (_conflictDetails == null)
            {
                _conflictDetails = new List<ConflictDetail>();
            }
            _conflictDetails.Add(conflict);
        }

        /// <summary>
        /// Returns this so a caller can set the flag and hand the response on in one expression.
        /// </summary>
        public ISyncronizeHandlerResponse<T> SetSucess(bool sucess)
        {
            _success = sucess;
            return this;
        }

        #region Propeties

        /// <summary>
        /// Returns the conflict Details
        /// </summary>
        public IEnumerable<ConflictDetail> ConflictDetails
        {
            get
            {
                // Null, not empty, when no conflict was added; enumerate only after checking
                // HasConflict or for null.
                return _conflictDetails;
            }
        }

        /// <summary>
        /// Returns the entity affected
        /// </summary>
        public T Entity
        {
            get
            {
                return _entity;
            }
        }

        /// <summary>
        /// Returns if the current entity had a conflict
        /// </summary>
        public bool HasConflict
        {
            // True only once at least one conflict has been added, independently of IsSuccess.
            get { return _conflictDetails != null && _conflictDetails.Count > 0; }
        }

        /// <summary>
        /// Returns if the entity was sucessfully processed
        /// </summary>
        public bool IsSuccess
        {
            get { return _success; }
        }
        #endregion
    }
}
