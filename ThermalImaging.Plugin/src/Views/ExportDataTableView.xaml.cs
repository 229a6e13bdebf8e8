/*
 * Data-table export window; the constructor hands ExportDataTableViewModel to the StyledWindow
 * base and then loads the XAML through InitializeComponent.
 */
namespace ThermalImaging.Plugin.Views
{
    using System.Windows;
    using System.Windows.Controls;


    using Catel.MVVM;
    using Catel.Services;


    using ZenmeRex.UserControls.CustomControls;


    using ThermalImaging.Plugin.ViewModels;


    public partial class ExportDataTableView : StyledWindow
    {
        public ExportDataTableView(ExportDataTableViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
}
