/*
 * Code-behind for a XAML control; its constructor only loads the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    public partial class MeasurementTailControl
    {
		public MeasurementTailControl()
		{
			InitializeComponent();
		}
    }
}
