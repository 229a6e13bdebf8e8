/*
 * Window that hosts the DevExpress report designer. It turns on the error panel for each opened
 * document and replaces the designer's own unsaved-changes prompt with view-model calls. The
 * toolbar button sets a save flag and exits the designer, and the closing handler reads that flag
 * to decide between saving and showing a message.
 */
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Reports.UserDesigner;

using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for DevExpressTemplateDesignerView.xaml
	/// </summary>
	public partial class DevExpressTemplateDesignerView : StyledWindow
	{
		//This flag avoids multiple questions about saving on Thermal Report Template Design mainly
		private bool _isSaveTemplateRequested = false;
		/// <summary>
		/// Kept from the constructor so the event handlers can reach the save command and the
		/// message methods.
		/// </summary>
		private DevExpressTemplateDesignerViewModel _viewModel;
		public DevExpressTemplateDesignerView(DevExpressTemplateDesignerViewModel viewModel)
				: base(viewModel)
		{
			this._viewModel = viewModel;
			InitializeComponent();
		}

		private void ReportDesigner_DocumentOpened(object sender, ReportDesignerDocumentEventArgs e)
		{
			this.ReportDesigner.ActiveDocument.ReportModel.ErrorPanelModel.ShowErrors = true;
		}

		private void reportDesigner_DocumentClosing(object sender, ReportDesignerDocumentClosingEventArgs e)
		{
			// default show when report template editor closed
			e.ShowConfirmationMessageIfDocumentContainsUnsavedChanges = false;
			// Changes with save requested runs SaveCustomTemplate, changes without a request shows
			// the has-changes message, and no changes with a request shows the no-changes message.
			// Otherwise nothing happens.
			if (e.Document.HasChanges == true)
			{
				if (_isSaveTemplateRequested == true)
				{
					_viewModel.SaveCustomTemplate.Execute(null);
				}
				else
				{
					_viewModel.ShowHasChangesMessage();
				}
			}
			else
			{
				if (_isSaveTemplateRequested == true)
				{
					_viewModel.ShowNoChangesMessage();
				}
			}
		}

		private void BarButtonItem_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
		{
			this._isSaveTemplateRequested = true;
			// The flag is set before Exit so the closing handler sees it.
			ReportDesigner.Exit();
		}
	}
}
