/*
 * Dialog shown for an invalid PIN; it passes its view model to the StyledWindow base and loads its
 * XAML.
 */
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

using System.Windows;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for InvalidPinDialogView.xaml
	/// </summary>
	public partial class InvalidPinDialogView : StyledWindow
	{
		public InvalidPinDialogView(InvalidPinDialogViewModel viewModel)
				: base(viewModel)
		{
			InitializeComponent();
		}
	}
}
