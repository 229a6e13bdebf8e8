/*
 * Base view model for coach mark popups. It holds a title, body text and three arrow flags, each
 * raising a change notification when set, and builds Coachmark analytics events. The constructor
 * takes the analytics service from the services factory, and both GetLogTrack overloads read it
 * later. Both overloads add the super-set properties and a Duration string. They differ only in
 * how the display count is found: one is given the count, the other looks it up from static
 * counters on MeasurementsTabViewModel.
 */
using Catel.Collections;
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.MixPanelAnalytics;
using System;
using System.Collections.Generic;
using System.Text;

namespace ZenmeRex.Desktop.ViewModels
{
    public class CoachMarkControlBaseViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly IFcServicesFactory _fcServicesFactory;
        private readonly IMixPanelAnalyticsService _mixPanelService;

        public CoachMarkControlBaseViewModel() : base()
        {
            // Every derived coach mark chains to this constructor, so the factory must already be
            // registered with the service locator before any coach mark is created.
            _fcServicesFactory = ServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = _fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();
        }

        private string titleText;
        public string TitleText
        {
            get
            {
                return titleText;
            }

            set
            {
                titleText = value;
                RaisePropertyChanged(nameof(TitleText));
            }
        }

        /// <summary>
        /// The arrow flags choose which pointer the popup shows; each of the three derived coach
        /// marks sets exactly one of them true.
        /// </summary>
        private bool showTopRightArrow;
        private string contentText;
        private bool showLeftArrow;
        private bool showTopLeftArrow;

        public string ContentText
        {
            get
            {
                return contentText;
            }

            set
            {
                contentText = value;
                RaisePropertyChanged(nameof(ContentText));
            }
        }

        public bool ShowLeftArrow
        {
            get
            {
                return showLeftArrow;
            }

            set
            {
                showLeftArrow = value;
                RaisePropertyChanged(nameof(ShowLeftArrow));
            }
        }

        public bool ShowTopLeftArrow
        {
            get
            {
                return showTopLeftArrow;
            }

            set
            {
                showTopLeftArrow = value;
                RaisePropertyChanged(nameof(ShowTopLeftArrow));
            }
        }

        public bool ShowTopRightArrow
        {
            get
            {
                return showTopRightArrow;
            }

            set
            {
                showTopRightArrow = value;
                RaisePropertyChanged(nameof(ShowTopRightArrow));
            }
        }
        /// <summary>
        /// Properties are merged as super-set info, then coachmark info for the given name and
        /// count, then Duration. Duration is written through the indexer, so it replaces any
        /// earlier value. For 2.5 seconds it reads "2.5  Seconds", with two spaces because the
        /// second argument already starts with one.
        /// </summary>
        public LogTrack GetLogTrack(string coachmarkName, TimeSpan timeSpan,int coachmarkDisplayCount)
        {
            LogTrack logtrack = new LogTrack();
            logtrack.Event = "Coachmark";
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
            keyValuePairs.AddRange(_mixPanelService.GetSuperSetInformation());
            keyValuePairs.AddRange(_mixPanelService.GetCoachmarkInformation(coachmarkName, coachmarkDisplayCount));
            keyValuePairs["Duration"] = string.Format("{0} {1}", timeSpan.TotalSeconds, " Seconds");
            logtrack.Properties = keyValuePairs;
            return logtrack;
        }
        /// <summary>
        /// This overload finds the count by comparing the name with localized titles, so callers
        /// must pass the text currently shown as TitleText. A name matching none of the three adds
        /// no coachmark info, leaving only super-set info and Duration.
        /// </summary>
        public LogTrack GetLogTrack(string coachmarkName, TimeSpan timeSpan)
        {
            LogTrack logtrack = new LogTrack();
            logtrack.Event = "Coachmark";
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
            keyValuePairs.AddRange(_mixPanelService.GetSuperSetInformation());
            keyValuePairs["Duration"] = string.Format("{0} {1}", timeSpan.TotalSeconds, " Seconds");
           
            if(coachmarkName == LanguageLookup.GetString("CONNECT_TOOL"))
            {
                keyValuePairs.AddRange(_mixPanelService.GetCoachmarkInformation(coachmarkName, MeasurementsTabViewModel.ConnectToolCoachmarkDisplayCount));
            }
            else if(coachmarkName == LanguageLookup.GetString("EXPLORER_VIEW"))
            {
                keyValuePairs.AddRange(_mixPanelService.GetCoachmarkInformation(coachmarkName, MeasurementsTabViewModel.ExplorerViewCoachmarkDisplayCount));
            }
            else if(coachmarkName == LanguageLookup.GetString("GROUP_ACTIONS"))
            {
                keyValuePairs.AddRange(_mixPanelService.GetCoachmarkInformation(coachmarkName, MeasurementsTabViewModel.GroupActionCoachmarkDisplayCount));
            }           
            logtrack.Properties = keyValuePairs;
            return logtrack;
        }
    }
}
