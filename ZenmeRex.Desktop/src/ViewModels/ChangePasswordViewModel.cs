/*
 * Backs a change-password form with three password fields. The setters and focus commands switch
 * validation on or off for each field. Catel calls ValidateFields, which turns those flags into
 * errors tagged "PasswordValidation". OnChangePasswordExecute forces all three checks before it
 * calls the membership service. Validation stays silent until _firstLoad is cleared by the first
 * edit or focus loss, and the per-field save checks written during validation feed
 * HasPendingChangesExists.
 */
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.UserValidation;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ChangePasswordViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly IUserValidationService _userValidationService;
        private readonly IMembershipService _membershipService;

        /// <summary>
        /// _firstLoad suppresses all validation until the user first edits a field or leaves one,
        /// so an untouched form shows no required-field errors.
        /// </summary>
        private bool _firstLoad;
        /// <summary>
        /// Each _validate flag turns on when its field is edited or loses focus and off when it
        /// gains focus, so a field shows no error while the user is typing in it.
        /// </summary>
        private bool _validateCurrentPassword;
        private bool _validateNewPassword;
        private bool _validateConfirmNewPassword;

        private string _currentPassword;
        private string _newPassword;
        private string _confirmNewPassword;

        private bool _isLoading;

        private bool _hasPassWordChanges;

        /// <summary>
        /// The save-check flags hold whether each field passed the most recent ValidateFields pass;
        /// they start false.
        /// </summary>
        private bool _currentPasswordSaveCheck;

        private bool _newPasswordSaveCheck;

        private bool _confirmPasswordSaveCheck;

        /// <summary>
        /// Instance of IsChangesSaved true or false
        /// </summary>
        public bool IsChangesSaved { get; set; } = true;

        public ChangePasswordViewModel()
            : base(null)
        {
            // The validation service comes through the services factory, while the membership
            // service is resolved directly from the locator.
            IFcServicesFactory fcServicesFactory = this.ServiceLocator.ResolveType<IFcServicesFactory>();
            _userValidationService = fcServicesFactory.GetFcService<IUserValidationService>();
            _membershipService = this.ServiceLocator.ResolveType<IMembershipService>();

            _firstLoad = true;

            // Each pair of focus commands flips one field's validation flag and revalidates the
            // view model.
            CurrentPasswordLostFocus = new ModelEntities.RelayCommand(param => OnCurrentPasswordLostFocusExecute());
            CurrentPasswordGotFocus = new ModelEntities.RelayCommand(param => OnCurrentPasswordGotFocusExecute());

            NewPasswordLostFocus = new ModelEntities.RelayCommand(param => OnNewPasswordLostFocusExecute());
            NewPasswordGotFocus = new ModelEntities.RelayCommand(param => OnNewPasswordGotFocusExecute());

            ConfirmNewPasswordLostFocus = new ModelEntities.RelayCommand(param => OnConfirmNewPasswordLostFocusExecute());
            ConfirmNewPasswordGotFocus = new ModelEntities.RelayCommand(param => OnConfirmNewPasswordGotFocusExecute());
        }

        public ICommand CurrentPasswordLostFocus { get; set; }
        public ICommand CurrentPasswordGotFocus { get; set; }
        public ICommand NewPasswordLostFocus { get; set; }
        public ICommand NewPasswordGotFocus { get; set; }
        public ICommand ConfirmNewPasswordLostFocus { get; set; }
        public ICommand ConfirmNewPasswordGotFocus { get; set; }

        public bool HasPassWordChanges
        {
            get
            {
                return _hasPassWordChanges;
            }

            set
            {
                _hasPassWordChanges = value;
                RaisePropertyChanged(nameof(HasPassWordChanges));
            }
        }

        public bool IsChangesCanceled { get; set; }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true when all three fields passed their
        /// last checks, or when the last save failed. Example: checks true, true, false with
        /// IsChangesSaved true gives false; any checks with IsChangesSaved false give true.
        /// </summary>
        public bool HasPendingChangesExists => _currentPasswordSaveCheck && _newPasswordSaveCheck && _confirmPasswordSaveCheck || !IsChangesSaved;

        public string CurrentPassword
        {
            get
            {
                return _currentPassword;
            }

            set
            {
                // Any edit ends the first-load quiet period and enables this field's validation;
                // HasPassWordChanges is only reassigned when it is true, so no notification is
                // raised when it is already false.
                _firstLoad = false;
                _validateCurrentPassword = true;
                _currentPassword = value;
                RaisePropertyChanged(nameof(CurrentPassword));

                if (HasPassWordChanges)
                {
                    HasPassWordChanges = false;
                }
            }
        }

        public string NewPassword
        {
            get
            {
                return _newPassword;
            }

            set
            {
                // Same pattern as CurrentPassword: the edit enables NewPassword validation and
                // clears HasPassWordChanges.
                _firstLoad = false;
                _validateNewPassword = true;
                _newPassword = value;
                RaisePropertyChanged(nameof(NewPassword));
                if (HasPassWordChanges)
                {
                    HasPassWordChanges = false;
                }
            }
        }

        public string ConfirmNewPassword
        {
            get
            {
                return _confirmNewPassword;
            }

            set
            {
                _firstLoad = false;
                _validateConfirmNewPassword = true;
                _confirmNewPassword = value;
                RaisePropertyChanged(nameof(ConfirmNewPassword));

                if (HasPassWordChanges)
                {
                    HasPassWordChanges = false;
                }
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }

            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public bool ChangePasswordVisibility { get; set; }

        [ValidationToViewModel(Tag = "PasswordValidation")]
        public IValidationSummary PasswordValidationSummary { get; set; }

        protected override void ValidateFields(System.Collections.Generic.List<IFieldValidationResult> validationResults)
        {
            // Nothing is reported before the first edit or focus loss, and the save checks keep
            // their previous values.
            if (_firstLoad)
            {
                return;
            }

            // When current-password validation is off, for example while the box has focus, the
            // else branch still marks the check as passed even if the field is blank.
            if (_validateCurrentPassword && string.IsNullOrWhiteSpace(CurrentPassword))
            {
                validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(CurrentPassword), LanguageLookup.GetString("ERROR_CURRENT_PASSWORD_REQUIRED_FIELD"), "PasswordValidation"));
                _currentPasswordSaveCheck = false;
            }
            else
            {
                _currentPasswordSaveCheck = true;
            }

            if (_validateNewPassword)
            {
                // Password rules come from the validation service; a null or empty message means
                // the new password is accepted. If validation is off, _newPasswordSaveCheck keeps
                // its last value.
                string passwordResultMessage = _userValidationService.GetPasswordValidationMessage(NewPassword);
                if (!string.IsNullOrEmpty(passwordResultMessage))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(NewPassword), passwordResultMessage, "PasswordValidation"));
                    _newPasswordSaveCheck = false;
                }
                else
                {
                    _newPasswordSaveCheck = true;
                }
            }

            if (_validateConfirmNewPassword)
            {
                if (string.IsNullOrWhiteSpace(ConfirmNewPassword))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(ConfirmNewPassword), LanguageLookup.GetString("ERROR_CONFIRM_PASSWORD_REQUIRED_FIELD"), "PasswordValidation"));
                    _confirmPasswordSaveCheck = false;
                }
                else
                {
                    _confirmPasswordSaveCheck = true;
                }
            }

            // The mismatch check runs if either new or confirm is being validated and both are
            // non-blank, so it only appears once both have content. Example: "abc1" against "abc2"
            // adds a mismatch error on ConfirmNewPassword and overrides the confirm check set
            // above to false. The != comparison is ordinal and case-sensitive.
            if ((_validateNewPassword || _validateConfirmNewPassword) && !string.IsNullOrWhiteSpace(NewPassword) && !string.IsNullOrWhiteSpace(ConfirmNewPassword) && NewPassword != ConfirmNewPassword)
            {
                validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(ConfirmNewPassword), LanguageLookup.GetString("ERROR_PASSWORDS_MUST_MATCH"), "PasswordValidation"));
                _confirmPasswordSaveCheck = false;
            }
        }

        private void OnCurrentPasswordLostFocusExecute()
        {
            _firstLoad = false;
            _validateCurrentPassword = true;
            ValidateViewModel(true, true);
        }

        private void OnCurrentPasswordGotFocusExecute()
        {
            // Gaining focus hides this field's errors while the user retypes; the immediate
            // revalidation refreshes the summary without them.
            _validateCurrentPassword = false;
            ValidateViewModel(true, true);
        }

        private void OnNewPasswordLostFocusExecute()
        {
            _firstLoad = false;
            _validateNewPassword = true;
            ValidateViewModel(true, true);
        }

        private void OnNewPasswordGotFocusExecute()
        {
            _validateNewPassword = false;
            ValidateViewModel(true, true);
        }

        private void OnConfirmNewPasswordLostFocusExecute()
        {
            _firstLoad = false;
            _validateConfirmNewPassword = true;
            ValidateViewModel(true, true);
        }

        private void OnConfirmNewPasswordGotFocusExecute()
        {
            _validateConfirmNewPassword = false;
            ValidateViewModel(true, true);
        }

        protected override void OnClosed(bool? result)
        {
            base.OnClosed(result);
        }

        public async Task<bool> OnChangePasswordExecute()
        {
            // All three flags are forced on so a field the user never touched still reports a
            // required error before anything is sent.
            _firstLoad = false;
            _validateCurrentPassword = true;
            _validateNewPassword = true;
            _validateConfirmNewPassword = true;
            ValidateViewModel(true, true);

            // On errors the service is never called and IsChangesSaved is left as it was.
            if (HasErrors)
            {
                return false;
            }

            // IsLoading brackets the awaited call so the view can show progress.
            IsLoading = true;
            bool success = await _membershipService.ChangePasswordAsync(CurrentPassword, NewPassword);
            IsLoading = false;

            if (!success)
            {
                // A failed call sets the base view model's error state and sets IsChangesSaved to
                // false, which makes HasPendingChangesExists true.
                HasError = true;
                ErrorMessage = LanguageLookup.GetString("ERROR_REGISTRATION_CHANGE_PASSWORD_NOT_SUCCESSFUL");
                return IsChangesSaved = false;
            }

            // The chained assignment runs right to left, clearing ConfirmNewPassword, then
            // NewPassword, then CurrentPassword; each setter turns its validation flag back on.
            CurrentPassword = NewPassword = ConfirmNewPassword = null;
            // The got-focus handlers switch those flags off again and revalidate, so the now-empty
            // fields do not show required-field errors.
            OnCurrentPasswordGotFocusExecute();
            OnNewPasswordGotFocusExecute();
            OnConfirmNewPasswordGotFocusExecute();
            return IsChangesSaved = true;
        }
    }
}
