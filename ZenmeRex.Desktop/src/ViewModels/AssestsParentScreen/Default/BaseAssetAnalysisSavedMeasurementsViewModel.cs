/*
 * Base for a paged saved-measurements panel with left and right navigation buttons. The
 * constructor wires RightCommand and LeftCommand to RelayCommands whose handlers ignore the
 * command parameter and call the virtual ProcessRightButtonClick and ProcessLeftButtonClick. Those
 * methods do nothing here; a derived class overrides them to change page and to update
 * IsLeftButtonEnable and IsRightButtonEnable. The count and caption are plain strings for the view
 * to bind to, and each raises PropertyChanged when set.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.Assets;
using ZenmeRex.Utils;
using GalaSoft.MvvmLight;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default
{
    public class BaseAssetAnalysisSavedMeasurementsViewModel : ZenmeRexViewModelBase
    {
        #region Private members
        bool _isLeftButtonEnable;
        /// <summary>
        /// The panel starts with left disabled (the bool default) and right enabled; a derived
        /// class resets both when it loads data.
        /// </summary>
        bool _isRightButtonEnable = true;
        string _selectedMeasurementsText = string.Empty;
        /// <summary>
        /// Backing field for SavedMeasurementsCount, which holds the count already converted to
        /// text.
        /// </summary>
        string _selectedMeasurementsCount = string.Empty;
        #endregion

        #region Button left right movements
        private void OnRightButtonClick(object obj) => ProcessRightButtonClick();

        private void OnLeftButtonClick(object obj) => ProcessLeftButtonClick();

        protected virtual void ProcessLeftButtonClick()
        { }

        protected virtual void ProcessRightButtonClick()
        { }
        #endregion

        public BaseAssetAnalysisSavedMeasurementsViewModel()
        {
            RightCommand = new RelayCommand(OnRightButtonClick);
            LeftCommand = new RelayCommand(OnLeftButtonClick);
        }

        #region Public Members
        public string SavedMeasurementsCount
        {
            get { return _selectedMeasurementsCount; }
            set
            {
                _selectedMeasurementsCount = value;
                RaisePropertyChanged("SavedMeasurementsCount");
            }
        }

        public string SavedMeasurementsText
        {
            get { return _selectedMeasurementsText; }
            set
            {
                _selectedMeasurementsText = value;
                RaisePropertyChanged("SavedMeasurementsText");
            }
        }

        /// <summary>
        /// The setters are public, so the commands created in the constructor can be replaced
        /// later.
        /// </summary>
        public ICommand RightCommand { get; set; }
        public ICommand LeftCommand { get; set; }
        #endregion

        public bool IsRightButtonEnable
        {
            get
            {
                return _isRightButtonEnable;
            }
            set
            {
                _isRightButtonEnable = value;
                RaisePropertyChanged("IsRightButtonEnable");
            }
        }

        public bool IsLeftButtonEnable
        {
            get
            {
                return _isLeftButtonEnable;
            }
            set
            {
                _isLeftButtonEnable = value;
                RaisePropertyChanged("IsLeftButtonEnable");
            }
        }
    }
}
