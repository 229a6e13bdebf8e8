/*
 * Code-behind for a XAML list-view control; its constructor only loads the markup from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    public partial class ToolFilesListViewControl
    {
        public ToolFilesListViewControl()
        {
            InitializeComponent();
        }
    }
}
