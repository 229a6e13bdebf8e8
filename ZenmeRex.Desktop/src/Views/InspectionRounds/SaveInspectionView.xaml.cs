using ZenmeRex.Desktop.ViewModels.InspectionRounds;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.InspectionRounds
{
    public partial class SaveInspectionView : StyledWindow
    {
        /// <summary>
        /// The base StyledWindow constructor receives the view model before InitializeComponent
        /// builds the controls bound to it.
        /// </summary>
        public SaveInspectionView(SaveInspectionViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
