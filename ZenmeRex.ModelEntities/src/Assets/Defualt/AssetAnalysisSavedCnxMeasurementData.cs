namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// This type declares TemperatureCompensatedResistanceValue as a string. The graph data type
    /// declares the same name as a double, so the two cannot be copied into each other directly.
    /// </summary>
    public class AssetAnalysisSavedCnxMeasurementData:AssetAnalysisRightPanelBasicCnxData, IAssetAnalysisSavedCnxMeasurementData {
        //The reading tag of a certain measurement detail
        public string ReadingTag { get; set; }
        //The resistance measurement duration eg: 1 min
        public string TestDuration { get; set; }
        public string MeasuredVoltageValue { get; set; }
        public string MeasuredVoltageUnit { get; set; }
        public string MeasuredCurrentValue { get; set; }
        public string MeasuredCurrentUnit { get; set; }

        public string TemperatureCompensatedResistanceValue { get; set; }
    }
}
