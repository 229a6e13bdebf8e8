/*
 * Shows the line graph table held by the shared ExportDataTableModel instance and lets the user
 * close the view or open an export dialog for it; export is enabled only while the table has rows.
 */
using System.Data;
using System.Windows;
using System.Windows.Input;
using Catel.MVVM;
using ZenmeRex.Services.ExportMeasurement.Default;
using ZenmeRex.Services.ExportMeasurement;
using ZenmeRexCross = ZenmeRex.Utils;
using Catel.IoC;
using Catel.Services;
using ThermalImaging.Plugin.Model;

namespace ThermalImaging.Plugin.ViewModels
{
    public class LineGraphDataTableViewModel : ThermalImagingPluginViewModelBase
    {
        public DataTable LineDataItems
        {
            get;
            set;
        }

        public ICommand CloseClick { get; set; }

        public ICommand ExportClick { get; set; }

        public LineGraphDataTableViewModel()
            : base()
        {
            CloseClick = new Command(CloseCliked);
            ExportClick = new Command(ExportClicked, CanExport);
            // The table is read once at construction, so a later change to GraphTable does not
            // reach this view model.
            if (ExportDataTableModel.ExportDataTableModelInstance.GraphTable != null)
                LineDataItems = ExportDataTableModel.ExportDataTableModelInstance.GraphTable;
        }



        private void ExportClicked()
        {
            // Each export opens a modal ExportDataTableViewModel dialog with a new
            // ExportMeasurement.
            IExportMeasurement exportMeasurement = new ExportMeasurement();
            var uiVisualizerService = this.ServiceLocator.ResolveType<IUIVisualizerService>();
            uiVisualizerService.ShowDialog(new ExportDataTableViewModel(exportMeasurement));
        }
        private bool CanExport()
        {
            // A null table makes the comparison false, so export stays disabled.
            return LineDataItems?.Rows.Count > 0;
        }

        private void CloseCliked()
        {
            CloseViewModel(true);
        }
    }
}
