/*
 * Dialog view-model that edits auto-capture settings. The constructor keeps the caller's
 * AutoCaptureSettings and a shallow copy, and the copy is what the view edits through AutoCapture,
 * including the folder chosen in the browse dialog. Start calls Copy on the local copy with the
 * original as argument and closes the dialog with a true result. Cancel closes with false.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using System.Windows.Input;

namespace ThermalImaging.Plugin.ViewModels
{
    public class AutoCaptureViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly ICommand _startCommand;
        private readonly ICommand _cancelCommand;

        private string _saveLocation;
        private string _filePrefix;
        private AutoCaptureSettings _autoCapture;
        private AutoCaptureSettings _localAutoCapture;

        private async Task CancelCommandExecute()
        {
            await CloseViewModel(false);
        }

        private async Task StartCommandExecute()
        {
            _localAutoCapture.Copy(_autoCapture);
            await CloseViewModel(true);
        }

        public AutoCaptureViewModel(AutoCaptureSettings autoCapture)
            : base(null)
        {

            _autoCapture = autoCapture;

            // Shallow copy, so the view edits a separate settings object; nested references are
            // still shared with the original.
            _localAutoCapture = autoCapture.ShallowCopy();

            // These two properties are separate fields seeded once from the settings; changing
            // them does not write back to either settings object.
            FilePrefix = autoCapture.FilePrefix;
            SaveLocation = autoCapture.SaveLocation;

            OpenBrowseDialog = new RelayCommand(param => ExecuteOpenBrowseDialog(param));

            _startCommand = new RelayCommand(param => StartCommandExecute());
            _cancelCommand = new RelayCommand(param => CancelCommandExecute());

        }



        /// <summary>
        /// The browse dialog starts at the current local save location, and only an OK result
        /// stores the chosen folder back into the local copy.
        /// </summary>
        private void ExecuteOpenBrowseDialog(object param)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog
            {
                SelectedPath = AutoCapture.SaveLocation,
            };

            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                AutoCapture.SaveLocation = dialog.SelectedPath;
            }
        }

        public ICommand OpenBrowseDialog { get; set; }

        public ICommand StartCommand
        {
            get { return _startCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public string SaveLocation
        {
            get { return _saveLocation; }
            set
            {
                _saveLocation = value;
                RaisePropertyChanged("SaveLocation");
            }
        }

        public string FilePrefix
        {
            get { return _filePrefix; }
            set
            {
                _filePrefix = value;
                RaisePropertyChanged("FilePrefix");
            }
        }

        public AutoCaptureSettings AutoCapture {
            get { return _localAutoCapture; }
            set {
                _localAutoCapture = value;
                RaisePropertyChanged("AutoCapture");
            }
        }


    }
}
