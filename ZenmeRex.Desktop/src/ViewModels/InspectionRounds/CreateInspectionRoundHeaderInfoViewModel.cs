/*
 * Header step of creating an inspection round. It exposes SaveCommand, which can run only while
 * IsAssetsAdded is true; when run, it raises CreateInspectionRoundHeaderSaveButtonEvent with no
 * arguments so the owner can carry out the save. IsAssetsAdded is set from outside and raises
 * PropertyChanged for bindings.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Desktop.Services.InspectionRounds.Interface;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.Desktop.Views.InspectionRounds;
using ZenmeRex.ModelEntities;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    internal class CreateInspectionRoundHeaderInfoViewModel : InspectionRoundBaseHeaderInfoViewModel, ICreateInspectionRoundHeaderInfoViewModel
    {
        #region -Construcors-
        public CreateInspectionRoundHeaderInfoViewModel()
        {
            // The command is created once and reused, so SaveCommand always returns the same
            // instance.
            _saveCommand = new RelayCommand(OnSaveButtonExecute, OnSaveButtonCanExecute);
        }
        #endregion
        #region -Parameters-

        public event CreateInspectionRoundHeaderSaveButtonClick CreateInspectionRoundHeaderSaveButtonEvent;

        private bool _isAssetsAdded;
        public bool IsAssetsAdded
        {
            get
            {
                return _isAssetsAdded;
            }
            set
            {
                _isAssetsAdded = value;
                RaisePropertyChanged(nameof(IsAssetsAdded));
            }
        }

        private ICommand _saveCommand;
        public ICommand SaveCommand { get { return _saveCommand; } }

        #endregion

        #region - Events And Methods -

        private void OnSaveButtonExecute(object obj)
        {
            CreateInspectionRoundHeaderSaveButtonEvent?.Invoke();
        }        

        private bool OnSaveButtonCanExecute(object obj)
        {
            // Reads the backing field, so the command is enabled only after IsAssetsAdded has been
            // set to true.
            return _isAssetsAdded;
        }        
        #endregion
    }
}
