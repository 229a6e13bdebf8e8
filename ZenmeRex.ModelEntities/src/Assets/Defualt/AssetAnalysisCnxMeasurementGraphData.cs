namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// The Original values keep the unmodified readings, so edits to the current values can be
    /// compared or undone against them.
    /// </summary>
    public class AssetAnalysisCnxMeasurementGraphData: AssetAnalysisRightPanelBasicCnxData, IAssetAnalysisCnxMeasurementGraphData
    {
        public double TemperatureCompensatedResistanceValue { get; set; }

        /// <summary>
        /// Indicates unmodified resistance value
        /// </summary>
        public double OriginalResistanceValue { get; set; }
        /// <summary>
        /// Indicates unmodified temperature compensated resistance value
        /// </summary>
        public double OriginalTemperatureCompensatedResistanceValue { get; set; }
    }
}
