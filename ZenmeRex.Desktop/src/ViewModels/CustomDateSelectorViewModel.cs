/*
 * Holds a from/to date range for a custom date filter, with two date-picker drop-downs that open
 * on click. The StartDate and EndDate setters keep the start at or before the end: an inverted
 * value produces an error message box through the resolved message service, and the value is
 * clamped. Done turns the dates into whole-day boundary strings, closes through the base class and
 * raises OnDoneCustomDateSelector. Cancel goes through the overridden OnClosed, which clears the
 * strings and raises OnCancelCustomDateSelector. Subscribers tell the two outcomes apart by which
 * event fires and by IsDoneSelected.
 */
using System;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Messages;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
 
namespace ZenmeRex.Desktop.ViewModels
{
    public class CustomDateSelectorViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly IApplicationMessageService _messageService;
        public CustomDateSelectorViewModel() : base()
        {
            CancelCommand = new RelayCommand(param => OnCancelExecute());
            DoneCommand = new RelayCommand(param => OnDoneExecute());
            // Resolved in the constructor because both date setters use it whenever the range
            // becomes inverted.
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            MouseClickCommand = new RelayCommand(param => MouseClickCommandExecute(param));
        }

        public event EventHandler OnCancelCustomDateSelector;
        public event EventHandler OnDoneCustomDateSelector;

        /// <summary>
        /// Both ends start at today, so the initial range is valid and no error shows before the
        /// user edits.
        /// </summary>
        private DateTime _startDate = DateTime.Today;
        
        private DateTime _endDate = DateTime.Today;
        
        private bool _isFromDropDownOpen;

        private bool _isToDropDownOpen;

        /// <summary>
        /// Unlike CancelCommand and MouseClickCommand, this command has a private setter, so code
        /// inside the class may replace it after construction.
        /// </summary>
        public ICommand DoneCommand { get; private set; }
        
        public ICommand CancelCommand { get; }

        public ICommand MouseClickCommand { get; }

        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                // A start later than the end is rejected by showing an error and resetting the
                // start to today, or to the end date when that is earlier, not to the previous value.
                if (_startDate > EndDate)
                {
                    _messageService.Show(LanguageLookup.GetString("CUSTOM_DATE_VALIDATION_ERROR"),
                    LanguageLookup.GetString("STR_ERROR"),
                    MessageButton.OK,
                    MessageImage.Error);

                    // When the end date is earlier than today, for example end yesterday, the start
                    // is set to the end date instead so the range stays ordered.
                    _startDate = DateTime.Today > EndDate ? EndDate : DateTime.Today;
                }
                RaisePropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
                // Same rule as StartDate, applied from the end side; the end resets to today, or to
                // the start date when that is later.
                if (StartDate > _endDate)
                {
                    _messageService.Show(LanguageLookup.GetString("CUSTOM_DATE_VALIDATION_ERROR"),
                    LanguageLookup.GetString("STR_ERROR"),
                    MessageButton.OK,
                    MessageImage.Error);

                    // Example: the start is the 10th, today is the 8th and the end is set to the
                    // 5th. The end becomes the later of the start and today, the 10th, so the
                    // range collapses to a single day.
                    _endDate = StartDate > DateTime.Today ? StartDate : DateTime.Today;
                }
                RaisePropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// Filled only by Done, as the start date at midnight, and emptied again by the OnClosed
        /// override.
        /// </summary>
        public string StartCustomDate { get; set; }
        /// <summary>
        /// Filled only by Done, as the end date at 23:59:59 so the whole last day is included, and
        /// emptied by the OnClosed override.
        /// </summary>
        public string EndCustomDate { get; set; }
        /// <summary>
        /// True only between Done and the next OnClosed override call.
        /// </summary>
        public bool IsDoneSelected { set; get; }

        public bool IsFromDropDownOpen
        {
            get
            {
                return _isFromDropDownOpen;
            }
            set
            {
                _isFromDropDownOpen = value;
                base.RaisePropertyChanged("IsFromDropDownOpen");
            }
        }

        public bool IsToDropDownOpen
        {
            get
            {
                return _isToDropDownOpen;
            }
            set
            {
                _isToDropDownOpen = value;
                base.RaisePropertyChanged("IsToDropDownOpen");
            }
        }

        #region Overridden Methods

        /// <summary>
        /// This override is the cancel path. It wipes any previous result strings and raises the
        /// cancel event with a null sender and null arguments. Done does not pass through here.
        /// </summary>
        protected override void OnClosed(bool? result)
        {
            base.OnClosed(result);
            StartCustomDate = string.Empty;
            EndCustomDate = string.Empty;
            IsDoneSelected = false;
            OnCancelCustomDateSelector?.Invoke(null, null);
        }

        #endregion

        #region Private Methods

        private void OnCancelExecute()
        {
            // Closes with a false result through the override above. That clears the outputs and
            // raises OnCancelCustomDateSelector.
            OnClosed(false);
        }

        private void OnDoneExecute()
        {
            IsDoneSelected = true;
            // The "yyyy-MM-dd" pattern is followed by a fixed time. A range picked as one day
            // yields that day at 00:00:00 through the same day at 23:59:59.
            StartCustomDate = _startDate.ToString("yyyy-MM-dd") + " 00:00:00";
            EndCustomDate = _endDate.ToString("yyyy-MM-dd") + " 23:59:59";
            // Calls base.OnClosed directly, bypassing this class's override. If it went through
            // the override, the strings just built would be emptied and the cancel event would
            // fire as well.
            base.OnClosed(false);
            // Raised after the strings are set, so handlers can read StartCustomDate,
            // EndCustomDate and IsDoneSelected.
            OnDoneCustomDateSelector?.Invoke(null, null);
        }

        /// <summary>
        /// The command parameter names which picker was clicked. It is matched exactly against the
        /// two picker names. Any other string, or a non-string (which the `as` cast turns into
        /// null), is ignored. The command only opens a drop-down and never closes one.
        /// </summary>
        private void MouseClickCommandExecute(object param)
        {
            if (param != null)
            {
                string type = param as string;
                if (type == "FromCustomDatePicker")
                    IsFromDropDownOpen = true;
                else if (type == "ToCustomDatePicker")
                    IsToDropDownOpen = true;
            }
        }
        #endregion
    }
}
