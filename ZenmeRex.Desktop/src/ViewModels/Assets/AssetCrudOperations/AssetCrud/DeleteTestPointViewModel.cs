/*
 * Backs the confirmation dialog for deleting the test point whose id is given to the constructor,
 * and shows its name in a localized question through HeaderText. Delete asks the asset service for
 * the child asset ids of that id, passes the list to the database delete, sets IsSavePerformed and
 * closes the dialog. Cancel only closes it, so callers read IsSavePerformed to learn whether
 * anything was deleted.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using System.Windows.Input;
using ZenmeRex.ModelEntities;
using System.Collections.Generic;
using Catel.IoC;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Utils;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class DeleteTestPointViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly IAssetService _assetService;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly string _currentNodeName;
        private readonly string _opId;

        private void OnDeleteClick(object obj)
        {
            // What gets removed is whatever GetChildAssetIds returns for this id, so the asset
            // service decides which ids the delete covers.
            List<string> deletedAssetIds = _assetService.GetChildAssetIds(_opId);
            _assetService.UpdateDbOnDeleteAssets(deletedAssetIds);
            IsSavePerformed = true;
            CloseViewModel(true);
        }

        private void OnCancelClik(object obj)
        {
            CloseViewModel(true);
        }

        public DeleteTestPointViewModel(string opId, string name) : base(null)
        {
            _opId = opId;
            _currentNodeName = name;

            //CommandHandlers
            CancelCommand = new RelayCommand(OnCancelClik);
            DeleteCommand = new RelayCommand(OnDeleteClick);

            // For a node named Pump 1, the header is the localized prefix followed by "Pump 1" ?
            HeaderText = LanguageLookup.GetString("DELETE_TEST_POINT_TEXT") + " \"" + _currentNodeName +  "\" ?";

            _assetService = this.GetServiceLocator()?.ResolveType<IAssetService>();
            _authProvider = this.GetServiceLocator()?.ResolveType<IApplicationAuthenticationProvider>();
        }

        /// <summary>
        /// Used for property mapping.
        /// </summary>
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Used for property mapping.
        /// </summary>
        public ICommand DeleteCommand { get; }

        /// <summary>
        /// Used for property mapping
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// This is used to confirm the save operation.
        /// </summary>
        public bool IsSavePerformed { get; set; }
    }
}
