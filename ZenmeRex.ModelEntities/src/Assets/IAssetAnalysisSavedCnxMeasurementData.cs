namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This interface holds all the info of the selected Cnx measurement.
    /// </summary>
    public interface IAssetAnalysisSavedCnxMeasurementData : IAssetAnalysisRightPanelBasicCnxData
    {
        /// <summary>
        /// This is the value of Reading Tag.
        /// </summary>
        string ReadingTag { get; set; }

        /// <summary>
        /// This is the value of Test Duration.
        /// </summary>
        string TestDuration { get; set; }

        /// <summary>
        /// This is the value of Voltage.
        /// </summary>
        string MeasuredVoltageValue { get; set; }

        /// <summary>
        /// This is the unit of Voltage.
        /// </summary>
        string MeasuredVoltageUnit { get; set; }

        /// <summary>
        /// This is the value of Current.
        /// </summary>
        string MeasuredCurrentValue { get; set; }

        /// <summary>
        /// This is the unit of Current.
        /// </summary>
        string MeasuredCurrentUnit { get; set; }

        /// <summary>
        /// This is the value of Temperature Compensated Resistance.
        /// </summary>
        string TemperatureCompensatedResistanceValue { get; set; }
    }
}
