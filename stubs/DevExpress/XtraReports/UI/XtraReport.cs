// Stand-in for DevExpress.XtraReports.UI.XtraReport (DevExpress not served): a report layout of
// bands, controls, parameters and styles. Its layout is saved and loaded as plain XML, and its
// document is "rendered" as the printed text of its controls, with [Field] text bindings of the
// detail band read from each data row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    public partial class XtraReport : Band
    {
        private static readonly Type[] BandPrintOrder =
        {
            typeof(TopMarginBand), typeof(ReportHeaderBand), typeof(PageHeaderBand), typeof(GroupHeaderBand),
            typeof(DetailBand), typeof(ReportFooterBand), typeof(BottomMarginBand)
        };

        public BandCollection Bands { get; } = new BandCollection();

        public ParameterCollection Parameters { get; } = new ParameterCollection();

        public XRControlStyleSheet StyleSheet { get; } = new XRControlStyleSheet();

        public List<IComponent> ComponentStorage { get; } = new List<IComponent>();

        public object DataSource { get; set; }

        public Margins Margins { get; set; }

        public string Version { get; set; }

        public string ScriptsSource { get; set; }

        public bool BookmarkDuplicateSuppress { get; set; }

        public bool RequestParameters { get; set; } = true;

        public PrintingSystemBase PrintingSystem { get; } = new PrintingSystemBase();

        /// <summary>
        /// Writes a plain XML of the name, version, parameters and control tree, not the DevExpress
        /// layout format; LoadLayoutFromXml reads back only this shape of XML, creating each
        /// control from its Type attribute.
        /// </summary>
        public void SaveLayoutToXml(Stream stream)
        {
            var root = new XElement("XtraReportsLayout",
                new XAttribute("Name", this.Name ?? string.Empty),
                new XAttribute("Version", this.Version ?? string.Empty),
                this.Parameters.Select(p => new XElement("Parameter",
                    new XAttribute("Name", p.Name ?? string.Empty),
                    new XAttribute("Description", p.Description ?? string.Empty),
                    new XAttribute("MultiValue", p.MultiValue))),
                this.Bands.Select(WriteControl));
            new XDocument(root).Save(stream);
        }

        public void LoadLayoutFromXml(Stream stream)
        {
            XElement root = XDocument.Load(stream).Root;
            this.Name = (string)root.Attribute("Name");
            this.Version = (string)root.Attribute("Version");
            this.Parameters.Clear();
            this.Parameters.AddRange(root.Elements("Parameter").Select(e => new Parameter
            {
                Name = (string)e.Attribute("Name"),
                Description = (string)e.Attribute("Description"),
                MultiValue = (bool)e.Attribute("MultiValue")
            }));
            this.Bands.Clear();
            this.Bands.AddRange(root.Elements("Control").Select(ReadControl).Cast<Band>());
        }

        public void CreateDocument()
        {
            Document document = this.PrintingSystem.Document;
            this.PrintingSystem.RaiseBeforeBuildPages();
            document.IsCreating = true;
            document.Lines.Clear();
            List<object> rows = this.DataSource is IEnumerable list && !(this.DataSource is string)
                ? list.Cast<object>().ToList()
                : new List<object> { null };
            // Unlike DevExpress, which lays out pages, the document here is only the controls'
            // text lines. The detail band prints once per row and every other band once. A band
            // type missing from BandPrintOrder gets index -1, which the mask turns into
            // int.MaxValue, so it prints last.
            foreach (Band band in this.Bands.OrderBy(b => Array.IndexOf(BandPrintOrder, b.GetType()) & int.MaxValue))
            {
                foreach (object row in band is DetailBand ? rows : rows.Take(1))
                {
                    Print(band, row, document.Lines);
                }
            }

            document.IsCreating = false;
            this.PrintingSystem.RaiseAfterBuildPages();
        }

        public Task CreateDocumentAsync()
        {
            this.PrintingSystem.Document.IsCreating = true;
            return Task.Run(() => this.CreateDocument());
        }

        private static void Print(XRControl control, object row, List<string> lines)
        {
            ExpressionBinding binding = control.ExpressionBindings.FirstOrDefault(b => b.PropertyName == "Text");
            // Only a Text binding whose whole expression is one [Field] is read from the row; any
            // other expression falls back to the control's Text, where DevExpress would evaluate
            // it.
            Match field = binding == null ? Match.Empty : Regex.Match(binding.Expression, @"^\[(\w+)\]$");
            string text = field.Success && row != null
                ? Convert.ToString(TypeDescriptor.GetProperties(row)[field.Groups[1].Value]?.GetValue(row))
                : control.Text;
            if (!string.IsNullOrEmpty(text))
            {
                lines.Add(text);
            }

            foreach (XRControl child in control.Controls)
            {
                Print(child, row, lines);
            }

            if (control is Band band)
            {
                foreach (SubBand subBand in band.SubBands)
                {
                    Print(subBand, row, lines);
                }
            }
        }

        private static XElement WriteControl(XRControl control)
        {
            return new XElement("Control",
                new XAttribute("Type", control.GetType().FullName),
                new XAttribute("Name", control.Name ?? string.Empty),
                control.Text == null ? null : new XAttribute("Text", control.Text),
                control.Tag == null ? null : new XAttribute("Tag", control.Tag),
                control.ExpressionBindings.Select(b => new XElement("Binding",
                    new XAttribute("Event", b.EventName), new XAttribute("Property", b.PropertyName), new XAttribute("Expression", b.Expression))),
                control.Controls.Select(WriteControl),
                (control as Band)?.SubBands.Select(WriteControl));
        }

        private static XRControl ReadControl(XElement element)
        {
            var control = (XRControl)Activator.CreateInstance(typeof(XRControl).Assembly.GetType((string)element.Attribute("Type"), true));
            control.Name = (string)element.Attribute("Name");
            control.Text = (string)element.Attribute("Text");
            control.Tag = (string)element.Attribute("Tag");
            control.ExpressionBindings.AddRange(element.Elements("Binding").Select(e => new ExpressionBinding(
                (string)e.Attribute("Event"), (string)e.Attribute("Property"), (string)e.Attribute("Expression"))));
            foreach (XRControl child in element.Elements("Control").Select(ReadControl))
            {
                if (child is SubBand subBand && control is Band band)
                    band.SubBands.Add(subBand);
                else
                    control.Controls.Add(child);
            }

            return control;
        }
    }
}
