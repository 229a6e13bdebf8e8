/*
 * Shared base for the container add, rename and delete dialogs. At construction it resolves the
 * asset, enum-mapping and authentication services from the Catel service locator. It also stores
 * the current user's organization id and the id of the container being worked on. Derived classes
 * use those fields and report the result through IsSavePerformed and the ConfirmationEvent.
 */
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud
{
    /// <summary>
    /// Signature of the handler that receives the text describing a finished container operation.
    /// </summary>
    public delegate void RaiseConfirmationEvent(string confirmationText);
    public class AssetContainerCrudBaseViewModel : ZenmeRexCatelViewModelBase, IAssetContainerCrudBaseViewModel
    {
        #region Protected Members

        protected readonly IAssetService _assetService;
        protected readonly IEnumMappingService _enumMappingService;
        protected readonly IApplicationAuthenticationProvider _authprovider;
        protected readonly AssetContainerCrudOperationType _currentCrudType;
        protected readonly string _currentopId;
        protected readonly string _orgId;
        #endregion Protected Members

        #region Public Members

        /// <summary>
        /// Derived save and delete actions set this to true. Cancel paths leave it unchanged.
        /// </summary>
        public bool IsSavePerformed { get; set; }

        /// <summary>
        /// Raised with a display message after a successful operation.
        /// </summary>
        public event RaiseConfirmationEvent ConfirmationEvent;

        #endregion Public Members

        #region Constructor

        /// <summary>
        /// CurrentUser is read once here, so the organization id is fixed for the life of this view
        /// model.
        /// </summary>
        public AssetContainerCrudBaseViewModel(string name, string opId) : base(null)
        {
            _assetService = this.GetServiceLocator().ResolveType<IAssetService>();
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            _authprovider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _orgId = _authprovider.CurrentUser.OrganizationId;
            _currentopId = opId;
        }
        #endregion Constructor



        #region Private Methods
        /// <summary>
        /// The null-conditional invoke makes raising with no subscribers a no-op.
        /// </summary>
        protected void RaiseConfirmationEvent(string confirmationText)
        {
            ConfirmationEvent?.Invoke(confirmationText);
        }
        #endregion
    }
}
