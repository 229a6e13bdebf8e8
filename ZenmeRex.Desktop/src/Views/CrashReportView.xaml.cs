/*
 * Window for crash reports that passes its view model to the StyledWindow base and loads its XAML,
 * with no further logic.
 */
using System.Windows.Shell;

using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for CrashReportView.xaml
	/// </summary>
	public partial class CrashReportView : StyledWindow
	{
		public CrashReportView(CrashReportViewModel crashReportViewModel)
				: base(crashReportViewModel)
		{
			InitializeComponent();
		}
	}
}
