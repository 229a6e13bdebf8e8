/*
 * Backs a yes/no dialog for deleting assets. Setting AssetCount fills both display strings from
 * localized templates. Both commands close the view model, but only the delete command records
 * MessageResult.OK in DeleteMessageResult, which the caller reads after the dialog closes.
 */
using System.Windows.Input;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    /// <summary>
    /// ViewModel class for asset deletion confirmation operation.
    /// </summary>
    public class AssetDeleteConfirmationViewModel : ZenmeRexCatelViewModelBase
    {
        private void DeleteCommandMethod(object obj)
        {
            // The caller can tell delete from cancel only through this value, because cancel
            // closes the dialog in the same way and leaves it at its default.
            DeleteMessageResult = MessageResult.OK;
            CloseViewModel(true);
        }

        private void CancelCommandMethod(object obj)
        {
            CloseViewModel(true);
        }

        public AssetDeleteConfirmationViewModel() : base(null)
        {
            CancelCommand = new RelayCommand(CancelCommandMethod);
            DeleteCommand = new RelayCommand(DeleteCommandMethod);
        }

        public string SubHeaderMessage { get; set; }
        public string DeleteConfirmationMessage1 { get; set; }

        #region Commands

        //Used for property mapping
        public ICommand CancelCommand { get; }
        public ICommand DeleteCommand { get; }

        /// <summary>
        /// User response, whether clicked OK or Cancel for delete confirmation.
        /// </summary>
        public MessageResult DeleteMessageResult { get; set; }

        #endregion Commands

        private string _assetCount;
        public string AssetCount
        {
            get
            {
                return _assetCount;
            }

            set
            {
                _assetCount = value;
                // Both messages are rebuilt from the count on every set, with the count passed as
                // the argument to each localized template.
                SubHeaderMessage = LanguageLookup.GetString("ASSETS_DELETE_SUB_HEADER", _assetCount);
                DeleteConfirmationMessage1 = LanguageLookup.GetString("ASSETS_DELETE_CONFIRMATION", _assetCount);
            }
        }
    }
}
