using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    /// <summary>
    /// Interaction logic for TestPointsUserControl.xaml
    /// </summary>
    public partial class TestPointsUserControl : UserControl
    {
        /// <summary>
        /// Shows the test-point tree above an add-test-point button.
        /// </summary>
        public TestPointsUserControl()
        {
            // Loads the XAML so the tree and button fields are assigned.
            this.InitializeComponent();
        }
    }
}
