/*
 * Drives a dialog that offers two ways to resolve a conflict, showing a name, a local and a cloud
 * update time, and the current conflict's position among all of them. Each button stores its
 * choice in CommandType and closes the dialog with a true result, so the caller reads CommandType
 * and ApplyToRemainingConflicts afterwards. Closing any other way leaves CommandType at whatever
 * it held before.
 */
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using System;
using System.Windows.Input;
using ZenmeRex.UserControls.Helpers;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ResolveConflictsViewModel : ZenmeRexCatelViewModelBase
    {
        public ICommand KeepBoth { get; set; }

        public ICommand SyncAndReplace { get; set; }

        public ResolveConflictCommand CommandType { get; set; }

        private string _imageName;
        public string ImageName 
        {
            get { return _imageName; }
            set 
            {
                _imageName = value;
                RaisePropertyChanged("ImageName");
            }
        }

        private bool _applyToRemainingConflicts;
        /// <summary>
        /// Only bound and read back; this class never acts on it.
        /// </summary>
        public bool ApplyToRemainingConflicts 
        {
            get { return _applyToRemainingConflicts;}
            set 
            { 
                _applyToRemainingConflicts= value;
                RaisePropertyChanged("ApplyToRemainingConflicts");
            }
        }

        private int _numberOfConflicts;
        public int NumberOfConflicts 
        {
            get { return _numberOfConflicts; }
            set 
            { 
                _numberOfConflicts = value;
                RaisePropertyChanged("NumberOfConflicts");
            }
        }

        private int _currentConflictNumber;
        /// <summary>
        /// Together with NumberOfConflicts this gives the position set by the caller; like every
        /// setter here, it raises a change even when the value is the same.
        /// </summary>
        public int CurrentConflictNumber 
        {
            get { return _currentConflictNumber; }
            set 
            { 
                _currentConflictNumber = value;
                RaisePropertyChanged("CurrentConflictNumber");
            }
        }

        private DateTime _localUpdateTime;
        public DateTime LocalUpdateTime 
        {
            get { return _localUpdateTime; }
            set 
            { 
                _localUpdateTime = value;
                RaisePropertyChanged("LocalUpdateTime");
            }
        }

        private DateTime _cloudUpdateTime;
        public DateTime CloudUpdateTime
        {
            get { return _cloudUpdateTime; }
            set 
            { 
                _cloudUpdateTime = value;
                RaisePropertyChanged("CloudUpdateTime");
            }
        }

        /// <summary>
        /// Both commands ignore their parameter and differ only in the choice they record.
        /// </summary>
        public ResolveConflictsViewModel()
        :base(null)
        {
            KeepBoth = new RelayCommand(param => OnKeepBothExecuted());
            SyncAndReplace = new RelayCommand(param => OnSyncAndReplaceExecuted());
        }

        private async void OnKeepBothExecuted()
        {
            // CommandType is set before closing so it is already final when the caller sees the
            // dialog result.
            CommandType = ResolveConflictCommand.KeepBoth;
            await base.CloseViewModel(true);
        }

        private async void OnSyncAndReplaceExecuted()
        {
            CommandType = ResolveConflictCommand.SyncAndReplace;
            await base.CloseViewModel(true);
        }
        /// <summary>
        /// Adds nothing to the base behavior.
        /// </summary>
        protected override void OnClosed(bool? result)
        {
            base.OnClosed(result);
        }
    }
}
