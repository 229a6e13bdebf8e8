namespace ZenmeRex.Desktop.ViewModels
{
    using Base.Default;
    using ModelEntities;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Catel.Collections;
    using Catel.IoC;
    using ModelEntities.Analytics.Default;
    using ModelEntities.Membership;
    using ZenmeRex.Services.Analytics;
    using ZenmeRex.Services.MixPanelAnalytics;
    using Language;
    using ZenmeRex.Services.Delegates;
    using ZenmeRex.Services.Factory.Interface;
    using ZenmeRex.Services.Messages;
    using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
    using ZenmeRex.Services.SoftwareUpdate;
    using ZenmeRex.Services.WebApiClients;
    using ZenmeRex.Logger;
    using Catel.Services;

    /// <summary>
    /// View model for sending feedback.
    /// </summary>
    public class GiveFeedbackViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// The detailed information
        /// </summary>
        private string _additionalInfo = string.Empty;

        /// <summary>
        /// Tool Name field
        /// </summary>
        private string _toolName;

        /// <summary>
        /// The copy to user flag
        /// </summary>
        private bool _copyToUser;

        /// <summary>
        /// Issue types
        /// </summary>
        private List<string> _issueTypes;

        /// <summary>
        /// The application version
        /// </summary>
        private string _appVersion;

        /// <summary>
        /// The windows os
        /// </summary>
        private string _windowsOs;

        /// <summary>
        /// Selected issue type
        /// </summary>
        private string _selectedIssueType;

        /// <summary>
        /// Sets value to determine if the send button should be enabled or not.
        /// </summary>
        private bool _canSendFeedback;

        /// <summary>
        /// Give feedback GetString field.
        /// </summary>
        private const string GIVE_FEEDBACK = "Give Feedback";

        /// <summary>
        /// The analytics service
        /// </summary>
        private IMixPanelAnalytics _analyticsService;

        /// <summary>
        /// Mix panel service
        /// </summary>
        private readonly IMixPanelAnalyticsService _mixPanelService;

        private readonly ISoftwareUpdateManager _softwareUpdateManager;

        private readonly IZenmeRexClient _zenmeRexClient;

        private readonly IUIVisualizerService _uiVisualizerService;

        private IApplicationMessageService _messageService;

        private readonly IApplicationAuthenticationProvider _autherAuthenticationProvider;

        private IInternetConnectivityService _internetConnectivityService;

        private IFcServicesFactory _fcServicesFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="GiveFeedbackViewModel"/> class.
        /// </summary>
        public GiveFeedbackViewModel()
            : base()
        {
            // The public constructor resolves every service from the service locator. The internal
            // one takes four of them as arguments and still resolves the rest from the locator.
            _softwareUpdateManager = ServiceLocator.ResolveType<ISoftwareUpdateManager>();
            _appVersion = _softwareUpdateManager.CurrentInstalledVersion();
            _windowsOs = App.Os;
            _fcServicesFactory = ServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = _fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();
            _zenmeRexClient = ServiceLocator.ResolveType<IZenmeRexClient>();
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _analyticsService = ServiceLocator.ResolveType<IMixPanelAnalytics>();
            _autherAuthenticationProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _internetConnectivityService = _fcServicesFactory.GetFcService<IInternetConnectivityService>();
            // This is only a snapshot of the connection state. Later changes arrive through the
            // InternetConnectionChanged event.
            _canSendFeedback = _internetConnectivityService.CheckForInternetConnection();
            // Only this constructor subscribes to the event. With the internal constructor, the
            // flag keeps the value from the initial check.
            _internetConnectivityService.InternetConnectionChanged += InternetConnectivityService_ConnectionChangedEvent;
            // The issue types load without being awaited, so IssueTypes stays null until the
            // response arrives. The commands are created before that happens.
            GetIssueTypes();

            CancelFeedback = new RelayCommand(param => OnCancelExecute());
            // Whether Send is enabled depends only on the tool name and issue type, not on
            // connectivity. Connectivity is checked when the command runs, so clicking while
            // offline shows a message instead of doing nothing.
            SendFeedback = new RelayCommand(param => OnSendFeedbackExecute(), param => CanSendFeedback());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GiveFeedbackViewModel"/> class.
        /// </summary>
        /// <param name="autherAuthenticationProvider"></param>
        /// <param name="mixPanelAnalyticsService"></param>
        /// <param name="softwareManager"></param>
        /// <param name="internetConnectivityService"></param>
        internal GiveFeedbackViewModel(
            IApplicationAuthenticationProvider autherAuthenticationProvider,
            IMixPanelAnalyticsService mixPanelAnalyticsService,
            ISoftwareUpdateManager softwareManager,
            IInternetConnectivityService internetConnectivityService)
            : base()
        {
            _softwareUpdateManager = softwareManager;
            _appVersion = _softwareUpdateManager.CurrentInstalledVersion();
            _windowsOs = App.Os;
            _fcServicesFactory = ServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = mixPanelAnalyticsService;
            _zenmeRexClient = ServiceLocator.ResolveType<IZenmeRexClient>();
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _analyticsService = ServiceLocator.ResolveType<IMixPanelAnalytics>();
            _autherAuthenticationProvider = autherAuthenticationProvider;
            _internetConnectivityService = internetConnectivityService;
            // This is the same connection snapshot as in the public constructor, but no event
            // handler is attached afterwards.
            _canSendFeedback = _internetConnectivityService.CheckForInternetConnection();
            GetIssueTypes();

            CancelFeedback = new RelayCommand(param => OnCancelExecute());
            SendFeedback = new RelayCommand(param => OnSendFeedbackExecute(), param => CanSendFeedback());
        }

        /// <summary>
        /// Gets or sets the tool name.
        /// </summary>
        /// <value>
        /// The tool name.
        /// </value>
        public string ToolName
        {
            get { return _toolName; }
            set
            {
                _toolName = value;
                RaisePropertyChanged("ToolName");
            }
        }

        /// <summary>
        /// Gets the issue types.
        /// </summary>
        /// <value>
        /// The issue types.
        /// </value>
        public List<string> IssueTypes
        {
            get { return _issueTypes; }
            set
            {
                _issueTypes = value;
                RaisePropertyChanged("IssueTypes");
            }
        }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        /// <value>
        /// The application version.
        /// </value>
        public string AppVersion
        {
            get { return _appVersion; }
            set
            {
                _appVersion = value;
                RaisePropertyChanged("AppVersion");
            }
        }

        /// <summary>
        /// Gets the windows os.
        /// </summary>
        /// <value>
        /// The windows os.
        /// </value>
        public string WindowsOS
        {
            get { return _windowsOs; }
            set
            {
                _windowsOs = value;
                RaisePropertyChanged("WindowsOS");
            }
        }

        /// <summary>
        /// Gets or sets the type of the selected issue.
        /// </summary>
        /// <value>
        /// The type of the selected issue.
        /// </value>
        public string SelectedIssueType
        {
            get { return _selectedIssueType; }
            set
            {
                _selectedIssueType = value;
                RaisePropertyChanged("SelectedIssueType");
            }
        }

        /// <summary>
        /// Gets or sets the additional information.
        /// </summary>
        /// <value>
        /// The additional information.
        /// </value>
        public string AdditionalInfo
        {
            get { return _additionalInfo; }
            set
            {
                _additionalInfo = value;
                RaisePropertyChanged("AdditionalInfo");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [copy to user].
        /// </summary>
        public bool CopyToUser
        {
            get { return _copyToUser; }
            set
            {
                _copyToUser = value;
                RaisePropertyChanged("CopyToUser");
            }
        }

        /// <summary>
        /// Gets the command for send feedback button.
        /// </summary>
        /// <value>Command for send feedback click.</value>
        public ICommand SendFeedback { get; private set; }

        /// <summary>
        /// Gets the command for Cancel feedback button.
        /// </summary>
        /// <value> Command for cancel feedback button. </value>
        public System.Windows.Input.ICommand CancelFeedback { get; }

        /// <summary>
        ///  Method Gets the issue types.
        /// </summary>
        private async void GetIssueTypes()
        {
            // Whatever the client returns in data is assigned as is; a null list, or no reply when
            // offline with no fresh cache, leaves the issue type choice empty.
            IssueTypes = (await _zenmeRexClient.GetIssueTypesAsync())?.data;
        }

        /// <summary>
        /// Method Compose email.
        /// Posts Feedback Data to Service
        /// </summary>
        /// <param name="authProvider">The auth provider.</param>
        /// <returns>The service's reply, null when the send failed.</returns>
        private Task<FeedbackDetailsResponseDTO> ComposeEmail(IApplicationAuthenticationProvider authProvider)
        {
            var feedbackDetails = new FeedbackDetailsDTO
            {
                emailAddr = authProvider.CurrentUser.Email,
                issueType = SelectedIssueType,
                appVersion = _appVersion,
                osVersion = WindowsOS,
                model = ToolName,
                copyToUser = true,
                detailInfo = AdditionalInfo,
            };

            return _zenmeRexClient.SendFeedbackEmailAsync(feedbackDetails);
        }

        /// <summary>
        /// Executes on send feedback.
        /// </summary>
        private async void OnSendFeedbackExecute()
        {
            // An offline state turns the click into an information message, and the dialog stays
            // open so the user can retry.
            if (!_canSendFeedback)
            {
                _messageService?.ShowInformation(LanguageLookup.GetString("CONNECTION_LOST_MESSAGE"),
                    LanguageLookup.GetString("CONNECTIVITY_LOST"));
                return;
            }

            //Send feedback
            FeedbackDetailsResponseDTO response = null;
            try
            {
                response = await ComposeEmail(_autherAuthenticationProvider);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("OnSendFeedbackExecute", ex);
            }

            // A failed send shows an error, and the dialog stays open so the user can retry.
            if (response == null || response.httpStatusCode != HttpStatusCode.OK)
            {
                _messageService?.ShowError(LanguageLookup.GetString("SOMETHING_WENT_WRONG_TRY_AGAIN"),
                    LanguageLookup.GetString("STR_ERROR"));
                return;
            }

            //close the view & send confirmation message to customer
            CloseViewModel(false);
            // The confirmation is shown after the view has been asked to close.
            _messageService?.ShowInformation(LanguageLookup.GetString("FEEDBACK_CONFIRMATION_MESSAGE"),
                LanguageLookup.GetString("FEEDBACK_CONFIRMATION_TITLE"));
            //Log Track:GIVE_FEEDBACK (MixPanel)
            var logTrack = GetLogTrack();
            // Analytics are logged last, after the dialog has closed and the confirmation has
            // appeared.
            _analyticsService.LogAsync(ModelEntities.LogTypes.GIVE_FEEDBACK, logTrack);
        }

        /// <summary>
        /// Determines whether this instance [can send feedback].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can send feedback]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanSendFeedback()
        {
            // A tool name made of whitespace is rejected, while the issue type is only checked for
            // null or empty.
            if (!string.IsNullOrWhiteSpace(ToolName) && !string.IsNullOrEmpty(SelectedIssueType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles Connection Changed Event
        /// Verify connection availability after connection has been updated
        /// </summary>
        /// <param name="connection">if set to <c>true</c> [connection].</param>
        private void InternetConnectivityService_ConnectionChangedEvent(bool connection)
        {
            _canSendFeedback = connection;
        }

        /// <summary>
        /// Executes on Cancel Feedback
        /// Closes Feedback View
        /// </summary>
        private void OnCancelExecute()
        {
            var result = _messageService
                ?.Show(LanguageLookup.GetString("CANCEL_FEEDBACK"), LanguageLookup.GetString("CLOSE_FEEDBACK"),
                    MessageButton.YesNo);
            // A null message service or any answer other than Yes leaves the feedback view open.
            if (result?.Result == MessageResult.Yes)
            {
                CloseViewModel(false);
            }
        }

        /// <summary>
        /// Gets the log track.
        /// </summary>
        /// <returns></returns>
        private LogTrack GetLogTrack()
        {
            var logTrack = new LogTrack();
            logTrack.Event = GIVE_FEEDBACK;
            var properties = new Dictionary<string, object>();
            // The casts require the service to return a Dictionary<string, object>; any other
            // dictionary type throws InvalidCastException.
            properties.AddRange(_mixPanelService.GetSuperSetInformation(false));
            // Dictionary.Add throws ArgumentException if the super set information already
            // contains this key, and the same applies to "Issue Type".
            properties.Add("Tool Name", ToolName);
            properties.Add("Issue Type", SelectedIssueType);
            properties.AddRange(_mixPanelService.GetProductInformation());
            logTrack.Properties = properties;
            return logTrack;
        }
    }
}
