/*
 * Keeps an in-memory list of feature toggles and mirrors it into a local database.
 * UpdateFeatureToggles fetches toggles through the web client and replaces the list with them. It
 * then calls UpdateFeatures, which clears the database table, writes each feature and raises
 * OnFeatureToggleChanged for each one. IsFeatureToBeToggled loads the list from the database when
 * it is empty, and reports whether a named feature is disabled.
 */
using System;
using System.Collections.Generic;
using Catel.IoC;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities.FeatureToggle;
using ZenmeRex.ModelEntities.FeatureToggle.Default;
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.Services.FeatureToggle.Default
{
    public class FeatureToggleService : IFeatureToggleService
    {
        #region Private members

        private readonly IDataAccessLayer _dataAccessLayer;
        private readonly IZenmeRexClient _zenmeRexClient;
        private List<IFeature> _featureToggles;

        #endregion

        #region Constructors

        public FeatureToggleService(IZenmeRexClient zenmeRexClient)
        {
            // The data access layer comes from the Catel service locator's IDatabaseAccessFactory
            // rather than from a constructor parameter.
            var dbAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = dbAccessFactory.GetDataAccessLayer<IDataAccessLayer>();
            _zenmeRexClient = zenmeRexClient;
            _featureToggles = new List<IFeature>();
        }

        #endregion

        #region IFeatureToggleService Implementation

        public event EventHandler OnFeatureToggleChanged;

        /// <summary>
        /// Exposes the live list, not a copy, so callers see every later clear and add.
        /// </summary>
        public IList<IFeature> AvailableFeatureToggles => _featureToggles;

        /// <summary>
        /// To update the Feature Toggles from cloud to Local DB
        /// </summary>
        public void UpdateFeatureToggles()
        {
            var result = _zenmeRexClient.GetFeatureToggle();
            // When the response or its features are null, the current list is kept, yet it is
            // still rewritten to the database below.
            if (result?.features != null)
            {
                _featureToggles.Clear();
                foreach (var feature in result.features)
                {
                    var featureToggle = new Feature()
                    {
                        FeatureDescription = feature.feature,
                        FeatureVersion = feature.version,
                        IsEnable = feature.isVisible,
                    };
                    // The list was cleared above, so it holds only the features from this response.
                    _featureToggles.Add(featureToggle);
                }
            }

            UpdateFeatures(_featureToggles);
        }

        /// <summary>
        /// Update the Features of the feature toggle.
        /// </summary>
        /// <param name="features">List of features that need to be updated</param>
        public bool UpdateFeatures(IEnumerable<IFeature> features)
        {
            var returnValue = false;

            // The table is cleared before any write. If a write fails, the exception leaves only
            // the features written before it.
            _dataAccessLayer.ClearFeatureToggle();

            foreach (var feature in features)
            {                
                returnValue = _dataAccessLayer.UpdateFeature(feature);
                if (!returnValue)
                {
                    throw new Exception("error occurs while updating the feature ");
                }
                // The sender is the feature's description string and the event args are null. The
                // event is raised once per feature, after its write succeeds.
                OnFeatureToggleChanged?.Invoke(feature.FeatureDescription, null);
            }

            // Because a failed write throws, this is true whenever at least one feature was
            // written and false only for an empty input.
            return returnValue;
        }

        public bool IsFeatureToBeToggled(string feature)
        {
            // An empty list is treated as not yet loaded; if the database is also empty, the load
            // repeats on every call.
            if (_featureToggles.Count <= 0)
            {
                _featureToggles.AddRange(_dataAccessLayer.GetAllFeatureToggle());
            }

            foreach (var f in _featureToggles)
            {
                // Only an exact, case-sensitive match that is disabled returns true, so unknown
                // feature names return false.
                if (f.FeatureDescription == feature && !f.IsEnable)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
