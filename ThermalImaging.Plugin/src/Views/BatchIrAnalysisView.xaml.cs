/*
 * Batch IR analysis window that passes its view model to the StyledWindow base, loads its XAML,
 * and then routes its Closing event to that view model.
 */
namespace ThermalImaging.Plugin.Views
{
    using System.Windows;


    using Catel.MVVM;


    using ThermalImaging.Plugin.ViewModels;


    using ZenmeRex.UserControls.CustomControls;


    public partial class BatchIrAnalysisView : StyledWindow
    {
        public BatchIrAnalysisView(BatchIrAnalysisViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();


            // The handler is attached only when DataContext really is a BatchIrAnalysisViewModel;
            // any other context leaves Closing unhandled.
            if (DataContext is BatchIrAnalysisViewModel)
                Closing += (DataContext as BatchIrAnalysisViewModel).BatchIrAnalysisView_Closing;
        }
    }
}
