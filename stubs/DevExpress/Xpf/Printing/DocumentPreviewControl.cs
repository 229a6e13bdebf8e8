// Stand-in for the DevExpress WPF document preview (DevExpress not served): a plain control that
// exports its report's document through the printing system; no preview is drawn, no printer used.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Xpf.Printing.PreviewControl;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Printing
{
    public enum ExportFormat
    {
        Pdf,
        Docx
    }

    public partial class DocumentCommandProvider
    {
    }

    public partial class DocumentPreviewControl : Control
    {
        public static readonly DependencyProperty DocumentSourceProperty =
            DependencyProperty.Register(nameof(DocumentSource), typeof(object), typeof(DocumentPreviewControl));

        public object DocumentSource
        {
            get { return GetValue(DocumentSourceProperty); }
            set { SetValue(DocumentSourceProperty, value); }
        }

        /// <summary>The preview's own export dialog.</summary>
        public virtual void Export(ExportFormat? format = null)
        {
        }

        protected void Export(ExportOptionsViewModel model)
        {
            if (model.ExportOptions is DocxExportOptions docxOptions)
            {
                model.PrintingSystem.ExportToDocx(model.FileName, docxOptions);
            }
            else
            {
                model.PrintingSystem.ExportToPdf(model.FileName);
            }
        }

        public virtual void Save()
        {
        }

        public virtual void Print()
        {
        }

        /// <summary>Closes the editor of an editable field in the document; none is open here.</summary>
        public void CloseActiveEditingFieldEditor()
        {
        }
    }
}

namespace DevExpress.Xpf.Printing.PreviewControl
{
    /// <summary>The export dialog's model: the target file and format, and the options of each
    /// format.</summary>
    public partial class ExportOptionsViewModel
    {
        private readonly Dictionary<ExportFormat, ExportOptionsBase> _options = new Dictionary<ExportFormat, ExportOptionsBase>
        {
            { ExportFormat.Pdf, new PdfExportOptions() },
            { ExportFormat.Docx, new DocxExportOptions() }
        };

        public ExportOptionsViewModel(PrintingSystemBase printingSystem)
        {
            PrintingSystem = printingSystem;
            // The dialog's OK button; the export itself runs in DocumentPreviewControl.Export.
            SubmitCommand = new DelegateCommand(() => { });
        }

        public PrintingSystemBase PrintingSystem { get; }

        public string FileName { get; set; }

        public ExportFormat ExportFormat { get; set; }

        public ExportOptionsBase ExportOptions => _options[ExportFormat];

        public ICommand SubmitCommand { get; }
    }
}

namespace DevExpress.Xpf.Printing.Themes
{
    public enum NewDocumentViewerThemeKeys
    {
        ExportOptionsViewStyle
    }

    public partial class NewDocumentViewerThemeKeyExtension
    {
        public NewDocumentViewerThemeKeys ResourceKey { get; set; }
    }
}
