/*
 * Lets the user pick a new parent for a container from a container hierarchy. Each selection
 * change updates the target id. It disables Move when IsAncestorMovingtoDescended reports true for
 * the moved container and the target, or when the target is already the container's parent. Move
 * writes the new parent id to the database, raises a confirmation naming the target, records
 * NewNodeId and closes. This class declares its own IsSavePerformed and ConfirmationEvent members.
 */
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud.Interface;
using ZenmeRex.ModelEntities;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.Utils;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud
{
    /// <summary>
    /// Builds on the hierarchy base so that the container tree can be shown for choosing a
    /// destination.
    /// </summary>
    public class AssetContainerCrudMoveControlViewModel : AssetContainerHeirarchyBaseViewModel, IAssetContainerCrudMoveControlViewModel
    {
        #region private members
        private readonly string _currentContainerName;
        /// <summary>
        /// Destination id taken from the last selected container and passed to
        /// UpdateCurrentContainerParentId on move.
        /// </summary>
        private string _newContainerId;
        private string _containerName;
        private AssetContainerViewModel _selectedContainer;
        /// <summary>
        /// Id of the container being moved, from the constructor.
        /// </summary>
        private string _currentopId;
        private bool _isEnabled;
        #endregion private members

        #region Public Members


        /// <summary>
        /// Input that is null or not an AssetContainerViewModel is ignored, and IsEnabled keeps its
        /// previous value.
        /// </summary>
        private void OnSelectedContainerChanged(object obj)
        {
            if (obj == null)
            {
                return;
            }

            _selectedContainer = obj as AssetContainerViewModel;
            if (_selectedContainer == null)
            {
                return;
            }
            // The target id is stored before the checks, so it holds the latest selection even
            // when Move ends up disabled.
            _newContainerId = _selectedContainer.ContainerId;

            // For example, if container X sits under P, choosing P again disables Move because the
            // parent would not change.
            if (_assetService.IsAncestorMovingtoDescended(_currentopId, _newContainerId) || _assetService.GetParentContainerIdForGivenContainer(_currentopId) == _newContainerId)
            {
                IsEnabled = false;
                return;
            }
            IsEnabled = true;
        }

        /// <summary>
        /// Order: database update first, then the message and NewNodeId, then close. NewNodeId is
        /// the target container's id.
        /// </summary>
        private void OnMoveClick(object obj)
        {
            IsSavePerformed = true;
            //update on db
            _assetService.UpdateCurrentContainerParentId(_currentopId, _newContainerId);

            //generate confirmation text
            PrepareConfirmationText();
            // Becomes null when no container is selected.
            NewNodeId = _selectedContainer?.ContainerId;
            CloseViewModel(true);
        }

        /// <summary>
        /// A null or empty name for the target falls back to the UNGROUPED_ASSETS text. Moving
        /// Pumps gives Pumps, the MOVED_TO text, then the target name.
        /// </summary>
        private void PrepareConfirmationText()
        {
            string newContainerName = _assetService.GetContainerNameBasedOnId(_newContainerId);
            if (string.IsNullOrEmpty(newContainerName))
            {
                newContainerName = LanguageLookup.GetString("UNGROUPED_ASSETS");
            }
            string confirmationText = _currentContainerName + " " + LanguageLookup.GetString("MOVED_TO") + " " + newContainerName;
            RaiseConfirmationEvent(confirmationText);
        }

        /// <summary>
        /// Raises this class's own ConfirmationEvent. A null-conditional invoke makes the call a
        /// no-op when nothing is subscribed.
        /// </summary>
        private void RaiseConfirmationEvent(string confirmationText)
        {
            ConfirmationEvent?.Invoke(confirmationText);
        }

        private void OnCancelClik(object obj)
        {
            CloseViewModel(true);
        }

        #endregion Public Members

        #region Constructor
        /// <summary>
        /// name is shown in the header and the confirmation message; opId identifies the container
        /// to move. For name Pumps, the header is the MOVE text followed by "Pumps" in quotes.
        /// </summary>
        public AssetContainerCrudMoveControlViewModel(string name, string opId) : base(false, AsyncUtilsSingleton.Instance)
        {
            _currentopId = opId;
            CancelCommand = new RelayCommand(OnCancelClik);
            MoveCommand = new RelayCommand(OnMoveClick);
            SetSelectedItemCommand = new RelayCommand(OnSelectedContainerChanged);
            _currentContainerName = name;
            ContainerName = LanguageLookup.GetString("MOVE")+" \"" + _currentContainerName + "\"";
        }

        #endregion Constructor

        #region Presentation Properties

        /// <summary>
        /// Starts false, so it stays false until a selection passes the checks in
        /// OnSelectedContainerChanged.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        public event RaiseConfirmationEvent ConfirmationEvent;

        #endregion Presentation Properties

        #region public properties
        public string ContainerName
        {
            get { return _containerName; }
            set
            {
                _containerName = value;
                RaisePropertyChanged(nameof(ContainerName));
            }
        }

        public string NewNodeId { get; set; }
        public ICommand CancelCommand { get; }

        public bool IsSavePerformed { get; set; }
        public ICommand MoveCommand { get; }

        #endregion  Presentation Methods
    }
}
