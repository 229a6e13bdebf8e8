/*
 * Window for choosing a DevExpress report template; it passes its view model to the StyledWindow
 * base and loads its XAML, adding no other behaviour.
 */
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for DevExpressReportTemplateSelectionView.xaml
	/// </summary>
	public partial class DevExpressReportTemplateSelectionView : StyledWindow
	{
		public DevExpressReportTemplateSelectionView(DevExpressReportTemplateSelectionViewModel devExpressReportTemplateSelectionViewModel)
				: base(devExpressReportTemplateSelectionViewModel)
		{
			InitializeComponent();
		}
	}
}
