/*
 * Base class for small dialogs that add or rename a test point or component. The constructor wires
 * the Cancel and Add/Rename commands and resolves the asset, enum-mapping and authentication
 * services. It also captures the given op id and the current user's organization id. Add/Rename is
 * enabled only while NewName has visible text. Saving sets IsSavePerformed and closes the dialog,
 * while cancelling only closes it. Subclasses override OnSaveCommand to do their own work first
 * and then call the base.
 */
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using System.Windows.Input;
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;


namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class AddRenameTestPointComponentBaseViewModel : ZenmeRexCatelViewModelBase
    {
        #region PrivateVariables
      
        /// <summary>
        /// Used only in the constructor, to read the current user's organization.
        /// </summary>
        private readonly IApplicationAuthenticationProvider _authProvider;
        
        protected readonly IEnumMappingService _enumMappingservice;

        protected readonly IAssetService _assetService;

        /// <summary>
        /// The id passed in by the caller. AddTestPointComponentViewModel uses it as the new
        /// asset's parent id.
        /// </summary>
        protected string _opId;

        /// <summary>
        /// Read once at construction, so later changes of user do not affect an open dialog.
        /// </summary>
        protected string _orgId;

        private string _newName;

        #endregion //PrivateVariables       

        #region ProtectedFunctions		
        /// <summary>
        /// Subclasses call this after their own service work. An exception in that work skips it,
        /// leaving IsSavePerformed false and the dialog open.
        /// </summary>
        protected virtual void OnSaveCommand(object obj)
        {
            
            IsSavePerformed = true;
            CloseViewModel(true);
        }

        /// <summary>
        /// Also passes true to CloseViewModel, so callers tell a save from a cancel by
        /// IsSavePerformed, not by the close result.
        /// </summary>
        protected virtual void OnCancelCommand(object obj)
        {

            CloseViewModel(true);
        }

        /// <summary>
        /// Determines whether we can save the changes or not.
        /// </summary>
        private bool CanExecuteSaveCommand(object obj)
        {
           // Returns false for null, empty, or whitespace-only text, so for example "   " keeps
           // the Add/Rename button disabled.
           if (string.IsNullOrEmpty(NewName) || string.IsNullOrWhiteSpace(NewName))
                return false;

            return true;
        }

        #endregion //ProtectedFunctions

        #region Constructor
        public AddRenameTestPointComponentBaseViewModel(string opId)
        {
            CancelCommand = new RelayCommand(OnCancelCommand);
            // The can-execute check gates the button through CanExecuteSaveCommand. Cancel has no
            // such check.
            AddRenameCommand = new RelayCommand(OnSaveCommand, CanExecuteSaveCommand);
            _opId = opId;
            _authProvider =  this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();           
            _enumMappingservice = this.GetServiceLocator().ResolveType<IEnumMappingService>();          
            _assetService = this.GetServiceLocator().ResolveType<IAssetService>();        
            // Requires a signed-in user: CurrentUser is dereferenced here during construction.
            _orgId = _authProvider.CurrentUser.OrganizationId;
        }
        #endregion
        #region PublicProperties

        public string ButtonContent { get; set; }

        public string NewName
        {
            get { return _newName; }
            set
            {
                _newName = value;
                RaisePropertyChanged("NewName");
            }
        }
        public string AssetContainerOpTypeHeader { get; set; }

        /// <summary>
        /// Set only by OnSaveCommand. The opener reads it after the dialog closes.
        /// </summary>
        public bool IsSavePerformed { get; set; }

        public ICommand CancelCommand { get; }
        public ICommand AddRenameCommand { get; }


        #endregion //PublicProperties
    }
}
