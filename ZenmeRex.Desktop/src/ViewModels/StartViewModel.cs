/*
 * Switches the start screen between a sign-in child and a registration child view model, and
 * passes their results outward. The constructor builds the commands and then creates the sign-in
 * child. ShowSignIn and ShowRegister each create a fresh child, move the event subscription to it,
 * drop the other child and then flip IsRegisterView. A finished registration goes back to sign-in,
 * and a finished sign-in is raised again as RaiseSignInCompletedEvent. Dispose removes whatever
 * subscriptions remain.
 */
namespace ZenmeRex.Desktop.ViewModels 
{
    using System;
    using System.Windows.Input;
    using Base.Default;
    using Logger;
    using ModelEntities;

    /// <summary>
    /// Hosts either the sign-in or the registration view model, never both, and forwards a
    /// completed sign-in as RaiseSignInCompletedEvent.
    /// </summary>
    public class StartViewModel : ZenmeRexCatelViewModelBase, IDisposable
    {
        #region Private Variables
        /// <summary>
        /// False while sign-in is shown; it starts false to match the sign-in child created in the
        /// constructor.
        /// </summary>
        private bool _isRegisterView;
        #endregion

        #region Constructors
        public StartViewModel()
            : base()
        {
            ZenmeRexLogger.Logger.LogDebug(@"In StartViewModel Constructor");

            ShowSignIn = new RelayCommand((param) =>
            {
                this.OnShowSignInExecute();
            });

            ShowRegister = new RelayCommand((param) =>
            {
                this.OnShowRegisterExecute();
            });  

            LoadedCommand = new RelayCommand(param =>
            {
                this.LoadedCommandMethod();
            });


            // Runs after the commands are built, so the sign-in child and its subscription exist
            // once construction ends.
            InitializeViewModels();
            ZenmeRexLogger.Logger.LogDebug(@"StartViewModel Constructor Complete");
        }
        #endregion

        public event EventHandler RaiseLoadedEvent;

        public ICommand LoadedCommand { get; }

        public event EventHandler RaiseSignInCompletedEvent;


        /// <summary>
        /// Unhooks both child view models so they no longer call back into this instance.
        /// </summary>
        public void Dispose()
        {
            if (_signInViewModelInstance != null)
            {
                _signInViewModelInstance.RaiseSignInEvent -= SignInViewModelInstance_RaiseSignInEvent;
            }

            if (_registerViewModelInstance != null)
            {
                _registerViewModelInstance.RaiseCreateAccountCompleted -= RegisterViewModelInstance_RaiseCreateAccountCompleted;
            }

            // Sets the fields rather than the properties, so disposal raises no PropertyChanged
            // for the view.
            _signInViewModelInstance = null;
            _registerViewModelInstance = null;
        }
        
        #region Methods
        private void LoadedCommandMethod()
        {
            var handler = RaiseLoadedEvent;
            // With no subscriber nothing happens; the sender and args are null, as with the other
            // relayed events.
            handler?.Invoke(null, null);
        }

        private void InitializeViewModels()
        {
            // Starts on sign-in; RegisterViewModelInstance stays null until the register view is
            // opened.
            SignInViewModelInstance = new SignInViewModel();
            SignInViewModelInstance.RaiseSignInEvent += SignInViewModelInstance_RaiseSignInEvent;
        }

        
        
        private void RegisterViewModelInstance_RaiseCreateAccountCompleted(object sender, EventArgs e)
        {
            // Finishing registration lands on a fresh, empty sign-in form rather than signing in.
            OnShowSignInExecute();
        }

        private void SignInViewModelInstance_RaiseSignInEvent(object sender, EventArgs e)
        {
            ZenmeRexLogger.Logger.LogDebug(@"StartViewModel RaiseSignInCompletedEvent");
            // The sign-in child's sender is not passed on, so subscribers only learn that a
            // sign-in finished, not which instance finished it.
            RaiseSignInCompletedEvent?.Invoke(null, null);

        }

        /// <summary>
        /// A new SignInViewModel each time, so fields and errors from an earlier visit are not
        /// kept. The old register view model is unhooked before being dropped.
        /// </summary>
        private void OnShowSignInExecute()
        {
            // The new sign-in child is created and subscribed before the register child is
            // released, so a handler is in place before the switch.
            SignInViewModelInstance = new SignInViewModel();
            SignInViewModelInstance.RaiseSignInEvent += SignInViewModelInstance_RaiseSignInEvent;

            // This step reads RegisterViewModelInstance without a check, so it relies on the
            // register view being the current one.
            this.RegisterViewModelInstance.RaiseCreateAccountCompleted -= RegisterViewModelInstance_RaiseCreateAccountCompleted;
            this.RegisterViewModelInstance = null;

            // Set last, so anything reacting to IsRegisterView already sees the new child in
            // place.
            this.IsRegisterView = false;
        }

        /// <summary>
        /// Unhooking the sign-in view model before dropping it stops a late async sign-in from
        /// raising RaiseSignInCompletedEvent while registration is shown.
        /// </summary>
        private void OnShowRegisterExecute()
        {
            RegisterViewModelInstance = new RegisterViewModel();
            RegisterViewModelInstance.RaiseCreateAccountCompleted += RegisterViewModelInstance_RaiseCreateAccountCompleted;

            // As in OnShowSignInExecute, this assumes a sign-in child is present when the register
            // view is opened.
            this.SignInViewModelInstance.RaiseSignInEvent -= SignInViewModelInstance_RaiseSignInEvent;
            this.SignInViewModelInstance = null;

            this.IsRegisterView = true;
        }
        #endregion

        #region Properties
        private SignInViewModel _signInViewModelInstance;
        public SignInViewModel SignInViewModelInstance
        {
            get { return _signInViewModelInstance; }
            set
            {
                _signInViewModelInstance = value;
                // Raised on each swap so the view rebinds to the new instance; the setter does not
                // touch event subscriptions, which the callers manage.
                RaisePropertyChanged("SignInViewModelInstance");
            }
        }

        private RegisterViewModel _registerViewModelInstance;
        public RegisterViewModel RegisterViewModelInstance
        {
            get { return _registerViewModelInstance; }
            set
            {
                _registerViewModelInstance = value;
                RaisePropertyChanged("RegisterViewModelInstance");
            }
        }

        public bool IsRegisterView
        {
            get { return _isRegisterView; }
            set
            {
                _isRegisterView = value;
                RaisePropertyChanged("IsRegisterView");
            }
        }

        public ICommand ShowSignIn { get; set; }
        public ICommand ShowRegister { get; set; }
        #endregion
    }

}
