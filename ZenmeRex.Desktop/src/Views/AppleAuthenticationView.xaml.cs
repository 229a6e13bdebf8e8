/*
 * Window that runs Apple sign-in in an embedded browser. The constructor builds the XAML, passes
 * the WEB control to the view model, then starts sign-in.
 */
using System.Windows;

using Catel.MVVM;

using CefSharp;
using CefSharp.Wpf;

using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for AppleAuthenticationView.xaml
	/// </summary>
	public partial class AppleAuthenticationView : StyledWindow
	{
		public AppleAuthenticationView(AppleAuthenticationViewModel appleAuthenticationViewModel)
				: base(appleAuthenticationViewModel)
		{
			InitializeComponent();
			// WEB is created by InitializeComponent, so it must be assigned after that call and
			// before ExecuteAppleSignIn.
			appleAuthenticationViewModel.WebBrowser = WEB;
			appleAuthenticationViewModel.ExecuteAppleSignIn();
		}
	}
}
