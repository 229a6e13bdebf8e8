// Stand-in for DevExpress.Xpf.Reports.UserDesigner (DevExpress not served): the report designer
// control with its open document, the opened / closing events, and Exit, which closes the
// document (asking the closing handlers first). No designer surface is drawn.
using System;
using System.Windows.Controls;

namespace DevExpress.Xpf.Reports.UserDesigner
{
    public partial class ErrorPanelModel
    {
        public bool ShowErrors { get; set; }
    }

    public partial class ReportModel
    {
        public ErrorPanelModel ErrorPanelModel { get; } = new ErrorPanelModel();
    }

    public partial class ReportDesignerDocument
    {
        public ReportModel ReportModel { get; } = new ReportModel();

        public bool HasChanges { get; set; }
    }

    public partial class ReportDesignerDocumentEventArgs : EventArgs
    {
        public ReportDesignerDocumentEventArgs(ReportDesignerDocument document)
        {
            Document = document;
        }

        public ReportDesignerDocument Document { get; }
    }

    public partial class ReportDesignerDocumentClosingEventArgs : ReportDesignerDocumentEventArgs
    {
        public ReportDesignerDocumentClosingEventArgs(ReportDesignerDocument document)
            : base(document)
        {
        }

        public bool ShowConfirmationMessageIfDocumentContainsUnsavedChanges { get; set; } = true;

        public bool Cancel { get; set; }
    }

    public partial class ReportDesigner : Control
    {
        public event EventHandler<ReportDesignerDocumentEventArgs> DocumentOpened;

        public event EventHandler<ReportDesignerDocumentClosingEventArgs> DocumentClosing;

        public ReportDesignerDocument ActiveDocument { get; private set; }

        /// <summary>Closes the open document unless a closing handler cancels.</summary>
        public void Exit()
        {
            if (ActiveDocument == null)
            {
                return;
            }
            var args = new ReportDesignerDocumentClosingEventArgs(ActiveDocument);
            DocumentClosing?.Invoke(this, args);
            if (!args.Cancel)
            {
                ActiveDocument = null;
            }
        }
    }
}
