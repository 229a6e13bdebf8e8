using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.InspectionRounds
{
    /// <summary>
    /// Interaction logic for InspectionRoundCRUDUserControl.xaml
    /// </summary>
    public partial class InspectionRoundCRUDUserControl : UserControl
    {
        /// <summary>
        /// Loads the header and asset info panes of the create or edit view model it is shown with.
        /// </summary>
        public InspectionRoundCRUDUserControl()
        {
            InitializeComponent();
        }
    }
}
