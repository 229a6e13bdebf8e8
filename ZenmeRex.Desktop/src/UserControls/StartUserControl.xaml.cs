/*
 * Code-behind for the start view. It only builds its XAML-defined content in the constructor and
 * adds no behaviour.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for StartUserControl.xaml
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in camel case", Justification = "Control name should indicate feature")]
    public partial class StartUserControl : UserControl
    {
        public StartUserControl()
        {
            InitializeComponent();
        }
    }
}
