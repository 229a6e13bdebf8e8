/*
 * Backs the prompt shown when a measurement being downloaded already exists. The view binds to the
 * image name, the preview, the remaining count and the apply-to-remaining checkbox. Each of the
 * two commands records the user's choice in CommandType and then closes the view model. Both
 * choices close with a true result, so a caller can tell them apart only by reading CommandType
 * after the close.
 */
using Catel.IoC;
using Catel.Logging;
using System;
using System.Windows.Input;
using System.Windows.Media;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MeasurementAlreadyExistsViewModel :ZenmeRexCatelViewModelBase
    {
        public ICommand KeepBoth { get; set; }
        public ICommand CancelDownload { get; set; }
        private string _imageName;
        /// <summary>
        /// Keeps its default value until one of the two command handlers runs. Read it after the
        /// view model has closed to learn which button was pressed.
        /// </summary>
        public MeasurementAlreadyExistsCommand CommandType { get; set; }
        public string ImageName
        {
            get { return _imageName; }
            set
            {
                _imageName = value;
                RaisePropertyChanged(nameof(ImageName));
            }
        }
        private ImageSource _imageSource;
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                RaisePropertyChanged(nameof(ImageSource));
            }
        }

        /// <summary>
        /// Each bound property below raises a change notification on every set, even when the new
        /// value equals the old one.
        /// </summary>
        private bool _applyToRemainingDuplicates;

        public bool ApplyToRemainingDuplicates
        {
            get { return _applyToRemainingDuplicates; }
            set
            {
                _applyToRemainingDuplicates = value;
                RaisePropertyChanged(nameof(ApplyToRemainingDuplicates));
            }
        }

        private bool _applyToRemainingDuplicatesVisible;

        public bool ApplyToRemainingDuplicatesVisible
        {
            get { return _applyToRemainingDuplicatesVisible; }
            set
            {
                _applyToRemainingDuplicatesVisible = value;
                RaisePropertyChanged(nameof(ApplyToRemainingDuplicatesVisible));
            }
        }

        private int _remainingItems;

        public int RemainingItems
        {
            get { return _remainingItems; }
            set
            {
                _remainingItems = value;
                RaisePropertyChanged(nameof(RemainingItems));
            }
        }



        public MeasurementAlreadyExistsViewModel() : base(null)
        {
            KeepBoth = new Command(OnKeepBothExecuted);
            CancelDownload = new Command(OnCancelDownload);
        }


        /// <summary>
        /// The choice is recorded before the close is awaited, so CommandType is already set when
        /// any closing handler runs.
        /// </summary>
        private async void OnKeepBothExecuted()
        {
            CommandType = MeasurementAlreadyExistsCommand.KeepBoth;
            await CloseViewModel(true);            
        }

        private async void OnCancelDownload()
        {
            CommandType = MeasurementAlreadyExistsCommand.CancelDownload;
            await CloseViewModel(true);
        }

        protected override void OnClosed(bool? result)
        {
            base.OnClosed(result);
        }
    }
}
