/*
 * Shows a confirmation dialog for removing an asset image. The constructor keeps the composite
 * view id and the asset id, builds the prompt text and resolves the asset service. Delete passes
 * both ids to the service, sets IsDeletePerformed and closes the dialog, while Cancel only closes
 * it. A caller reads IsDeletePerformed after the dialog closes to tell whether the image record
 * was changed.
 */
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using Catel.IoC;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Utils;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class DeleteAssetImageViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly string _compositeViewId;
        private readonly IAssetService _assetService;
        private readonly IApplicationAuthenticationProvider _authProvider;


        private void OnCancel(object obj)
        {
            CloseViewModel(true);
        }

        /// <summary>
        /// The image record is changed through the service only; no file is removed here.
        /// </summary>
        private void OnDelete(object obj)
        {
            _assetService.UpdateDbChangesOnAssetImageDelete(_compositeViewId, _assetId);
            // The flag is set before CloseViewModel, so code that checks it while the dialog
            // closes already sees true.
            IsDeletePerformed = true;
            CloseViewModel(true);
        }

        /// <summary>
        /// imageName is used only to build the prompt text; the two ids are kept for the service
        /// call on delete.
        /// </summary>
        public DeleteAssetImageViewModel(string imageName, string compositeViewId, string assetId) : base(null)
        {
            _assetId = assetId;
            _compositeViewId = compositeViewId;

            // The image name is shown in quotes after the localized prompt.
            DeleteConfirmationText = LanguageLookup.GetString("ASSET_IMAGE_DELETE_CONFIRMATION") + " \"" + imageName + "\"";

            //CommandHandlers
            DeleteCommand = new RelayCommand(OnDelete);
            CancelCommand = new RelayCommand(OnCancel);

            _assetService = this.GetServiceLocator()?.ResolveType<IAssetService>();
            _authProvider = this.GetServiceLocator()?.ResolveType<IApplicationAuthenticationProvider>();
        }

        private string _assetId;

        #region Properties

        /// <summary>
        /// Used for property mapping.
        /// </summary>
        public string DeleteConfirmationText { get; set; }

        //Used for property mapping.
        public ICommand DeleteCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Stays false when the dialog is cancelled, since only OnDelete sets it.
        /// </summary>
        public bool IsDeletePerformed { get; set; }

        #endregion Properties
    }
}
