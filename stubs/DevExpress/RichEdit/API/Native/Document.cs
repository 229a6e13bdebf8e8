// Stand-in for DevExpress.XtraRichEdit.API.Native (DevExpress not served): a document as the
// block elements (paragraphs, tables) of an OpenXML body, its sections and tables, and the
// ranges content is appended or inserted at.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DevExpress.XtraRichEdit.API.Native
{
    public enum InsertOptions
    {
        KeepSourceFormatting,
        MatchDestinationFormatting,
        KeepTextOnly
    }

    public enum WidthType
    {
        None,
        Auto,
        FiftiethsOfPercent,
        Fixed
    }

    public enum TableLayoutType
    {
        Autofit,
        Fixed
    }

    public partial class DocumentPosition
    {
        internal DocumentPosition(int blockIndex)
        {
            BlockIndex = blockIndex;
        }

        /// <summary>The body block the position stands before.</summary>
        internal int BlockIndex { get; }
    }

    public partial class DocumentRange
    {
        internal DocumentRange(Document document)
        {
            Document = document;
        }

        internal Document Document { get; }

        public DocumentPosition End => new DocumentPosition(Document.Blocks.Count);
    }

    public partial class Margins
    {
        /// <summary>Margins in document units (1/300 inch).</summary>
        public float Left { get; set; } = 300;

        public float Right { get; set; } = 300;

        public float Top { get; set; } = 300;

        public float Bottom { get; set; } = 300;
    }

    public partial class Section
    {
        public Margins Margins { get; } = new Margins();
    }

    public partial class SectionCollection : List<Section>
    {
    }

    public partial class TableCell
    {
        internal TableCell(XElement element)
        {
            Element = element;
        }

        internal XElement Element { get; }

        public WidthType PreferredWidthType
        {
            get { return Document.ReadWidthType(Element, "tcPr", "tcW"); }
            set { Document.WriteWidthType(Element, "tcPr", "tcW", value); }
        }
    }

    public partial class Table
    {
        internal Table(XElement element)
        {
            Element = element;
        }

        internal XElement Element { get; }

        public WidthType PreferredWidthType
        {
            get { return Document.ReadWidthType(Element, "tblPr", "tblW"); }
            set { Document.WriteWidthType(Element, "tblPr", "tblW", value); }
        }

        public TableLayoutType TableLayout
        {
            get { return (string)Document.Properties(Element, "tblPr").Element(Document.W + "tblLayout")?.Attribute(Document.W + "type") == "fixed" ? TableLayoutType.Fixed : TableLayoutType.Autofit; }
            set { Document.Properties(Element, "tblPr").SetElementValue(Document.W + "tblLayout", null); Document.Properties(Element, "tblPr").Add(new XElement(Document.W + "tblLayout", new XAttribute(Document.W + "type", value == TableLayoutType.Fixed ? "fixed" : "autofit"))); }
        }

        /// <summary>Runs the action on every cell with its row and cell index.</summary>
        public void ForEachCell(Action<TableCell, int, int> action)
        {
            int rowIndex = 0;
            foreach (var row in Element.Elements(Document.W + "tr"))
            {
                int cellIndex = 0;
                foreach (var cell in row.Elements(Document.W + "tc"))
                {
                    action(new TableCell(cell), rowIndex, cellIndex++);
                }
                rowIndex++;
            }
        }
    }

    public partial class TableCollection : IEnumerable<Table>
    {
        private readonly Document _document;

        internal TableCollection(Document document)
        {
            _document = document;
        }

        public int Count => this.Count();

        public IEnumerator<Table> GetEnumerator()
        {
            return _document.Blocks.Where(b => b.Name == Document.W + "tbl").Select(b => new Table(b)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public partial class Document
    {
        internal static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private int _updateCount;

        public Document()
        {
            Tables = new TableCollection(this);
            Sections.Add(new Section());
        }

        /// <summary>The body's block elements in order: w:p (paragraph or section break) and w:tbl.</summary>
        internal List<XElement> Blocks { get; } = new List<XElement>();

        public TableCollection Tables { get; }

        public SectionCollection Sections { get; } = new SectionCollection();

        public DocumentRange Range => new DocumentRange(this);

        public string RtfText
        {
            // The text is rebuilt as plain RTF from each paragraph's runs, escaping backslashes
            // and braces, so fonts, styles and tables are lost. DevExpress returns the document's
            // full RTF with its formatting.
            get { return "{\\rtf1 " + string.Join("\\par ", Paragraphs().Select(p => p.Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}"))) + "}"; }
            set { Blocks.Clear(); Blocks.AddRange(PlainTextOfRtf(value).Select(Paragraph)); }
        }

        public byte[] OpenXmlBytes
        {
            get
            {
                using (var stream = new MemoryStream())
                {
                    SaveDocument(stream, DocumentFormat.OpenXml);
                    return stream.ToArray();
                }
            }
        }

        public void BeginUpdate()
        {
            // Only the counter changes, and no other member here reads it. In DevExpress,
            // BeginUpdate holds back layout and change notifications until the matching EndUpdate.
            _updateCount++;
        }

        public void EndUpdate()
        {
            _updateCount = Math.Max(0, _updateCount - 1);
        }

        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            Blocks.Clear();
            Blocks.AddRange(ReadBlocks(stream, format));
        }

        public void AppendDocumentContent(Stream stream, DocumentFormat format)
        {
            Blocks.AddRange(ReadBlocks(stream, format));
        }

        public void AppendDocumentContent(DocumentRange range, InsertOptions insertOptions)
        {
            // The insertOptions argument is ignored, and every block of the range's whole document
            // is deep-copied and appended. DevExpress inserts only the range's content and applies
            // formatting according to those options.
            Blocks.AddRange(range.Document.Blocks.Select(b => new XElement(b)).ToList());
        }

        /// <summary>Starts a new section at the position (a section break before it).</summary>
        public void InsertSection(DocumentPosition position)
        {
            Blocks.Insert(position.BlockIndex, new XElement(W + "p", new XElement(W + "pPr", new XElement(W + "sectPr"))));
            Sections.Add(new Section());
        }

        public void SaveDocument(Stream stream, DocumentFormat format)
        {
            // The format argument is ignored, so the stream always receives a minimal .docx
            // package. Its page margins come only from the first section, which turns the margins
            // of later sections into nothing. DevExpress writes the requested format and keeps
            // each section's own settings.
            var margins = Sections[0].Margins;
            var body = new XElement(W + "body", Blocks.Select(b => new XElement(b)),
                new XElement(W + "sectPr", new XElement(W + "pgMar",
                    new XAttribute(W + "left", Twips(margins.Left)), new XAttribute(W + "right", Twips(margins.Right)),
                    new XAttribute(W + "top", Twips(margins.Top)), new XAttribute(W + "bottom", Twips(margins.Bottom)))));
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                WriteEntry(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                WriteEntry(zip, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                WriteEntry(zip, "word/document.xml", new XDocument(new XElement(W + "document", new XAttribute(XNamespace.Xmlns + "w", W), body)).ToString(SaveOptions.DisableFormatting));
            }
        }

        internal IEnumerable<string> Paragraphs()
        {
            return Blocks.Where(b => b.Name == W + "p").Select(p => string.Concat(p.Descendants(W + "t").Select(t => t.Value)));
        }

        private static IEnumerable<XElement> ReadBlocks(Stream stream, DocumentFormat format)
        {
            if (format == DocumentFormat.Rtf || format == DocumentFormat.PlainText)
            {
                var text = new StreamReader(stream).ReadToEnd();
                return (format == DocumentFormat.Rtf ? PlainTextOfRtf(text) : text.Split('\n').Select(l => l.TrimEnd('\r'))).Select(Paragraph).ToList();
            }
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
            using (var entry = zip.GetEntry("word/document.xml").Open())
            {
                var body = XDocument.Load(entry).Root.Element(W + "body");
                return body.Elements().Where(e => e.Name == W + "p" || e.Name == W + "tbl").ToList();
            }
        }

        private static XElement Paragraph(string text)
        {
            return new XElement(W + "p", new XElement(W + "r", new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), text)));
        }

        /// <summary>The text of an RTF document: groups of destinations and control words dropped, \par as line breaks.</summary>
        private static IEnumerable<string> PlainTextOfRtf(string rtf)
        {
            var text = Regex.Replace(rtf ?? string.Empty, @"\{\\\*[^{}]*\}|\{\\(fonttbl|colortbl|stylesheet|info)[^{}]*(\{[^{}]*\}[^{}]*)*\}", string.Empty);
            text = Regex.Replace(text, @"\\par[d]?\b ?", "\n");
            text = Regex.Replace(text, @"\\'([0-9a-fA-F]{2})", m => ((char)System.Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            text = Regex.Replace(text, @"\\([{}\\])", "$1\u0001");
            text = Regex.Replace(text, @"\\[a-zA-Z]+-?\d* ?", string.Empty);
            text = Regex.Replace(text, @"(?<!\u0001)[{}]", string.Empty).Replace("\u0001", string.Empty);
            return text.Trim('\r', '\n').Split('\n').Select(l => l.TrimEnd('\r'));
        }

        private static int Twips(float documentUnits)
        {
            return (int)Math.Round(documentUnits * 1440 / 300);
        }

        internal static XElement Properties(XElement element, string name)
        {
            var properties = element.Element(W + name);
            if (properties == null)
            {
                properties = new XElement(W + name);
                element.AddFirst(properties);
            }
            return properties;
        }

        internal static WidthType ReadWidthType(XElement element, string properties, string width)
        {
            switch ((string)element.Element(W + properties)?.Element(W + width)?.Attribute(W + "type"))
            {
                case "dxa": return WidthType.Fixed;
                case "pct": return WidthType.FiftiethsOfPercent;
                case "auto": return WidthType.Auto;
                default: return WidthType.None;
            }
        }

        internal static void WriteWidthType(XElement element, string properties, string width, WidthType value)
        {
            var widthElement = Properties(element, properties).Element(W + width);
            if (widthElement == null)
            {
                widthElement = new XElement(W + width, new XAttribute(W + "w", 0));
                Properties(element, properties).Add(widthElement);
            }
            widthElement.SetAttributeValue(W + "type", value == WidthType.Fixed ? "dxa" : value == WidthType.FiftiethsOfPercent ? "pct" : "auto");
        }

        private static void WriteEntry(ZipArchive zip, string name, string xml)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
            {
                writer.Write(xml);
            }
        }
    }
}
