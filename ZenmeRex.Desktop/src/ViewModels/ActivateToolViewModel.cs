/*
 * Backs the dialog that activates one radio (EnableType) of a tool using an authorization code.
 * ValidateFields checks that the code is present and accepted by the tool type's VerifyAuthCode.
 * The activate command calls ActivateTool only when that validation leaves no errors. Two flags
 * gate validation so that errors appear after the user edits or leaves the code field, but not
 * while the field has focus. Every exit sets Result to Ok, Skip or Cancel, and OnClosing turns any
 * other close into Cancel.
 */
using Catel.Data;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ActivateToolViewModel : ZenmeRexCatelViewModelBase
    {
        #region Fields
        /// <summary>
        /// Prevents the form from going into an invalid state when the form loads or initializes
        /// </summary>
        private bool _firstLoad = false;

        /// <summary>
        /// Prevents the form from going into an invalid state when the user clicks on the registration code field.
        /// </summary>
        private bool _validateCode = false;

        /// <summary>
        /// Holds the error list from the last ValidateFields pass that got past the _firstLoad
        /// check; the activate command reads it right after forcing validation.
        /// </summary>
        private List<IFieldValidationResult> _validationResults = new List<IFieldValidationResult>();
        private string _authCode = string.Empty;

        private bool _isActivating;
        #endregion

        #region Constructors
        public ActivateToolViewModel(ITool tool, EnableType feature)
            : base(null)
        {
            Tool = tool;
            RadioType = feature;
            var radios = Tool.ToolType.GetRadioTypes(Tool);

            // Last throws if the tool type returns no radios, so at least one radio is required
            // here.
            IsLastRadio = radios.Last() == RadioType;

            GetCode = new RelayCommand(param => OnGetCodeExecuted());
            ActivateCamera = new RelayCommand(param => OnActivateCameraExecuted());
            CancelActivate = new RelayCommand(param => OnCancelActivateExecuted());
            AuthCodeGotFocus = new RelayCommand(param => OnAuthCodeGotFocusExecute());
            AuthCodeLostFocus = new RelayCommand(param => OnAuthCodeLostFocusExecute());
            SkipRadio = new RelayCommand(param => OnSkipRadioExecuted());
        }

        #endregion

        #region Properties

        public ITool Tool { get; private set; }
        public EnableType RadioType { get; private set; }

        public string RadiosToActivateText
        {
            get
            {
                // Example: radios [A, B, C] with RadioType B gives position 2 of 3, passed to the
                // CURRENT_RADIO_NUMBER format.
                var radios = Tool.ToolType.GetRadioTypes(Tool);
                var radiosCount = GetRadioNumber(radios);
                return LanguageLookup.GetString("CURRENT_RADIO_NUMBER", radiosCount, radios.Count());
            }
        }

        public string AuthCode
        {
            get
            {
                return _authCode;
            }
            set
            {
                // Any edit switches code checking on, so the next validation pass checks the new
                // value.
                _firstLoad = false;
                _validateCode = true;
                _authCode = value;

                RaisePropertyChanged("AuthCode");
            }
        }

        public bool IsActivating
        {
            get
            {
                return _isActivating;
            }
            set
            {
                _isActivating = value;
                RaisePropertyChanged("IsActivating");
            }
        }


        public ActivateDialogResult Result { get; set; }

        public bool IsLastRadio { get; set; }

        #endregion

        #region Commands

        public ICommand ActivateCamera { get; set; }
        public ICommand CancelActivate { get; set; }

        public async void OnActivateCameraExecuted()
        {
            _firstLoad = false;
            _validateCode = true;
            // This performs MVVM validation on the Authorization Code field.

            ValidateViewModel(true);

            // ValidateViewModel(true) has just refreshed this list; if it holds errors, the dialog
            // stays open and activation is not attempted.
            bool validationError = _validationResults.Any();
            if (validationError)
            {
                return;
            }

            // Shows the progress bar before activation begins
            IsActivating = true;
            // This call is synchronous; its bool result decides between showing an error and
            // closing.
            bool isActivated = Tool.ToolType.ActivateTool(Tool, AuthCode, RadioType);
            // Hide the progress bar after activation finishes.
            IsActivating = false;

            if (!isActivated)
            {
                // On failure the dialog stays open with the base class's error state set, so the
                // user can correct the code and retry.
                HasError = true;
                ErrorMessage = LanguageLookup.GetString("ERROR_ACTIVATE_NOT_SUCCESSFUL");
                return;
            }

            // Result is set before closing so that OnClosing sees Ok and keeps it.
            Result = ActivateDialogResult.Ok;

            await CloseViewModel(true);
        }

        public async void OnCancelActivateExecuted()
        {
            // Cancel and Skip both close with false, so a caller can tell them apart only through
            // Result.
            Result = ActivateDialogResult.Cancel;

            await CloseViewModel(false);
        }

        public ICommand SkipRadio { get; set; }

        private async void OnSkipRadioExecuted()
        {
            // Skip is kept by OnClosing, unlike any result other than Ok.
            Result = ActivateDialogResult.Skip;

            await CloseViewModel(false);
        }
        #endregion

        #region Events

        protected override void OnClosing()
        {
            // Any close that is not a skip or a successful activation, such as closing the window,
            // is reported as Cancel.
            if (Result is not ActivateDialogResult.Skip and not ActivateDialogResult.Ok)
            {
                Result = ActivateDialogResult.Cancel;
            }
            base.OnClosing();
        }

        #endregion

        #region Focus Events

        public ICommand AuthCodeLostFocus { get; set; }

        private void OnAuthCodeLostFocusExecute()
        {
            // Leaving the field switches code checking on and revalidates, so a bad code shows its
            // error at once.
            _firstLoad = false;
            _validateCode = true;
            ValidateViewModel(true);
        }

        public ICommand AuthCodeGotFocus { get; set; }

        private void OnAuthCodeGotFocusExecute()
        {
            // Entering the field switches code checking off and revalidates, which clears the code
            // error while the user types.
            _validateCode = false;
            ValidateViewModel(true);
        }

        #endregion

        #region Link For Code Event

        public ICommand GetCode { get; set; }

        private void OnGetCodeExecuted()
        {
            // A missing key gives null here, and that null is passed to GetRegistrationLink
            // unchanged.
            var url = ConfigurationManager.AppSettings["RegisterToolURL"];
            var currentUICulture = LanguageLookup.OSCurrentUICulture;
            var startInfo = new ProcessStartInfo
            {
                FileName = Tool.ToolType.GetRegistrationLink(Tool, url, currentUICulture, RadioType)
            };
            // Opens the link built by the tool type for this tool, the OS UI culture and the
            // current radio.
            System.Diagnostics.Process.Start(startInfo);
        }
        #endregion

        #region View Bindings

        /// <summary>
        /// Throws an error if any of the error instances were not satisfied during the validation event. 
        /// </summary>
        [ValidationToViewModel(Tag = "ActivateToolValidation")]
        public IValidationSummary ActivateToolValidationSummary { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Contains instances of error checking. 
        /// </summary>
        /// <param name="validationResults">The validation results.</param>
        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            // While _firstLoad is set, no errors are added and _validationResults keeps its
            // previous list.
            if (_firstLoad)
            {
                return;
            }
            if (_validateCode)
            {
                // Checks run in order, so the field gets at most one error: blank or
                // whitespace-only first, then rejection by VerifyAuthCode. The tag matches the one
                // on ActivateToolValidationSummary, so both errors appear there.
                if (string.IsNullOrWhiteSpace(AuthCode))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(AuthCode), LanguageLookup.GetString("ERROR_CODE_REQUIRED_FIELD"), "ActivateToolValidation"));
                }
                else if (!Tool.ToolType.VerifyAuthCode(Tool, AuthCode, RadioType))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(AuthCode), LanguageLookup.GetString("ERROR_INVALID_CODE"), "ActivateToolValidation"));
                }
            }

            // Some fields are going to validate without being directly in focus.

            _validationResults = validationResults;

        }

        /// <summary>
        /// Returns the 1-based position of RadioType among the radios; if it is absent, the loop
        /// never breaks and the total count is returned.
        /// </summary>
        private int GetRadioNumber(IEnumerable<EnableType> radios)
        {
            int count = 0;
            foreach (var radio in radios)
            {
                count++;
                if (radio == RadioType)
                {
                    break;
                }
            }

            return count;
        }

        protected override void OnClosed(bool? result)
        {
            base.OnClosed(result);
        }

        #endregion
    }
}
