// Stand-in for DevExpress.Pdf (DevExpress not served): PdfDocumentProcessor over a document of
// pages. A page is its content stream; documents are read from and written as plain PDFs
// (A4 pages, Helvetica), the form the DevExpress stand-ins export.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Pdf
{
    public partial class PdfPage
    {
        public PdfPage(string content)
        {
            Content = content;
        }

        /// <summary>The page's content stream (its drawing and text operators).</summary>
        public string Content { get; }
    }

    public partial class PdfDocument
    {
        public IList<PdfPage> Pages { get; } = new List<PdfPage>();
    }

    public partial class PdfDocumentProcessor : IDisposable
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
        private string _fileName;

        public PdfDocument Document { get; private set; }

        /// <summary>Starts an empty document in memory.</summary>
        public void CreateEmptyDocument()
        {
            Document = new PdfDocument();
            _fileName = null;
        }

        /// <summary>Starts an empty document that is written to the file and kept there until closed.</summary>
        public void CreateEmptyDocument(string fileName)
        {
            Document = new PdfDocument();
            _fileName = fileName;
            Save(fileName);
        }

        /// <summary>Adds every page of the PDF read from the stream after the document's pages.</summary>
        public void AppendDocument(Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            string pdf;
            using (var reader = new StreamReader(stream, Latin1, false, 4096, true))
            {
                pdf = reader.ReadToEnd();
            }
            foreach (Match match in Regex.Matches(pdf, "stream\n(.*?)\nendstream", RegexOptions.Singleline))
            {
                Document.Pages.Add(new PdfPage(match.Groups[1].Value));
            }
        }

        /// <summary>Writes the document to the file it was created for and releases it.</summary>
        public void CloseDocument()
        {
            if (_fileName != null && Document != null)
            {
                Save(_fileName);
            }
            Document = null;
        }

        public void Dispose()
        {
            Document = null;
        }

        private void Save(string fileName)
        {
            File.WriteAllBytes(fileName, Latin1.GetBytes(Write()));
        }

        private string Write()
        {
            var pages = Document.Pages;
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            foreach (var page in pages)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
                objects.Add("<< /Length " + page.Content.Length + " >>\nstream\n" + page.Content + "\nendstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append(o.ToString("D10")).Append(" 00000 n \n"));
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return pdf.ToString();
        }
    }
}
