// Stand-in for DevExpress.Xpf.Printing's printable link (DevExpress not served): it builds a
// document from a printable control (the control's print lines) and exports it through the
// printing system as PDF or DOCX; and the registry of the report's custom field editors.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Printing
{
    public partial interface IPrintableControl
    {
        IEnumerable<string> GetPrintLines();
    }

    public partial class PrintableControlLink : IDisposable
    {
        private readonly IPrintableControl _printableControl;
        private bool _stopped;

        public PrintableControlLink(IPrintableControl printableControl)
        {
            _printableControl = printableControl;
        }

        public event EventHandler CreateDocumentFinished;

        public PaperKind PaperKind { get; set; }

        public Size CustomPaperSize { get; set; }

        public Margins Margins { get; set; } = new Margins();

        public Margins MinMargins { get; set; } = new Margins();

        public PrintingSystemBase PrintingSystem { get; } = new PrintingSystemBase();

        /// <summary>Stops building further pages of the document.</summary>
        public void StopPageBuilding()
        {
            _stopped = true;
        }

        public void CreateDocument()
        {
            PrintingSystem.Document.Lines.Clear();
            _stopped = false;
            foreach (var line in _printableControl.GetPrintLines())
            {
                if (_stopped)
                {
                    break;
                }
                PrintingSystem.Document.Lines.Add(line);
            }
            CreateDocumentFinished?.Invoke(this, EventArgs.Empty);
        }

        public void ExportToPdf(Stream stream)
        {
            Export(stream, path => PrintingSystem.ExportToPdf(path));
        }

        public void ExportToDocx(Stream stream, DocxExportOptions options)
        {
            Export(stream, path => PrintingSystem.ExportToDocx(path, options));
        }

        private void Export(Stream stream, Action<string> export)
        {
            CreateDocument();
            var path = Path.GetTempFileName();
            try
            {
                File.Delete(path);
                export(path);
                var bytes = File.ReadAllBytes(path);
                stream.Write(bytes, 0, bytes.Length);
                stream.Position = 0;
            }
            finally
            {
                File.Delete(path);
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The custom editors a report's editable fields may name, by editor name.</summary>
    public partial class EditingFieldExtensions
    {
        public static EditingFieldExtensions Instance { get; } = new EditingFieldExtensions();

        private readonly Dictionary<string, (string Category, string DisplayName)> _editors = new Dictionary<string, (string, string)>();

        public void RegisterEditorInfo(string name, string category, string displayName)
        {
            _editors[name] = (category, displayName);
        }
    }
}
