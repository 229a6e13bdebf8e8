/*
 * Builds an asset details screen from one selected asset. The constructor gets the analytics
 * services, creates an overview tab and an analysis tab, and puts both in a bound tab list with
 * the overview selected. Rename and delete notices from the overview are passed on through this
 * class's own events. An asset rename is also pushed into the analysis tab's tree and right pane.
 * Choosing the analysis tab sends a tracking event built from the analytics property sets, and the
 * back command disposes both tabs before raising the close event.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Catel.Collections;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations;

#endregion

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    /// <summary>
    /// Asset details screen with overview and analysis tabs; it forwards rename and delete events
    /// from the overview and logs when the analysis tab is opened.
    /// </summary>
    public class AssetInfoControlViewModel : ZenmeRexCatelViewModelBase, IAssetInfoControl
    {
        #region Constructor

        /// <summary>
        /// Pack URI into the user controls assembly, handed to the view unchanged through
        /// BackButtonImagePath.
        /// </summary>
        private const string BACKBUTTON_IMAGE_PATH = "/ZenmeRex.UserControls;component/Themes/Icons/nav_back_dark.png";

        /// <summary>
        /// Both tab fields are set only in the constructor and stay null when it gets a null model;
        /// the handlers and back command that use them are likewise set up only in that non-null
        /// case.
        /// </summary>
        private readonly IAssetInfoAnalysisControl _assetInfoAnalysisControl;
        private readonly IAssetInfoOverviewControl _assetInfoOverviewControl;
        private readonly ObservableCollection<IAssetInfoTabViewModel> _tabViewModels = new ObservableCollection<IAssetInfoTabViewModel>();
        /// <summary>
        /// Index into _tabViewModels, bound by the view; the setter decides whether to log
        /// analytics.
        /// </summary>
        private int _selectedTabIndex;
        private string _assetDescription = String.Empty;
        /// <summary>
        /// Replaced on each call to CreateConfirmationWindow.
        /// </summary>
        private IAssetCrudOperationConfirmationControlViewModel _assetCrudOperationConfirmationControlViewModel;
        /// <summary>
        /// Captured once at construction and used both as the analytics asset key and as the id
        /// sent with AssetNameChangedEvent, so it does not change when the asset is renamed.
        /// </summary>
        private string _assetId;
        /// <summary>
        /// _analyticsService sends the events, while _mixPanelService supplies the property sets
        /// attached to them.
        /// </summary>
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IMixPanelAnalyticsService _mixPanelService;

        public ICommand BackButtonCommand { get; set; }

        /// <summary>
        /// Raised by the back command only after both tabs are disposed.
        /// </summary>
        public event CloseAssetInfoViewDelegate CloseAssetInfoViewEevent;
        /// <summary>
        /// With a null model nothing is built: no tabs, no back command, no analytics services.
        /// </summary>
        public AssetInfoControlViewModel(AssetViewModel selectedModel) : base(null)
        {
            if (selectedModel != null)
            {
                var selectedAsset = selectedModel;
                _assetId = selectedAsset.AssetId;
                // The sender is resolved straight from the service locator, while the property
                // provider is obtained through the services factory.
                _analyticsService = (IMixPanelAnalytics)ServiceLocator.ResolveType(typeof(IMixPanelAnalytics));
                _mixPanelService = (ServiceLocator.ResolveType(typeof(IFcServicesFactory)) as IFcServicesFactory).GetFcService<IMixPanelAnalyticsService>();
                _assetInfoOverviewControl = new AssetInfoOverviewControlViewModel(selectedAsset);
                _assetInfoAnalysisControl = new AssetInfoAnalysisControlViewModel(_assetId);
                BackButtonCommand = new RelayCommand(OnBackButtonClick);
                // The model is already known to be non-null here, so the description ends up null
                // only when the display view model is missing.
                AssetDescription = selectedModel?.AssetDisplayViewModelInstance?.AssetDescription;

                // Tab order matters: index 0 is overview and index 1 is analysis, which the
                // selected index setter relies on for logging.
                _tabViewModels.Add(AssetInfoOverviewControlViewModel as IAssetInfoTabViewModel);
                _tabViewModels.Add(AssetInfoAnalysisControlViewModel as IAssetInfoTabViewModel);
                // Setting index 0 here logs nothing, because only index 1 is logged.
                SelectedTabIndex = 0;

                // Only the overview raises these notices; this class relays them outward through
                // its own events.
                _assetInfoOverviewControl.RaiseAssetNameChanged += _assetInfoOverviewControl_RaiseAssetNameChanged;

                _assetInfoOverviewControl.TestPointRenamedEvent += AssetInfoOverviewControl_TestPointRenamedEvent;
                _assetInfoOverviewControl.TestPointDeletedEvent += AssetInfoOverviewControl_TestPointDeletedEvent;
            }
        }

        public event TestPointDeleted TestPointDeletedEvent;
        public event TestPointRenamed TestPointRenamedEvent;
        public event RaiseAssetNameChanged AssetNameChangedEvent;

        #endregion

        #region Method

        /// <summary>
        /// Both tabs are disposed before listeners are told to close the view.
        /// </summary>
        private void OnBackButtonClick(object obj)
        {
            (_assetInfoOverviewControl as AssetInfoOverviewControlViewModel).Dispose();
            (_assetInfoAnalysisControl as AssetInfoAnalysisControlViewModel).Dispose();
            CloseAssetInfoViewEevent?.Invoke();
        }

        /// <summary>
        /// The sender carries the new asset name rather than the raising object.
        /// </summary>
        private void _assetInfoOverviewControl_RaiseAssetNameChanged(object sender, EventArgs e)
        {
            // Convert.ToString returns an empty string for a null sender, so this line never sets
            // the description to null.
            AssetDescription = Convert.ToString(sender);

            // The first tree item is taken to be the asset itself, so its description follows the
            // new name; this fails if the tree is empty.
            _assetInfoAnalysisControl.AssetInfoAnalysisLeftPaneControlViewModel.TestPointsViewModelInstance.Items[0].AssetTestPointPropertiesViewModelInstance.AssetDescription = AssetDescription;

            // The right pane's selected path becomes the bare asset name, e.g. renaming to "Pump
            // 3" sets the path to "Pump 3".
            _assetInfoAnalysisControl.AssetInfoAnalysisRightPaneControl.SelectedTestPointPath = AssetDescription;

            // Listeners get the id captured at construction together with the new name.
            AssetNameChangedEvent?.Invoke(_assetId, AssetDescription);
        }

        private void AssetInfoOverviewControl_TestPointRenamedEvent(string assetId, string testPointId, string testPointName)
        {
            // Arguments go out unchanged, and nothing is raised when nobody has subscribed.
            TestPointRenamedEvent?.Invoke(assetId, testPointId, testPointName);
        }

        private void AssetInfoOverviewControl_TestPointDeletedEvent(string assetId, string testPointId)
        {
            TestPointDeletedEvent?.Invoke(assetId, testPointId);
        }

        #endregion

        #region Properties
        public IAssetCrudOperationConfirmationControlViewModel AssetCrudOperationConfirmationControlViewModel
        {
            get
            {
                return _assetCrudOperationConfirmationControlViewModel;
            }
            set
            {
                _assetCrudOperationConfirmationControlViewModel = value;
                // Notifies on every assignment, so assigning a new confirmation view model lets
                // the bound view pick it up.
                RaisePropertyChanged(nameof(AssetCrudOperationConfirmationControlViewModel));
            }
        }

        /// <summary>
        /// Read-only; null when the constructor got a null model.
        /// </summary>
        public IAssetInfoAnalysisControl AssetInfoAnalysisControlViewModel
        {
            get
            {
                return _assetInfoAnalysisControl;
            }
        }

        public IAssetInfoOverviewControl AssetInfoOverviewControlViewModel
        {
            get
            {
                return _assetInfoOverviewControl;
            }
        }

        /// <summary>
        /// The same collection instance for the object's whole life, filled once in the
        /// constructor.
        /// </summary>
        public ObservableCollection<IAssetInfoTabViewModel> TabViewModels
        {
            get
            {
                return _tabViewModels;
            }
        }
        public string AssetDescription
        {
            get
            {
                return _assetDescription;
            }
            set
            {
                // There is no equality check, so each assignment notifies, even with an unchanged
                // value.
                _assetDescription = value;
                RaisePropertyChanged(nameof(AssetDescription));
            }
        }

        public string BackButtonImagePath
        {
            get
            {
                return BACKBUTTON_IMAGE_PATH;
            }
        }
        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                _selectedTabIndex = value;
                // The view is notified before the analytics call runs.
                RaisePropertyChanged(nameof(SelectedTabIndex));
                // Every switch to the analysis tab logs one analytics event, including repeated
                // switches.
                if(value == 1)
                {
                    LogAssetAnalysisClicked();
                }
            }
        }

        private void LogAssetAnalysisClicked()
        {
            // Properties are gathered anew on each switch to the analysis tab, since GetLogTrack
            // queries the service every time.
            LogTrack logTrack = GetLogTrack(_assetId);
            _analyticsService.LogAsync(LogTypes.Track, logTrack);
        }

        private LogTrack GetLogTrack(string assetId)
        {
            // The event name is fixed, and only the attached properties differ from one asset to
            // another.
            LogTrack logTrack = new LogTrack()
            {
                Event = "Asset Analysis"
            };

            // The overwrite flag lets asset values replace same-named general values, since asset
            // information is added second.
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            properties.AddRange(_mixPanelService.GetAssetInformation(assetId), true);
            logTrack.Properties = properties;

            return logTrack;
        }

        public void CreateConfirmationWindow(string text)
        {
            // Each call builds a new view model from the given text and replaces any earlier one,
            // which raises a property change through the setter.
            AssetCrudOperationConfirmationControlViewModel = new AssetCrudOperationConfirmationControlViewModel(text); ;
        }

        #endregion
    }
}
