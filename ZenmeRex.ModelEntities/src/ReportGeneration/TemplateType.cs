/*
 * Lists the template kinds, most tagged with a resource key. NONE is 0 and so is the default
 * value. Members after COMPARISON_REPORT = 8 take implicit values, from
 * SpecificRowsAndObjectsTemplate at 9 to XlsCustomRetriever at 28.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration
{
    using ZenmeRex.Utils;

    /// <summary>
    /// Template type
    /// </summary>
    public enum TemplateType
    {
        [ResourceValue("NONE")] NONE = 0,
        /// <summary>
        /// Resource keys need not match member names. BASIC_THERMAL maps to BASIC, CUSTOM_REPORT
        /// maps to BASIC_THERMAL, and the BASIC_INSULATION, BASIC_NON_THERMAL and BASIC_ACOUSTIC
        /// members map to DEFAULT_ keys.
        /// </summary>
        [ResourceValue("BASIC")] BASIC_THERMAL = 1,
        [ResourceValue("ADVANCED_THERMAL")] ADVANCED_THERMAL = 2,
        [ResourceValue("BASIC_THERMAL")] CUSTOM_REPORT = 3,
        [ResourceValue("DEFAULT_THERMAL")] DEFAULT_THERMAL = 4,
        [ResourceValue("DEFAULT_INSULATION")] BASIC_INSULATION = 5,
        [ResourceValue("DEFAULT_NON_THERMAL")] BASIC_NON_THERMAL = 6,
        [ResourceValue("DEFAULT_ACOUSTIC")] BASIC_ACOUSTIC = 7,
        [ResourceValue("COMPARISON_REPORT")] COMPARISON_REPORT = 8,
        /// <summary>
        /// These five members have no ResourceValue. Inserting a member here renumbers every member
        /// after it.
        /// </summary>
        SpecificRowsAndObjectsTemplate,
        OhmTemplate,
        NetraterTemplate,
        IrTemplate,
        DrmlTemplate,
        // Named by the desktop (ZenmeRex.Desktop).
        [ResourceValue("ACOUSTICCUSTOM")]
        AcousticCustom,
        [ResourceValue("ADVANCE_MULTI_TESTPOINT")]
        Advance_Multi_TestPoint,
        [ResourceValue("BASIC_BUILDING")]
        BASIC_BUILDING,
        [ResourceValue("COMBINEDBASIC")]
        CombinedBasic,
        [ResourceValue("EPOWER")]
        EPOWER,
        [ResourceValue("IRWORD")]
        IRWord,
        [ResourceValue("INSULATIONCUSTOM")]
        InsulationCustom,
        [ResourceValue("NEEDSATTENTIONSUMMARY")]
        NeedsAttentionSummary,
        [ResourceValue("NEWFAULTSTATISTICS")]
        NewFaultStatistics,
        [ResourceValue("NONTHERMALCUSTOM")]
        NonThermalCustom,
        [ResourceValue("THERMALSTANDARD")]
        ThermalStandard,
        [ResourceValue("THERMALSUMMARY")]
        ThermalSummary,
        [ResourceValue("TRENDANALYSISPDF")]
        TrendAnalysisPdf,
        [ResourceValue("VIBRATIONTHERMALBASIC")]
        VibrationThermalBasic,
        [ResourceValue("XLSCUSTOMRETRIEVER")]
        XlsCustomRetriever
    }
}
