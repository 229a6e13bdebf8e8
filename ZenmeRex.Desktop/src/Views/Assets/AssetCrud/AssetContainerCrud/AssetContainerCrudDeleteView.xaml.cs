/*
 * Code-behind for a styled window that deletes an asset container. It passes its view model to the
 * base window and loads the XAML.
 */
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud;
using ZenmeRex.Language;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.Assets.AssetCrud.AssetContainerCrud
{
    public partial class AssetContainerCrudDeleteView : StyledWindow
    {
        public AssetContainerCrudDeleteView(AssetContainerCrudDeleteControlViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
