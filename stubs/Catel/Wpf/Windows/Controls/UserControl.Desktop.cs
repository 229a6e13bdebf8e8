// Stand-in for Catel's WPF controls (not served): the user control views derive from (a plain WPF
// user control; its view model is its DataContext) and the grid that lays its children out.
namespace Catel.Windows.Controls
{
    public partial class UserControl : System.Windows.Controls.UserControl
    {
    }

    public partial class StackGrid : System.Windows.Controls.Grid
    {
    }
}
