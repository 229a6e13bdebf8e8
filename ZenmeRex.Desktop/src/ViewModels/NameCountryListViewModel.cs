/*
 * Collects a full name, held in FirstName, and a country for registration. Validation is
 * suppressed until the user edits or leaves the name field or presses OK. Focus commands switch
 * the name check off while typing and on again afterwards. ValidateFields sets HasError and
 * CanRegister from the name rules. OK closes only when there is no error; any close without a
 * successful OK clears SelectedCountry and FirstName. Countries starts with a local list and is
 * replaced by a service result fetched once in the background.
 */
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class NameCountryListViewModel : ZenmeRexCatelViewModelBase
    {
        private IEnumerable<ICountry> _countries;
        private ICountry _selectedCountry;

        private IMembershipService _membershipService;
        /// <summary>
        /// Set only when OK passes validation. OnClosed relies on it to keep the entered values.
        /// </summary>
        private bool OkClicked;

        /// <summary>
        /// Non-null once the service fetch has started, so Countries starts it at most once.
        /// </summary>
        private Task _countriesTask;

        private string _firstName;
        private string _lastName;
        /// <summary>
        /// True from construction until an edit, a focus loss or OK. While it is true,
        /// ValidateFields adds nothing.
        /// </summary>
        private bool _firstLoad;
        private bool _validateFirstName;
        private bool _canRegister;
        /// <summary>
        /// Forces the name check even if the field was never touched, so an empty name produces an
        /// error and the dialog stays open.
        /// </summary>
        private async void OnOKExecute()
        {
            _firstLoad = false;
            _validateFirstName = true;

            ValidateViewModel(true);

            if (!HasError)
            {
                OkClicked = true;
                await base.CloseViewModel(true);
            }
        }

        private async void OnCancelExecute()
        {
            // Clears the values before closing; OnClosed would clear them as well, because
            // OkClicked is false.
            SelectedCountry = null;
            FirstName = null;
            await base.CloseViewModel(true);
        }

        protected override void OnClosed(bool? result)
        {
            if (!OkClicked)
            {
                SelectedCountry = null;
                FirstName = null;
            }

            base.OnClosed(result);
        }

        private void OnFirstNameLostFocusExecute()
        {
            _firstLoad = false;
            _validateFirstName = true;

            ValidateViewModel(true);
        }

        /// <summary>
        /// Turns the name check off while the field has focus. ValidateFields then adds no name
        /// result, and HasError, and so CanRegister, keep their previous values.
        /// </summary>
        private void OnFirstNameGotFocusExecute()
        {
            _validateFirstName = false;

            ValidateViewModel(true);
        }
        
        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            // Leaves CanRegister at its constructor value of false.
            if (_firstLoad)
            {
                return;
            }

            if (_validateFirstName)
            {
                // A name that is only whitespace counts as missing.
                if (string.IsNullOrWhiteSpace(FirstName))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(FirstName), LanguageLookup.GetString("ERROR_FULL_NAME_REQUIRED_FIELD"), "CreateAccountValidation"));
                    HasError = true;
                }
                else if (!ValidationUtils.CheckFullNameMaxLength(FirstName))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag(nameof(FirstName), LanguageLookup.GetString("ERROR_TOO_LONG"), "CreateAccountValidation"));
                    HasError = true;
                }
                else
                {
                    HasError = false;
                }
            }

            // CanRegister always mirrors HasError after a validation pass that gets past the
            // first-load check.
            CanRegister = !HasError;
        }

        public NameCountryListViewModel() : base()
        {
            FirstNameLostFocus = new RelayCommand(param => { OnFirstNameLostFocusExecute(); });
            FirstNameGotFocus = new RelayCommand(param => { OnFirstNameGotFocusExecute(); });
            OKCommand = new RelayCommand(param => { OnOKExecute(); });
            CancelCommand = new RelayCommand(param => { OnCancelExecute(); });

            _membershipService = ServiceLocator.ResolveType<IMembershipService>();

            OkClicked = false;
            _firstLoad = true;
            // Both start in the error state, so nothing can register until a validation pass
            // succeeds.
            HasError = true;
            CanRegister = false;
        }
        
        public IEnumerable<ICountry> Countries
        {
            get 
            {
                // The first read starts a background fetch. Its .Result blocks only the worker
                // thread, not the caller.
                if (_countries == null && _countriesTask == null)
                {
                    ZenmeRexLogger.Logger.LogDebug(@"NameCountryListViewModel: Get Countries");

                    _countriesTask = Task.Factory.StartNew(() =>
                    {
                        // Assigned even when null. A null result makes the next read fall back to
                        // the local list again.
                        _countries = _membershipService.GetCountriesAsyncFromService().Result;
                        if (_countries != null)
                        {
                            // Raised from the worker thread, so bindings re-read Countries and
                            // pick up the service list.
                            RaisePropertyChanged("Countries");
                        }
                    });
                }

                // Until the fetch finishes, or if it failed, callers get the local CountryUtil
                // list.
                if (_countries == null)
                {
                    var countryUtil = new CountryUtil();
                    _countries = countryUtil.Countries;
                }

               return _countries;
            }
        }

        public ICountry SelectedCountry
        {
            get {
                return _selectedCountry; 
            }
            set {
                _selectedCountry = value;
                RaisePropertyChanged("SelectedCountry");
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
                // Enables the name check for the next validation pass, but does not run validation
                // itself.
                _firstLoad = false;
                _validateFirstName = true;
                _firstName = value;
            
                RaisePropertyChanged("FirstName");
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
                // Only ends the first-load state; ValidateFields applies no rule to LastName.
                _firstLoad = false;
                _lastName = value;

                RaisePropertyChanged("LastName");
            }
        }

        public bool CanRegister
        {
            get
            {
                return _canRegister;
            }
            set
            {
                _canRegister = value;
                RaisePropertyChanged("CanRegister");
            }
        }

        public ICommand OKCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand FirstNameLostFocus { get; set; }
        public ICommand FirstNameGotFocus { get; set; }
    }
}
