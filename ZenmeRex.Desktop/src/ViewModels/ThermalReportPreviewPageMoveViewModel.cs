/*
 * Drives the page navigation bar of the report preview: First, Previous, Next and Last buttons
 * plus an editable page number box. Every button, and the edit box, routes through
 * OnPageMoveCommand, which forwards valid requests to PageMoveItemSelected subscribers. These
 * subscribers perform the actual page change. Page numbers are strings checked against TotalPages.
 * Invalid input raises a PageNumber change so the view shows the stored value again.
 * IsDirectCommand lets code set PageNumber without raising the navigation event.
 */
using System;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels
{

    public class ThermalReportPreviewPageMoveViewModel : ZenmeRexViewModelBase
    {
        /// <summary>
        /// Initial state is page "1" with First and Previous disabled and Next and Last enabled.
        /// </summary>
        private bool _isEnablePreviousCommand;
        private bool _isEnableFirstCommand;
        private int _totalPages;

        private string _pageNumber = "1";
        private bool _isEnableNextCommand = true;

        private bool _isEnableLastCommand = true;
        private bool _isEnablePageNumber = true;
        /// <summary>
        /// True while code, rather than the user, is setting PageNumber.
        /// </summary>
        private bool _isDirectCommand;

        public ThermalReportPreviewPageMoveViewModel()
        {
            // Each button's CanExecute reads its enable field at query time; the IsEnable
            // properties change these fields.
            PreviousCommand = new RelayCommand(OnPageMoveCommand, (object obj) => { return _isEnablePreviousCommand; });
            NextCommand = new RelayCommand(OnPageMoveCommand, (object obj) => { return _isEnableNextCommand; });
            LastCommand = new RelayCommand(OnPageMoveCommand, (object obj) => { return _isEnableLastCommand; });
            FirstCommand = new RelayCommand(OnPageMoveCommand, (object obj) => { return _isEnableFirstCommand; });
            EditBoxCommand = new RelayCommand(OnPageMoveCommand);
        }
        public event EventHandler PageMoveItemSelected;
        public ICommand EditBoxCommand { get; set; }
        /// <summary>
        /// A null parameter re-announces the current page. A button name is forwarded as-is. Any
        /// other string is parsed as a page number. Parse failure, including overflow, gives 0,
        /// which is rejected. Example: with TotalPages 5, "3" raises the event and stores "3", and
        /// "7" only refreshes PageNumber.
        /// </summary>
        private void OnPageMoveCommand(object obj)
        {
            if (obj != null)
            {
                string systemTitle = obj as string;
                if (systemTitle == "Next" || systemTitle == "Previous" || systemTitle == "First" || systemTitle == "Last")
                {
                    PageMoveItemSelected?.Invoke(obj, null);
                }
                else
                {
                    int.TryParse(systemTitle, out int outValue);
                    if (outValue == 0)
                    {
                        RaisePropertyChanged("PageNumber");
                        return;
                    }
                    if (outValue <= _totalPages)
                    {
                        PageMoveItemSelected?.Invoke(obj, null);
                        // Stored into the field without a property change, because the value came
                        // from the box itself.
                        _pageNumber = systemTitle;
                    }
                    else
                    {
                        RaisePropertyChanged("PageNumber");
                    }
                }
            }
            else
            {
                PageMoveItemSelected?.Invoke(_pageNumber, null);
            }
        }

        public ICommand PreviousCommand { get; set; }
        public ICommand NextCommand { get; set; }
        public ICommand LastCommand { get; set; }
        public ICommand FirstCommand { get; set; }

        /// <summary>
        /// When IsDirectCommand is false, unparsable or zero input is refused and the view reverts.
        /// A value is accepted only if it is non-empty, differs from the current one and is at most
        /// TotalPages. Accepted user input also raises PageMoveItemSelected.
        /// </summary>
        public string PageNumber
        {
            get { return _pageNumber; }
            set
            {
                int.TryParse(value, out int parsedValue);

                // When IsDirectCommand is true, zero gets past this check and is stored without
                // raising the event.
                if (parsedValue == 0 && _isDirectCommand == false)
                {
                    RaisePropertyChanged("PageNumber");
                    return;
                }

                if ((String.IsNullOrEmpty(value) == false) && (_pageNumber.Equals(value) == false) && parsedValue <= _totalPages)
                {
                    _pageNumber = value;
                    RaisePropertyChanged("PageNumber");
                    if (_isDirectCommand == false)
                    {
                        PageMoveItemSelected?.Invoke(_pageNumber, null);
                    }
                }
            }
        }
        public bool IsEnablePageNumber
        {
            get { return _isEnablePageNumber; }
            set { _isEnablePageNumber = value; RaisePropertyChanged("IsEnablePageNumber"); }
        }
        public bool IsEnableNextCommand
        {
            get { return _isEnableNextCommand; }
            set { _isEnableNextCommand = value; RaisePropertyChanged("IsEnableNextCommand"); }
        }

        public bool IsEnableFirstCommand
        {
            get { return _isEnableFirstCommand; }
            set { _isEnableFirstCommand = value; RaisePropertyChanged("IsEnableFirstCommand"); }
        }

        public bool IsEnableLastCommand
        {
            get { return _isEnableLastCommand; }
            set { _isEnableLastCommand = value; RaisePropertyChanged("IsEnableLastCommand"); }
        }
        public bool IsEnablePreviousCommand
        {
            get { return _isEnablePreviousCommand; }
            set { _isEnablePreviousCommand = value; RaisePropertyChanged("IsEnablePreviousCommand"); }
        }

        /// <summary>
        /// Bounds every page number check; the change notice is raised only when the count changes.
        /// </summary>
        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                if (_totalPages != value)
                {
                    _totalPages = value;
                    RaisePropertyChanged("TotalPages");
                }
            }
        }
        /// <summary>
        /// Set by code around its own PageNumber updates; no change notice is raised.
        /// </summary>
        public bool IsDirectCommand
        {
            get
            {
                return _isDirectCommand;
            }
            set
            {
                _isDirectCommand = value;
            }
        }

    }
}
