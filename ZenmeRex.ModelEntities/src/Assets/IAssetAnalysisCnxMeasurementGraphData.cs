namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This interface holds all the basic info of the selected Cnx measurement.
    /// </summary>
    public interface IAssetAnalysisCnxMeasurementGraphData : IAssetAnalysisRightPanelBasicCnxData
    {
        /// <summary>
        /// This is the value of Temperature Compensated Resistance.
        /// </summary>
        double TemperatureCompensatedResistanceValue { get; set; }

        /// <summary>
        /// This is the value of Original Resistance.
        /// </summary>
        double OriginalResistanceValue { get; set; }

        /// <summary>
        /// This is the value of Original Temperature Compensated Resistance.
        /// </summary>
        double OriginalTemperatureCompensatedResistanceValue { get; set; }
    }
}
