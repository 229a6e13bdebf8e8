// Stand-in for DevExpress.XtraRichEdit (DevExpress not served): the document server and the
// formats it reads and writes. OpenXml is a .docx whose word/document.xml body is kept as is;
// Rtf is read as its plain text, one paragraph a line.
using System;
using System.IO;
using DevExpress.XtraRichEdit.API.Layout;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat
    {
        Undefined,
        PlainText,
        Rtf,
        OpenXml
    }

    public partial class RichEditDocumentServer : IDisposable
    {
        public Document Document { get; } = new Document();

        public void SaveDocument(string fileName, DocumentFormat format)
        {
            using (var stream = File.Create(fileName))
            {
                Document.SaveDocument(stream, format);
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Raised before a page is painted; the handler may give its own painter.</summary>
    public partial class BeforePagePaintEventArgs : EventArgs
    {
        public PagePainter Painter { get; set; }
    }
}
