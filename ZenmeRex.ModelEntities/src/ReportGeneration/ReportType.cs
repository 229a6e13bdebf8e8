/*
 * Lists the report kinds, some tagged with a resource key through ResourceValue. Members 1 to 15
 * have explicit values and the rest count on from there, so Leakq is 16 and
 * ConsolidatedDataExtraZipFilesReport is 44. No member is 0, so default(ReportType) matches no
 * name.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration
{
    using ZenmeRex.Utils;

    /// <summary>
    /// Report type
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// Resource keys repeat. BASIC, BASIC_THERMAL, BASIC_NON_THERMAL, BASIC_ACOUSTIC and
        /// BASIC_INSULATION each tag two members, so a key alone cannot pick out one member.
        /// </summary>
        [ResourceValue("BASIC")] BASIC = 1,
        [ResourceValue("BASIC_THERMAL")] THERMAL_IMAGING = 2,
        [ResourceValue("BASIC_INSULATION")] BASIC_INSULATION = 3,
        [ResourceValue("BASIC_NON_THERMAL")] BASIC_NON_THERMAL = 4,
        [ResourceValue("BASIC_ACOUSTIC")] BASIC_ACOUSTIC = 5,

        [ResourceValue("BASIC_THERMAL")] DevExpress_BASIC_THERMAL = 6,
        [ResourceValue("BASIC_NON_THERMAL")] DevExpress_BASIC_NON_THERMAL = 7,
        [ResourceValue("BASIC_ACOUSTIC")] DevExpress_BASIC_ACOUSTIC = 8,
        [ResourceValue("BASIC_INSULATION")] DevExpress_BASIC_INSULATION = 9,
        [ResourceValue("BASIC_BUILDING_DIAGNOSTIC")] DevExpress_BASIC_BUILDING_DIAGNOSTIC = 10,
        [ResourceValue("BASIC_ELECTROMECHANICAL")] DevExpress_BASIC_ELECTROMECHANICAL = 11,
        [ResourceValue("COMPARISON_REPORT")] DevExpress_COMPARISON_REPORT = 12,
        [ResourceValue("BASIC")] NonDevExpress_BASIC = 13,
        [ResourceValue("THERMAL")] NonDevExpress_THERMAL = 14,
        [ResourceValue("ASSET_REPORT")] NonDevExpress_ASSET_REPORT = 15,
        /// <summary>
        /// From here on, values are implicit, so inserting or reordering a member shifts every
        /// later number. If the numbers are saved or compared, add new members only at the end.
        /// </summary>
        Leakq,
        MultiTspThermalReport,
        MultiDispThermalReport,
        VoltageDropSummary,
        TestResults,
        PowerQualityReport,
        PowerQualityDocumentation,
        OhmCalculationDocumentation,
        NetraterDocumentation,
        DrmlDocumentation,
        BacTestingDocumentation,
        IRAreaReportDocReport,
        EeveTestResults,
        /// <summary>
        /// The members from Leakq through DNVoltageTestResults, and
        /// ConsolidatedDataExtraZipFilesReport, carry no ResourceValue, so a key lookup finds
        /// nothing for them.
        /// </summary>
        DNVoltageTestResults,
        // Named by the desktop (ZenmeRex.Desktop).
        [ResourceValue("ADVANCENTR")]
        AdvanceNTR,
        [ResourceValue("BASICELECTROMECHANICALPDF")]
        BasicElectromechanicalPdf,
        [ResourceValue("BASICIR_VIBRATION")]
        BasicIr_Vibration,
        [ResourceValue("CUSTOMTEMPLATEFROMFILE")]
        CustomTemplateFromFile,
        [ResourceValue("EEVEENONTHERMAL")]
        EeVeeNonThermal,
        [ResourceValue("IRTHERMALREPORT")]
        IRThermalReport,
        [ResourceValue("IRTHERMALREPORTPDF")]
        IRThermalReportPDF,
        [ResourceValue("IR_PDF_REPORT")]
        IR_PDF_Report,
        [ResourceValue("MULTIPLETHERMALIMAGEREPORTPDF")]
        MultipleThermalImageReportPDF,
        [ResourceValue("THERMALIMAGEMULTIPLEREPORTPDF")]
        ThermalImageMultipleReportPDF,
        [ResourceValue("THERMALIMAGEREPORTPDF")]
        ThermalImageReportPDF,
        [ResourceValue("THERMALIMAGEREPORTWORD")]
        ThermalImageReportWord,
        [ResourceValue("TRENDANALYSISPDFREPORT")]
        TrendAnalysisPdfReport,
        [ResourceValue("TRENDING")]
        Trending,
        // Named by the cloud sync.
        ConsolidatedDataExtraZipFilesReport
    }
}
