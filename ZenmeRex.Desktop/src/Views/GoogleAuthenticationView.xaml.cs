/*
 * Window for Google sign-in that passes its view model to the StyledWindow base and loads its
 * XAML.
 */
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for GoogleAuthenticationView.xaml
	/// </summary>
	public partial class GoogleAuthenticationView : StyledWindow
	{
		public GoogleAuthenticationView(GoogleAuthenticationViewModel googleViewModel)
				: base(googleViewModel)
		{
			InitializeComponent();
		}
	}
}
