/*
 * Backs the edit-profile form: it copies the signed-in user's names, email, phone and language
 * from the authentication provider and keeps the loaded values as a baseline for change detection.
 * The setters and focus commands set per-field flags that drive ValidateFields, which reports
 * errors tagged "EditProfileValidation" and records whether each field passed. OnSaveExecute
 * forces validation and sends the values through the membership service. On success it shows a
 * language notice and moves the baseline to the saved values. Email is neither validated nor saved
 * here; OnOpenChangeEmailExecute opens a separate confirmation dialog.
 */
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class EditProfileViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly IMembershipService _membershipService;
        private readonly IApplicationMessageService _messageService;

        /// <summary>
        /// The language id the user had when the form opened; it drives the lazy language lookup
        /// and picks the notice text after saving.
        /// </summary>
        private readonly string _currentUserLanguageId;

        /// <summary>
        /// _firstLoad suppresses validation; the constructor sets it true, but the property setters
        /// it calls afterwards clear it again.
        /// </summary>
        private bool _firstLoad;
        /// <summary>
        /// Each _validate flag is on after an edit or focus loss and off while the field has focus,
        /// hiding that field's errors during typing.
        /// </summary>
        private bool _validateFirstName;
        private bool _validateLastName;
        private bool _validatePhoneNumber;

        private string _firstName;
        private string _lastName;
        private string _email;
        private string _phoneNumber;

        private bool _isLoading;

        private ICountry _selectedCountry;

        private IEnumerable<ILanguage> _languages;
        private ILanguage _selectedLanguage;

        private bool _hasFirstNameChanges;

        private bool _hasLastNameChanges;

        private bool _hasPhoneNumberChanges;

        private bool _hasLanguageChanges;

        /// <summary>
        /// The _old fields are the baseline used by the Is...Changed properties and
        /// HasPendingChangesExists; they are set at construction and after each successful save.
        /// </summary>
        private ILanguage _oldLanguage;

        private string _oldPhoneNumber;

        private string _oldFirstName;

        private string _oldLastName;

        /// <summary>
        /// The save checks record whether a field passed its most recent validation; they start
        /// false and are left unchanged whenever that field's validation is off.
        /// </summary>
        private bool _phoneNumberSaveCheck;

        private bool _firstNameSaveCheck;

        private bool _lastNameSaveCheck;

        private IEnumerable<ICountry> _countries;

        /// <summary>
        /// Instance of IsChangesSaved true or false
        /// </summary>
        public bool IsChangesSaved { get; private set; } = true;

        public EditProfileViewModel()
            : base(null)
        {
            _membershipService = this.ServiceLocator.ResolveType<IMembershipService>();
            _messageService = this.ServiceLocator.ResolveType<IApplicationMessageService>();
            _firstLoad = true;
            IApplicationAuthenticationProvider applicationAuthProvider = this.ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            // Loading values through the setters rather than the fields also clears _firstLoad and
            // turns on validation for first name, last name and phone, so the loaded values are
            // checked at the next validation pass.
            _oldFirstName = applicationAuthProvider.CurrentUser.FirstName;
            FirstName = _oldFirstName;
            _oldLastName = applicationAuthProvider.CurrentUser.LastName;
            LastName = _oldLastName;
            Email = applicationAuthProvider.CurrentUser.Email;
            _oldPhoneNumber = applicationAuthProvider.CurrentUser.PhoneNumber;
            PhoneNumber = _oldPhoneNumber;
            _currentUserLanguageId = applicationAuthProvider.CurrentUser.LanguageId;
            // Reading Languages here triggers the one-time fetch from the membership service;
            // FirstOrDefault yields null when no language has the user's id.
            _oldLanguage = Languages.FirstOrDefault(x => x.LanguageId.Equals(_currentUserLanguageId));
            SelectedLanguage = _oldLanguage;

            // OnChange opens the email dialog; each focus-command pair toggles its field's
            // validation flag and revalidates.
            OnChange = new ModelEntities.RelayCommand(param => OnOpenChangeEmailExecute());
            FirstNameLostFocus = new ModelEntities.RelayCommand(param => OnFirstNameLostFocusExecute());
            FirstNameGotFocus = new ModelEntities.RelayCommand(param => OnFirstNameGotFocusExecute());
            LastNameLostFocus = new ModelEntities.RelayCommand(param => OnLastNameLostFocusExecute());
            LastNameGotFocus = new ModelEntities.RelayCommand(param => OnLastNameGotFocusExecute());
            PhoneNumberLostFocus = new ModelEntities.RelayCommand(param => OnPhoneNumberLostFocusExecute());
            PhoneNumberGotFocus = new ModelEntities.RelayCommand(param => OnPhoneNumberGotFocusExecute());
        }

        /// <summary>
        /// A field counts as changed only if CommonUtils.AreEqualStrings finds it different from
        /// the baseline and it passed its last validation, so an invalid edit reports no change.
        /// </summary>
        public bool IsFirstNameChanged => !ZenmeRex.Utils.CommonUtils.AreEqualStrings(_oldFirstName, FirstName) && _firstNameSaveCheck;

        public bool IsLastNameChanged => !ZenmeRex.Utils.CommonUtils.AreEqualStrings(_oldLastName, LastName) && _lastNameSaveCheck;

        public bool IsPhoneNumberChanged => !ZenmeRex.Utils.CommonUtils.AreEqualStrings(_oldPhoneNumber, PhoneNumber) && _phoneNumberSaveCheck;

        /// <summary>
        /// The language change compares ids only and does not depend on any validation check.
        /// </summary>
        public bool IsLanguageChanged => !ZenmeRex.Utils.CommonUtils.AreEqualStrings(_oldLanguage.LanguageId, SelectedLanguage.LanguageId);

        public bool IsChangesCanceled { get; set; }

        /// <summary>
        /// True when at least one of language, phone, first name or last name differs from the
        /// baseline and all three text fields passed their last checks, or when IsChangesSaved is
        /// false. The language term uses Equals on the language objects rather than comparing ids.
        /// Example: a new valid phone number with valid names gives true; the same edit after
        /// validation has flagged a blank first name gives false.
        /// </summary>
        public bool HasPendingChangesExists => ((!_oldLanguage.Equals(SelectedLanguage) || !ZenmeRex.Utils.CommonUtils.AreEqualStrings(_oldPhoneNumber, PhoneNumber) || !ZenmeRex.Utils.CommonUtils.AreEqualStrings(_oldFirstName, FirstName) || !ZenmeRex.Utils.CommonUtils.AreEqualStrings(_oldLastName, LastName)) && _firstNameSaveCheck && _lastNameSaveCheck && _phoneNumberSaveCheck) || (!IsChangesSaved);

        public bool HasFirstNameChanges
        {
            get
            {
                return _hasFirstNameChanges;
            }

            set
            {
                _hasFirstNameChanges = value;
                RaisePropertyChanged(nameof(HasFirstNameChanges));
            }
        }

        public bool HasLastNameChanges
        {
            get
            {
                return _hasLastNameChanges;
            }

            set
            {
                _hasLastNameChanges = value;
                RaisePropertyChanged(nameof(HasLastNameChanges));
            }
        }

        public string FirstName
        {
            get
            {
                return _firstName;
            }

            set
            {
                // Editing ends the first-load quiet period, enables this field's validation and
                // clears HasFirstNameChanges.
                _firstLoad = false;
                _validateFirstName = true;
                _firstName = value;
                RaisePropertyChanged(nameof(FirstName));
                if (HasFirstNameChanges)
                {
                    HasFirstNameChanges = false;
                }
            }
        }

        public string LastName
        {
            get
            {
                return _lastName;
            }

            set
            {
                _firstLoad = false;
                _validateLastName = true;
                _lastName = value;
                RaisePropertyChanged(nameof(LastName));

                if (HasLastNameChanges)
                {
                    HasLastNameChanges = false;
                }
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                // Unlike the other setters, this one touches no validation flags.
                _email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }

        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }

            set
            {
                _firstLoad = false;
                _validatePhoneNumber = true;
                _phoneNumber = value;
                RaisePropertyChanged(nameof(PhoneNumber));
                if (HasPhoneNumberChanges)
                {
                    HasPhoneNumberChanges = false;
                }
            }
        }

        public IEnumerable<ILanguage> Languages
        {
            get
            {
                // Languages are fetched from the membership service on first read and reused
                // afterwards; a null result would be fetched again on the next read.
                if (_languages == null)
                {
                    _languages = _membershipService.GetLanguages();
                }

                return _languages;
            }
        }

        public ILanguage SelectedLanguage
        {
            get
            {
                // A null selection falls back to the user's original language on read, so
                // assigning null reselects that language at the next get.
                if (_selectedLanguage == null)
                {
                    _selectedLanguage = Languages.FirstOrDefault(x => x.LanguageId.Equals(_currentUserLanguageId));
                }

                return _selectedLanguage;
            }

            set
            {
                _selectedLanguage = value;
                // HasLanguageChanges is cleared before the SelectedLanguage change notification is
                // raised.
                if (HasLanguageChanges)
                {
                    HasLanguageChanges = false;
                }

                RaisePropertyChanged(nameof(SelectedLanguage));
            }
        }

        public IEnumerable<ICountry> Countries
        {
            get
            {
                // Every read reassigns SelectedCountry from the membership service's CountryModel
                // and raises its notification. The list itself is built once, holding only that
                // country, and later reads return the cached list even if CountryModel has
                // changed.
                SelectedCountry = _membershipService.CountryModel;
                if (_countries == null)
                {
                    _countries = new System.Collections.ObjectModel.ObservableCollection<ICountry>
                    {
                        SelectedCountry,
                    };

                    return _countries;
                }
                else
                {
                    return _countries;
                }
            }

            set
            {
                _countries = value;
                RaisePropertyChanged(nameof(Countries));
            }
        }

        public ICountry SelectedCountry
        {
            get
            {
                return _selectedCountry;
            }

            set
            {
                _selectedCountry = value;
                RaisePropertyChanged(nameof(SelectedCountry));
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

        public bool HasPhoneNumberChanges
        {
            get
            {
                return _hasPhoneNumberChanges;
            }

            set
            {
                _hasPhoneNumberChanges = value;
                RaisePropertyChanged(nameof(HasPhoneNumberChanges));
            }
        }

        public bool HasLanguageChanges
        {
            get
            {
                return _hasLanguageChanges;
            }

            set
            {
                _hasLanguageChanges = value;
                RaisePropertyChanged(nameof(HasLanguageChanges));
            }
        }

        public ICommand OnChange { get; set; }

        public ICommand PhoneNumberLostFocus { get; set; }

        public ICommand PhoneNumberGotFocus { get; set; }

        public ICommand FirstNameLostFocus { get; set; }

        public ICommand FirstNameGotFocus { get; set; }

        public ICommand LastNameLostFocus { get; set; }

        public ICommand LastNameGotFocus { get; set; }

        [ValidationToViewModel(Tag = "EditProfileValidation")]
        public IValidationSummary EditProfileValidationSummary { get; set; }

        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            // Before the first edit or focus loss nothing is reported and the save checks keep
            // their values.
            if (_firstLoad)
            {
                return;
            }

            if (_validateFirstName)
            {
                // Names are required and length-capped by ValidationUtils. The blank test comes
                // first, so a whitespace-only name gets the required error rather than the length
                // error. Both names use the ERROR_FULL_NAME_REQUIRED_FIELD text.
                if (string.IsNullOrWhiteSpace(FirstName))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(FirstName), LanguageLookup.GetString("ERROR_FULL_NAME_REQUIRED_FIELD"), "EditProfileValidation"));
                    _firstNameSaveCheck = false;
                }
                else if (!Utils.ValidationUtils.CheckFirstNameMaxLength(FirstName))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(FirstName), LanguageLookup.GetString("ERROR_TOO_LONG"), "EditProfileValidation"));
                    _firstNameSaveCheck = false;
                }
                else
                {
                    _firstNameSaveCheck = true;
                }
            }

            if (_validateLastName)
            {
                if (string.IsNullOrWhiteSpace(LastName))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(LastName), LanguageLookup.GetString("ERROR_FULL_NAME_REQUIRED_FIELD"), "EditProfileValidation"));
                    _lastNameSaveCheck = false;
                }
                else if (!Utils.ValidationUtils.CheckLastNameMaxLength(LastName))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(LastName), LanguageLookup.GetString("ERROR_TOO_LONG"), "EditProfileValidation"));
                    _lastNameSaveCheck = false;
                }
                else
                {
                    _lastNameSaveCheck = true;
                }
            }

            if (_validatePhoneNumber)
            {
                // Phone is optional: the length check runs first, and a blank number skips the
                // format check. Example: "" passes if CheckPhoneNumberMaxLength accepts it, while
                // a non-blank number must also satisfy IsValidPhoneNumber.
                if (!Utils.ValidationUtils.CheckPhoneNumberMaxLength(PhoneNumber))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(PhoneNumber), LanguageLookup.GetString("ERROR_TOO_LONG"), "EditProfileValidation"));
                    _phoneNumberSaveCheck = false;
                }
                else if (!string.IsNullOrWhiteSpace(PhoneNumber) && !Utils.ValidationUtils.IsValidPhoneNumber(PhoneNumber))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(PhoneNumber), LanguageLookup.GetString("ERROR_INVALID_PHONE_NUMBER"), "EditProfileValidation"));
                    _phoneNumberSaveCheck = false;
                }
                else
                {
                    _phoneNumberSaveCheck = true;
                }
            }
        }

        protected override void OnClosed(bool? result)
        {
            base.OnClosed(result);
        }

        private void ShowLanguageChangeMessageBox()
        {
            // No notice is shown when the UI language already matches the selection. Otherwise,
            // selecting the language the user had when the form opened shows a reminder, and any
            // other selection names the new language. Example: UI in A and profile language B;
            // selecting B gives the reminder, while selecting C gives the changed message with C's
            // description.
            if (LanguageLookup.UserLanguage.Equals(SelectedLanguage.LanguageId))
            {
                return;
            }

            string messageTitle = LanguageLookup.GetString("LANGUAGE_PREFERENCES_CHANGED_TITLE");
            string messageBody;
            if (_currentUserLanguageId.Equals(this.SelectedLanguage.LanguageId))
            {
                messageBody = LanguageLookup.GetString("LANGUAGE_PREFERENCES_CHANGED_REMINDER");
            }
            else
            {
                messageBody = LanguageLookup.GetString("LANGUAGE_PREFERENCES_CHANGED", SelectedLanguage.Description);
            }

            _messageService.ShowCloseDialog(messageBody, messageTitle, MessageButton.OK, MessageImage.Information);
        }

        private void OnFirstNameLostFocusExecute()
        {
            _firstLoad = false;
            _validateFirstName = true;
            ValidateViewModel(true, true);
        }

        private void OnFirstNameGotFocusExecute()
        {
            _validateFirstName = false;
            ValidateViewModel(true, true);
        }

        private void OnLastNameLostFocusExecute()
        {
            _firstLoad = false;
            _validateLastName = true;
            ValidateViewModel(true, true);
        }

        private void OnLastNameGotFocusExecute()
        {
            _validateLastName = false;
            ValidateViewModel(true, true);
        }

        private void OnPhoneNumberLostFocusExecute()
        {
            _firstLoad = false;
            _validatePhoneNumber = true;
            ValidateViewModel(true, true);
        }

        private void OnPhoneNumberGotFocusExecute()
        {
            _validatePhoneNumber = false;
            ValidateViewModel(true, true);
        }

        public async Task<bool> OnSaveExecute()
        {
            // All three text-field flags are forced on so untouched fields are checked before
            // anything is sent; language and country are not validated.
            _firstLoad = false;
            _validateFirstName = true;
            _validateLastName = true;
            _validatePhoneNumber = true;
            ValidateViewModel(true, true);

            // On errors the service is never called and the baseline stays as it was.
            if (HasErrors)
            {
                return false;
            }

            // IsLoading brackets the awaited call so the view can show progress.
            IsLoading = true;
            bool success = await _membershipService.EditProfileAsync(FirstName, LastName, PhoneNumber, SelectedCountry, SelectedLanguage.LanguageId);
            IsLoading = false;

            // On failure the base view model's error state is set and the baseline is kept, so the
            // edits still count as changes.
            if (!success)
            {
                HasError = true;
                ErrorMessage = LanguageLookup.GetString("ERROR_EDIT_PROFILE_NOT_SUCCESSFUL");
                return false;
            }

            // The notice is chosen before the baseline moves. Copying the current values into the
            // _old fields afterwards makes the saved values the new point of comparison.
            ShowLanguageChangeMessageBox();
            _oldFirstName = FirstName;
            _oldLastName = LastName;
            _oldPhoneNumber = PhoneNumber;
            _oldLanguage = SelectedLanguage;
            IsChangesSaved = true;
            return true;
        }

        public void OnOpenChangeEmailExecute()
        {
            // Each call builds a fresh ConfirmEmailViewModel and shows it through Catel's UI
            // visualizer; the dialog's result is not read here.
            var uiVisualizerService = this.ServiceLocator.ResolveType<IUIVisualizerService>();
            ConfirmEmailViewModel confirmEmailViewModel = new ConfirmEmailViewModel();
            uiVisualizerService.ShowDialog(confirmEmailViewModel);
        }
    }
}
