using Jam.Shell;

namespace ZenmeRex.Desktop.ViewModels.FolderView
{
    using System;
    using System.Windows.Input;
    using Catel.IoC;
    using ZenmeRex.Base.Default;
    using ZenmeRex.Desktop.ViewModels.FolderView.Interface;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.ModelEntities.Membership;
    using ZenmeRex.Utils;

    /// <summary>
    /// The folder view control view model.
    /// </summary>
    public class FolderViewControlViewModel : ZenmeRexCatelViewModelBase, ICommunicateView
    {
        #region Fields

        /// <summary>
        /// The root folder.
        /// </summary>
        private string rootFolder;

        /// <summary>
        ///  explorer group actions view model
        /// </summary>
        private readonly ExplorerGroupActionsViewModel _explorerGroupActionsViewModel;

        /// <summary>
        /// The view state.
        /// </summary>
        private ViewState viewState;

        #endregion

        #region Private Methods

        /// <summary>
        /// Called when [loaded command method].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnLoadedCommandMethod(object obj)
        {
            // Handlers get the command parameter as sender and null event args, so subscribers
            // must not read the args.
            if (this.FolderViewLoaded != null)
            {
                this.FolderViewLoaded(obj, null);
            }
        }

        // Private event handler to UpdateFilseSelection event to fwd the call to whom so ever subscribe to this event.
        private void ExplorerGroupActionsViewModel_UpdateFileSelection(object sender, EventArgs e)
        {
            // The original sender is passed on unchanged, so subscribers see the explorer group
            // actions view model, not this one, as sender.
            this.UpdateFileSelection?.Invoke(sender, e);
        }
       
        #endregion

        #region protected methods

        /// <summary>
        /// Closes this instance.
        /// </summary>
        protected override void OnClosing()
        {
            //Unsubscribe to UpdateFileSelectin event.
            _explorerGroupActionsViewModel.UpdateFileSelection -= ExplorerGroupActionsViewModel_UpdateFileSelection;
            // The handler is removed before base closing so the explorer group actions view model
            // no longer holds this instance and stops forwarding selection changes after close.
            base.OnClosing();
        }
      
        #endregion

        #region Public Functions

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderViewControlViewModel"/> class.
        /// </summary>
        public FolderViewControlViewModel(ExplorerGroupActionsViewModel explorerGroupActionsViewModel)
            : base(null)
        {
            //Assign const object explorer group actions view model
            _explorerGroupActionsViewModel = explorerGroupActionsViewModel;

            // The signed-in user is read once, here; the root folder and cloud folder follow that
            // user and are not refreshed if the user changes later.
            IUser user = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>().CurrentUser;

            // Get the local folder.
            this.RootFolder = FileUtils.GetSelmetraUserFolderPath(user.Email);
            // Both flags are set together, so the view shows the report tree and the explorer at
            // once.
            ViewState = ViewState.TreeReports | ViewState.Explorer;

            // The cloud folder is created only for a non-empty email, while the local root folder
            // path above is computed either way.
            if (!string.IsNullOrEmpty(user.Email))
            {
                // Create the cloud folder
                FileUtils.CreateCloudFolder(user.Email);
            }

            // The command parameter goes straight to the explorer group actions view model, which
            // does the editing.
            this.EditMeasurement = new RelayCommand(explorerGroupActionsViewModel.OnEditMeasurement);

            this.LoadedCommand = new RelayCommand(this.OnLoadedCommandMethod);

            //Subscribe to UpdateFileSelection Event.
            explorerGroupActionsViewModel.UpdateFileSelection += ExplorerGroupActionsViewModel_UpdateFileSelection;
        }

        /// <summary>
        /// Gets or sets the root folder.
        /// </summary>
        /// <value>
        /// The root folder.
        /// </value>
        public string RootFolder
        {
            get
            {
                return this.rootFolder;
            }

            set
            {
                this.rootFolder = value;
                // The string must match the property name exactly, or bindings to RootFolder will
                // not update.
                this.RaisePropertyChanged("RootFolder");
            }
        }

        /// <summary>
        /// Gets or sets the view state.
        /// </summary>
        /// <value>
        /// The view state.
        /// </value>
        public ViewState ViewState
        {
            get
            {
                return this.viewState;
            }

            set
            {
                this.viewState = value;
                // The string must match the property name exactly, or bindings to ViewState will
                // not update.
                this.RaisePropertyChanged("ViewState");
            }
        }

        /// <summary>
        /// Gets the edit measurement.
        /// </summary>
        /// <value>
        /// The edit measurement.
        /// </value>
        public ICommand EditMeasurement { get; }

        /// <summary>
        /// Gets the loaded command.
        /// </summary>
        /// <value>
        /// The loaded command.
        /// </value>
        public ICommand LoadedCommand { get; }

        /// <summary>
        /// Event to invoke when FolderViewload occurs.
        /// </summary>
        public event EventHandler FolderViewLoaded;

        /// <summary>
        /// Event to invoke when UpdateFileSelection occurs.
        /// </summary>
        public event EventHandler UpdateFileSelection;

        #endregion
    }
}
