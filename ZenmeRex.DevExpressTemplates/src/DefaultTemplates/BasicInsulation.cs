/*
 * Declares a DevExpress XtraReport subclass as fields: margin, page, report, group, detail and
 * sub-bands, tables, labels, three charts, a subreport, two rich-text blocks, eight named control
 * styles, five report parameters and an object data source. The constructor's only step is
 * InitializeComponent, and Dispose releases the component container before passing control to
 * XtraReport's own cleanup. Nothing in the shown code reads or changes these fields after
 * construction.
 */
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraPrinting;

namespace ZenmeRex.DevExpressTemplates.DefaultTemplates
{
    /// <summary>
    /// Summary description for BasicInsulation.
    /// </summary>
    public partial class BasicInsulation : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Container for non-visual components owned by the report. Dispose frees it, and it may
        /// still be null when disposal runs, so it is checked first.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Margin bands print on every page, within the page's top and bottom margins, apart from
        /// the content bands.
        /// </summary>
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.XRLabel PageHeaderLabel;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRLabel PageFooterLabel;
        /// <summary>
        /// A DetailBand prints once for each record of the report's data source, so anything placed
        /// in it repeats for every row.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        /// <summary>
        /// XRTable is built from XRTableRow objects, each holding XRTableCell objects; the row and
        /// cell fields below are its parts.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable TestResultsTableContent;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow22;
        private DevExpress.XtraReports.UI.XRTableCell Description;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell28;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell25;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell24;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell52;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell53;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell54;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell55;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell56;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell57;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell29;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell31;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell32;
        /// <summary>
        /// A ReportHeaderBand prints once at the start of the report, and a ReportFooterBand prints
        /// once at the end.
        /// </summary>
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        /// <summary>
        /// An XRSubreport embeds and renders a separate report inside this one at the position of
        /// its band.
        /// </summary>
        private DevExpress.XtraReports.UI.XRSubreport BasicInsulationNotes;
        /// <summary>
        /// A SubBand prints directly after its parent band and can be hidden or shown on its own
        /// without affecting that parent.
        /// </summary>
        private DevExpress.XtraReports.UI.SubBand SubBand9;
        /// <summary>
        /// A PageHeaderBand repeats at the top of every page, unlike the one-time report header.
        /// </summary>
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRLabel xrLabel11;
        /// <summary>
        /// Group header bands print at the start of each group; when there are several, their Level
        /// values set their nesting order.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        private DevExpress.XtraReports.UI.SubBand SubBand4;
        private DevExpress.XtraReports.UI.XRLabel OhmsGraphUnit;
        /// <summary>
        /// XRChart draws series from bound data or from points set at design time; the three chart
        /// fields share this type.
        /// </summary>
        private DevExpress.XtraReports.UI.XRChart xrChart1;
        private DevExpress.XtraReports.UI.SubBand SubBand5;
        private DevExpress.XtraReports.UI.XRLabel xrLabel14;
        private DevExpress.XtraReports.UI.XRChart xrChart2;
        private DevExpress.XtraReports.UI.SubBand SubBand6;
        private DevExpress.XtraReports.UI.XRLabel xrLabel15;
        private DevExpress.XtraReports.UI.XRChart xrChart3;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader2;
        private DevExpress.XtraReports.UI.SubBand SubBand1;
        private DevExpress.XtraReports.UI.XRLabel PageTitleLabel;
        private DevExpress.XtraReports.UI.XRPictureBox firstPageLogo;
        private DevExpress.XtraReports.UI.SubBand SubBand2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRPanel xrPanel1;
        private DevExpress.XtraReports.UI.XRTable TestDetailsTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        private DevExpress.XtraReports.UI.XRTableCell TEST_DESCRIPTION;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell14;
        private DevExpress.XtraReports.UI.XRTableCell RATED_POWER;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell26;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell DATE;
        private DevExpress.XtraReports.UI.XRTableCell DateLabel;
        private DevExpress.XtraReports.UI.XRTableCell SERIAL_NUMBER;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell34;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow7;
        private DevExpress.XtraReports.UI.XRTableCell TIME;
        private DevExpress.XtraReports.UI.XRTableCell TimeLabel;
        private DevExpress.XtraReports.UI.XRTableCell INSTRUMENT_MODEL;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell38;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow8;
        private DevExpress.XtraReports.UI.XRTableCell SITE_LOCATION;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell41;
        private DevExpress.XtraReports.UI.XRTableCell CALIBERATION_DATE;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell59;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        private DevExpress.XtraReports.UI.XRTableCell REASON_FOR_TESTING;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell62;
        private DevExpress.XtraReports.UI.XRTableCell ENGINEER_NAME;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell65;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow11;
        private DevExpress.XtraReports.UI.XRTableCell ASSET_NAME;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell67;
        private DevExpress.XtraReports.UI.XRTableCell ORDER_NUMBER;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell69;
        private DevExpress.XtraReports.UI.SubBand SubBand3;
        private DevExpress.XtraReports.UI.XRPanel xrPanel2;
        private DevExpress.XtraReports.UI.XRTable EnvironmentalDetailsTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell AMBIENT_TEMP;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell HUMIDITY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        private DevExpress.XtraReports.UI.XRTableCell TEMPERATURE_COMPENSATION;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        private DevExpress.XtraReports.UI.XRTableCell ENVIRONMENTAL_CONDITIONS;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell DEW_POINT;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
        private DevExpress.XtraReports.UI.XRTableCell CABLE_TYPE;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel13;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader4;
        private DevExpress.XtraReports.UI.XRTable TestResultsTableHeader;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell21;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell40;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell50;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell58;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell61;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell64;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell43;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell44;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell45;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell15;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell46;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell47;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell16;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell48;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell18;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell49;
        /// <summary>
        /// ObjectDataSource binds report controls to the members of a .NET object or type rather
        /// than to a database query.
        /// </summary>
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource InsulationMeasurementDetails;
        /// <summary>
        /// An XRControlStyle is a named set of appearance settings; controls that reference it by
        /// name take on its font, colours, borders and alignment.
        /// </summary>
        private DevExpress.XtraReports.UI.XRControlStyle LabelStyle;
        private DevExpress.XtraReports.UI.XRControlStyle LabelStyle_Bold;
        private DevExpress.XtraReports.UI.XRControlStyle LabelStyle_Editable;
        private DevExpress.XtraReports.UI.XRControlStyle LongLabelStyle_Editable;
        private DevExpress.XtraReports.UI.XRControlStyle Side_Col_Header;
        private DevExpress.XtraReports.UI.XRControlStyle Col_Content_CenAlign;
        private DevExpress.XtraReports.UI.XRControlStyle Col_Content_LeftAlign;
        private DevExpress.XtraReports.UI.XRControlStyle LabelStyle_Header;
        /// <summary>
        /// Report parameters hold values supplied before the document is generated; expressions and
        /// bindings can read them by name.
        /// </summary>
        private DevExpress.XtraReports.Parameters.Parameter TestDetailsParam;
        private DevExpress.XtraReports.Parameters.Parameter EnvironmentalDetailsParam;
        private DevExpress.XtraReports.Parameters.Parameter TestResultsParam;
        private DevExpress.XtraReports.Parameters.Parameter CoverPageParam;
        private DevExpress.XtraReports.Parameters.Parameter InsulationSpotTestParam;
        /// <summary>
        /// XRRichText renders formatted text such as RTF or HTML instead of a plain string.
        /// </summary>
        private DevExpress.XtraReports.UI.XRRichText CoverPageName;
        private DevExpress.XtraReports.UI.XRRichText SummaryPageName;

        public BasicInsulation()
        {
            // Must run before the report is used, since the control fields above hold no objects
            // until it assigns them.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on an explicit Dispose call; on the finalizer
            // path (disposing false) only the base cleanup runs.
            if (disposing)
            {
                // The null check prevents a NullReferenceException when no container was created.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Runs in both paths, so XtraReport always releases its own bands, controls and
            // resources whatever the value of disposing.
            base.Dispose(disposing);
        }
    }
}
