/*
 * IR analysis window built with the parameterless StyledWindow base. Its closing handler runs the
 * view model's SaveCommand, passing the closing event arguments as the command parameter.
 */
using System.ComponentModel;
using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;


namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for IrAnalysisWindow.xaml
    /// </summary>
    public partial class IrAnalysisWindow : StyledWindow
    {
        public IrAnalysisWindow()
            : base()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// The hard cast throws if DataContext is null or is not an IrAnalysisWindowViewModel.
        /// </summary>
        private void UI_MeasurmentEdit_Window_Closing(object sender, CancelEventArgs e)
        {
            ((IrAnalysisWindowViewModel)DataContext).SaveCommand.Execute(e);
        }
    }
}
