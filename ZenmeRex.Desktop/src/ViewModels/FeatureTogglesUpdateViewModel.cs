/*
 * Loads the feature toggles from the feature toggle service into a list for a grid and lets the
 * user save them back. The constructor resolves the toggle and analytics services, creates the two
 * commands and subscribes to the static checkbox event on Feature. It then fills the list and
 * disables the update button. Any checkbox change enables the button, and update writes the whole
 * list back and refreshes the analytics token. Closing the view raises a static event that tells
 * listeners whether onboarding is switched on.
 */
using Catel.IoC;

using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;

using ZenmeRex.ModelEntities.FeatureToggle;
using ZenmeRex.ModelEntities.FeatureToggle.Default;

using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.MixPanelAnalytics;

using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenmeRex.Desktop.ViewModels
{
    public class FeatureTogglesUpdateViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// Static, so subscribers outlive any single instance; the sender it passes is a boxed bool
        /// (the onboarding state), not this view model.
        /// </summary>
        public static event EventHandler RaiseOnboardingCoachmarkEvent;
        public IList<IFeature> _availableFeatures = new List<ZenmeRex.ModelEntities.FeatureToggle.IFeature>();

        private readonly IMixPanelAnalyticsService _mixPanelService;
        private bool _isEnabled;
        private readonly IFeatureToggleService _featureToggleservice;
        public FeatureTogglesUpdateViewModel()
            : base(default(IZenmeRexModel))
        {
            _featureToggleservice = ServiceLocator.ResolveType<IFeatureToggleService>();

            this._mixPanelService = this.ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IMixPanelAnalyticsService>();
            this.UpdateFeature = new Catel.MVVM.Command(this.OnUpdateFeature);
            this.CloseFeature = new Catel.MVVM.Command(this.onCloseFeature);

            //Register for event-CheckBoxStateChange for enabling UpdateFeature button.
            Feature.CheckBoxEventnotifier += Feature_CheckBoxEventnotifier;

            this.FillAvailableFeatures();
            // Set after filling the list so the update button starts disabled until a feature
            // checkbox changes.
            IsEnable = false;
        }

        public System.Windows.Input.ICommand UpdateFeature { get; private set; }

        public Catel.MVVM.Command CloseFeature { get; private set; }

        /// <summary>
        /// Gets AvailableFeatures to display in datagrid.
        /// </summary>
        public IList<IFeature> AvailableFeatures
        {
            // The field is public and could be set to null, so the getter recreates an empty list
            // rather than ever returning null.
            get { return _availableFeatures ?? (_availableFeatures = new List<ZenmeRex.ModelEntities.FeatureToggle.IFeature>()); }
        }

        public bool IsEnable
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                this.RaisePropertyChanged("IsEnable");
            }
        }
        private async void onCloseFeature()
        {
            // The view closes first and the onboarding event follows, using the feature list as it
            // stands in memory.
            await this.CloseViewModel(true);
            this.RaiseOnboardingCoachmarkToggleEvent();
        }
        /// <summary>
        /// Update modified features.
        /// </summary>
        private void OnUpdateFeature()
        {
            // An empty list skips both the save and the token refresh.
            if (AvailableFeatures?.Count > 0)
            {

                this._featureToggleservice.UpdateFeatures(AvailableFeatures);
                this._mixPanelService.UpdateApiToken();
            }
        }

        private void Feature_CheckBoxEventnotifier(object sender, EventArgs e)
        {
            // AvailableFeatures never returns null, so any checkbox change enables the button.
            if (AvailableFeatures != null)
            {
                IsEnable = true;
            }
        }

        private void InsertData(IList<string> list, string key, string value)
        {
            list.Add(key + " :: " + value);
        }

        /// <summary>
        /// Fills feature collections by reading from database.
        /// </summary>
        private void FillAvailableFeatures()
        {
            // A null result from the service leaves the list empty, which in turn makes update do
            // nothing.
            IList<IFeature> featuresInDb = _featureToggleservice.AvailableFeatureToggles;

            if (featuresInDb != null)
            {
                foreach (var feature in featuresInDb)
                {
                    this.AvailableFeatures.Add(feature);
                }

            }


        }

        private void RaiseOnboardingCoachmarkToggleEvent()
        {
            // Matched by exact, case-sensitive description text; if no feature matches, listeners
            // receive false.
            IFeature onboardingFeature = AvailableFeatures.FirstOrDefault(x => x.FeatureDescription.Equals("New User Onboarding"));

            if (onboardingFeature != null && onboardingFeature.IsEnable)
            {
                FeatureTogglesUpdateViewModel.RaiseOnboardingCoachmarkEvent?.Invoke(true, new EventArgs());
            }
            else
            {
                FeatureTogglesUpdateViewModel.RaiseOnboardingCoachmarkEvent?.Invoke(false, new EventArgs());
            }
        }    
    }

}
