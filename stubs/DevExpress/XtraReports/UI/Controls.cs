// Stand-in for the DevExpress report controls and styles (DevExpress not served): labels, tables,
// sub-reports, rich text and the other controls report layouts place in bands.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public partial class XRLabel : XRControl
    {
        public bool Multiline { get; set; }
    }

    public partial class XRTable : XRControl
    {
        /// <summary>The table's rows, kept in its Controls.</summary>
        public XRTableRowCollection Rows => new XRTableRowCollection(this.Controls);
    }

    public partial class XRTableRow : XRControl
    {
        public double Weight { get; set; }

        /// <summary>The row's cells, kept in its Controls.</summary>
        public XRTableCellCollection Cells => new XRTableCellCollection(this.Controls);
    }

    public partial class XRTableCell : XRLabel
    {
        public double Weight { get; set; }
    }

    public partial class XRTableRowCollection : IEnumerable<XRTableRow>
    {
        private readonly XRControlCollection _controls;

        public XRTableRowCollection(XRControlCollection controls)
        {
            this._controls = controls;
        }

        public void AddRange(XRTableRow[] rows) => this._controls.AddRange(rows);

        public IEnumerator<XRTableRow> GetEnumerator() => this._controls.OfType<XRTableRow>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public partial class XRTableCellCollection : IEnumerable<XRTableCell>
    {
        private readonly XRControlCollection _controls;

        public XRTableCellCollection(XRControlCollection controls)
        {
            this._controls = controls;
        }

        public void AddRange(XRTableCell[] cells) => this._controls.AddRange(cells);

        public IEnumerator<XRTableCell> GetEnumerator() => this._controls.OfType<XRTableCell>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public partial class XRPageBreak : XRControl
    {
    }

    public partial class XRPanel : XRControl
    {
    }

    public partial class XRPictureBox : XRControl
    {
    }

    public partial class XRChart : XRControl
    {
    }

    public partial class XRSubreport : XRControl
    {
        public XtraReport ReportSource { get; set; }
    }

    public partial class XRRichText : XRControl
    {
        public string SerializableRtfString { get; set; }
    }

    public partial class XRTableOfContents : XRControl
    {
        public XRTableOfContentsLevel LevelDefault { get; } = new XRTableOfContentsLevel();

        public XRTableOfContentsTitle LevelTitle { get; } = new XRTableOfContentsTitle();
    }

    public partial class XRTableOfContentsLevel
    {
        public Font Font { get; set; }

        public float Height { get; set; }

        public float Indent { get; set; }

        public PaddingInfo Padding { get; set; }
    }

    public partial class XRTableOfContentsTitle
    {
        public Font Font { get; set; }

        public PaddingInfo Padding { get; set; }

        public string Text { get; set; }

        public TextAlignment TextAlignment { get; set; }
    }

    public partial class XRControlStyle
    {
        public string Name { get; set; }

        public Font Font { get; set; }

        public Color BorderColor { get; set; }

        public BorderSide Borders { get; set; }

        public PaddingInfo Padding { get; set; }

        public TextAlignment TextAlignment { get; set; }
    }

    public partial class XRControlStyleSheet : List<XRControlStyle>
    {
    }
}
