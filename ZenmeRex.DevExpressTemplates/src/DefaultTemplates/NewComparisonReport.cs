/*
 * Lays out a printable report whose rows come from a ComparisonMeasurementData object source, with
 * the whole layout built in InitializeComponent. Each row prints in the Detail band as a
 * conditional page break, two separate NewComparisonSubReport instances placed side by side, and a
 * three-row table of PotentialProblem, RecommendedAction and RepairPriority. Runtime behaviour is
 * attached only through handler names given as strings, such as Label_Translate_By_Tag, which are
 * looked up in the ScriptsSource resource.
 */
using ZenmeRex.Utils;
using System.Linq;
using System.Text.RegularExpressions;

namespace ZenmeRex.DevExpressTemplates.DefaultTemplates
{
    using DevExpress.XtraReports.UI;

    /// <summary>
    /// Report comparing two measurements per data row, with a cover page, table of contents and
    /// summary page. The DataSource is an ObjectDataSource typed as ComparisonMeasurementData, so
    /// its rows supply the expression bindings ([PotentialProblem], [FirstComparisonMeasurement]
    /// and so on).
    /// </summary>
    public class NewComparisonReport : DevExpress.XtraReports.UI.XtraReport
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.XRLabel PageHeaderLabel;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRLabel PageFooterLabel;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        /// <summary>
        /// Its Visible binding hides it for row index 0, so the first data row follows the header
        /// pages directly and each later row (index 1, 2, ...) starts on a fresh page.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPageBreak xrPageBreak1;
        /// <summary>
        /// The left subreport sits at x≈8 and is 357 wide, so it ends at x≈365, where
        /// ComparisonSubReport2 begins. It shows only when FirstComparisonMeasurement has items,
        /// while the right one also checks for null first.
        /// </summary>
        private DevExpress.XtraReports.UI.XRSubreport ComparisonSubReport1;
        /// <summary>
        /// Its 951.8 height matches the cover rich text, which fills the first page before the
        /// table-of-contents sub-band.
        /// </summary>
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRRichText CoverPageName;
        private DevExpress.XtraReports.UI.SubBand SubBand1;
        private DevExpress.XtraReports.UI.XRTableOfContents TABLE_OF_CONTENTS;
        private DevExpress.XtraReports.UI.SubBand SubBand2;
        /// <summary>
        /// PageBreak.BeforeBand starts the summary rich text on a page of its own after the last
        /// row.
        /// </summary>
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRRichText SummaryPageName;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRLabel xrLabel11;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource ComparisonMeasurementDetails;
        private DevExpress.XtraReports.UI.XRControlStyle LabelStyle;
        private DevExpress.XtraReports.UI.XRControlStyle LabelStyle_Bold;
        private DevExpress.XtraReports.UI.XRControlStyle LabelStyle_Editable;
        private DevExpress.XtraReports.UI.XRControlStyle LongLabelStyle_Editable;
        private DevExpress.XtraReports.UI.XRControlStyle Side_Col_Header;
        private DevExpress.XtraReports.UI.XRControlStyle Col_Content_CenAlign;
        private DevExpress.XtraReports.UI.XRControlStyle Col_Content_LeftAlign;
        private DevExpress.XtraReports.UI.XRControlStyle LabelStyle_Header;
        private DevExpress.XtraReports.Parameters.Parameter ImageInfoParam;
        private DevExpress.XtraReports.Parameters.Parameter InspectionInfoParam;
        private DevExpress.XtraReports.Parameters.Parameter MarkerInfoParam;
        private DevExpress.XtraReports.Parameters.Parameter AssetTrend;
        private DevExpress.XtraReports.Parameters.Parameter ShowMeasInfo;
        private DevExpress.XtraReports.UI.XRSubreport ComparisonSubReport2;
        /// <summary>
        /// Each label cell carries a Tag for the Label_Translate_By_Tag script, and each value cell
        /// binds to the matching field. The cell weights split the 710 width: 2.477/7.1 gives about
        /// 248 for the label and 4.623/7.1 gives about 462 for the value.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable RecommendActionTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;

        /// <summary>
        /// Builds the whole layout in InitializeComponent; the controls are declared as fields
        /// above and created there.
        /// </summary>
        public NewComparisonReport()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Disposes the designer container, which holds ComparisonMeasurementDetails because that
        /// source is created with this.components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on the explicit dispose path, not when called from a
            // finalizer.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Keep BeginInit and EndInit paired around every property assignment. Band, parameter and
        /// script names must match the handler names in the embedded ScriptsSource resource,
        /// because a renamed control no longer binds to its script.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewComparisonReport));
            DevExpress.XtraReports.Parameters.StaticListLookUpSettings staticListLookUpSettings1 = new DevExpress.XtraReports.Parameters.StaticListLookUpSettings();
            DevExpress.XtraReports.Parameters.StaticListLookUpSettings staticListLookUpSettings2 = new DevExpress.XtraReports.Parameters.StaticListLookUpSettings();
            DevExpress.XtraReports.Parameters.StaticListLookUpSettings staticListLookUpSettings3 = new DevExpress.XtraReports.Parameters.StaticListLookUpSettings();
            DevExpress.XtraReports.Parameters.StaticListLookUpSettings staticListLookUpSettings4 = new DevExpress.XtraReports.Parameters.StaticListLookUpSettings();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.PageHeaderLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.PageFooterLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.RecommendActionTable = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrPageBreak1 = new DevExpress.XtraReports.UI.XRPageBreak();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.CoverPageName = new DevExpress.XtraReports.UI.XRRichText();
            this.SubBand1 = new DevExpress.XtraReports.UI.SubBand();
            this.TABLE_OF_CONTENTS = new DevExpress.XtraReports.UI.XRTableOfContents();
            this.SubBand2 = new DevExpress.XtraReports.UI.SubBand();
            this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            this.SummaryPageName = new DevExpress.XtraReports.UI.XRRichText();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            this.LabelStyle = new DevExpress.XtraReports.UI.XRControlStyle();
            this.LabelStyle_Bold = new DevExpress.XtraReports.UI.XRControlStyle();
            this.LabelStyle_Editable = new DevExpress.XtraReports.UI.XRControlStyle();
            this.LongLabelStyle_Editable = new DevExpress.XtraReports.UI.XRControlStyle();
            this.Side_Col_Header = new DevExpress.XtraReports.UI.XRControlStyle();
            this.Col_Content_CenAlign = new DevExpress.XtraReports.UI.XRControlStyle();
            this.Col_Content_LeftAlign = new DevExpress.XtraReports.UI.XRControlStyle();
            this.LabelStyle_Header = new DevExpress.XtraReports.UI.XRControlStyle();
            this.ImageInfoParam = new DevExpress.XtraReports.Parameters.Parameter();
            this.InspectionInfoParam = new DevExpress.XtraReports.Parameters.Parameter();
            this.MarkerInfoParam = new DevExpress.XtraReports.Parameters.Parameter();
            this.AssetTrend = new DevExpress.XtraReports.Parameters.Parameter();
            this.ShowMeasInfo = new DevExpress.XtraReports.Parameters.Parameter();
            this.ComparisonSubReport2 = new DevExpress.XtraReports.UI.XRSubreport();
            this.ComparisonSubReport1 = new DevExpress.XtraReports.UI.XRSubreport();
            this.ComparisonMeasurementDetails = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.RecommendActionTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CoverPageName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SummaryPageName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComparisonMeasurementDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            //
            // TopMargin
            //
            this.TopMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.PageHeaderLabel});
            this.TopMargin.HeightF = 28.79167F;
            this.TopMargin.Name = "TopMargin";
            //
            // PageHeaderLabel
            //
            this.PageHeaderLabel.EditOptions.EditorName = "SpellCheckerEditor";
            this.PageHeaderLabel.EditOptions.Enabled = true;
            this.PageHeaderLabel.EditOptions.ID = "Header_ID";
            this.PageHeaderLabel.ForeColor = System.Drawing.Color.DarkGray;
            this.PageHeaderLabel.LocationFloat = new DevExpress.Utils.PointFloat(8.000009F, 0F);
            this.PageHeaderLabel.Multiline = true;
            this.PageHeaderLabel.Name = "PageHeaderLabel";
            this.PageHeaderLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 2, 2, 100F);
            this.PageHeaderLabel.Scripts.OnPrintOnPage = "PageHeaderLabel_PrintOnPage";
            this.PageHeaderLabel.SizeF = new System.Drawing.SizeF(720.1249F, 25F);
            this.PageHeaderLabel.StyleName = "LongLabelStyle_Editable";
            this.PageHeaderLabel.StylePriority.UseFont = false;
            this.PageHeaderLabel.StylePriority.UseForeColor = false;
            this.PageHeaderLabel.StylePriority.UsePadding = false;
            //
            // BottomMargin
            //
            this.BottomMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.PageFooterLabel});
            this.BottomMargin.HeightF = 34.16722F;
            this.BottomMargin.Name = "BottomMargin";
            //
            // PageFooterLabel
            //
            this.PageFooterLabel.EditOptions.EditorName = "SpellCheckerEditor";
            this.PageFooterLabel.EditOptions.Enabled = true;
            this.PageFooterLabel.EditOptions.ID = "Footer_ID";
            this.PageFooterLabel.ForeColor = System.Drawing.Color.DarkGray;
            this.PageFooterLabel.LocationFloat = new DevExpress.Utils.PointFloat(7.999992F, 9.167226F);
            this.PageFooterLabel.Multiline = true;
            this.PageFooterLabel.Name = "PageFooterLabel";
            this.PageFooterLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 2, 2, 100F);
            this.PageFooterLabel.SizeF = new System.Drawing.SizeF(720.1249F, 25F);
            this.PageFooterLabel.StyleName = "LongLabelStyle_Editable";
            this.PageFooterLabel.StylePriority.UseFont = false;
            this.PageFooterLabel.StylePriority.UseForeColor = false;
            this.PageFooterLabel.StylePriority.UsePadding = false;
            //
            // Detail
            //
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.RecommendActionTable,
            this.ComparisonSubReport2,
            this.xrPageBreak1,
            this.ComparisonSubReport1});
            this.Detail.HeightF = 137.5413F;
            this.Detail.MultiColumn.Layout = DevExpress.XtraPrinting.ColumnLayout.AcrossThenDown;
            this.Detail.MultiColumn.Mode = DevExpress.XtraReports.UI.MultiColumnMode.UseColumnCount;
            this.Detail.Name = "Detail";
            //
            // RecommendActionTable
            //
            this.RecommendActionTable.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.RecommendActionTable.LocationFloat = new DevExpress.Utils.PointFloat(10.00004F, 57.40296F);
            this.RecommendActionTable.Name = "RecommendActionTable";
            this.RecommendActionTable.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.RecommendActionTable.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1,
            this.xrTableRow2,
            this.xrTableRow3});
            this.RecommendActionTable.Scripts.OnBeforePrint = "RecommendActionTable_BeforePrint";
            this.RecommendActionTable.SizeF = new System.Drawing.SizeF(709.9999F, 75F);
            this.RecommendActionTable.StylePriority.UseBorders = false;
            //
            // xrTableRow1
            //
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell1,
            this.xrTableCell2});
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Tag = "PotentialProblem";
            this.xrTableRow1.Weight = 1D;
            //
            // xrTableCell1
            //
            this.xrTableCell1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.xrTableCell1.Multiline = true;
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.Scripts.OnBeforePrint = "Label_Translate_By_Tag";
            this.xrTableCell1.StylePriority.UseFont = false;
            this.xrTableCell1.StylePriority.UseTextAlignment = false;
            this.xrTableCell1.Tag = "POTENTIAL_PROBLEM";
            this.xrTableCell1.Text = "Potential Problem\r\n";
            this.xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell1.Weight = 2.477222290039063D;
            //
            // xrTableCell2
            //
            this.xrTableCell2.EditOptions.Enabled = true;
            this.xrTableCell2.EditOptions.ID = "PotentialProblem";
            this.xrTableCell2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[PotentialProblem]")});
            this.xrTableCell2.Font = new System.Drawing.Font("Arial", 10F);
            this.xrTableCell2.Multiline = true;
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.StylePriority.UseFont = false;
            this.xrTableCell2.StylePriority.UseTextAlignment = false;
            this.xrTableCell2.Text = "xrTableCell2";
            this.xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell2.Weight = 4.622777099609375D;
            //
            // xrTableRow2
            //
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell3,
            this.xrTableCell4});
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Tag = "RecommendedAction";
            this.xrTableRow2.Weight = 1D;
            //
            // xrTableCell3
            //
            this.xrTableCell3.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.xrTableCell3.Multiline = true;
            this.xrTableCell3.Name = "xrTableCell3";
            this.xrTableCell3.Scripts.OnBeforePrint = "Label_Translate_By_Tag";
            this.xrTableCell3.StylePriority.UseFont = false;
            this.xrTableCell3.StylePriority.UseTextAlignment = false;
            this.xrTableCell3.Tag = "RECOMMENDED_ACTION";
            this.xrTableCell3.Text = "Recommended Action";
            this.xrTableCell3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell3.Weight = 2.477222290039063D;
            //
            // xrTableCell4
            //
            this.xrTableCell4.EditOptions.Enabled = true;
            this.xrTableCell4.EditOptions.ID = "RecommendedAction";
            this.xrTableCell4.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[RecommendedAction]")});
            this.xrTableCell4.Font = new System.Drawing.Font("Arial", 10F);
            this.xrTableCell4.Multiline = true;
            this.xrTableCell4.Name = "xrTableCell4";
            this.xrTableCell4.StylePriority.UseFont = false;
            this.xrTableCell4.StylePriority.UseTextAlignment = false;
            this.xrTableCell4.Text = "xrTableCell4";
            this.xrTableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell4.Weight = 4.622777099609375D;
            //
            // xrTableRow3
            //
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell5,
            this.xrTableCell6});
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Tag = "RepairPriority";
            this.xrTableRow3.Weight = 1D;
            //
            // xrTableCell5
            //
            this.xrTableCell5.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.xrTableCell5.Multiline = true;
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.Scripts.OnBeforePrint = "Label_Translate_By_Tag";
            this.xrTableCell5.StylePriority.UseFont = false;
            this.xrTableCell5.StylePriority.UseTextAlignment = false;
            this.xrTableCell5.Tag = "REPAIR__PRIORITY";
            this.xrTableCell5.Text = "Repair Priority";
            this.xrTableCell5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell5.Weight = 2.477222900390625D;
            //
            // xrTableCell6
            //
            this.xrTableCell6.EditOptions.Enabled = true;
            this.xrTableCell6.EditOptions.ID = "RepairPriority";
            this.xrTableCell6.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[RepairPriority]")});
            this.xrTableCell6.Font = new System.Drawing.Font("Arial", 10F);
            this.xrTableCell6.Multiline = true;
            this.xrTableCell6.Name = "xrTableCell6";
            this.xrTableCell6.StylePriority.UseFont = false;
            this.xrTableCell6.StylePriority.UseTextAlignment = false;
            this.xrTableCell6.Text = "xrTableCell6";
            this.xrTableCell6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell6.Weight = 4.622776489257812D;
            //
            // xrPageBreak1
            //
            this.xrPageBreak1.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "Iif([DataSource.CurrentRowIndex]==0,False,True)")});
            this.xrPageBreak1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrPageBreak1.Name = "xrPageBreak1";
            //
            // ReportHeader
            //
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.CoverPageName});
            this.ReportHeader.HeightF = 951.8056F;
            this.ReportHeader.Name = "ReportHeader";
            this.ReportHeader.PageBreak = DevExpress.XtraReports.UI.PageBreak.BeforeBandExceptFirstEntry;
            this.ReportHeader.SubBands.AddRange(new DevExpress.XtraReports.UI.SubBand[] {
            this.SubBand1,
            this.SubBand2});
            //
            // CoverPageName
            //
            this.CoverPageName.AnchorHorizontal = DevExpress.XtraReports.UI.HorizontalAnchorStyles.Both;
            this.CoverPageName.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Top;
            this.CoverPageName.Font = new System.Drawing.Font("Arial", 9.75F);
            this.CoverPageName.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.CoverPageName.Name = "CoverPageName";
            this.CoverPageName.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.CoverPageName.SerializableRtfString = resources.GetString("CoverPageName.SerializableRtfString");
            this.CoverPageName.SizeF = new System.Drawing.SizeF(730F, 951.8055F);
            this.CoverPageName.Tag = "CoverPage";
            //
            // SubBand1
            //
            this.SubBand1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.TABLE_OF_CONTENTS});
            this.SubBand1.HeightF = 62.81936F;
            this.SubBand1.Name = "SubBand1";
            //
            // TABLE_OF_CONTENTS
            //
            this.TABLE_OF_CONTENTS.LevelDefault.Font = new System.Drawing.Font("Arial", 10F);
            this.TABLE_OF_CONTENTS.LevelDefault.Height = 35F;
            this.TABLE_OF_CONTENTS.LevelDefault.Indent = 45F;
            this.TABLE_OF_CONTENTS.LevelDefault.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TABLE_OF_CONTENTS.LevelTitle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.TABLE_OF_CONTENTS.LevelTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(25, 0, 0, 0, 100F);
            this.TABLE_OF_CONTENTS.LevelTitle.Text = "Table of Contents";
            this.TABLE_OF_CONTENTS.LevelTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.TABLE_OF_CONTENTS.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.TABLE_OF_CONTENTS.Name = "TABLE_OF_CONTENTS";
            this.TABLE_OF_CONTENTS.Tag = "TABLE_OF_CONTENTS";
            //
            // SubBand2
            //
            this.SubBand2.HeightF = 58.98603F;
            this.SubBand2.Name = "SubBand2";
            //
            // ReportFooter
            //
            this.ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.SummaryPageName});
            this.ReportFooter.HeightF = 949.0555F;
            this.ReportFooter.Name = "ReportFooter";
            this.ReportFooter.PageBreak = DevExpress.XtraReports.UI.PageBreak.BeforeBand;
            //
            // SummaryPageName
            //
            this.SummaryPageName.AnchorHorizontal = DevExpress.XtraReports.UI.HorizontalAnchorStyles.Both;
            this.SummaryPageName.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Top;
            this.SummaryPageName.Font = new System.Drawing.Font("Arial", 9.75F);
            this.SummaryPageName.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.SummaryPageName.Name = "SummaryPageName";
            this.SummaryPageName.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.SummaryPageName.SerializableRtfString = resources.GetString("SummaryPageName.SerializableRtfString");
            this.SummaryPageName.SizeF = new System.Drawing.SizeF(730F, 948.0556F);
            this.SummaryPageName.Tag = "SummaryPage";
            //
            // PageHeader
            //
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel11});
            this.PageHeader.HeightF = 23.19446F;
            this.PageHeader.Name = "PageHeader";
            //
            // xrLabel11
            //
            this.xrLabel11.LocationFloat = new DevExpress.Utils.PointFloat(167.7222F, 0F);
            this.xrLabel11.Multiline = true;
            this.xrLabel11.Name = "xrLabel11";
            this.xrLabel11.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel11.SizeF = new System.Drawing.SizeF(274.7569F, 19.69446F);
            //
            // LabelStyle
            //
            this.LabelStyle.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.LabelStyle.Name = "LabelStyle";
            this.LabelStyle.Padding = new DevExpress.XtraPrinting.PaddingInfo(8, 8, 8, 8, 100F);
            this.LabelStyle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            //
            // LabelStyle_Bold
            //
            this.LabelStyle_Bold.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.LabelStyle_Bold.Name = "LabelStyle_Bold";
            this.LabelStyle_Bold.Padding = new DevExpress.XtraPrinting.PaddingInfo(8, 8, 8, 8, 100F);
            this.LabelStyle_Bold.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // LabelStyle_Editable
            //
            this.LabelStyle_Editable.BorderColor = System.Drawing.Color.Black;
            this.LabelStyle_Editable.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.LabelStyle_Editable.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.LabelStyle_Editable.Name = "LabelStyle_Editable";
            this.LabelStyle_Editable.Padding = new DevExpress.XtraPrinting.PaddingInfo(8, 8, 8, 8, 100F);
            this.LabelStyle_Editable.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // LongLabelStyle_Editable
            //
            this.LongLabelStyle_Editable.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.LongLabelStyle_Editable.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.LongLabelStyle_Editable.Name = "LongLabelStyle_Editable";
            this.LongLabelStyle_Editable.Padding = new DevExpress.XtraPrinting.PaddingInfo(8, 8, 8, 8, 100F);
            //
            // Side_Col_Header
            //
            this.Side_Col_Header.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.Side_Col_Header.Name = "Side_Col_Header";
            this.Side_Col_Header.Padding = new DevExpress.XtraPrinting.PaddingInfo(8, 8, 8, 8, 100F);
            this.Side_Col_Header.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // Col_Content_CenAlign
            //
            this.Col_Content_CenAlign.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.Col_Content_CenAlign.Name = "Col_Content_CenAlign";
            this.Col_Content_CenAlign.Padding = new DevExpress.XtraPrinting.PaddingInfo(8, 8, 8, 8, 100F);
            this.Col_Content_CenAlign.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            //
            // Col_Content_LeftAlign
            //
            this.Col_Content_LeftAlign.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Col_Content_LeftAlign.Name = "Col_Content_LeftAlign";
            this.Col_Content_LeftAlign.Padding = new DevExpress.XtraPrinting.PaddingInfo(8, 8, 8, 8, 100F);
            this.Col_Content_LeftAlign.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // LabelStyle_Header
            //
            this.LabelStyle_Header.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.LabelStyle_Header.Name = "LabelStyle_Header";
            this.LabelStyle_Header.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 8, 8, 100F);
            this.LabelStyle_Header.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // ImageInfoParam
            //
            this.ImageInfoParam.Description = "Image Info";
            this.ImageInfoParam.MultiValue = true;
            this.ImageInfoParam.Name = "ImageInfoParam";
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Title", "Title"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Transmission", "Transmission"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Emissivity", "Emissivity"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("BackgroundTemperature", "BackgroundTemperature"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("AverageTemperature", "AverageTemperature"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Severity", "Severity"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("CalibrationRange", "CalibrationRange"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("ImageRange", "ImageRange"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("CameraModel", "CameraModel"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("IRSensorSize", "IRSensorSize"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("CameraSerialNumber", "CameraSerialNumber"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("DSPVersion", "DSPVersion"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("OCAVersion", "OCAVersion"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("CameraManufacturer", "CameraManufacturer"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("LensDescription", "LensDescription"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("LensSerialNumber", "LensSerialNumber"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("FileResolution", "FileResolution"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("AirTemperatureAdjustment", "AirTemperatureAdjustment"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("HumidityAdjustment", "HumidityAdjustment"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("CompassInformation", "CompassInformation"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("CaptureDate", "Image Time"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Notes", "Notes"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("PreviewWithScale", "Preview With Scale"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("VisibleLightImage", "Visible Light Image"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("PhotoNotes", "PhotoNotes"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Annotations", "Annotations"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("IRPhotoNotes", "IRPhotoNotes"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("AssetName", "Asset Name"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("AssetGroup", "Asset Group"));
            this.ImageInfoParam.ValueSourceSettings = staticListLookUpSettings1;
            //
            // InspectionInfoParam
            //
            this.InspectionInfoParam.Description = "Inspection Info";
            this.InspectionInfoParam.MultiValue = true;
            this.InspectionInfoParam.Name = "InspectionInfoParam";
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("InspectionDate", "Inspection Date"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Location", "Location"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Equipment", "Equipment"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("EquipmentName", "Equipment Name"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("AmbientAirTemperature", "Ambient Air Temperature"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Wind Speed", "WindSpeed"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Load", "Load"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("MaxRatedLoad", "Max Rated Load"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("ExceptionTemperature", "Exception Temperature"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("PotentialProblem", "Potential Problem"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("RecommendedAction", "Recommended Action"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("RepairPriority", "Repair Priority"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("InspectionEmissivity", "Emissivity"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("RefelectedTemperature", "Refelected Teperature"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("InspectionCameraManufacturer", "Camera Manufacturer"));
            staticListLookUpSettings2.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Camera", "Camera"));
            this.InspectionInfoParam.ValueSourceSettings = staticListLookUpSettings2;
            //
            // MarkerInfoParam
            //
            this.MarkerInfoParam.Description = "Marker Info";
            this.MarkerInfoParam.MultiValue = true;
            this.MarkerInfoParam.Name = "MarkerInfoParam";
            staticListLookUpSettings3.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Name", "Name"));
            staticListLookUpSettings3.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Minimum", "Minimum"));
            staticListLookUpSettings3.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Maximum", "Maximum"));
            staticListLookUpSettings3.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Average", "Average"));
            staticListLookUpSettings3.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("Emissivity", "Emissivity"));
            staticListLookUpSettings3.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("BackgroundTemperarure", "Background Temperature"));
            staticListLookUpSettings3.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("StDevation", "St Devation"));
            staticListLookUpSettings3.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("DeltaT", "DeltaT"));
            this.MarkerInfoParam.ValueSourceSettings = staticListLookUpSettings3;
            //
            // AssetTrend
            //
            this.AssetTrend.Description = "AssetTrend";
            this.AssetTrend.MultiValue = true;
            this.AssetTrend.Name = "AssetTrend";
            staticListLookUpSettings4.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("CenterPoint", "CenterPoint"));
            staticListLookUpSettings4.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("HotPoint", "HotPoint"));
            staticListLookUpSettings4.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue("ColdPoint", "ColdPoint"));
            this.AssetTrend.ValueSourceSettings = staticListLookUpSettings4;
            //
            // ShowMeasInfo
            //
            this.ShowMeasInfo.Description = "Show Meas Info";
            this.ShowMeasInfo.Name = "ShowMeasInfo";
            //
            // ComparisonSubReport2
            //
            this.ComparisonSubReport2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "!IsNull([SecondComparisonMeasurement]) And [SecondComparisonMeasurement].Count() != 0")});
            this.ComparisonSubReport2.LocationFloat = new DevExpress.Utils.PointFloat(365F, 10.00001F);
            this.ComparisonSubReport2.Name = "ComparisonSubReport2";
            this.ComparisonSubReport2.ReportSource = new NewComparisonSubReport();
            this.ComparisonSubReport2.Scripts.OnBeforePrint = "ComparisonSubReport2_BeforePrint";
            this.ComparisonSubReport2.SizeF = new System.Drawing.SizeF(357F, 23F);
            //
            // ComparisonSubReport1
            //
            this.ComparisonSubReport1.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "[FirstComparisonMeasurement].Count() != 0\n")});
            this.ComparisonSubReport1.LocationFloat = new DevExpress.Utils.PointFloat(7.999992F, 10.00001F);
            this.ComparisonSubReport1.Name = "ComparisonSubReport1";
            this.ComparisonSubReport1.ReportSource = new NewComparisonSubReport();
            this.ComparisonSubReport1.Scripts.OnBeforePrint = "ComparisonSubReport1_BeforePrint";
            this.ComparisonSubReport1.SizeF = new System.Drawing.SizeF(357F, 23F);
            //
            // ComparisonMeasurementDetails
            //
            this.ComparisonMeasurementDetails.DataSource = typeof(ZenmeRex.ModelEntities.Measurements.DevExpressReports.ComparisonMeasurementData);
            this.ComparisonMeasurementDetails.Name = "ComparisonMeasurementDetails";
            //
            // NewComparisonReport
            //
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.TopMargin,
            this.BottomMargin,
            this.Detail,
            this.ReportHeader,
            this.ReportFooter,
            this.PageHeader});
            this.BookmarkDuplicateSuppress = false;
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.ComparisonMeasurementDetails});
            this.DataSource = this.ComparisonMeasurementDetails;
            this.Font = new System.Drawing.Font("Arial", 9.75F);
            this.Margins = new System.Drawing.Printing.Margins(74, 46, 29, 34);
            this.Parameters.AddRange(new DevExpress.XtraReports.Parameters.Parameter[] {
            this.ImageInfoParam,
            this.InspectionInfoParam,
            this.MarkerInfoParam,
            this.AssetTrend,
            this.ShowMeasInfo});
            this.Scripts.OnBeforePrint = "NewComparisonReport_BeforePrint";
            this.ScriptsSource = resources.GetString("$this.ScriptsSource");
            this.StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] {
            this.LabelStyle,
            this.LabelStyle_Bold,
            this.LabelStyle_Editable,
            this.LongLabelStyle_Editable,
            this.Side_Col_Header,
            this.Col_Content_CenAlign,
            this.Col_Content_LeftAlign,
            this.LabelStyle_Header});
            this.Version = "21.1";
            ((System.ComponentModel.ISupportInitialize)(this.RecommendActionTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CoverPageName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SummaryPageName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComparisonMeasurementDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
