/*
 * Dialog view model for picking the container an asset is moved to. It reuses the inherited
 * container tree, with assign mode off. SetSelectedItemCommand records the chosen container's id
 * and name. Move is enabled only when a container is chosen and differs from PreviousContainerId.
 * Move raises RaiseMoveAssetSelection with that id and name and closes; Cancel closes without
 * raising it.
 */
using Catel.MVVM;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetContainerMoveViewModel : AssetContainerHeirarchyBaseViewModel
    {
        public event RaiseAssetMoveSelection RaiseMoveAssetSelection;

        string _newContainerId;

        string _newContainerName;

        public ICommand CancelCommand { get; }

        public ICommand MoveCommand { get; }

        public string PreviousContainerId { get; set; }

        public string WindowTitle { get; set; }



        public AssetContainerMoveViewModel(string title) :
            base(false, AsyncUtilsSingleton.Instance)
        {
            MoveCommand = new RelayCommand((param) => MoveCommandMethod(), (param) => CanExecuteMoveCommandMethod());

            CancelCommand = new RelayCommand((param) => CancelCommandMethod());

            this.SetSelectedItemCommand = new RelayCommand(this.OnSelectedContainerChanged);

            this.WindowTitle = title;

        }

        private void CancelCommandMethod()
        {
            base.CloseViewModel(true);
        }

        private void MoveCommandMethod()
        {
            // Subscribers get the chosen id and name. If there are none, the dialog still closes.
            RaiseMoveAssetSelection?.Invoke(_newContainerId, _newContainerName);
            base.CloseViewModel(true);
        }

        #region Privte Methods

        private bool CanExecuteMoveCommandMethod()
        {
            // Example: with PreviousContainerId "A", choosing "A" keeps Move disabled and choosing
            // "B" enables it.
            if (!string.IsNullOrEmpty(_newContainerId) && _newContainerId != PreviousContainerId)
            {
                return true;
            }
            return false;
        }

        private void OnSelectedContainerChanged(object obj)
        {
            // A null selection keeps the previous choice.
            if (obj == null)
                return;
            var assetConatinerViewModel = obj as AssetContainerViewModel;
            _newContainerId = assetConatinerViewModel.ContainerId;
            _newContainerName = assetConatinerViewModel.Name;
        }
        
        #endregion
    }
}
