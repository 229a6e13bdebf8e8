/*
 * Line-graph data-table window; the constructor gives LineGraphDataTableViewModel to the
 * StyledWindow base and then loads its XAML markup.
 */
namespace ThermalImaging.Plugin.Views
{
    using System.Windows;
    using System.Windows.Controls;


    using ZenmeRex.UserControls.CustomControls;
    using ThermalImaging.Plugin.ViewModels;


    public partial class LineGraphDataTableView : StyledWindow
    {
        public LineGraphDataTableView(LineGraphDataTableViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
}
