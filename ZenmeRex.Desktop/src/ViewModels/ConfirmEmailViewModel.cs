using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Catel.Data;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using ZenmeRex.Language;

/// <summary>
/// ConfirmEmailViewModel
/// Defines the methods and properties associated with the base
/// ViewModel: ConfirmEmailViewModel
/// </summary>
namespace ZenmeRex.Desktop.ViewModels
{
    public class ConfirmEmailViewModel : ZenmeRexCatelViewModelBase
    {
        #region Definitions
        /// <summary>
        /// While _firstLoad is true, ValidateFields reports nothing, so a fresh form shows no
        /// errors until the user edits or leaves a field.
        /// </summary>
        bool _firstLoad;
        /// <summary>
        /// Per-field switches: on focus a field is switched off so its errors hide while it is
        /// edited; on blur or on setting its value it is switched back on.
        /// </summary>
        bool _validateNewEmail;
        bool _validateConfirmNewEmail;
        bool _validateCurrentPassword;
        #endregion

        #region Commands

        /// <summary>
        /// Command to Change New email for Account
        /// </summary>
        public ICommand ChangeEmail { get; set; }

        /// <summary>
        /// Command to handle Lost Focus for New Email field.
        /// Used to change in valid errors if in valid
        /// </summary>
        public ICommand NewEmailLostFocus { get; set; }

        /// <summary>
        /// Command to handle Got Focus for new Email field
        /// Used to make the validation errors go away 
        /// when the user is editing the field.
        /// </summary>
        public ICommand NewEmailGotFocus { get; set; }

        /// <summary>
        /// Command to handle Lost Focus for Confirm New Email field.
        /// Used to change in valid errors if in valid
        /// </summary>
        public ICommand ConfirmNewEmailLostFocus { get; set; }

        /// <summary>
        /// Command to handle Got Focus for Confirm new Email field
        /// Used to make the validation errors go away 
        /// when the user is editing the field.
        /// </summary>
        public ICommand ConfirmNewEmailGotFocus { get; set; }

        /// <summary>
        /// Command to handle Current Password  field Got focus.
        /// it update validation flag
        /// </summary>
        public ICommand CurrentPasswordGotFocus { get; set; }

        /// <summary>
        /// Command to handle Current Password  field Lost focus.
        /// it update validation flag
        /// </summary>
        public ICommand CurrentPasswordLostFocus { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Handle Change Email command event
        /// All fields are validated and the view model is closed when they are valid.
        /// </summary>
        private async void OnChangeEmailExecute()
        {
            // Submitting turns on every field, so fields the user never touched are checked too.
            _firstLoad = false;
            _validateNewEmail = true;
            _validateConfirmNewEmail = true;
            _validateCurrentPassword = true;

            ValidateViewModel(true, true);
            // The dialog closes with a positive result only if no validation error remains.
            if (HasErrors)
            {
                return;
            }

            await CloseViewModel(true);
        }

        /// <summary>
        /// handle new email Lost focus for new email entry
        /// </summary>
        private void OnNewEmailLostFocusExecute()
        {
            _firstLoad = false;
            _validateNewEmail = true;
            ValidateViewModel(true, true);
        }


        /// <summary>
        /// handle new email Got Focus for new email entry
        /// </summary>
        private void OnNewEmailGotFocusExecute()
        {
            // Leaves _firstLoad unchanged, so entering a field on a fresh form does not start
            // validation.
            _validateNewEmail = false;
            ValidateViewModel(true, true);
        }

        /// <summary>
        /// handle new email Lost focus for confirm new email entry
        /// </summary>
        private void OnConfirmNewEmailLostFocusExecute()
        {
            _firstLoad = false;
            _validateConfirmNewEmail = true;
            ValidateViewModel(true, true);
        }


        /// <summary>
        /// handle new email Got Focus for confirm new email entry
        /// </summary>
        private void OnConfirmNewEmailGotFocusExecute()
        {
            _validateConfirmNewEmail = false;
            ValidateViewModel(true, true);
        }

        private void OnCurrentPasswordLostFocusExecute()
        {
            _firstLoad = false;
            _validateCurrentPassword = true;
            ValidateViewModel(true, true);            
        }

        private void OnCurrentPasswordGotFocusExecute()
        {
            _validateCurrentPassword = false;
            ValidateViewModel(true, true);            
        }
        /// <summary>
        /// this method validates the model as well as update the flags to instruc it
        /// on what fields it should valdiate
        /// </summary>
        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            // Every field is skipped while the form is still in its first-load state.
            if (_firstLoad == true)
            {
                return;
            }

            if (_validateCurrentPassword)
            {
                // Whitespace-only passwords count as missing.
                if (string.IsNullOrWhiteSpace(CurrentPassword))
                {
                    // Password errors are tagged "PasswordValidation" and email errors
                    // "CreateAccountValidation"; a summary must filter on the matching tag to show
                    // them.
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(CurrentPassword), LanguageLookup.GetString("ERROR_CURRENT_PASSWORD_REQUIRED_FIELD"), "PasswordValidation"));
                }
            }

            if (_validateNewEmail == true)
            {

                //Email Validation           
                if (string.IsNullOrWhiteSpace(NewEmail))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(NewEmail), LanguageLookup.GetString("ERROR_EMAIL_REQUIRED_FIELD"), "CreateAccountValidation"));
                }
                else
                {
                    // The length check runs before the format check, and only one error is
                    // reported per field.
                    if (!ValidationUtils.CheckEmailMaxLength(this.NewEmail))
                    {
                        validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(NewEmail), LanguageLookup.GetString("ERROR_TOO_LONG"), "CreateAccountValidation"));
                    }
                    else if (!ValidationUtils.IsValidEmail(this.NewEmail))
                    {
                        validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(NewEmail), LanguageLookup.GetString("ERROR_INVALID_EMAIL"), "CreateAccountValidation"));
                    }
                }
            }

            // The confirmation is checked on its own first; only a valid one is then compared with
            // the new address.
            if (_validateConfirmNewEmail == true)
            {

                //Email Validation           
                if (string.IsNullOrWhiteSpace(ConfirmNewEmail))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(ConfirmNewEmail), LanguageLookup.GetString("ERROR_EMAIL_REQUIRED_FIELD"), "CreateAccountValidation"));
                }
                else
                {
                    if (!ValidationUtils.CheckEmailMaxLength(this.ConfirmNewEmail))
                    {
                        validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(ConfirmNewEmail), LanguageLookup.GetString("ERROR_TOO_LONG"), "CreateAccountValidation"));
                    }
                    else if (!ValidationUtils.IsValidEmail(this.ConfirmNewEmail))
                    {
                        validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(ConfirmNewEmail), LanguageLookup.GetString("ERROR_INVALID_EMAIL"), "CreateAccountValidation"));
                    }
                    else if (!string.Equals(ConfirmNewEmail, NewEmail, StringComparison.OrdinalIgnoreCase))
                    {
                        validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(ConfirmNewEmail), LanguageLookup.GetString("ERROR_INVALID_EMAIL"), "CreateAccountValidation"));
                    }
                }
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new object of the ConfirmEmailViewModel class.
        /// </summary>
        public ConfirmEmailViewModel(): base(null)
        {
            this.ChangeEmail = new RelayCommand(param => this.OnChangeEmailExecute());
            this.NewEmailLostFocus = new RelayCommand(param => this.OnNewEmailLostFocusExecute());
            this.NewEmailGotFocus = new RelayCommand(param => this.OnNewEmailGotFocusExecute());
            this.ConfirmNewEmailLostFocus = new RelayCommand(param => this.OnConfirmNewEmailLostFocusExecute());
            this.ConfirmNewEmailGotFocus = new RelayCommand(param => this.OnConfirmNewEmailGotFocusExecute());
            this.CurrentPasswordGotFocus = new RelayCommand(param => this.OnCurrentPasswordGotFocusExecute());
            this.CurrentPasswordLostFocus = new RelayCommand(param => this.OnCurrentPasswordLostFocusExecute());
        }
        #endregion

        #region Public Properties


        /// <summary>
        /// Gets or sets the property value Confirm email.
        /// </summary>
        public string ConfirmNewEmail
        {
            get { return _confirmNewEmail; }
            set
            {
                // Any value set, including one from binding, leaves the first-load state and
                // enables this field's validation.
                _firstLoad = false;
                _validateConfirmNewEmail = true;
                this._confirmNewEmail = value;
                RaisePropertyChanged(nameof(ConfirmNewEmail));
            }
        }


        /// <summary>
        /// Gets or sets the property value of the new email
        /// </summary>
        public string NewEmail
        {
            get { return _newEmail; }
            set
            {
                _firstLoad = false;
                _validateNewEmail = true;
                _newEmail = value;
                RaisePropertyChanged(nameof(NewEmail));
            }
        }



        /// <summary>
        /// Gets or sets the property value of the current password
        /// </summary>
        public string CurrentPassword
        {
            get { return _currentPassword; }
            set
            {
                _firstLoad = false;
                _validateCurrentPassword = true;
                _currentPassword = value;
                RaisePropertyChanged(nameof(CurrentPassword));
            }
        }
        #endregion

        #region Email Summaries

        /// <summary>
        /// Gets or sets the email validation summary.
        /// </summary>
        [ValidationToViewModel(Tag = "CreateAccountValidation")]
        public IValidationSummary EmailValidationSummary { get; set; }

        #endregion

        #region Private Fields
        private string _confirmNewEmail;
        private string _newEmail;        
        private string _currentPassword;
        #endregion

    }
}
