/*
 * Tracks a save for a progress window. The constructor shows the saving text with the in-progress
 * flag set, and OnWorkerCompleted swaps in a result message and clears that flag. The closing
 * handler cancels any close attempt while the flag is still set, so OnWorkerCompleted must run
 * before the window can close. Each property setter raises a change notification for the bound
 * view.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using System.ComponentModel;

namespace ThermalImaging.Plugin.ViewModels
{
    public class SaveProgressSpinViewModel : ThermalImagingPluginViewModelBase
    {
        private bool _isSaveCompleteVisible;
        private bool _issaveInProgress;
        private string _saveText;
        private string _timeTaken;

        public SaveProgressSpinViewModel()
        {
            this.SaveText = ZenmeRex.Language.LanguageLookup.GetString("BATCHEDIT_SAVING");
            // Starts true, so the window cannot be closed until OnWorkerCompleted has run.
            this.IsSaveInProgressVisible = true;
        }

        public string SaveText
        {
            get
            {
                return _saveText;
            }
            set
            {
                _saveText = value;
                RaisePropertyChanged("SaveText");
            }
        }

        public string TimeTaken
        {
            get
            {
                return _timeTaken;
            }
            set
            {
                _timeTaken = value;
                RaisePropertyChanged("TimeTaken");
            }
        }

        public bool IsSaveCompleteVisible
        {
            get
            {
                return _isSaveCompleteVisible;
            }
            set
            {
                _isSaveCompleteVisible = value;
                RaisePropertyChanged("IsSaveCompleteVisible");
            }
        }

        public bool IsSaveInProgressVisible

        {
            get { return _issaveInProgress; }
            set
            {
                _issaveInProgress = value;
                RaisePropertyChanged("IsSaveInProgressVisible");
            }
        }

        /// <summary>
        /// Any result other than Success or FullMemory is reported as a failed save. Every outcome
        /// hides the spinner, which also allows the window to close.
        /// </summary>
        public void OnWorkerCompleted(BatchSaveresult error, string time = "")
        {
            // The text is cleared first, and each branch below then sets its own message.
            SaveText = string.Empty;

            if (error == BatchSaveresult.Success)
            {
                SaveText = ZenmeRex.Language.LanguageLookup.GetString("BATCHEDIT_SAVING_COMPLETED");
                IsSaveInProgressVisible = false;
                // Only success shows the completed indicator. The out-of-memory and failure
                // branches leave both flags false, so the view shows just the message text.
                IsSaveCompleteVisible = true;
            }
            else if (error == BatchSaveresult.OutOfMeomory)
            {
                SaveText = ZenmeRex.Language.LanguageLookup.GetString("BATCH_OUT_OF_MEMEORY");
                IsSaveInProgressVisible = false;
                IsSaveCompleteVisible = false;
            }
            else
            {
                SaveText = ZenmeRex.Language.LanguageLookup.GetString("SAVE_FAILED");
                IsSaveInProgressVisible = false;
                IsSaveCompleteVisible = false;
            }
        }

        /// <summary>
        /// Blocks closing the window while a save is still in progress.
        /// </summary>
        public void SaveProgressSpinView_Closing(object sender, CancelEventArgs args)
        {
            // Reads the flag the constructor sets to true, so a close is refused until a result
            // has been reported.
            if (IsSaveInProgressVisible)
                args.Cancel = true;
        }
    }
}
