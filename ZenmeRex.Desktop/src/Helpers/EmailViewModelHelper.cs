/*
 * Opens the send-email dialog for a fixed set of measurement headers and details. The constructor
 * stores both sequences and resolves the dialog service from the Catel service locator.
 * InvokeEmailStatsDialogAsync then builds a SendEmailViewModel from the stored data, has it
 * compute its attachment size and labels, and asks the dialog service to show it on the UI thread.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace ZenmeRex.Desktop.Helpers
{
    /// <summary>
    /// Defines the <see cref="EmailViewModelHelper" />.
    /// </summary>
    public class EmailViewModelHelper
    {
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IEnumerable<IMeasurementHeader> _measurementHeaders;
        private readonly IEnumerable<IMeasurementDetail> _measurementDetails;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailViewModelHelper"/> class.
        /// </summary>
        /// <param name="measurementHeaders">The measurementHeaders<see cref="IEnumerable{IMeasurementHeader}"/>.</param>
        /// <param name="measurementDetails">The measurementDetails<see cref="IEnumerable{IMeasurementDetail}"/>.</param>
        public EmailViewModelHelper(IEnumerable<IMeasurementHeader> measurementHeaders, IEnumerable<IMeasurementDetail> measurementDetails)
        {
            _uiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();
            _measurementHeaders = measurementHeaders;
            _measurementDetails = measurementDetails;
        }

        /// <summary>
        /// The InvokeEmailStatsDialogAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task<bool> InvokeEmailStatsDialogAsync()
        {
            SendEmailViewModel sendEmailViewModel = new SendEmailViewModel(_measurementHeaders, _measurementDetails);
            // Size and labels are computed here, on the calling thread, before the view model is
            // handed to the dialog service.
            sendEmailViewModel.CalculateAttachmentSizeAndSetLabels();
            await ZenmeRex.Utils.AsyncUtils.ExecuteOnAsyncUIThread(() =>
                                       {
                                           // The lambda discards the task from ShowDialogAsync, so
                                           // the dialog's result is never observed by this method.
                                           _ = _uiVisualizerService.ShowDialogAsync(sendEmailViewModel);
                                       });

            // Returns true whatever the user does in the dialog.
            return true;
        }
    }
}
