/*
 * PIN entry window owned by the main window. Once rendered, it hooks the view model's close
 * request and moves itself 50 pixels right and down.
 */
using System.Windows;
using System.Windows.Input;

using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for EnterCameraPinView.xaml
	/// </summary>
	public partial class EnterCameraPinView : StyledWindow
	{
		public EnterCameraPinView()
		{
			InitializeComponent();

			Owner = Application.Current.MainWindow;

			ContentRendered += (s, e) =>
			{
				// If DataContext is not an EnterCameraPinViewModel, no close hook is added and the
				// window only shifts.
				var vm = DataContext as EnterCameraPinViewModel;
				if (vm != null)
				{
					vm.RequestClose += (s2, e2) => Close();
				}

				Top += 50;
				Left += 50;
			};
		}

		/// <summary>
		/// Select-all takes effect only when the command's sender is a PasswordBox.
		/// </summary>
		private void SelectAll_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var passwordControl = sender as System.Windows.Controls.PasswordBox;
			if (passwordControl != null)
			{
				passwordControl.SelectAll();
			}
		}
	}
}
