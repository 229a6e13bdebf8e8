/*
 * Holds the available feature toggles, updates them, checks a feature by name and raises
 * OnFeatureToggleChanged; UpdateFeatures returns a success flag.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities.FeatureToggle;

namespace ZenmeRex.Services.FeatureToggle
{
    public interface IFeatureToggleService
    {
        IList<IFeature> AvailableFeatureToggles { get; }

        bool UpdateFeatures(IEnumerable<IFeature> features);

        void UpdateFeatureToggles();

        bool IsFeatureToBeToggled(string feature);

        event System.EventHandler OnFeatureToggleChanged;
    }
}
