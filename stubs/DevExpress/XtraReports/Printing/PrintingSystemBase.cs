// Stand-in for the DevExpress printing system (DevExpress not served): it holds a report's
// rendered document, here the printed text lines in order, and saves and loads it as XML.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DevExpress.XtraPrinting
{
    public partial class Document
    {
        public bool IsCreating { get; set; }

        /// <summary>The printed lines, in print order.</summary>
        public List<string> Lines { get; } = new List<string>();
    }

    public partial class PrintingSystemBase
    {
        public Document Document { get; } = new Document();

        public void SaveDocument(Stream stream)
        {
            new XDocument(new XElement("Document", this.Document.Lines.Select(l => new XElement("Line", l)))).Save(stream);
        }

        public void LoadDocument(Stream stream)
        {
            this.Document.Lines.Clear();
            this.Document.Lines.AddRange(XDocument.Load(stream).Root.Elements("Line").Select(e => e.Value));
        }
    }
}
