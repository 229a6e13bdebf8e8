// Stand-in for the DevExpress report bands (DevExpress not served): the horizontal sections of a
// report, each holding controls and sub-bands.
using System.Collections.Generic;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public partial class Band : XRControl
    {
        public PageBreak PageBreak { get; set; }

        public SubBandCollection SubBands { get; } = new SubBandCollection();
    }

    public partial class BandCollection : List<Band>
    {
    }

    public partial class SubBand : Band
    {
    }

    public partial class SubBandCollection : List<SubBand>
    {
    }

    public partial class TopMarginBand : Band
    {
    }

    public partial class BottomMarginBand : Band
    {
    }

    public partial class ReportHeaderBand : Band
    {
    }

    public partial class ReportFooterBand : Band
    {
    }

    public partial class PageHeaderBand : Band
    {
    }

    public partial class GroupHeaderBand : Band
    {
    }

    public partial class DetailBand : Band
    {
        public MultiColumn MultiColumn { get; } = new MultiColumn();
    }

    public partial class MultiColumn
    {
        public ColumnLayout Layout { get; set; }

        public MultiColumnMode Mode { get; set; }
    }

    public enum MultiColumnMode
    {
        None,
        UseColumnCount,
        UseColumnWidth
    }

    public enum PageBreak
    {
        None,
        BeforeBand,
        AfterBand,
        BeforeBandExceptFirstEntry,
        AfterBandExceptLastEntry
    }
}
