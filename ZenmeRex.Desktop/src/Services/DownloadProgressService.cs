/*
 * Shows a progress dialog for an import. Construction creates the dialog view model, subscribes to
 * the import service's progress, completion and cancel-status events, and opens the dialog through
 * the UI thread. Progress events update the view model's count and message. Completion or
 * EndDownloadProgress closes the dialog, disposes the cancel registration and unsubscribes, so the
 * instance stops receiving events.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils.Interface;
using ZenmeRex.Language;
using System.Threading;
using Catel.Data;

namespace ZenmeRex.Desktop.Services
{
    public class DownloadProgressService : MeasurementsDownloadProgressService
    {
        #region Private
        private DownloadProgressViewModel _downloadProgressViewModel;
        #endregion

        public DownloadProgressService(IImportService importService, IAsyncUtilsSingleton asyncUtilsSingleton) : base(importService, asyncUtilsSingleton)
        {
            // Runs after the base constructor has set _importService and _asyncUtilsSingleton,
            // which InitDownloadProgress uses.
            InitDownloadProgress();
        }

        #region Public

        public override void EndDownloadProgress()
        {
            CloseDownloadProgress();
        }

        #endregion

        #region Private methods

        protected override void InitDownloadProgress()
        {
            var cancellationTokenSource = new CancellationTokenSource();
            _downloadProgressViewModel = new DownloadProgressViewModel(cancellationTokenSource);
            _importService.DownloadExecuting += ImportService_DownloadExecuting;
            _importService.DownloadCompleted += ImportService_DownloadCompleted;
            _importService.CancelationTaskStatus += ImportService_CancelationTaskStatus;
            // Cancelling the token source given to the view model calls CancelDownload. The
            // registration is disposed on close, so a later cancel no longer reaches the import
            // service.
            _cancellationTokenRegistration = cancellationTokenSource.Token.Register(() =>
            {
                _importService.CancelDownload();
            });


            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                _uiVisualizerService.ShowDialog(_downloadProgressViewModel);
            });
        }
        protected override void ImportService_CancelationTaskStatus(object sender, bool isCancelable)
        {
            if (_downloadProgressViewModel == null)
            {
                return;
            }

            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                // Checked again inside the UI-thread callback because CloseDownloadProgress may
                // clear the view model after the outer check.
                if(_downloadProgressViewModel == null)
                {
                    return;
                }
            
                if (isCancelable)
                {
                    _downloadProgressViewModel.CancelVisibility = Visibility.Visible;
                }
                else
                {
                    _downloadProgressViewModel.CancelVisibility = Visibility.Hidden;
                }
            });
        }
        protected override void CloseDownloadProgress()
        {
            // Returns when the dialog is already closed, since both DownloadCompleted and
            // EndDownloadProgress call this method.
            if (_downloadProgressViewModel == null)
            {
                return;
            }
            //dispose the token
            _ = _cancellationTokenRegistration;
            _cancellationTokenRegistration.Dispose();

            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                _downloadProgressViewModel?.CloseViewModel(true);
                // Cleared on the UI thread after closing; the null checks in the other handlers
                // test this.
                _downloadProgressViewModel = null;
            });

            _importService.DownloadExecuting -= ImportService_DownloadExecuting;
            _importService.DownloadCompleted -= ImportService_DownloadCompleted;
            _importService.CancelationTaskStatus -= ImportService_CancelationTaskStatus;
        }

        protected override void ImportService_DownloadCompleted(object sender, Dictionary<AddMeasurementFailureReason, List<string>> e)
        {
            CloseDownloadProgress();
        }

        protected override void ImportService_DownloadExecuting(object sender, Tuple<int, int, string> args)
        {
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                if (_downloadProgressViewModel != null)
                {
                    // For the "Asset Assignment" step the localized text is formatted with Item2
                    // and the count is hidden, so (0, 5, "Asset Assignment") passes 5 to the
                    // format. Any other step, such as (3, 10, "Downloading"), shows index 3 of 10
                    // with its message.
                    if (args.Item3 == "Asset Assignment")
                    {
                        _downloadProgressViewModel.DownloadMessage = string.Format(LanguageLookup.GetString("ASSIGNING_MEASUREMENTS_ASSETS"), args.Item2);
                        _downloadProgressViewModel.ShowDownloadCount = false;
                        return;
                    }

                    _downloadProgressViewModel.ShowDownloadCount = true;
                    _downloadProgressViewModel.CurrentDownloadIndex = args.Item1;
                    _downloadProgressViewModel.TotalDownloadCount = args.Item2;
                    _downloadProgressViewModel.DownloadMessage = args.Item3;
                }
            });
        }
        #endregion
    }
}
