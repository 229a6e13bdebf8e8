/*
 * Backs a screen that asks the user to verify an email address, with a command to resend the
 * verification message. The address is required at construction. A successful resend sets
 * SuccessMessage, which raises a change notification for the view.
 */
using Catel;
using Catel.Data;
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Membership;
using System.Linq.Expressions;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class VerifyEmailViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly IMembershipService _membershipService;
        private string _succesMessage;
        public ICommand ResendEmail { get; set; }
        public string Email { get; set; }
        public string SuccessMessage
        {
            get
            {
                return _succesMessage;
            }
            private set
            {
                _succesMessage = value;
                RaisePropertyChanged(nameof(SuccessMessage));
            }
        }

        #region Constructor
        public VerifyEmailViewModel(string email) 
            : base(null )
        {
            // Catel's Argument check throws if the email is null or empty.
            Argument.IsNotNullOrEmpty(() => email);
            Email = email;
            _membershipService = ServiceLocator.ResolveType<IMembershipService>();
            ResendEmail = new RelayCommand(OnResendCommand);
        }
        #endregion
        #region Methods
        private async void OnResendCommand(object obj)
        {
            // If the service returns false, nothing changes: SuccessMessage keeps its value and no
            // failure message is set.
            var result = await _membershipService.ResendVerificationEmailAsync(Email);
            if (result)
            {
                SuccessMessage = LanguageLookup.GetString("SUCCESS_MESSAGE");
            }
        }
        #endregion
    }
}
