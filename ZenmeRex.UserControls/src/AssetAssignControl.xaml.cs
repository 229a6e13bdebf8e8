namespace ZenmeRex.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AssetAssignControl.xaml
    /// </summary>
    public partial class AssetAssignControl : UserControl
    {
        /// <summary>
        /// The row of assign and unassign text blocks is declared in the XAML; this class adds no
        /// behaviour.
        /// </summary>
        public AssetAssignControl()
        {
            InitializeComponent();
        }
    }
}
