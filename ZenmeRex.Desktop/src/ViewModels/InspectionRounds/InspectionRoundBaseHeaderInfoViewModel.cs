/*
 * Header view model for an inspection round whose BackCommand raises InspectionBackButtonEvent;
 * the CRUD view model listens to that event and relays it.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities;
using System;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    internal class InspectionRoundBaseHeaderInfoViewModel : ZenmeRexViewModelBase, IInspectionRoundBaseHeaderInfoViewModel, IDisposable
    {
        public InspectionRoundBaseHeaderInfoViewModel()
        {
            BackCommand = new RelayCommand(OnBackButtonExecute);
        }

        public ICommand BackCommand { get; set; }

        public event InspectionBackButtonClick InspectionBackButtonEvent;

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        private void OnBackButtonExecute(object obj)
        {
            InspectionBackButtonEvent?.Invoke();
        }
    }
}
