// Stand-in for the DevExpress document export (DevExpress not served): the rendered document's
// text lines are written as a plain PDF (Helvetica, 50 lines a page) or as a DOCX with one
// paragraph a line.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;

namespace DevExpress.XtraPrinting
{
    public enum DocxExportMode
    {
        SingleFile,
        SingleFilePageByPage
    }

    public partial class DocxExportOptions
    {
        public DocxExportMode ExportMode { get; set; }

        public bool TableLayout { get; set; }
    }

    public partial class PrintingSystemBase
    {
        private const int LinesPerPage = 50;

        public void ExportToPdf(string path)
        {
            List<string[]> pages = Enumerable.Range(0, (this.Document.Lines.Count + LinesPerPage - 1) / LinesPerPage)
                .Select(p => this.Document.Lines.Skip(p * LinesPerPage).Take(LinesPerPage).ToArray()).DefaultIfEmpty(new string[0]).ToList();
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            foreach (string[] page in pages)
            {
                string content = "BT /F1 10 Tf 14 TL 50 800 Td " + string.Concat(page.Select(l =>
                    "(" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", string.Empty).Replace("\n", " ") + ") ' ")) + "ET";
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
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
            File.WriteAllBytes(path, Encoding.GetEncoding("ISO-8859-1").GetBytes(pdf.ToString()));
        }

        public void ExportToDocx(string path, DocxExportOptions options)
        {
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                WriteEntry(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                WriteEntry(zip, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                WriteEntry(zip, "word/document.xml", "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>"
                    + string.Concat(this.Document.Lines.Select((l, i) => "<w:p>"
                        + (options.ExportMode == DocxExportMode.SingleFilePageByPage && i > 0 && i % LinesPerPage == 0 ? "<w:r><w:br w:type=\"page\"/></w:r>" : string.Empty)
                        + "<w:r><w:t xml:space=\"preserve\">" + SecurityElement.Escape(l) + "</w:t></w:r></w:p>"))
                    + "</w:body></w:document>");
            }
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
