/*
 * Window for choosing a custom date that passes its view model to the StyledWindow base and loads
 * its XAML.
 */
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for CustomDateSelectorView.xaml
	/// </summary>
	public partial class CustomDateSelectorView : StyledWindow
	{
		public CustomDateSelectorView(CustomDateSelectorViewModel customDateSelectorViewModel)
				: base(customDateSelectorViewModel)
		{
			InitializeComponent();
		}
	}
}
