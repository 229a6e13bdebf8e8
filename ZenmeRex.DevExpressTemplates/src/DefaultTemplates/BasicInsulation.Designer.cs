namespace ZenmeRex.DevExpressTemplates.DefaultTemplates
{
    public partial class BasicInsulation
    {
        /// <summary>
        /// The designer layout of this report is not in the sources. This builds its frame: the
        /// bands, the shared styles, the parameters callers fill in (CoverPageParam is set by
        /// the report service for insulation reports) and the object data source, typed as
        /// InsulationMeasurementData.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand { Name = "TopMargin" };
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand { Name = "BottomMargin" };
            this.Detail = new DevExpress.XtraReports.UI.DetailBand { Name = "Detail" };
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand { Name = "ReportHeader" };
            this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand { Name = "ReportFooter" };
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand { Name = "PageHeader" };
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand { Name = "GroupHeader1" };
            this.GroupHeader2 = new DevExpress.XtraReports.UI.GroupHeaderBand { Name = "GroupHeader2" };
            this.GroupHeader3 = new DevExpress.XtraReports.UI.GroupHeaderBand { Name = "GroupHeader3" };
            this.GroupHeader4 = new DevExpress.XtraReports.UI.GroupHeaderBand { Name = "GroupHeader4" };
            this.LabelStyle = new DevExpress.XtraReports.UI.XRControlStyle { Name = "LabelStyle" };
            this.LabelStyle_Bold = new DevExpress.XtraReports.UI.XRControlStyle { Name = "LabelStyle_Bold" };
            this.LabelStyle_Editable = new DevExpress.XtraReports.UI.XRControlStyle { Name = "LabelStyle_Editable" };
            this.LongLabelStyle_Editable = new DevExpress.XtraReports.UI.XRControlStyle { Name = "LongLabelStyle_Editable" };
            this.Side_Col_Header = new DevExpress.XtraReports.UI.XRControlStyle { Name = "Side_Col_Header" };
            this.Col_Content_CenAlign = new DevExpress.XtraReports.UI.XRControlStyle { Name = "Col_Content_CenAlign" };
            this.Col_Content_LeftAlign = new DevExpress.XtraReports.UI.XRControlStyle { Name = "Col_Content_LeftAlign" };
            this.LabelStyle_Header = new DevExpress.XtraReports.UI.XRControlStyle { Name = "LabelStyle_Header" };
            this.TestDetailsParam = new DevExpress.XtraReports.Parameters.Parameter { Name = "TestDetailsParam", MultiValue = true };
            this.EnvironmentalDetailsParam = new DevExpress.XtraReports.Parameters.Parameter { Name = "EnvironmentalDetailsParam", MultiValue = true };
            this.TestResultsParam = new DevExpress.XtraReports.Parameters.Parameter { Name = "TestResultsParam", MultiValue = true };
            this.CoverPageParam = new DevExpress.XtraReports.Parameters.Parameter { Name = "CoverPageParam" };
            this.InsulationSpotTestParam = new DevExpress.XtraReports.Parameters.Parameter { Name = "InsulationSpotTestParam", MultiValue = true };
            this.InsulationMeasurementDetails = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(this.components);
            this.InsulationMeasurementDetails.DataSource = typeof(ZenmeRex.ModelEntities.Measurements.DevExpressReports.InsulationMeasurementData);
            this.InsulationMeasurementDetails.Name = "InsulationMeasurementDetails";
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.TopMargin,
            this.BottomMargin,
            this.Detail,
            this.ReportHeader,
            this.ReportFooter,
            this.PageHeader,
            this.GroupHeader1,
            this.GroupHeader2,
            this.GroupHeader3,
            this.GroupHeader4});
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.InsulationMeasurementDetails});
            this.DataSource = this.InsulationMeasurementDetails;
            this.Parameters.AddRange(new DevExpress.XtraReports.Parameters.Parameter[] {
            this.TestDetailsParam,
            this.EnvironmentalDetailsParam,
            this.TestResultsParam,
            this.CoverPageParam,
            this.InsulationSpotTestParam});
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
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
