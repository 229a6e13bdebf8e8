/*
 * Code-behind for a canvas control derived from DynamicRenderControl; its constructor only loads
 * the XAML-defined component tree.
 */
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.View.Template_Creation.Default
{
	/// <summary>
	/// Interaction logic for ReportCanvasUserControl.xaml
	/// </summary>
	public partial class ReportCanvasUserControl : DynamicRenderControl
	{
		public ReportCanvasUserControl()
		{
			this.InitializeComponent();
        }
	}
}
