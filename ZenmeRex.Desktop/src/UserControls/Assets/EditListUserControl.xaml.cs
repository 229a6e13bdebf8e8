using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets
{
    /// <summary>
    /// Interaction logic for EditListUserControl.xaml
    /// </summary>
    public partial class EditListUserControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditListUserControl"/> class.
        /// </summary>
        public EditListUserControl()
        {
            // The control has no code-behind logic; its buttons are defined in XAML.
            this.InitializeComponent();
        }
    }
}
