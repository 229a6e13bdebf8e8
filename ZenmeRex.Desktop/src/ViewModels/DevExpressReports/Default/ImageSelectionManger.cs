/*
 * Shows a modal dialog where the user chooses thermal measurements for a report, and returns the
 * chosen identifiers. The public method passes straight to a private one. On each call, that
 * method resolves the view-model factory and the dialog service, then builds the selection view
 * model from the preselected list, an empty second list and the report type. The view model is
 * disposed after its result is read, and an empty list is returned when the user does not confirm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catel.IoC;
using Catel.Services;
using DevExpress.Data.Utils;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.DevExpressReports.Interface;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.ReportGeneration;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Default
{
    public class ImageSelectionManger : IImageSelectionManger, IDisposable
    {
        #region methods

        private IList<string> OnGetThermalMeasurementsFromUser(IList<string> selectedMeasurements, ReportType reportType)
        {
            IList<string> result = new List<string>();
            IServiceLocator locator = this.GetServiceLocator();
            IViewModelCreatorFactory vmFactory = locator.ResolveType<IViewModelCreatorFactory>();
            IDevExpressReportsViewModelCreator defaultViewModelCreator = vmFactory.GetService<IDevExpressReportsViewModelCreator>();
            var selectionViewModel = defaultViewModelCreator
                                            .CreateThermalImageSelectionViewModel(selectedMeasurements, new List<string>(), reportType);
            IUIVisualizerService visualizerService = locator.ResolveType<IUIVisualizerService>();
            visualizerService.ShowDialog(selectionViewModel);

            if (selectionViewModel.ShouldCreateReport)
            { 
                // Keeps only the first 150 selections in the dialog's order. For example, 200
                // selected measurements return 150 identifiers. ToList copies them before the view
                // model is disposed.
                result = selectionViewModel.SelectedMeasurements.Take(150).ToList();
            }

            // Disposal happens on both the confirmed and the cancelled path.
            selectionViewModel.Dispose();
            return result;
        }

        public IList<string> GetThermalMeasurementsFromUser(IList<string> selectedMeasurements, ReportType reportType)
        {
            return OnGetThermalMeasurementsFromUser(selectedMeasurements, reportType);
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion methods
    }
}
