/*
 * Window for editing a report measurement that passes its view model to the StyledWindow base and
 * loads its XAML.
 */
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for ReportMeasurementEditView.xaml
	/// </summary>
	public partial class ReportMeasurementEditView : StyledWindow
	{
		public ReportMeasurementEditView(ReportMeasurementEditViewModel reportMeasurementEditViewModel)
				: base(reportMeasurementEditViewModel)
		{
			InitializeComponent();
		}
	}
}
