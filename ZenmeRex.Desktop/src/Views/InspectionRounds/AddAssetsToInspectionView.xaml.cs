using ZenmeRex.Desktop.ViewModels.InspectionRounds;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.InspectionRounds
{
    public partial class AddAssetsToInspectionView : StyledWindow
    {
        /// <summary>
        /// The base StyledWindow constructor receives the view model before InitializeComponent
        /// builds the controls bound to it.
        /// </summary>
        public AddAssetsToInspectionView(AddAssetsToInspectionViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
