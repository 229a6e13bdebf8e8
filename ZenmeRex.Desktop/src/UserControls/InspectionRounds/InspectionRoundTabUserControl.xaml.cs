/*
 * Code-behind for the inspection round tab: it builds its XAML controls, then binds them to a new
 * tab view model.
 */
using System.Windows.Controls;
using ZenmeRex.Desktop.Services.InspectionRounds.Default;
using ZenmeRex.Desktop.ViewModels.InspectionRounds;

namespace ZenmeRex.Desktop.UserControls.InspectionRounds
{
    public partial class InspectionRoundTabUserControl : UserControl
    {
        public InspectionRoundTabUserControl()
        {
            InitializeComponent();
            // The view model receives the shared creator instance.
            DataContext = new InspectionRoundTabControlViewModel(InspectionRoundViewModelCreator.Instance);
        }
    }
}
