/*
 * Base for the add and rename container dialogs. It exposes NewName, a Save command that is
 * disabled while NewName is blank, and a Cancel command. A derived class overrides OnSaveCommand
 * to do its work and fill confirmationText. It then calls this base version, which sets
 * IsSavePerformed, raises the confirmation event with that text and closes the view model.
 */
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud.Interface;
using ZenmeRex.ModelEntities;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud
{
    /// <summary>
    /// Base class for add subgroup , add assetgroup , rename assetgroup.
    /// add and rename need same viewmodel, so flags are used to decide the operations to do on ok button respectively
    /// </summary>
    public class AssetContainerAddRenameControlBaseViewModel : AssetContainerCrudBaseViewModel, IAssetContainerAddRenameControlViewModel
    {
        #region private members

        private string _newName;
        /// <summary>
        /// Derived classes fill this in before calling base.OnSaveCommand. An unset value is raised
        /// as null.
        /// </summary>
        protected string confirmationText;
        protected string _currentNodeName;
        #endregion private members

        #region Public members

        /// <summary>
        /// Save is tied to CanExecuteSaveCommand, so the command stays disabled until NewName has
        /// visible text.
        /// </summary>
        public AssetContainerAddRenameControlBaseViewModel(string curentNodeName, string opId) : base(curentNodeName, opId)
        {
            _currentNodeName = curentNodeName;
            CancelCommand = new RelayCommand(OnCancelCommand);
            SaveCommand = new RelayCommand(OnSaveCommand, CanExecuteSaveCommand);
        }

        #endregion Public members

        #region Presentation Members

        public string ButtonContent { get; set; }

        public string NewName
        {
            get { return _newName; }
            set
            {
                _newName = value;
                RaisePropertyChanged(nameof(NewName));
            }
        }

        public string AssetContainerOpTypeHeader { get; set; }

        /// <summary>
        /// Set by a derived save to the id of the node it produced, so the caller can find that
        /// node.
        /// </summary>
        public string NewNodeId { get; set; }

        public ICommand CancelCommand { get; }
        public ICommand SaveCommand { get; }

        #endregion Presentation Members
        #region Private Methods

        /// <summary>
        /// Closes without touching IsSavePerformed, so it stays false and callers can tell that the
        /// dialog was cancelled.
        /// </summary>
        private void OnCancelCommand(object obj)
        {
            CloseViewModel(true);
        }

        /// <summary>
        /// Final step of every save. The flag is set before the event is raised, so handlers can
        /// already see a completed save.
        /// </summary>
        protected virtual void OnSaveCommand(object obj)
        {
            IsSavePerformed = true;
            RaiseConfirmationEvent(confirmationText);
            CloseViewModel(true);
        }

        /// <summary>
        /// Returns false for null, empty or whitespace-only names. For example, "  " disables Save,
        /// while " A " enables it.
        /// </summary>
        private bool CanExecuteSaveCommand(object obj)
        {
            if (string.IsNullOrEmpty(NewName) || string.IsNullOrWhiteSpace(NewName))
            {
                return false;
            }
            return true;
        }

        #endregion Private Methods
    }
}
