/*
 * Decides whether to show a trial-expiry banner and what it says. On construction it resolves the
 * membership service and the authentication provider, then starts the async check. The check
 * fetches the current user's subscription. It shows the banner when the product level is trial and
 * expiry is exactly 90 days away or within the last 15 days. The close command only hides the
 * banner, and the purchase command opens a URL from the app settings.
 */
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Trial_Notification;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Catel.IoC;

namespace ZenmeRex.Desktop.ViewModels
{
    public class TrialNotificationControlViewModel : ZenmeRexViewModelBase, ITrialNotificationControlViewModel
    {
        private readonly IMembershipService _membershipService;
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        /// <summary>
        /// Compared with string.Equals, which is case-sensitive, so only an exact match counts as a
        /// trial.
        /// </summary>
        private const string Trial = "trial";
        private const double Ninety = 90d;
        private const double Fifteen = 15d;
        private const double Zero = 0d;
        private string _notificationMessage;
        private bool _isTrailNotificationVisible;

        public AsyncRelayCommand NotifyTrialCommand { get; set; }
        public ICommand CloseTrailPeriodNotificationCommand { get; }
        public ICommand PurchaseLicenseCommand { get; }
        private async Task OnNotifyTrialExecute()
        {
            var user = _authenticationProvider.CurrentUser;
            // A null result leaves the banner as it is.
            var result = await _membershipService.GetSubscriptionDetailsAsync(user.SubscriptionId, user.ProductId);
            if (result is not null)
            {
                if (result.ProductLevelDescription.Equals(Trial))
                {
                    // Both sides are dates at midnight, so the difference is a whole number of
                    // days. Example: expiry 10 days after today (UTC) gives 10 and the banner
                    // shows; 16 hides it; a past expiry gives a negative number and hides it.
                    var daysLeft = (result.ExpirationDate.Date - DateTime.UtcNow.Date).TotalDays;
                    if (daysLeft.Equals(Ninety) || (daysLeft <= Fifteen && daysLeft >= Zero))
                    {
                        IsTrailNotificationVisible = true;
                        // The day count is formatted into the localized message.
                        NotificationMessage = LanguageLookup.GetString("TRIAL_NOTIFICATION", daysLeft);
                    }
                }
            }
        }

        private void CloseTrailPeriodNotificationExecute()
        {
            IsTrailNotificationVisible = false;
        }

        private void OnPurchaseLicenseExecute()
        {
            var startInfo = new ProcessStartInfo
            {
                FileName = ConfigurationManager.AppSettings["SelmetraWeb"]
            };

            // A missing app setting leaves FileName null.
            Process.Start(startInfo);
        }
        #region Constructor
        public TrialNotificationControlViewModel()
        {
            // The services must be resolved before the command runs, because the check uses both
            // of them.
            _membershipService = this.GetServiceLocator().ResolveType<IMembershipService>();
            _authenticationProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            NotifyTrialCommand = new AsyncRelayCommand(param => OnNotifyTrialExecute());
            // Runs the trial check as soon as the view model is built, with no user action.
            NotifyTrialCommand.Execute(null);
            CloseTrailPeriodNotificationCommand = new RelayCommand(param => CloseTrailPeriodNotificationExecute());
            PurchaseLicenseCommand = new RelayCommand(param => OnPurchaseLicenseExecute());
        }
        #endregion

        #region public properties

        public string NotificationMessage
        {
            get
            {
                return _notificationMessage;
            }
            set
            {
                _notificationMessage = value;
                RaisePropertyChanged(nameof(NotificationMessage));
            }
        }

        public bool IsTrailNotificationVisible
        {
            get
            {
                return _isTrailNotificationVisible;
            }
            set
            {
                _isTrailNotificationVisible = value;
                RaisePropertyChanged(nameof(IsTrailNotificationVisible));
            }
        }

        #endregion
    }
}
