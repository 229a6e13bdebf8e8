/*
 * Window for Leakq operating conditions that passes its view model to the StyledWindow base and
 * loads its XAML.
 */
using System.Windows;

using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for LeakqOperatingConditionsView.xaml
	/// </summary>
	public partial class LeakqOperatingConditionsView : StyledWindow
	{
		public LeakqOperatingConditionsView(LeakqOperatingConditionsViewModel viewmodel)
				: base(viewmodel)
		{
			InitializeComponent();
		}
	}
}
