/*
 * Builds the template creator window from its view model and passes the window's Closing event to
 * that view model.
 */
using System.Windows;
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.Views
{

    public partial class ReportTemplateCreatorView
    {
        #region Constructors

        public ReportTemplateCreatorView(ReportTemplateCreatorViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            // Closing Event handler
            if (DataContext as ReportTemplateCreatorViewModel != null)
            {
                // The handler is attached only when DataContext is a
                // ReportTemplateCreatorViewModel; otherwise closing is not forwarded.
                this.Closing += (DataContext as ReportTemplateCreatorViewModel).TemplateViewClosing;
            }
        }

        #endregion
    }
}
