using ZenmeRex.CommonServices;
using ZenmeRex.ModelEntities;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.InspectionRounds
{
    /// <summary>
    /// Interaction logic for EditAndDisplayInspectionRoundAssetInfoUserControl.xaml
    /// </summary>
    public partial class EditAndDisplayInspectionRoundAssetInfoUserControl : UserControl
    {
        /// <summary>
        /// Builds the add-assets, edit and done buttons from the XAML; the control has no other
        /// behaviour, so its content is whatever the XAML defines.
        /// </summary>
        public EditAndDisplayInspectionRoundAssetInfoUserControl()
        {
            InitializeComponent();
        }
    }
}
