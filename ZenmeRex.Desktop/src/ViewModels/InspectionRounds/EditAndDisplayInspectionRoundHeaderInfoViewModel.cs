/*
 * Header view model for an inspection round shown for editing or display. It holds the inspection
 * name with change notification and sets up complete and create-report commands. The container
 * view model writes InspectionName after the client details dialog has saved a new name.
 */
using System.Windows.Input;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities;
using GalaSoft.MvvmLight;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    internal class EditAndDisplayInspectionRoundHeaderInfoViewModel : InspectionRoundBaseHeaderInfoViewModel,
        IEditAndDisplayInspectionRoundHeaderInfoViewModel
    {
        #region Constructor

        public EditAndDisplayInspectionRoundHeaderInfoViewModel(string inspectionName)
        {
            CompleteCommand = new RelayCommand(OnCompleteButtonExecute);

            CreateReportCommand = new RelayCommand(CreateReportCommandExecute);
            InspectionName = inspectionName;
        }

        #endregion

        #region Properties

        public ICommand CompleteCommand { get; set; }
        public ICommand CreateReportCommand { get; set; }

        private string _inspectionName;

        public string InspectionName
        {
            get { return _inspectionName; }
            set
            {
                _inspectionName = value;
                // The string passed here must match the property name for bindings to refresh.
                RaisePropertyChanged("InspectionName");
            }
        }


        #endregion

        #region Complete Button Events

        private void OnCompleteButtonExecute(object obj)
        {
        }

        #endregion

        private void CreateReportCommandExecute(object obj)
        {
        }
    }
}
