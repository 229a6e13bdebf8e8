/*
 * Code-behind for the new page view. It only calls InitializeComponent to build its XAML content.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
	/// <summary>
	/// Interaction logic for NewPageControl.xaml
	/// </summary>
	[SuppressMessage("Minor Code Smell", "S101:Types should be named in camel case", Justification = "Control name should indicate feature")]
	public partial class NewPageControl : UserControl
	{
		public NewPageControl()
		{
			InitializeComponent();
		}
	}
}
